/*
 * Adds a non-nullable bit column isLoad to Prices and to Contracts, writing false into every
 * existing row, and drops both columns again when the migration is reverted. EF Core's migration
 * runner calls Up when a database is moved forward past this migration and Down when it is moved
 * back below it; the two methods mirror each other one column at a time and change nothing else.
 * BuildTargetModel never runs against the database: it rebuilds the full entity model as it stands
 * after Up, with every table, key, index, relationship and delete rule. In that model Price rows
 * sit under RoomContract, which depends on both RoomCategory and Contract, while CityEx, HotelEx,
 * RoomCategoryEx and ContractEx form a separate tree scoped by AppSettings.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.SqlServer.Metadata;
using Microsoft.EntityFrameworkCore;
using QuaneTia.Models;

#nullable disable
namespace QuaneTia.Migrations
{
    /// <summary>
    /// The string in Migration(...), not the class or file name, is the id EF Core records in
    /// __EFMigrationsHistory, and migrations are applied in ordinal order of that id. Renaming the
    /// id makes an already-applied database see this as a new, pending migration that tries to add
    /// isLoad a second time. DbContext(...) ties the migration to AppDbContext, so the tools only
    /// pick it up for that context.
    /// </summary>
    [DbContext(typeof(AppDbContext))]
    [Migration("20250409150357_09042501")]
    public class AddIsLoadColumns : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // On a table that already has rows, SQL Server rejects a NOT NULL column added without
            // a default. defaultValue: false fills every existing price with false, so nothing
            // counts as loaded until code sets the flag.
            migrationBuilder.AddColumn<bool>(
                name: "isLoad",
                table: "Prices",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Same rule as for Prices: every existing contract gets false. Only Prices and
            // Contracts gain isLoad here; the isLoad columns on CitiesEx, HotelExs, RoomCategoryEx
            // and ContractEx are neither added nor dropped by Up or Down.
            migrationBuilder.AddColumn<bool>(
                name: "isLoad",
                table: "Contracts",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down discards every stored flag. Running Up again brings the column back with false
            // on every row, not the previous values. On SQL Server, EF Core drops the column's
            // default constraint before dropping the column, so no separate step is needed for it.
            migrationBuilder.DropColumn(
                name: "isLoad",
                table: "Prices");

            // The two drops are independent of each other: isLoad is not a key, index or foreign
            // key column in either table, so they may run in either order.
            migrationBuilder.DropColumn(
                name: "isLoad",
                table: "Contracts");
        }

        /// <summary>
        /// Snapshot of the whole model as it stands after Up. EF Core compares against it when
        /// scaffolding or removing migrations; editing it never changes the database, only Up and
        /// Down do. For Contract and Price it must list isLoad, or the next scaffolded migration
        /// will try to add the column again.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // 128 is the SQL Server maximum identifier length; EF Core truncates generated
            // constraint and index names to fit it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Int keys marked ValueGeneratedOnAdd map to SQL Server IDENTITY columns unless a
            // property says otherwise.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // AppSettings is the parent of nine entity types in this snapshot: CityEx, ContractEx,
            // HPlacement, HotelCategory, HotelEx, Pansion, RoomCategoryEx, UploadSettings and
            // spoType each hold an AppSettingsId that points at this row's id.
            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    // The key is the lower-case property id, which HasKey below names with the
                    // same spelling; its value is generated by the database on insert.
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    // UseIdentityColumn creates the SQL Server column as IDENTITY, seed 1 and
                    // increment 1 unless stated otherwise; EF Core leaves id out of the INSERT and
                    // reads the generated value back into the entity after SaveChanges.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("id"));

                    // ConnectionString and the following Db, Password, Server and UserName columns
                    // lack IsRequired, so each is a nullable nvarchar(max) and a row may leave any
                    // of them null.
                    b.Property<string>("ConnectionString")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Db")
                        .HasColumnType("nvarchar(max)");

                    // PartnerName is the only required string in AppSettings; saving a row whose
                    // PartnerName is null fails with a NOT NULL error from SQL Server.
                    b.Property<string>("PartnerName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Password")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Server")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("UserName")
                        .HasColumnType("nvarchar(max)");

                    // adult and child are non-nullable ints, so a new AppSettings saved without
                    // setting them stores 0 in both.
                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.HasKey("id");

                    b.ToTable("AppSettings");
                });

            // ChangeRate has no relationship to any other entity in this snapshot, so nothing
            // cascades into or out of ChangeRates.
            modelBuilder.Entity("QuaneTia.Models.ChangeRate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // datetimeoffset stores the UTC offset with the value, unlike the datetime2
                    // columns elsewhere in this model; a Date of 10:00 at +03:00 and one of 07:00
                    // at +00:00 are the same instant and compare equal in SQL Server.
                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("datetimeoffset");

                    // C# float maps to real, a 4-byte single-precision type, so Coefficient keeps
                    // about 7 significant digits; 16777217, for example, cannot be held exactly
                    // and is stored as 16777216.
                    b.Property<float>("Coefficient")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("ChangeRates");
                });

            // City heads the chain City, Hotel, SubHotel, RoomCategory, RoomContract, Price; none
            // of these tables carries an AppSettingsId, unlike CityEx and the other Ex tables.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    // No ValueGeneratedOnAdd here, so the database never generates city_id. Code
                    // must set it before insert, and a repeated value fails on the primary key.
                    // Contract, Hotel, HotelRoom, RDict, SubHotelDict and ContractSpo keys follow
                    // the same rule.
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    // CountryId must hold the Id of an existing Country row; the relationship
                    // block further down makes it a required, cascading foreign key.
                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    // cityname is required, so a City with a null name is rejected by SQL Server
                    // on save.
                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("city_id");

                    // EF Core by convention creates a non-unique index on each foreign key column;
                    // CountryId here is one, and most single-column HasIndex calls below sit on
                    // foreign keys in the same way.
                    b.HasIndex("CountryId");

                    b.ToTable("Cities");
                });

            // CityEx holds its own city_id, cityname and CountryId under an identity key Id;
            // city_id here is a plain column with no foreign key to City, so a CityEx can name a
            // city_id that has no City row.
            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // isAttach is a nullable string column, not a flag; HotelEx, RoomCategoryEx,
                    // ContractEx, HotelCategory, HPlacement and spoType declare it the same way.
                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    // isLoad is a non-nullable bit in CityEx as well; a CityEx created in code
                    // starts with false, the CLR default for bool.
                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    // partner_id is nullable here, as in HotelEx, RoomCategoryEx and ContractEx,
                    // but a required int in HPlacement, HotelCategory and spoType.
                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    // The composite unique index below holds AppSettingsId only as its second
                    // column, so a lookup by AppSettingsId alone cannot seek on it and uses this
                    // separate index instead.
                    b.HasIndex("AppSettingsId");

                    b.HasIndex("CountryId");

                    // A city_id can appear only once per AppSettings row; adding the same city
                    // again under the same settings violates this index.
                    b.HasIndex("city_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("CitiesEx");
                });

            // Contract rows are the parents of RoomContract and spo rows, many of each, and of at
            // most one ContractSpo.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    // contract_id is supplied by code, not generated; RoomContract and spo rows
                    // refer to it.
                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    // TimeStamp is a plain bigint that code must fill; it is not configured as a
                    // rowversion or concurrency token, so EF Core neither checks nor updates it on
                    // save.
                    b.Property<long>("TimeStamp")
                        .HasColumnType("bigint");

                    // currency is required and unbounded; a Contract saved with a null currency is
                    // rejected by SQL Server.
                    b.Property<string>("currency")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // datetime2 keeps no offset and no DateTimeKind; startseason and endseason are
                    // stored as given and come back with Kind Unspecified.
                    b.Property<DateTime>("endseason")
                        .HasColumnType("datetime2");

                    // Mirrors the column added in Up. No default is declared in the model, so a
                    // Contract inserted through EF Core sends its own bool value, false unless
                    // code sets it.
                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    // season_id is a plain int with no foreign key in this model.
                    b.Property<int>("season_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("contract_id");

                    b.ToTable("Contracts");
                });

            // ContractEx rows belong to a RoomCategoryEx; contract_id, hotel_id and rc_id are
            // plain columns with no foreign key, so only AppSettingsId, RoomCategoryExId and
            // spoExId are checked by the database.
            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // HPlacement here is a nullable string column, not a reference to the
                    // HPlacements table; no foreign key links the two.
                    b.Property<string>("HPlacement")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("RoomCategoryExId")
                        .HasColumnType("int");

                    // The occupancy counts adult, adult_exb, child, child_abf and child_exb are
                    // nullable here, whereas Price declares the same names as non-nullable int.
                    b.Property<int?>("adult")
                        .HasColumnType("int");

                    b.Property<int?>("adult_exb")
                        .HasColumnType("int");

                    // The meal and extra-bed amounts in ContractEx are nullable real, so a missing
                    // amount is stored as NULL rather than 0.
                    b.Property<float?>("breakfast_adult")
                        .HasColumnType("real");

                    b.Property<float?>("breakfast_child")
                        .HasColumnType("real");

                    // breakfast_included is a non-nullable bit here but a nullable int in Price,
                    // so values moved between the two tables change type.
                    b.Property<bool>("breakfast_included")
                        .HasColumnType("bit");

                    b.Property<int?>("child")
                        .HasColumnType("int");

                    b.Property<int?>("child_abf")
                        .HasColumnType("int");

                    b.Property<int?>("child_exb")
                        .HasColumnType("int");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    // createdate is nullable, while startseason and endseason below are required
                    // datetime2 values.
                    b.Property<DateTime?>("createdate")
                        .HasColumnType("datetime2");

                    b.Property<float?>("dinner_adult")
                        .HasColumnType("real");

                    b.Property<float?>("dinner_child")
                        .HasColumnType("real");

                    b.Property<DateTime>("endseason")
                        .HasColumnType("datetime2");

                    b.Property<float?>("exb_adult")
                        .HasColumnType("real");

                    b.Property<float?>("exb_child")
                        .HasColumnType("real");

                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<float?>("lunch_adult")
                        .HasColumnType("real");

                    b.Property<float?>("lunch_child")
                        .HasColumnType("real");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    // price is a non-nullable real, as in Price, so it carries single-precision
                    // rounding: 0.1 is held as about 0.100000001.
                    b.Property<float>("price")
                        .HasColumnType("real");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    // spoExId is the nullable foreign key of the one-to-one link to spoEx,
                    // configured in the relationship block for ContractEx.
                    b.Property<int?>("spoExId")
                        .HasColumnType("int");

                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("RoomCategoryExId");

                    // The filter lets any number of ContractEx rows leave spoExId null, while a
                    // non-null spoExId can appear on at most one row. This enforces the one-to-one
                    // link to spoEx configured further down.
                    b.HasIndex("spoExId")
                        .IsUnique()
                        .HasFilter("[spoExId] IS NOT NULL");

                    b.ToTable("ContractEx");
                });

            // ContractSpo repeats many spo columns but is keyed by a code-supplied SPO_ID and tied
            // one-to-one to Contract through contract_id, whereas spo has an identity Id and many
            // rows per Contract.
            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    b.Property<int>("SPO_ID")
                        .HasColumnType("int");

                    // BOOKINGINADVANCETERM, MINSTAYNIGHT, NONREFUNDABLE and STRICTDATES are
                    // non-nullable ints, so they store 0 when code leaves them unset.
                    b.Property<int>("BOOKINGINADVANCETERM")
                        .HasColumnType("int");

                    // The booking period dates are required datetime2 values; an unset DateTime is
                    // saved as DateTime.MinValue, which datetime2 accepts.
                    b.Property<DateTime>("BOOKINGPERIODEND")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("BOOKINGPERIODSTART")
                        .HasColumnType("datetime2");

                    // IS_EXB_FOC, IS_MEAL_INCLUDED_ATBONUSNIGHTS and MAXBONUSNIGHT are nullable,
                    // so NULL and 0 stay distinct in these columns.
                    b.Property<int?>("IS_EXB_FOC")
                        .HasColumnType("int");

                    b.Property<int?>("IS_MEAL_INCLUDED_ATBONUSNIGHTS")
                        .HasColumnType("int");

                    b.Property<int?>("MAXBONUSNIGHT")
                        .HasColumnType("int");

                    b.Property<int>("MINSTAYNIGHT")
                        .HasColumnType("int");

                    b.Property<int>("NONREFUNDABLE")
                        .HasColumnType("int");

                    // SPONO may be null, while SPO_KIND below is required.
                    b.Property<string>("SPONO")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SPO_KIND")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("STRICTDATES")
                        .HasColumnType("int");

                    // BonusNote is a nullable nvarchar(max), declared the same way in spo.
                    b.Property<string>("BonusNote")
                        .HasColumnType("nvarchar(max)");

                    // contract_id is both the foreign key to Contract and the only column of the
                    // unique index below.
                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.HasKey("SPO_ID");

                    // Unique on contract_id, so a contract has at most one ContractSpo. A second
                    // insert for the same contract fails, which matches the WithOne("Spo")
                    // mapping.
                    b.HasIndex("contract_id")
                        .IsUnique();

                    b.ToTable("ContractSpos");
                });

            // Country uses an identity Id, so unlike City its key is never set by code; both City
            // and CityEx rows point to it and are deleted with it.
            modelBuilder.Entity("QuaneTia.Models.Country", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Lname, Name and cn_code are all required; master_id, partner_id and samo_id
                    // below are optional.
                    b.Property<string>("Lname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("cn_code")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("Countries");
                });

            // Cource stands alone: no relationship in this snapshot refers to it or from it.
            modelBuilder.Entity("QuaneTia.Models.Cource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Date is a required datetime2; value is a single-precision real with about 7
                    // significant digits.
                    b.Property<DateTime>("Date")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<float>("value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("Cources");
                });

            // HPlacement rows belong to an AppSettings and are deleted with it; HPlacement has no
            // isLoad column.
            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // Placement is capped at nvarchar(450) because it is an index key below, and
                    // nvarchar(max) cannot be an index key on SQL Server. 450 characters × 2 bytes
                    // = 900 bytes, the SQL Server limit for a nonclustered index key.
                    b.Property<string>("Placement")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ishAttach")
                        .HasColumnType("nvarchar(max)");

                    // partner_id and partnerh_id are required ints here, so each HPlacement row
                    // carries both values, 0 if code sets neither.
                    b.Property<int>("partner_id")
                        .HasColumnType("int");

                    b.Property<int>("partnerh_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    // This index on Placement is not unique, so the same Placement text can appear
                    // on several rows, even under one AppSettings.
                    b.HasIndex("Placement");

                    b.ToTable("HPlacements");
                });

            // Hotel keys come from code through hotel_id; each Hotel belongs to one City and owns
            // its SubHotels.
            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    // IsBaseLoad and IsHide are non-nullable bits that start as false for a Hotel
                    // created in code.
                    b.Property<bool>("IsBaseLoad")
                        .HasColumnType("bit");

                    b.Property<bool>("IsHide")
                        .HasColumnType("bit");

                    // LastTimeStamp is a plain bigint filled by code, with no rowversion behavior.
                    b.Property<long>("LastTimeStamp")
                        .HasColumnType("bigint");

                    // LastUpdated is required; an unset DateTime is stored as DateTime.MinValue,
                    // which datetime2 can hold but the older datetime type cannot.
                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    // child_minage and child_maxage are nullable, so a Hotel may leave either of
                    // them NULL.
                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    // city_id is the required foreign key to City.city_id, so the City row must
                    // exist before its Hotel is saved.
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("hotelclass_id")
                        .HasColumnType("int");

                    b.Property<string>("hotelname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("path")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("photo")
                        .HasColumnType("nvarchar(max)");

                    // stars is a required string, not a number; HotelEx declares it the same way.
                    b.Property<string>("stars")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("hotel_id");

                    b.HasIndex("city_id");

                    b.ToTable("Hotels");
                });

            // HotelCategory rows belong to an AppSettings and are deleted with it.
            modelBuilder.Entity("QuaneTia.Models.HotelCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("partner_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.ToTable("HotelCategories");
                });

            // HotelEx holds hotel_id, city_id and cityname as plain columns with no foreign key to
            // Hotel or City; only AppSettingsId and CityExId are enforced, and no unique index
            // limits repeated hotel_id values.
            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // CityExId is the required foreign key to CityEx.Id, the identity key, not to
                    // CityEx.city_id.
                    b.Property<int>("CityExId")
                        .HasColumnType("int");

                    b.Property<bool>("IsHide")
                        .HasColumnType("bit");

                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<string>("hotelname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<string>("stars")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("CityExId");

                    b.ToTable("HotelExs");
                });

            // HotelRoom stands alone with a code-supplied key HR_KEY; HR_ACKEY, HR_RCKEY and
            // HR_RMKEY are plain ints with no foreign keys in this model.
            modelBuilder.Entity("QuaneTia.Models.HotelRoom", b =>
                {
                    b.Property<int>("HR_KEY")
                        .HasColumnType("int");

                    b.Property<int>("HR_ACKEY")
                        .HasColumnType("int");

                    // HR_AGEFROM and HR_AGETO are nullable smallint, range -32768 to 32767;
                    // HR_MAIN below is a required smallint.
                    b.Property<short?>("HR_AGEFROM")
                        .HasColumnType("smallint");

                    b.Property<short?>("HR_AGETO")
                        .HasColumnType("smallint");

                    b.Property<short>("HR_MAIN")
                        .HasColumnType("smallint");

                    b.Property<int>("HR_RCKEY")
                        .HasColumnType("int");

                    b.Property<int>("HR_RMKEY")
                        .HasColumnType("int");

                    b.HasKey("HR_KEY");

                    b.ToTable("HotelRooms");
                });

            // Pansion rows belong to an AppSettings and are deleted with it.
            modelBuilder.Entity("QuaneTia.Models.Pansion", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // PN_CODE is required while PN_NAME is optional.
                    b.Property<string>("PN_CODE")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("PN_KEY")
                        .HasColumnType("int");

                    b.Property<string>("PN_NAME")
                        .HasColumnType("nvarchar(max)");

                    // The six meal flags are non-nullable bits that start as false for a Pansion
                    // created in code.
                    b.Property<bool>("isbreakfast_adult")
                        .HasColumnType("bit");

                    b.Property<bool>("isbreakfast_child")
                        .HasColumnType("bit");

                    b.Property<bool>("isdinner_adult")
                        .HasColumnType("bit");

                    b.Property<bool>("isdinner_child")
                        .HasColumnType("bit");

                    b.Property<bool>("islunch_adult")
                        .HasColumnType("bit");

                    b.Property<bool>("islunch_child")
                        .HasColumnType("bit");

                    b.HasKey("Id");

                    // PN_KEY is unique within one AppSettings row, but the same PN_KEY may repeat
                    // under different settings.
                    b.HasIndex("AppSettingsId", "PN_KEY")
                        .IsUnique();

                    b.ToTable("Pansions");
                });

            // Partner stands alone: CityId, master_id, master_usd, partner_id, samo_id and
            // samo_usd are plain nullable ints with no foreign keys in this model.
            modelBuilder.Entity("QuaneTia.Models.Partner", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int?>("CityId")
                        .HasColumnType("int");

                    b.Property<string>("address")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("email")
                        .HasColumnType("nvarchar(max)");

                    // lname and name are required; the contact columns that follow are nullable.
                    b.Property<string>("lname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    b.Property<int?>("master_usd")
                        .HasColumnType("int");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("officialname")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("owner")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<string>("phones")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("phprefix")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    b.Property<int?>("samo_usd")
                        .HasColumnType("int");

                    b.Property<string>("skey")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("www")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("Partners");
                });

            // Each Price row belongs to exactly one RoomContract through RoomContractId.
            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // RoomContractId is the required foreign key to RoomContract.Id.
                    b.Property<int>("RoomContractId")
                        .HasColumnType("int");

                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int>("adult_exb")
                        .HasColumnType("int");

                    b.Property<float?>("breakfast_adult")
                        .HasColumnType("real");

                    b.Property<float?>("breakfast_child")
                        .HasColumnType("real");

                    // breakfast_included is a nullable int here, not a bit as in ContractEx.
                    b.Property<int?>("breakfast_included")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.Property<int>("child_abf")
                        .HasColumnType("int");

                    b.Property<int>("child_exb")
                        .HasColumnType("int");

                    // combination, dbl_available and twin_available are required ints and store 0
                    // when code leaves them unset.
                    b.Property<int>("combination")
                        .HasColumnType("int");

                    b.Property<int>("dbl_available")
                        .HasColumnType("int");

                    b.Property<float?>("dinner_adult")
                        .HasColumnType("real");

                    b.Property<float?>("dinner_child")
                        .HasColumnType("real");

                    b.Property<float?>("exb_adult")
                        .HasColumnType("real");

                    b.Property<float?>("exb_child")
                        .HasColumnType("real");

                    // Mirrors the Prices column added in Up; it follows the same default rule as
                    // Contract.isLoad.
                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<float?>("lunch_adult")
                        .HasColumnType("real");

                    b.Property<float?>("lunch_child")
                        .HasColumnType("real");

                    b.Property<float>("price")
                        .HasColumnType("real");

                    // ts is a plain bigint set by code; EF Core does not treat it as a concurrency
                    // token.
                    b.Property<long>("ts")
                        .HasColumnType("bigint");

                    b.Property<int>("twin_available")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    // The index on RoomContractId serves both loading a RoomContract's Prices and
                    // finding the rows the cascade delete from RoomContract removes.
                    b.HasIndex("RoomContractId");

                    // adult, adult_exb, child, child_abf and child_exb each get their own
                    // non-unique index although none is a foreign key; every Price insert, and
                    // every update that changes one of them, also maintains these five indexes.
                    b.HasIndex("adult");

                    b.HasIndex("adult_exb");

                    b.HasIndex("child");

                    b.HasIndex("child_abf");

                    b.HasIndex("child_exb");

                    b.ToTable("Prices");
                });

            // RDict is a dictionary keyed by a code-supplied WSI_GUIDESROOMCATEGORY_ID;
            // RoomCategory.rc_id refers to it, and deleting an RDict row cascades to those
            // RoomCategory rows.
            modelBuilder.Entity("QuaneTia.Models.RDict", b =>
                {
                    b.Property<int>("WSI_GUIDESROOMCATEGORY_ID")
                        .HasColumnType("int");

                    // 60 characters at most. SQL Server rejects a longer name at save time with a
                    // truncation error, because EF Core does not trim it.
                    b.Property<string>("CATEGORYNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESROOMCATEGORY_ID");

                    b.ToTable("RDicts");
                });

            // RoomCategory joins a SubHotel to an RDict entry; both foreign keys are required and
            // indexed, and the table keeps the singular name RoomCategory.
            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("SubHotelId")
                        .HasColumnType("int");

                    // rc_id here is a foreign key to RDict, unlike rc_id in RoomCategoryEx and
                    // ContractEx, which are plain columns.
                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("SubHotelId");

                    b.HasIndex("rc_id");

                    b.ToTable("RoomCategory");
                });

            // RoomCategoryEx belongs to a HotelEx and an AppSettings and owns ContractEx rows;
            // hotel_id and rc_id are plain columns used by the unique index, not foreign keys.
            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // HotelExId is the required foreign key to HotelEx.Id.
                    b.Property<int>("HotelExId")
                        .HasColumnType("int");

                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<string>("ishAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<int?>("partnerh_id")
                        .HasColumnType("int");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.Property<string>("roomcategoryname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("HotelExId");

                    // A room category (rc_id) of a hotel may exist only once per AppSettings row.
                    b.HasIndex("rc_id", "hotel_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("RoomCategoryEx");
                });

            // RoomContract has its own identity key and two required foreign keys, RoomCategoryId
            // and contract_id; it owns the Price rows.
            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("RoomCategoryId")
                        .HasColumnType("int");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("RoomCategoryId");

                    b.HasIndex("contract_id");

                    b.ToTable("RoomContracts");
                });

            // RoomType stands alone; master_id and samo_id are plain nullable ints with no foreign
            // keys.
            modelBuilder.Entity("QuaneTia.Models.RoomType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    // name_lat, name_origin and roomcategoryname are all required.
                    b.Property<string>("name_lat")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("name_origin")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("roomcategoryname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("RoomTypes");
                });

            // SSettings stands alone; its ConnectionString is required, whereas the one in
            // AppSettings is nullable.
            modelBuilder.Entity("QuaneTia.Models.SSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("ConnectionString")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // currencyId, jaldalixCityId, jaldalixId, mealId, partnerType, regionId and
                    // stateId are required ints and store 0 if code leaves them unset.
                    b.Property<int>("currencyId")
                        .HasColumnType("int");

                    b.Property<int>("jaldalixCityId")
                        .HasColumnType("int");

                    b.Property<int>("jaldalixId")
                        .HasColumnType("int");

                    b.Property<int>("mealId")
                        .HasColumnType("int");

                    b.Property<int>("partnerType")
                        .HasColumnType("int");

                    b.Property<int>("regionId")
                        .HasColumnType("int");

                    // rootId is a smallint, the only short in this entity, with range -32768 to
                    // 32767.
                    b.Property<short>("rootId")
                        .HasColumnType("smallint");

                    b.Property<int>("stateId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("SSettings");
                });

            // SubHotel links a Hotel to a SubHotelDict entry under its own identity key and owns
            // RoomCategory rows.
            modelBuilder.Entity("QuaneTia.Models.SubHotel", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    // subhotel_id is a required foreign key to SubHotelDict.WSI_GUIDESSUBHOTEL_ID,
                    // not this table's key.
                    b.Property<int>("subhotel_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("hotel_id");

                    b.HasIndex("subhotel_id");

                    b.ToTable("SubHotels");
                });

            // SubHotelDict is a dictionary with a code-supplied key; SubHotel rows refer to it.
            modelBuilder.Entity("QuaneTia.Models.SubHotelDict", b =>
                {
                    b.Property<int>("WSI_GUIDESSUBHOTEL_ID")
                        .HasColumnType("int");

                    // Same 60-character limit as RDict.CATEGORYNAME.
                    b.Property<string>("SUBHOTELNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESSUBHOTEL_ID");

                    b.ToTable("SubHotelDicts");
                });

            // USDCource stands alone; no relationship in this snapshot touches it.
            modelBuilder.Entity("QuaneTia.Models.USDCource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // C# double maps to SQL Server float, an 8-byte type with about 15 significant
                    // digits; it is C# float that maps to real elsewhere in this model.
                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.ToTable("USDCources");
                });

            // UpdateServerHistory stands alone; ChangedId is a plain int with no foreign key.
            modelBuilder.Entity("QuaneTia.Models.UpdateServerHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("ChangedId")
                        .HasColumnType("int");

                    // Entry and Method are required; TimeStamp below is a plain bigint set by
                    // code.
                    b.Property<string>("Entry")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Method")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<long>("TimeStamp")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    b.ToTable("UpdateServerHistories");
                });

            // UploadSettings rows belong to an AppSettings and are deleted with it.
            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // The CO_ string columns are nullable; CO_CreateDate and CO_Id are required,
                    // while CO_SaleDateBeg, CO_SaleDateEnd, CO_SPOTypeId and CO_SeasonId may be
                    // NULL.
                    b.Property<string>("CO_Code")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("CO_Comment")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("CO_CreateDate")
                        .HasColumnType("datetime2");

                    b.Property<string>("CO_Description")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("CO_Id")
                        .HasColumnType("int");

                    b.Property<string>("CO_Name")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("CO_Rate")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("CO_SPOTypeId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("CO_SaleDateBeg")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("CO_SaleDateEnd")
                        .HasColumnType("datetime2");

                    b.Property<int?>("CO_SeasonId")
                        .HasColumnType("int");

                    // CurrentCource is a double mapped to 8-byte float, as in USDCource.
                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastTime")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

                    // PaketId and serviceId are required ints with no foreign keys; paketName and
                    // paketLName below are required strings.
                    b.Property<int>("PaketId")
                        .HasColumnType("int");

                    b.Property<string>("paketLName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("paketName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("serviceId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.ToTable("UploadSettings");
                });

            // spo has an identity key Id and refers to Contract through ContractId; its SPO_ID is
            // a nullable plain column, unlike ContractSpo, where SPO_ID is the code-supplied key.
            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("BOOKINGINADVANCETERM")
                        .HasColumnType("int");

                    b.Property<DateTime>("BOOKINGPERIODEND")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("BOOKINGPERIODSTART")
                        .HasColumnType("datetime2");

                    // ContractId is the required foreign key to Contract.contract_id, indexed for
                    // lookups by contract.
                    b.Property<int>("ContractId")
                        .HasColumnType("int");

                    b.Property<int?>("IS_EXB_FOC")
                        .HasColumnType("int");

                    b.Property<int?>("IS_MEAL_INCLUDED_ATBONUSNIGHTS")
                        .HasColumnType("int");

                    b.Property<int?>("MAXBONUSNIGHT")
                        .HasColumnType("int");

                    b.Property<int>("MINSTAYNIGHT")
                        .HasColumnType("int");

                    b.Property<int>("NONREFUNDABLE")
                        .HasColumnType("int");

                    b.Property<string>("SPONO")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("SPO_ID")
                        .HasColumnType("int");

                    b.Property<string>("SPO_KIND")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("STRICTDATES")
                        .HasColumnType("int");

                    b.Property<string>("BonusNote")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("ContractId");

                    b.ToTable("spos");
                });

            // spoEx carries a subset of the spo columns; ContracExtId is a plain int with no
            // foreign key, and the link to ContractEx runs the other way, through
            // ContractEx.spoExId.
            modelBuilder.Entity("QuaneTia.Models.spoEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("BOOKINGINADVANCETERM")
                        .HasColumnType("int");

                    b.Property<DateTime>("BOOKINGPERIODEND")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("BOOKINGPERIODSTART")
                        .HasColumnType("datetime2");

                    b.Property<int>("ContracExtId")
                        .HasColumnType("int");

                    b.Property<int>("MINSTAYNIGHT")
                        .HasColumnType("int");

                    b.Property<int>("NONREFUNDABLE")
                        .HasColumnType("int");

                    b.Property<string>("SPO_KIND")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("STRICTDATES")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("spoEx");
                });

            // spoType rows belong to an AppSettings and are deleted with it; partner_id and
            // partnerh_id are required ints.
            modelBuilder.Entity("QuaneTia.Models.spoType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("partner_id")
                        .HasColumnType("int");

                    b.Property<int>("partnerh_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.ToTable("spoTypes");
                });

            // Cascade chain that starts here: deleting a Country removes its City rows, then their
            // Hotel, SubHotel, RoomCategory, RoomContract and Price rows in turn.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    // Required cascading foreign key from City.CountryId to Country.Id, with
                    // Country.Cities as the inverse collection.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("Cities")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Navigation registers City.Country as the reference EF Core fills in when the
                    // related Country is loaded or already tracked.
                    b.Navigation("Country");
                });

            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    // Every AppSettings relationship in this model is required. All but HotelEx's,
                    // RoomCategoryEx's and ContractEx's cascade; those rows go with their CityEx.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany("Cities")
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Country also cascades to CityEx, and from there to HotelEx, RoomCategoryEx
                    // and ContractEx, so deleting a Country clears both the City tree and the
                    // CityEx tree.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("CitiesEx")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("Country");
                });

            // ContractEx is already reachable from AppSettings along CityEx, HotelEx and
            // RoomCategoryEx, all cascading; a cascading AppSettingsId key would form a second
            // cascade path, which SQL Server refuses when the constraint is created.
            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    // WithMany() with no argument: AppSettings has no collection navigation for
                    // ContractEx, so these rows can only be reached from the ContractEx side.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Deleting a RoomCategoryEx removes its ContractEx rows.
                    b.HasOne("QuaneTia.Models.RoomCategoryEx", "RoomCategoryEx")
                        .WithMany("ContractEx")
                        .HasForeignKey("RoomCategoryExId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Not marked required, so a ContractEx may exist with no spoEx; the filtered
                    // unique index on spoExId keeps each spoEx paired with one ContractEx.
                    b.HasOne("QuaneTia.Models.spoEx", "spoExs")
                        .WithOne("ContractExs")
                        .HasForeignKey("QuaneTia.Models.ContractEx", "spoExId");

                    b.Navigation("AppSettings");

                    b.Navigation("RoomCategoryEx");

                    b.Navigation("spoExs");
                });

            // No OnDelete is written for this link, while the other required relationships in this
            // snapshot all state a delete behavior explicitly.
            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    // contract_id is a non-nullable int, so every ContractSpo must point to an
                    // existing Contract even though IsRequired is not written here.
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithOne("Spo")
                        .HasForeignKey("QuaneTia.Models.ContractSpo", "contract_id");

                    b.Navigation("Contract");
                });

            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
                    // HPlacement has no other parent, so this key alone decides when its rows are
                    // removed with an AppSettings.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    b.HasOne("QuaneTia.Models.City", "City")
                        .WithMany("Hotels")
                        .HasForeignKey("city_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("City");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelCategory", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    // A Cascade here would give SQL Server two cascade paths from AppSettings to
                    // HotelEx, directly and through CityEx, which it refuses when the constraint
                    // is created; with NoAction the database does not delete HotelEx rows through
                    // this key.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Deleting a CityEx removes its HotelEx rows and everything below them.
                    b.HasOne("QuaneTia.Models.CityEx", "CityEx")
                        .WithMany("Hotels")
                        .HasForeignKey("CityExId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("CityEx");
                });

            modelBuilder.Entity("QuaneTia.Models.Pansion", b =>
                {
                    // Pansion has no other parent, so this key alone decides when its rows are
                    // removed with an AppSettings.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    // Deleting a RoomContract removes all its Price rows, together with their
                    // isLoad flags.
                    b.HasOne("QuaneTia.Models.RoomContract", "RoomContract")
                        .WithMany("Prices")
                        .HasForeignKey("RoomContractId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("RoomContract");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    // Deleting a SubHotel removes its RoomCategory rows, and those take their
                    // RoomContract and Price rows with them.
                    b.HasOne("QuaneTia.Models.SubHotel", "SubHotel")
                        .WithMany("RoomCategories")
                        .HasForeignKey("SubHotelId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // rc_id refers to RDict's key, which code supplies. The RDict row must exist
                    // before a RoomCategory that uses it is saved, or the foreign key fails.
                    b.HasOne("QuaneTia.Models.RDict", "RDict")
                        .WithMany("RoomCategories")
                        .HasForeignKey("rc_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("RDict");

                    b.Navigation("SubHotel");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    // NoAction for the same reason as HotelEx: AppSettings already reaches
                    // RoomCategoryEx by cascade through CityEx and HotelEx, and SQL Server refuses
                    // a second cascading path.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Deleting a HotelEx removes its RoomCategoryEx rows and, through them, their
                    // ContractEx rows.
                    b.HasOne("QuaneTia.Models.HotelEx", "HotelEx")
                        .WithMany("RoomCategoryEx")
                        .HasForeignKey("HotelExId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("HotelEx");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    // Deleting a RoomCategory removes its RoomContract rows.
                    b.HasOne("QuaneTia.Models.RoomCategory", "RoomCategory")
                        .WithMany("RoomContracts")
                        .HasForeignKey("RoomCategoryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // A RoomContract depends on both a RoomCategory and a Contract; deleting
                    // either one removes the room contract and, by the Price relationship, its
                    // prices.
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithMany("RoomContracts")
                        .HasForeignKey("contract_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Contract");

                    b.Navigation("RoomCategory");
                });

            modelBuilder.Entity("QuaneTia.Models.SubHotel", b =>
                {
                    // Deleting a Hotel removes its SubHotel rows.
                    b.HasOne("QuaneTia.Models.Hotel", "Hotel")
                        .WithMany("SubHotels")
                        .HasForeignKey("hotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // subhotel_id must match an existing SubHotelDict row; deleting that
                    // dictionary row cascades to its SubHotels.
                    b.HasOne("QuaneTia.Models.SubHotelDict", "SubHotelDict")
                        .WithMany("SubHotels")
                        .HasForeignKey("subhotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Hotel");

                    b.Navigation("SubHotelDict");
                });

            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    // UploadSettings has AppSettings as its only parent, so this key alone decides
                    // when its rows are removed.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    // Required, with no inverse collection on Contract; deleting a Contract also
                    // removes its spo rows.
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithMany()
                        .HasForeignKey("ContractId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Contract");
                });

            modelBuilder.Entity("QuaneTia.Models.spoType", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            // These blocks only declare the inverse navigations; the foreign keys and delete rules
            // are set in the blocks above.
            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    // AppSettings exposes only Cities, the CityEx rows; the other eight dependents
                    // have no collection on this side.
                    b.Navigation("Cities");
                });

            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.Navigation("Hotels");
                });

            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    b.Navigation("Hotels");
                });

            // Contract exposes RoomContracts and Spo; spo rows have no inverse collection here, so
            // they cannot be loaded from a Contract through a navigation.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    b.Navigation("RoomContracts");

                    b.Navigation("Spo");
                });

            // Country exposes both Cities and CitiesEx, one for each of the two city tables that
            // cascade from it.
            modelBuilder.Entity("QuaneTia.Models.Country", b =>
                {
                    b.Navigation("Cities");

                    b.Navigation("CitiesEx");
                });

            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    b.Navigation("SubHotels");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.Navigation("RoomCategoryEx");
                });

            modelBuilder.Entity("QuaneTia.Models.RDict", b =>
                {
                    b.Navigation("RoomCategories");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.Navigation("RoomContracts");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.Navigation("ContractEx");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.Navigation("Prices");
                });

            modelBuilder.Entity("QuaneTia.Models.SubHotel", b =>
                {
                    b.Navigation("RoomCategories");
                });

            modelBuilder.Entity("QuaneTia.Models.SubHotelDict", b =>
                {
                    b.Navigation("SubHotels");
                });

            modelBuilder.Entity("QuaneTia.Models.spoEx", b =>
                {
                    // Marks the ContractExs navigation of spoEx as required in the model; this
                    // adds no column or constraint to spoEx itself.
                    b.Navigation("ContractExs")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
