/*
 * Sets up the Entity Framework Core context for SQL Server, taking the connection string from
 * connection.settings in the current working directory after Coder.Decrypt with a fixed key.
 * Design-time tools such as migrations get the context through AppDbContextFactory. Runtime code
 * can use the parameterless constructor, which relies on OnConfiguring to pick the provider.
 * OnModelCreating declares the entity relationships, their delete behaviour, the unique
 * constraints and the named lookup indexes that migrations turn into schema.
 */
using QuaneTia.Core;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using System.IO;
using System.Windows;

namespace QuaneTia;

/// <summary>
/// With the settings file present, it builds options and uses the constructor that sets a
/// 30000-second timeout. Without the file, it falls back to the parameterless constructor, whose
/// OnConfiguring then shows the warning box.
/// </summary>
public class AppDbContextFactory : IDesignTimeDbContextFactory<AppDbContext>
{
    public AppDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<AppDbContext>();

        var currentDir = Environment.CurrentDirectory;
        if (File.Exists(currentDir + "\\connection.settings"))
        {
            using (StreamReader sr = new StreamReader(currentDir + "\\connection.settings"))
            {
                var CNstring = Coder.Decrypt(sr.ReadToEnd(), "dBconnect");
                optionsBuilder.UseSqlServer(CNstring);
                // Returning inside the using block still disposes the reader, after the context
                // has been built.
                return new AppDbContext(optionsBuilder.Options);
            }
        }
        else
        {
            return new AppDbContext();
        }
    }
}

public class AppDbContext : DbContext
{
    /// <summary>
    /// SetCommandTimeout takes seconds, so commands on this path may run for up to 5 minutes.
    /// </summary>
    public AppDbContext()
    {
         Database.SetCommandTimeout(300);
    }


    public DbSet<HotelEx> HotelExs { get; set; }
    public DbSet<Hotel> Hotels { get; set; }
    public DbSet<SubHotel> SubHotels { get; set; }
    public DbSet<HPlacement> HPlacements { get; set; }
    public DbSet<Contract> Contracts { get; set; }
    public DbSet<RoomCategory> RoomCategory { get; set; }
    public DbSet<spo> spos { get; set; }
    public DbSet<Cource> Cources { get; set; }

    public DbSet<spoEx> spoEx { get; set; }
    public DbSet<AppSettings> AppSettings { get; set; }
    public DbSet<SSettings> SSettings { get; set; }

    public DbSet<RoomCategoryEx> RoomCategoryEx { get; set; }
    public DbSet<ContractEx> ContractEx { get; set; }

    public DbSet<Partner> Partners { get; set; }

    public DbSet<City> Cities { get; set; }
    public DbSet<CityEx> CitiesEx { get; set; }
    public DbSet<Country> Countries { get; set; }

    public DbSet<spoType> spoTypes { get; set; }
    public DbSet<RoomType> RoomTypes { get; set; }
    public DbSet<HotelCategory> HotelCategories { get; set; }
    public DbSet<UploadSettings> UploadSettings { get; set; }
    public DbSet<Pansion> Pansions { get; set; }
    public DbSet<ChangeRate> ChangeRates { get; set; }
    public DbSet<UpdateServerHistory> UpdateServerHistories { get; set; }
    public DbSet<USDCource> USDCources { get; set; }
    public DbSet<HotelRoom> HotelRooms { get; set; }
    public DbSet<RoomContract> RoomContracts { get; set; }
    public DbSet<ContractSpo> ContractSpos { get; set; }
    public DbSet<Price> Prices { get; set; }
    
    public DbSet<SubHotelDict> SubHotelDicts { get; set; }
    public DbSet<RDict> RDicts { get; set; }
    public DbSet<Surcharg> Surcharges { get; set; }
    public DbSet<IlSettings> IlSettings { get; set; }
    public DbSet<AttachHistory> AttachHistories { get; set; }
    public DbSet<StopList> StopLists { get; set; }
    public DbSet<UserData> UserData { get; set; }

