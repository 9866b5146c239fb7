/*
 * Adds a required BOOKINGCODE text column to the ContractSpos table and takes it away again on
 * rollback. Entity Framework Core calls Up when the migration is applied and Down when it is
 * reverted. BuildTargetModel records the whole entity model as it stands once this migration has
 * run. The next migration is computed by comparing against that model, so it has to agree with
 * what Up leaves in the database. The model lists every table's columns, keys and indexes first,
 * then the relationships between tables, then the collection navigations on the parent side.
 */
using System;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <summary>
    /// DbContext ties this migration to AppDbContext, so the migration tools only pick it up for
    /// that context. The identifier string in Migration decides where this migration falls among
    /// the others. Once the migration is applied, that identifier is written to the migrations
    /// history table, and that row is how the tools know the migration has already run.
    /// </summary>
    [DbContext(typeof(AppDbContext))]
    [Migration("20250724085304_24072501")]
    public class AddBookingCodeToContractSpo : Migration
    {
        /// <summary>
        /// Makes a single schema change and touches no other table, so applying it leaves all
        /// existing ContractSpos rows and their other columns as they were.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is declared NOT NULL. SQL Server refuses to add a NOT NULL column to a
            // table that already has rows unless a default is given. The defaultValue fills every
            // existing row during the ALTER, so Up succeeds on a populated table. Rows inserted
            // later through the model must supply their own value, because the model marks
            // BOOKINGCODE as required.
            migrationBuilder.AddColumn<string>(
                name: "BOOKINGCODE",
                table: "ContractSpos",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "");
        }

        /// <summary>
        /// Reverses Up exactly, so that rolling back to the previous migration leaves ContractSpos
        /// with the shape it had before.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored booking code. If Up is applied again
            // afterwards, the rows come back holding only the default value, not their earlier
            // codes.
            migrationBuilder.DropColumn(
                name: "BOOKINGCODE",
                table: "ContractSpos");
        }

        /// <summary>
        /// Describes each entity by its full type name as a string rather than through the CLR
        /// classes. The recorded model therefore stays fixed even if the model classes are edited
        /// later. It must list BOOKINGCODE on ContractSpo; otherwise the next migration would try
        /// to add that column a second time.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // MaxIdentifierLength 128 matches SQL Server's limit on object names. Entity Framework
            // Core shortens longer derived names, such as index or key names, to fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the model-wide strategy for generated integer keys. Each entity below
            // that wants it still opts in on its own key property.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // AppSettings is the parent row that CityEx, ContractEx, HotelEx, HPlacement,
            // HotelCategory, Pansion, RoomCategoryEx, UploadSettings and spoType all point to
            // through their AppSettingsId columns. Of its string columns, only PartnerName is NOT
            // NULL.
            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    // ValueGeneratedOnAdd together with UseIdentityColumn means SQL Server assigns
                    // id on insert. Entity Framework Core reads the new value back during
                    // SaveChanges, so code should leave id at 0 on new objects and not set it
                    // itself.
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("id"));

                    b.Property<string>("ConnectionString")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Db")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("PartnerName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Password")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Server")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("UserName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.HasKey("id");

                    b.ToTable("AppSettings");
                });

            // Date is the only column in this model stored as datetimeoffset, so it keeps the UTC
            // offset. The other date columns are datetime2 and store no offset.
            modelBuilder.Entity("QuaneTia.Models.ChangeRate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("datetimeoffset");

                    // A C# float maps to SQL real, a 4-byte single-precision type that holds about
                    // seven significant digits. Coefficient, and the price and meal amounts
                    // further down, are therefore rounded to that precision when stored. For
                    // example, 1.23456789 comes back as roughly 1.234568.
                    b.Property<float>("Coefficient")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("ChangeRates");
                });

            // City has no value generation on city_id, so the caller must supply the key on
            // insert. Inserting a city_id that already exists fails on the primary key.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    // cityname is limited to 450 characters, not max, because it carries the index
                    // below. SQL Server cannot use an nvarchar(max) column as an index key, and
                    // 450 two-byte characters fit its 900-byte key limit.
                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.HasKey("city_id");

                    b.HasIndex("CountryId");

                    b.HasIndex("cityname");

                    b.ToTable("Cities");
                });

            // CityEx stores its own city_id, cityname and CountryId next to an AppSettingsId, with
            // an identity Id as the key. Here cityname is nvarchar(max) and carries no index,
            // unlike City.cityname.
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

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("CountryId");

                    // Each city_id can appear at most once for a given AppSettingsId. For example,
                    // (city_id 5, AppSettingsId 1) and (5, 2) can both exist, but a second (5, 1)
                    // is rejected.
                    b.HasIndex("city_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("CitiesEx");
                });

            // The key contract_id is supplied by the caller, not generated. ContractSpo,
            // RoomContract, Surcharg and spo rows all refer to this value.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.Property<string>("currency")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.HasKey("contract_id");

                    b.ToTable("Contracts");
                });

            // ContractEx belongs to one RoomCategoryEx and one AppSettings. It may also point to
            // one spoEx through spoExId. Most of its occupancy and meal columns are nullable here,
            // while Price declares adult, child and the extra-bed counts as NOT NULL.
            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<string>("HPlacement")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("RoomCategoryExId")
                        .HasColumnType("int");

                    b.Property<int?>("adult")
                        .HasColumnType("int");

                    b.Property<int?>("adult_exb")
                        .HasColumnType("int");

                    b.Property<float?>("breakfast_adult")
                        .HasColumnType("real");

                    b.Property<float?>("breakfast_child")
                        .HasColumnType("real");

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

                    b.Property<DateTime?>("createdate")
                        .HasColumnType("datetime2");

                    b.Property<float?>("dinner_adult")
                        .HasColumnType("real");

                    b.Property<float?>("dinner_child")
                        .HasColumnType("real");

                    // startseason and endseason are NOT NULL datetime2. The schema places no rule
                    // on their order; it is not enforced that startseason comes before endseason.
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

                    b.Property<float>("price")
                        .HasColumnType("real");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.Property<int?>("spoExId")
                        .HasColumnType("int");

                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("RoomCategoryExId");

                    // A plain unique index on a nullable column would let SQL Server accept only
                    // one NULL. The IS NOT NULL filter lets any number of ContractEx rows have no
                    // spoEx, while still allowing each non-null spoExId on only one ContractEx
                    // row, which is what keeps the relationship one-to-one.
                    b.HasIndex("spoExId")
                        .IsUnique()
                        .HasFilter("[spoExId] IS NOT NULL");

                    b.ToTable("ContractEx");
                });

            // ContractSpo takes its key SPO_ID from the caller. It holds a single set of offer
            // terms for one Contract, joined through contract_id.
            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    b.Property<int>("SPO_ID")
                        .HasColumnType("int");

                    // This is the column that Up adds, recorded as required here so the model
                    // matches the database after the migration. New entities must set BOOKINGCODE
                    // to a non-null string, or the insert fails.
                    b.Property<string>("BOOKINGCODE")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("BOOKINGINADVANCETERM")
                        .HasColumnType("int");

                    b.Property<DateTime>("BOOKINGPERIODEND")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("BOOKINGPERIODSTART")
                        .HasColumnType("datetime2");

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

                    b.Property<string>("SPO_KIND")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("STRICTDATES")
                        .HasColumnType("int");

                    b.Property<string>("BonusNote")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.HasKey("SPO_ID");

                    // The unique index allows only one ContractSpo per contract_id. This is what
                    // backs the one-to-one link with Contract.Spo declared in the relationships
                    // section; a second row for the same contract is rejected.
                    b.HasIndex("contract_id")
                        .IsUnique();

                    b.ToTable("ContractSpos");
                });

            // Country uses an identity Id. Cities and CitiesEx both refer to it through CountryId.
            // Name, Lname and cn_code are NOT NULL, and the three id columns after them are
            // nullable ints with no relationships declared.
            modelBuilder.Entity("QuaneTia.Models.Country", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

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

            modelBuilder.Entity("QuaneTia.Models.Cource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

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

            // Placement is capped at 450 characters so that it can be indexed. partner_id and
            // partnerh_id are NOT NULL here, whereas the same names are nullable on
            // RoomCategoryEx.
            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<string>("Placement")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ishAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("partner_id")
                        .HasColumnType("int");

                    b.Property<int>("partnerh_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("Placement");

                    b.ToTable("HPlacements");
                });

            // hotel_id is supplied by the caller. LastTimeStamp is a plain bigint, not a
            // rowversion or concurrency token, so only application code changes it and Entity
            // Framework Core does not check it on update.
            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<bool>("IsBaseLoad")
                        .HasColumnType("bit");

                    b.Property<bool>("IsHide")
                        .HasColumnType("bit");

                    b.Property<long>("LastTimeStamp")
                        .HasColumnType("bigint");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    // child_minage and child_maxage are nullable and have no check constraint, so
                    // the schema does not require the minimum to be at most the maximum.
                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("hotelclass_id")
                        .HasColumnType("int");

                    // hotelname is limited to 450 characters because it is indexed.
                    // HotelEx.hotelname is nvarchar(max) and has no index.
                    b.Property<string>("hotelname")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<string>("path")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("photo")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("stars")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("hotel_id");

                    b.HasIndex("city_id");

                    b.HasIndex("hotelname");

                    b.ToTable("Hotels");
                });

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

            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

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

            // HotelRoom takes its key HR_KEY from the caller. It takes part in no relationship in
            // this model: HR_ACKEY, HR_RCKEY and HR_RMKEY are plain ints with no foreign keys or
            // indexes, so nothing checks the values they hold.
            modelBuilder.Entity("QuaneTia.Models.HotelRoom", b =>
                {
                    b.Property<int>("HR_KEY")
                        .HasColumnType("int");

                    b.Property<int>("HR_ACKEY")
                        .HasColumnType("int");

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

            // The unique (AppSettingsId, PN_KEY) index allows each PN_KEY only once per
            // AppSettings. The six bit columns below are NOT NULL and default to false when not
            // set.
            modelBuilder.Entity("QuaneTia.Models.Pansion", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<string>("PN_CODE")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("PN_KEY")
                        .HasColumnType("int");

                    b.Property<string>("PN_NAME")
                        .HasColumnType("nvarchar(max)");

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

                    b.HasIndex("AppSettingsId", "PN_KEY")
                        .IsUnique();

                    b.ToTable("Pansions");
                });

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

            // Price belongs to one RoomContract. Besides the foreign-key index, it has five
            // single-column indexes on the occupancy counts. These speed up filtering on those
            // columns, but every insert or update has to maintain all six indexes.
            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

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

                    // breakfast_included is a nullable int here, while the column of the same name
                    // on ContractEx is a NOT NULL bit. Code copying between the two has to convert
                    // the value and decide what a null becomes.
                    b.Property<int?>("breakfast_included")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.Property<int>("child_abf")
                        .HasColumnType("int");

                    b.Property<int>("child_exb")
                        .HasColumnType("int");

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

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.Property<float?>("lunch_adult")
                        .HasColumnType("real");

                    b.Property<float?>("lunch_child")
                        .HasColumnType("real");

                    b.Property<float>("price")
                        .HasColumnType("real");

                    // ts is an ordinary bigint with no concurrency or rowversion setting, so its
                    // value comes only from application code.
                    b.Property<long>("ts")
                        .HasColumnType("bigint");

                    b.Property<int>("twin_available")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("RoomContractId");

                    b.HasIndex("adult");

                    b.HasIndex("adult_exb");

                    b.HasIndex("child");

                    b.HasIndex("child_abf");

                    b.HasIndex("child_exb");

                    b.ToTable("Prices");
                });

            // RDict's key WSI_GUIDESROOMCATEGORY_ID is supplied by the caller, and
            // RoomCategory.rc_id points to it. CATEGORYNAME is capped at 60 characters, so SQL
            // Server rejects a longer name at save time with a truncation error.
            modelBuilder.Entity("QuaneTia.Models.RDict", b =>
                {
                    b.Property<int>("WSI_GUIDESROOMCATEGORY_ID")
                        .HasColumnType("int");

                    b.Property<string>("CATEGORYNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESROOMCATEGORY_ID");

                    b.ToTable("RDicts");
                });

            // RoomCategory connects a SubHotel with an RDict entry. rc_id is indexed because it is
            // the foreign key to RDict.
            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("SubHotelId")
                        .HasColumnType("int");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("SubHotelId");

                    b.HasIndex("rc_id");

                    b.ToTable("RoomCategory");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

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

                    // Each combination of rc_id, hotel_id and AppSettingsId may occur only once.
                    // For example, rc_id 3 for hotel 10 may exist once under AppSettings 1 and
                    // once under AppSettings 2, but a second row for (3, 10, 1) fails.
                    b.HasIndex("rc_id", "hotel_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("RoomCategoryEx");
                });

            // RoomContract has two parents, a RoomCategory and a Contract. It covers one season,
            // given by the season_id, startseason and endseason columns. Its Prices hang below it.
            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("RoomCategoryId")
                        .HasColumnType("int");

                    b.Property<long>("TimeStamp")
                        .HasColumnType("bigint");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("endseason")
                        .HasColumnType("datetime2");

                    b.Property<int>("season_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("RoomCategoryId");

                    b.HasIndex("contract_id");

                    b.ToTable("RoomContracts");
                });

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

            // SSettings has no relationships in this model. Its columns are plain values, and
            // rootId is a short stored as smallint.
            modelBuilder.Entity("QuaneTia.Models.SSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("ConnectionString")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<short>("rootId")
                        .HasColumnType("smallint");

                    b.Property<int>("stateId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("SSettings");
                });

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

                    b.Property<int>("subhotel_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("hotel_id");

                    b.HasIndex("subhotel_id");

                    b.ToTable("SubHotels");
                });

            // SubHotelDict takes its key from the caller and is referred to by
            // SubHotel.subhotel_id. SUBHOTELNAME has the same 60-character cap as
            // RDict.CATEGORYNAME.
            modelBuilder.Entity("QuaneTia.Models.SubHotelDict", b =>
                {
                    b.Property<int>("WSI_GUIDESSUBHOTEL_ID")
                        .HasColumnType("int");

                    b.Property<string>("SUBHOTELNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESSUBHOTEL_ID");

                    b.ToTable("SubHotelDicts");
                });

            modelBuilder.Entity("QuaneTia.Models.Surcharg", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("enddate")
                        .HasColumnType("datetime2");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<float>("price")
                        .HasColumnType("real");

                    b.Property<DateTime>("startdate")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("contract_id");

                    b.ToTable("Surcharges");
                });

            // CurrentCource is a C# double, which maps to SQL float, an 8-byte type. Unlike the
            // real columns elsewhere, it keeps full double precision.
            modelBuilder.Entity("QuaneTia.Models.USDCource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.ToTable("USDCources");
                });

            // UpdateServerHistory has no foreign keys. ChangedId is a plain int, so a history row
            // stays even when the row it names is deleted.
            modelBuilder.Entity("QuaneTia.Models.UpdateServerHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("ChangedId")
                        .HasColumnType("int");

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

            // UploadSettings cascades from AppSettings. CO_SaleDateBeg, CO_SaleDateEnd,
            // CO_SPOTypeId and CO_SeasonId are nullable, while CO_CreateDate, LastTime and
            // LastUpdateTime must always be given.
            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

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

                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastTime")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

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

            // spo uses an identity Id as its key. It has a nullable SPO_ID column that is not a
            // key and carries no index or foreign key. Many spo rows can point at one Contract
            // through ContractId, unlike ContractSpo, which allows one per contract.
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

            // spoEx's ContracExtId is a plain int with no foreign key or index in this model. The
            // link to ContractEx is stored instead in ContractEx.spoExId.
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

            // spoType follows the same per-AppSettings layout as HotelCategory, plus a NOT NULL
            // partnerh_id.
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

            // The relationships start here. Deleting a Country cascades to its Cities, then to
            // their Hotels, SubHotels, RoomCategories, RoomContracts and Prices.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("Cities")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Country");
                });

            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    // Deleting an AppSettings row removes its CitiesEx rows, and cascades below
                    // that. HPlacements, HotelCategories, Pansions, UploadSettings and spoTypes
                    // are also declared to cascade from AppSettings.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany("Cities")
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Country also cascades to CitiesEx. A CityEx row is therefore removed when
                    // either its Country or its AppSettings is deleted.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("CitiesEx")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("Country");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    // NoAction is needed because ContractEx can already be reached from
                    // AppSettings by cascades through CityEx, HotelEx and RoomCategoryEx. A direct
                    // cascade would give SQL Server a second cascade path, and it refuses to
                    // create the key. As a result, ContractEx rows that still point to an
                    // AppSettings row only disappear through that chain.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Deleting a RoomCategoryEx removes its ContractEx rows. This is the last step
                    // of the AppSettings cascade chain.
                    b.HasOne("QuaneTia.Models.RoomCategoryEx", "RoomCategoryEx")
                        .WithMany("ContractEx")
                        .HasForeignKey("RoomCategoryExId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // This relationship has no IsRequired and no delete behavior, and spoExId is
                    // nullable, so a ContractEx can exist without a spoEx. On the database side,
                    // it is the filtered unique index on spoExId that keeps the relationship
                    // one-to-one.
                    b.HasOne("QuaneTia.Models.spoEx", "spoExs")
                        .WithOne("ContractExs")
                        .HasForeignKey("QuaneTia.Models.ContractEx", "spoExId");

                    b.Navigation("AppSettings");

                    b.Navigation("RoomCategoryEx");

                    b.Navigation("spoExs");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    // One-to-one between Contract.Spo and ContractSpo.Contract. The unique index
                    // on contract_id enforces it in the database. No delete behavior is declared
                    // here.
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithOne("Spo")
                        .HasForeignKey("QuaneTia.Models.ContractSpo", "contract_id");

                    b.Navigation("Contract");
                });

            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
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
                    // NoAction for the same reason as on ContractEx: HotelEx can already be
                    // reached from AppSettings by cascade through CityEx.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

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
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    b.HasOne("QuaneTia.Models.RoomContract", "RoomContract")
                        .WithMany("Prices")
                        .HasForeignKey("RoomContractId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("RoomContract");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.HasOne("QuaneTia.Models.SubHotel", "SubHotel")
                        .WithMany("RoomCategories")
                        .HasForeignKey("SubHotelId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // RoomCategory also cascades from RDict. Deleting an RDict entry removes every
                    // RoomCategory that uses it, and with them their RoomContracts and Prices.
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
                    // NoAction again, because RoomCategoryEx can already be reached from
                    // AppSettings by cascade through CityEx and HotelEx.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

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
                    b.HasOne("QuaneTia.Models.RoomCategory", "RoomCategory")
                        .WithMany("RoomContracts")
                        .HasForeignKey("RoomCategoryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // RoomContract is deleted when either its Contract or its RoomCategory is
                    // deleted, and either way its Prices go with it.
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
                    b.HasOne("QuaneTia.Models.Hotel", "Hotel")
                        .WithMany("SubHotels")
                        .HasForeignKey("hotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // SubHotel cascades from both its Hotel and its SubHotelDict entry, so
                    // removing a dictionary entry also removes the SubHotels that refer to it.
                    b.HasOne("QuaneTia.Models.SubHotelDict", "SubHotelDict")
                        .WithMany("SubHotels")
                        .HasForeignKey("subhotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Hotel");

                    b.Navigation("SubHotelDict");
                });

            modelBuilder.Entity("QuaneTia.Models.Surcharg", b =>
                {
                    // The navigation on Surcharg is named Contaract, and Contract lists the
                    // inverse as Surcharges. Queries and includes must use these exact names.
                    b.HasOne("QuaneTia.Models.Contract", "Contaract")
                        .WithMany("Surcharges")
                        .HasForeignKey("contract_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Contaract");
                });

            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    // WithMany() has no inverse navigation, so Contract exposes no collection of
                    // spo rows. They can only be reached by querying spo on ContractId.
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

            // This section declares the collection and reference navigations on the parent side,
            // matching the relationships above. Renaming a property on a model class without
            // updating these names would show up as a change in the next migration.
            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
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

            // Contract has three navigations: RoomContracts and Surcharges are collections, and
            // Spo is the single ContractSpo from the one-to-one link.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    b.Navigation("RoomContracts");

                    b.Navigation("Spo");

                    b.Navigation("Surcharges");
                });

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
                    // ContractExs is marked required on the spoEx side, while ContractEx.spoExId
                    // stays nullable. Only the model records that a spoEx is expected to have a
                    // ContractEx; the schema does not enforce it.
                    b.Navigation("ContractExs")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