    /// <summary>
    /// EF Core still calls OnConfiguring for contexts built with these options. That override does
    /// not check IsConfigured, so when the file exists, UseSqlServer and the retry policy are
    /// applied again on top of them.
    /// </summary>
    public AppDbContext(DbContextOptions options) : base(options)
    {
        Database.SetCommandTimeout(30000);
    }



    /// <summary>
    /// The settings file is read and decrypted each time a context instance is configured. The
    /// retry policy retries transient SQL Server failures up to 5 times, with delays capped at 10
    /// seconds. A null errorNumbersToAdd keeps only the provider's built-in list of transient error
    /// numbers.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        var currentDir = Environment.CurrentDirectory;
        if (File.Exists(currentDir + "\\connection.settings"))
        {
            using (StreamReader sr = new StreamReader(currentDir + "\\connection.settings"))
            {
                var cn = Coder.Decrypt(sr.ReadToEnd(), "dBconnect");
                optionsBuilder.UseSqlServer(cn, builder =>
                {
                    builder.EnableRetryOnFailure(
                        maxRetryCount: 5,
                        maxRetryDelay: TimeSpan.FromSeconds(10),
                        errorNumbersToAdd: null);
                });
                base.OnConfiguring(optionsBuilder);
            }
        }
        else
        {
            // On this branch no provider is configured, so after the message the context has no
            // database to talk to.
            MessageBox.Show("Ошибка подключения к базе данных", "Message", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {

        // These foreign keys are required. By EF Core convention, required relationships delete
        // dependents with their principal, so removing a City removes its Hotels, and those remove
        // their SubHotels and room categories.
        modelBuilder.Entity<City>().HasMany(e => e.Hotels).WithOne(e => e.City).HasForeignKey(e => e.city_id).IsRequired();
        modelBuilder.Entity<Hotel>().HasMany(e => e.SubHotels).WithOne(e => e.Hotel).HasForeignKey(e => e.hotel_id).IsRequired();
        modelBuilder.Entity<SubHotelDict>().HasMany(e => e.SubHotels).WithOne(e => e.SubHotelDict).HasForeignKey(e => e.subhotel_id).IsRequired();
        modelBuilder.Entity<SubHotel>().HasMany(e => e.RoomCategories).WithOne(e => e.SubHotel).HasForeignKey(e => e.SubHotelId).IsRequired();

        modelBuilder.Entity<Contract>().HasMany(z=>z.Surcharges).WithOne(e=>e.Contaract).HasForeignKey(e=>e.contract_id).IsRequired();

        modelBuilder.Entity<RDict>().HasMany(z => z.RoomCategories).WithOne(e => e.RDict).HasForeignKey(e => e.rc_id).IsRequired();
        
        modelBuilder.Entity<Contract>().HasMany(e => e.RoomContracts).WithOne(e => e.Contract).HasForeignKey(e => e.contract_id).IsRequired();
        // Makes the relationship one-to-one and optional: a Contract has zero or one ContractSpo,
        // linked through ContractSpo.contract_id.
        modelBuilder.Entity<Contract>().HasOne(e => e.Spo).WithOne(e => e.Contract).HasForeignKey<ContractSpo>(e => e.contract_id).IsRequired(false);
            
        // Allows only one RoomCategoryEx per room category, hotel and settings set. Saving a
        // second row with the same three values fails at the database with a DbUpdateException.
        modelBuilder.Entity<RoomCategoryEx>().HasIndex(p => new
        {
            p.rc_id,
            p.hotel_id,
            p.AppSettingsId
        }).IsUnique();

        // Makes deletes cascade along a chain: removing a CityEx removes its HotelEx rows, and
        // each of those removes its RoomCategoryEx rows.
        modelBuilder.Entity<HotelEx>().HasOne(b => b.CityEx)
            .WithMany(a => a.Hotels).OnDelete(DeleteBehavior.Cascade);

        modelBuilder.Entity<RoomCategoryEx>().HasOne(b => b.HotelEx)
            .WithMany(a => a.RoomCategoryEx).OnDelete(DeleteBehavior.Cascade);

        // SQL Server refuses a second cascade path from AppSettings to a table, so these rows don't
        // cascade from AppSettings directly: they go with their CityEx, HotelEx or RoomCategoryEx.
        modelBuilder.Entity<HotelEx>().HasOne(b => b.AppSettings).WithMany().OnDelete(DeleteBehavior.NoAction);
        modelBuilder.Entity<RoomCategoryEx>().HasOne(b => b.AppSettings).WithMany().OnDelete(DeleteBehavior.NoAction);
        modelBuilder.Entity<ContractEx>().HasOne(b => b.AppSettings).WithMany().OnDelete(DeleteBehavior.NoAction);

        // Allows one CityEx per city within each AppSettings.
        modelBuilder.Entity<CityEx>().HasIndex(p => new
        {
            p.city_id,
            p.AppSettingsId
        }).IsUnique();

        // Makes PN_KEY unique within an AppSettings, not across the whole table. For example, two
        // rows with PN_KEY 7 can exist only under different AppSettingsId values.
        modelBuilder.Entity<Pansion>().HasIndex(p => new
        {
            p.AppSettingsId,
            p.PN_KEY
        }).IsUnique(true);

        // These single-column indexes serve filters on one occupancy column alone. The composite
        // index further down leads with RoomContractId, so it cannot serve such filters.
        modelBuilder.Entity<Price>().HasIndex(u => u.adult);
        modelBuilder.Entity<Price>().HasIndex(u => u.child);
        modelBuilder.Entity<Price>().HasIndex(u => u.adult_exb);
        modelBuilder.Entity<Price>().HasIndex(u => u.child_exb);
        modelBuilder.Entity<Price>().HasIndex(u => u.child_abf);

        modelBuilder.Entity<City>().HasIndex(u => u.cityname);
        modelBuilder.Entity<Hotel>().HasIndex(u => u.hotelname);
        
        modelBuilder.Entity<HPlacement>().HasIndex(u => u.Placement);


        // HasDatabaseName fixes the index names that migrations emit. Renaming one produces a
        // migration that drops and recreates that index.
        modelBuilder.Entity<Hotel>()
            .HasIndex(h => h.city_id)
            .HasDatabaseName("IX_Hotels_city_id");

        modelBuilder.Entity<Hotel>()
            .HasIndex(h => h.hotel_id)
            .HasDatabaseName("IX_Hotels_hotel_id");

        modelBuilder.Entity<SubHotel>()
            .HasIndex(sh => sh.hotel_id)
            .HasDatabaseName("IX_SubHotels_hotel_id");

        modelBuilder.Entity<SubHotel>()
            .HasIndex(sh => sh.subhotel_id)
            .HasDatabaseName("IX_SubHotels_subhotel_id");

        modelBuilder.Entity<RoomCategory>()
            .HasIndex(rc => rc.SubHotelId)
            .HasDatabaseName("IX_RoomCategory_SubHotelId");

        modelBuilder.Entity<RoomCategory>()
            .HasIndex(rc => rc.rc_id)
            .HasDatabaseName("IX_RoomCategory_rc_id");

        modelBuilder.Entity<Contract>()
            .HasIndex(c => c.contract_id)
            .HasDatabaseName("IX_Contracts_contract_id");

        modelBuilder.Entity<RoomContract>()
            .HasIndex(rc => rc.contract_id)
            .HasDatabaseName("IX_RoomContracts_contract_id");

        modelBuilder.Entity<ContractSpo>()
            .HasIndex(cs => cs.contract_id)
            .HasDatabaseName("IX_ContractSpos_contract_id");

        modelBuilder.Entity<HotelEx>()
            .HasIndex(he => he.hotel_id)
            .HasDatabaseName("IX_HotelExs_hotel_id");

        modelBuilder.Entity<HotelEx>()
            .HasIndex(he => he.city_id)
            .HasDatabaseName("IX_HotelExs_city_id");

        modelBuilder.Entity<HotelEx>()
            .HasIndex(he => he.AppSettingsId)
            .HasDatabaseName("IX_HotelExs_AppSettingsId");

        modelBuilder.Entity<CityEx>()
            .HasIndex(ce => ce.city_id)
            .HasDatabaseName("IX_CitiesEx_city_id");

        modelBuilder.Entity<RoomCategoryEx>()
            .HasIndex(rce => rce.hotel_id)
            .HasDatabaseName("IX_RoomCategoryEx_hotel_id");

        // IsDescending with no arguments makes every column of the index descending, which suits
        // newest-first reads of the history.
        modelBuilder.Entity<AttachHistory>()
            .HasIndex(ah => ah.Date)
            .HasDatabaseName("IX_AttachHistory_Date")
            .IsDescending();

        modelBuilder.Entity<UpdateServerHistory>()
            .HasIndex(ush => ush.TimeStamp)
            .HasDatabaseName("IX_UpdateServerHistory_TimeStamp");

        modelBuilder.Entity<HotelRoom>()
            .HasIndex(hr => new { hr.HR_RMKEY, hr.HR_RCKEY })
            .HasDatabaseName("IX_HotelRooms_RMKEY_RCKEY");

        // Only rows whose partner_id is non-null and above zero enter this index. SQL Server uses
        // a filtered index only when a query's predicate implies that filter. The filter is raw
        // SQL with bracketed column names, so renaming partner_id also requires changing this
        // string.
        modelBuilder.Entity<HotelEx>()
            .HasIndex(he => new { he.partner_id, he.AppSettingsId, he.isLoad })
            .HasDatabaseName("IX_HotelExs_partnerId_AppSettingsId_isLoad")
            .HasFilter("[partner_id] IS NOT NULL AND [partner_id] > 0");

        // Queries that filter on AppSettingsId alone cannot seek on this index, because it leads
        // with hotel_id. The separate AppSettingsId index below covers that case.
        modelBuilder.Entity<RoomCategoryEx>()
            .HasIndex(rce => new { rce.hotel_id, rce.AppSettingsId, rce.partner_id })
            .HasDatabaseName("IX_RoomCategoryEx_hotelId_AppSettingsId_partnerId");

        modelBuilder.Entity<RoomCategoryEx>()
            .HasIndex(rce => rce.AppSettingsId)
            .HasDatabaseName("IX_RoomCategoryEx_AppSettingsId");



        modelBuilder.Entity<Price>()
            .HasIndex(p => p.RoomContractId)
            .HasDatabaseName("IX_Prices_RoomContractId");

        // Lets one room contract's price for an exact occupancy be found with a single index seek
        // across all six columns.
        modelBuilder.Entity<Price>()
            .HasIndex(p => new { p.RoomContractId, p.adult, p.child, p.adult_exb, p.child_exb, p.child_abf })
            .HasDatabaseName("IX_Prices_RoomContractId_Composition");

        modelBuilder.Entity<RoomContract>()
            .HasIndex(rc => rc.RoomCategoryId)
            .HasDatabaseName("IX_RoomContracts_RoomCategoryId");

        // Indexes the full meal combination within a settings set, so a board type can be matched
        // by its breakfast, lunch and dinner flags.
        modelBuilder.Entity<Pansion>()
            .HasIndex(p => new { p.AppSettingsId, p.isbreakfast_adult, p.isbreakfast_child,
                p.islunch_adult, p.islunch_child, p.isdinner_adult, p.isdinner_child })
            .HasDatabaseName("IX_Pansions_MealComposition");

        modelBuilder.Entity<HPlacement>()
            .HasIndex(hp => hp.AppSettingsId)
            .HasDatabaseName("IX_HPlacements_AppSettingsId");
        
        

        base.OnModelCreating(modelBuilder);

    }
}
