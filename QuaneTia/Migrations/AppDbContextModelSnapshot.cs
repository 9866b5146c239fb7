/*
 * Describes the whole Entity Framework Core model of AppDbContext as SQL Server tables: first each
 * entity's columns, keys and indexes, then each foreign key with its delete rule, and last the
 * collection and reference navigations on the principal side. When a new migration is added, the
 * migrations tool compares the model built from the current DbContext with this one and emits only
 * the differences, so an edit here changes what the next migration contains, not the database
 * itself. The tables form two trees. One is rooted at Country and Contract (City, Hotel, SubHotel,
 * RoomCategory, RoomContract, Price). The other is a set of Ex tables tied to an AppSettings row
 * (CityEx, HotelEx, RoomCategoryEx, ContractEx).
 */
using System;
using QuaneTia;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace QuaneTia.Migrations
{
    [DbContext(typeof(AppDbContext))]
    partial class AppDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Runs in three passes, and that order matters: scalar properties, keys and indexes for
        /// every entity; then relationship blocks that refer back to those entities by name; then
        /// the principal-side navigations that pair with the relationships. Entities are named by
        /// string, so a misspelt name here would describe a different entity than the one the
        /// DbContext builds.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // 128 is the longest identifier SQL Server accepts. EF shortens any generated key,
            // index or constraint name longer than this so the name stays valid. The
            // ProductVersion annotation has no effect on the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the value-generation strategy for the model. Each int key below
            // marked ValueGeneratedOnAdd with SqlServer:Identity "1, 1" is filled by the database,
            // starting at 1 and stepping by 1, and EF reads the new value back after the insert.
            // Keys without those marks (City.city_id, Contract.contract_id, Hotel.hotel_id,
            // HotelRoom.HR_KEY, ContractSpo.SPO_ID and the two dictionary keys) are ordinary
            // columns whose values the code must set.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // AppSettings is the principal for nine tables through their AppSettingsId column:
            // CityEx, HotelEx, RoomCategoryEx, ContractEx, HPlacement, HotelCategory, Pansion,
            // UploadSettings and spoType. Of its string columns only PartnerName is NOT NULL;
            // ConnectionString, Server, Db, UserName and Password may each be null.
            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    // The key here is lower-case id, while most other tables use Id. Foreign keys
                    // that point at AppSettings target this column.
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // adult and child are non-nullable ints, so a row saved without setting them
                    // stores 0. The schema puts no range on either value.
                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.HasKey("id");

                    // A null schema puts the table in the database user's default schema, which on
                    // SQL Server is normally dbo. Every ToTable call in this file passes null the
                    // same way.
                    b.ToTable("AppSettings", (string)null);
                });

            // A stand-alone table: BaseId and OriginalId are plain ints with no foreign key. The
            // database never checks that they point at existing rows, and deleting the rows they
            // name leaves these entries in place.
            modelBuilder.Entity("QuaneTia.Models.AttachHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("BaseId")
                        .HasColumnType("int");

                    b.Property<DateTime>("Date")
                        .HasColumnType("datetime2");

                    b.Property<string>("Desc")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("OriginalId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    // With a descending index on Date, a query ordered newest-first can read rows
                    // in index order without a sort. An ascending order can still walk the same
                    // index backwards.
                    b.HasIndex("Date")
                        .IsDescending()
                        .HasDatabaseName("IX_AttachHistory_Date");

                    b.ToTable("AttachHistories", (string)null);
                });

            // Date is a DateTimeOffset stored as datetimeoffset, so each value keeps its UTC
            // offset. SQL Server compares such values by their UTC instant: 12:00 +02:00 and 10:00
            // +00:00 compare as equal even though they are stored differently.
            modelBuilder.Entity("QuaneTia.Models.ChangeRate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("datetimeoffset");

                    // A float property maps to real, a 4-byte single-precision type that holds
                    // about 7 significant digits. A Coefficient set to 1.23456789 comes back as
                    // roughly 1.234568.
                    b.Property<float>("Coefficient")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("ChangeRates", (string)null);
                });

            // city_id is the key but has no identity annotation, so each new City needs its id set
            // by the code. Inserting a second row with the same city_id fails with a primary-key
            // violation.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    // cityname is indexed, so it uses nvarchar(450) rather than max, because an
                    // nvarchar(max) column cannot be an index key. At 2 bytes per character, 450
                    // characters fill 900 bytes, which is SQL Server's limit for a clustered index
                    // key. Saving a longer name fails.
                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.HasKey("city_id");

                    // Indexing CountryId lets both the cascade from Country and lookups of a
                    // country's cities seek instead of scanning Cities. The foreign key itself is
                    // declared in the relationship pass below.
                    b.HasIndex("CountryId");

                    b.HasIndex("cityname");

                    b.ToTable("Cities", (string)null);
                });

            // CityEx is a per-settings copy of a city. city_id and cityname repeat the City
            // values, and AppSettingsId names the settings row that owns the copy. Only CountryId
            // and AppSettingsId are foreign keys; city_id has no constraint to Cities, so a CityEx
            // may name a city_id that Cities lacks.
            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // isAttach holds a nullable string rather than a bit. Code that treats it as a
                    // flag has to decide for itself how to read null and empty values.
                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    // isLoad is a non-nullable bit, so a row saved without setting it stores
                    // false.
                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    // partner_id may be null and has no foreign key, so nothing ties it to the
                    // Partners table or to Partner.partner_id.
                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("CountryId");

                    b.HasIndex("city_id")
                        .HasDatabaseName("IX_CitiesEx_city_id");

                    // Allows at most one CityEx per (city_id, AppSettingsId) pair. City 42 may
                    // appear once for settings 1 and once for settings 2, but a second row for
                    // (42, 1) fails on insert or update. Since city_id leads the index, it can
                    // also serve lookups by city_id alone.
                    b.HasIndex("city_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("CitiesEx", (string)null);
                });

            // contract_id is set by the code, not generated. Contract is the principal for
            // RoomContract, Surcharg, spo and the one-to-one ContractSpo, all wired up in the
            // relationship pass below.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    // currency is NOT NULL free text, so the schema does not limit it to any list
                    // of codes.
                    b.Property<string>("currency")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("isLoad")
                        .HasColumnType("bit");

                    b.HasKey("contract_id");

                    b.HasIndex("contract_id")
                        .HasDatabaseName("IX_Contracts_contract_id");

                    b.ToTable("Contracts", (string)null);
                });

            // ContractEx is a per-settings price line under a RoomCategoryEx. It carries its own
            // copies of contract_id, hotel_id and rc_id as plain ints, a season range, a base
            // price and optional meal and extra-bed amounts. Only AppSettingsId, RoomCategoryExId
            // and spoExId are foreign keys.
            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // HPlacement here is a free-text column, not a foreign key to the HPlacements
                    // table. Renaming or deleting a placement there leaves this text unchanged.
                    b.Property<string>("HPlacement")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("RoomCategoryExId")
                        .HasColumnType("int");

                    // The occupancy counts (adult, adult_exb, child, child_abf, child_exb) are
                    // nullable here, while the same-named Price columns are non-nullable. A null
                    // here therefore has no direct counterpart in Price.
                    b.Property<int?>("adult")
                        .HasColumnType("int");

                    b.Property<int?>("adult_exb")
                        .HasColumnType("int");

                    // The meal and extra-bed amounts are nullable reals, so a null amount is
                    // distinct from an amount of 0. Like every real column, they keep about 7
                    // significant digits.
                    b.Property<float?>("breakfast_adult")
                        .HasColumnType("real");

                    b.Property<float?>("breakfast_child")
                        .HasColumnType("real");

                    // breakfast_included is a non-nullable bit here but a nullable int in Price.
                    // Values moving between the two tables change both type and null handling.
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

                    // createdate is the only nullable date in this table. startseason and
                    // endseason below are required.
                    b.Property<DateTime?>("createdate")
                        .HasColumnType("datetime2");

                    b.Property<float?>("dinner_adult")
                        .HasColumnType("real");

                    b.Property<float?>("dinner_child")
                        .HasColumnType("real");

                    // The schema does not check that startseason falls before endseason. A row
                    // with the two dates swapped is stored as given.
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

                    // price is a non-nullable real: it is never null, and a row saved without
                    // setting it stores 0.
                    b.Property<float>("price")
                        .HasColumnType("real");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    // spoExId is the nullable foreign key of the optional one-to-one link to
                    // spoEx. A ContractEx without an spoEx stores null here.
                    b.Property<int?>("spoExId")
                        .HasColumnType("int");

                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("RoomCategoryExId");

                    // A filtered unique index: each non-null spoExId may appear on only one
                    // ContractEx, while any number of rows may leave it null. Without the filter,
                    // SQL Server would treat NULLs as equal and allow only a single null row. For
                    // example, rows with spoExId null, null and 7 are accepted; another row with 7
                    // fails.
                    b.HasIndex("spoExId")
                        .IsUnique()
                        .HasFilter("[spoExId] IS NOT NULL");

                    b.ToTable("ContractEx", (string)null);
                });

            // SPO_ID is set by the code. The unique index on contract_id allows at most one
            // ContractSpo per Contract, which backs the one-to-one Contract.Spo link declared
            // below.
            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    b.Property<int>("SPO_ID")
                        .HasColumnType("int");

                    b.Property<string>("BOOKINGCODE")
                        .HasColumnType("nvarchar(max)");

                    // BOOKINGINADVANCETERM, MINSTAYNIGHT, NONREFUNDABLE and STRICTDATES are
                    // required ints. IS_EXB_FOC, IS_MEAL_INCLUDED_ATBONUSNIGHTS and MAXBONUSNIGHT
                    // may be null, so readers must handle a missing value for those three.
                    b.Property<int>("BOOKINGINADVANCETERM")
                        .HasColumnType("int");

                    // The booking period is two required datetime2 values with no check on their
                    // order.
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

                    // A unique index on the foreign key makes the Contract-to-ContractSpo link
                    // one-to-one at the database level. A second ContractSpo for the same contract
                    // fails on insert.
                    b.HasIndex("contract_id")
                        .IsUnique()
                        .HasDatabaseName("IX_ContractSpos_contract_id");

                    b.ToTable("ContractSpos", (string)null);
                });

            // Countries use an identity Id. City and CityEx both point here through CountryId, and
            // both links cascade, so deleting a country also deletes its City and CityEx rows and
            // everything beneath them.
            modelBuilder.Entity("QuaneTia.Models.Country", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    // Lname, Name and cn_code are all NOT NULL. cn_code has no unique index, so
                    // two countries may share a code.
                    b.Property<string>("Lname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("cn_code")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // master_id, partner_id and samo_id are optional ints with no foreign keys, so
                    // the schema ties them to no other table. The same trio recurs in Partner,
                    // RoomType and SubHotel with the same lack of constraints.
                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("Countries", (string)null);
                });

            // One row per name and date with a single-precision value. The table has no index
            // besides the key, so lookups by Name or Date scan the whole table.
            modelBuilder.Entity("QuaneTia.Models.Cource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<DateTime>("Date")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<float>("value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("Cources", (string)null);
                });

            // Unlike the other per-settings tables that carry a partner_id, here partner_id and
            // partnerh_id are both non-nullable. Every placement row stores a value in each, and 0
            // if the code leaves them unset.
            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // Placement is indexed below, so it is nvarchar(450) rather than max. Saving a
                    // placement longer than 450 characters fails.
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

                    // The explicit database name fixes what this index is called in the schema,
                    // independent of EF's naming convention.
                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_HPlacements_AppSettingsId");

                    b.HasIndex("Placement");

                    b.ToTable("HPlacements", (string)null);
                });

            // hotel_id is set by the code. city_id is the foreign key to City; deleting a City
            // cascades here and on through SubHotels, RoomCategories, RoomContracts and Prices.
            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<bool>("IsBaseLoad")
                        .HasColumnType("bit");

                    b.Property<bool>("IsHide")
                        .HasColumnType("bit");

                    // LastTimeStamp is a plain 64-bit integer, not a SQL rowversion, and is not
                    // marked as a concurrency token. EF does not use it to detect conflicting
                    // updates, and the code has to set it.
                    b.Property<long>("LastTimeStamp")
                        .HasColumnType("bigint");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    // Both child age bounds may be null. The schema does not check that
                    // child_minage is at most child_maxage.
                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("hotelclass_id")
                        .HasColumnType("int");

                    // hotelname is nvarchar(450) so it can be indexed, as with City.cityname.
                    // stars below is a required string, not a number, so sorting by it is textual:
                    // "10" sorts before "2".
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

                    b.HasIndex("city_id")
                        .HasDatabaseName("IX_Hotels_city_id");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_Hotels_hotel_id");

                    // The hotelname index supports lookups by exact name and by prefix, for
                    // example LIKE 'Sea%'. A pattern with a leading wildcard, such as '%Sea',
                    // cannot seek on it.
                    b.HasIndex("hotelname");

                    b.ToTable("Hotels", (string)null);
                });

            // A per-settings list of category names. partner_id is non-nullable, so each row
            // stores a value there even when no partner applies.
            modelBuilder.Entity("QuaneTia.Models.HotelCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    b.ToTable("HotelCategories", (string)null);
                });

            // HotelEx is a per-settings hotel row under a CityEx. city_id, cityname, hotel_id and
            // hotelname are copies stored alongside the CityExId foreign key, and the database
            // does not check that city_id matches the owning CityEx's city_id.
            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    b.Property<int>("CityExId")
                        .HasColumnType("int");

                    // IsHide and isLoad are non-nullable bits, so each defaults to false when not
                    // set before saving.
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

                    // partner_id may be null here; the filtered index below only covers rows where
                    // it is set and positive.
                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<string>("stars")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_HotelExs_AppSettingsId");

                    b.HasIndex("CityExId");

                    b.HasIndex("city_id")
                        .HasDatabaseName("IX_HotelExs_city_id");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_HotelExs_hotel_id");

                    // Filtered composite index: only rows whose partner_id is non-null and greater
                    // than 0 are in it. A row with partner_id 17 is indexed, while rows with null,
                    // 0 or -1 are left out. SQL Server can use the index only for a query whose
                    // WHERE clause implies the filter, for example partner_id = 17 AND
                    // AppSettingsId = 3 AND isLoad = 1.
                    b.HasIndex("partner_id", "AppSettingsId", "isLoad")
                        .HasDatabaseName("IX_HotelExs_partnerId_AppSettingsId_isLoad")
                        .HasFilter("[partner_id] IS NOT NULL AND [partner_id] > 0");

                    b.ToTable("HotelExs", (string)null);
                });

            // HR_KEY is set by the code, and this table takes part in no relationship. HR_ACKEY,
            // HR_RCKEY and HR_RMKEY are checked against nothing.
            modelBuilder.Entity("QuaneTia.Models.HotelRoom", b =>
                {
                    b.Property<int>("HR_KEY")
                        .HasColumnType("int");

                    b.Property<int>("HR_ACKEY")
                        .HasColumnType("int");

                    // The HR_ age and main columns are smallint, with a range of -32768 to 32767.
                    // A value outside that range fails on save, with an overflow on the SQL side.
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

                    // The column order matters: the index serves lookups on HR_RMKEY alone or on
                    // HR_RMKEY plus HR_RCKEY, but not on HR_RCKEY alone.
                    b.HasIndex("HR_RMKEY", "HR_RCKEY")
                        .HasDatabaseName("IX_HotelRooms_RMKEY_RCKEY");

                    b.ToTable("HotelRooms", (string)null);
                });

            // Holds one AutoUpdate flag per row. With an identity key, the schema does not limit
            // the table to a single row.
            modelBuilder.Entity("QuaneTia.Models.IlSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<bool>("AutoUpdate")
                        .HasColumnType("bit");

                    b.HasKey("Id");

                    b.ToTable("IlSettings", (string)null);
                });

            // Maps a per-settings meal plan: PN_KEY and PN_CODE identify the plan, and six bits
            // record which meals it includes for adults and children. PN_CODE is required, while
            // PN_NAME may be null.
            modelBuilder.Entity("QuaneTia.Models.Pansion", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // Unique per settings row: PN_KEY 5 may exist once under settings 1 and once
                    // under settings 2, but a second (1, 5) row fails.
                    b.HasIndex("AppSettingsId", "PN_KEY")
                        .IsUnique();

                    // Starting with AppSettingsId and followed by the six meal bits, this index
                    // lets a lookup for a settings row and an exact meal combination seek
                    // directly, for example breakfast and dinner for adults only. A query that
                    // does not filter on AppSettingsId cannot seek on it.
                    b.HasIndex("AppSettingsId", "isbreakfast_adult", "isbreakfast_child", "islunch_adult", "islunch_child", "isdinner_adult", "isdinner_child")
                        .HasDatabaseName("IX_Pansions_MealComposition");

                    b.ToTable("Pansions", (string)null);
                });

            // Partners use an identity Id. Only name and lname are required; the contact fields,
            // such as address, phones and www, may be null.
            modelBuilder.Entity("QuaneTia.Models.Partner", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    // CityId is nullable and has no foreign key, so it is not checked against
                    // Cities.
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

                    b.ToTable("Partners", (string)null);
                });

            // Price rows belong to a RoomContract and are deleted with it. The occupancy columns
            // adult, child, adult_exb, child_exb and child_abf are non-nullable ints, so a row
            // saved without them stores zeros.
            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // breakfast_included is a nullable int here, not a bit as in ContractEx, so it
                    // can hold values other than 0 and 1 as well as null.
                    b.Property<int?>("breakfast_included")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.Property<int>("child_abf")
                        .HasColumnType("int");

                    b.Property<int>("child_exb")
                        .HasColumnType("int");

                    // combination, dbl_available and twin_available are required ints that are
                    // neither indexed nor constrained.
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

                    // ts is a plain bigint, not a rowversion, and the code must set it.
                    b.Property<long>("ts")
                        .HasColumnType("bigint");

                    b.Property<int>("twin_available")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("RoomContractId")
                        .HasDatabaseName("IX_Prices_RoomContractId");

                    // Each occupancy column also has its own single-column index. All of them are
                    // maintained on every insert and on every update that changes those columns.
                    b.HasIndex("adult");

                    b.HasIndex("adult_exb");

                    b.HasIndex("child");

                    b.HasIndex("child_abf");

                    b.HasIndex("child_exb");

                    // Matches a lookup by RoomContractId plus an exact occupancy. RoomContractId
                    // 12 with adult 2, child 1, adult_exb 0, child_exb 0 and child_abf 0 seeks
                    // straight to those rows. Because RoomContractId leads, the index also serves
                    // lookups by RoomContractId alone.
                    b.HasIndex("RoomContractId", "adult", "child", "adult_exb", "child_exb", "child_abf")
                        .HasDatabaseName("IX_Prices_RoomContractId_Composition");

                    b.ToTable("Prices", (string)null);
                });

            // A dictionary of room-category names keyed by WSI_GUIDESROOMCATEGORY_ID, which the
            // code supplies. RoomCategory.rc_id points at this key.
            modelBuilder.Entity("QuaneTia.Models.RDict", b =>
                {
                    b.Property<int>("WSI_GUIDESROOMCATEGORY_ID")
                        .HasColumnType("int");

                    // HasMaxLength(60) yields nvarchar(60). Saving a name of 61 or more characters
                    // makes SQL Server raise a truncation error, and EF does not trim the value
                    // first.
                    b.Property<string>("CATEGORYNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESROOMCATEGORY_ID");

                    b.ToTable("RDicts", (string)null);
                });

            // RoomCategory links a SubHotel to an RDict entry. Both links cascade, so deleting
            // either parent deletes the category and, through RoomContract, its prices.
            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("SubHotelId")
                        .HasColumnType("int");

                    // rc_id is the foreign key to RDict's WSI_GUIDESROOMCATEGORY_ID. Its name
                    // differs from the principal key name, and that is why it is mapped explicitly
                    // in the relationship pass.
                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("SubHotelId")
                        .HasDatabaseName("IX_RoomCategory_SubHotelId");

                    b.HasIndex("rc_id")
                        .HasDatabaseName("IX_RoomCategory_rc_id");

                    b.ToTable("RoomCategory", (string)null);
                });

            // A per-settings room category under a HotelEx. hotel_id and rc_id are plain ints
            // copied alongside the HotelExId foreign key; neither is constrained to Hotels or
            // RDicts.
            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // ishAttach and isAttach are separate nullable strings, as are partner_id and
                    // partnerh_id. The schema links none of them to any other table.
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

                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_RoomCategoryEx_AppSettingsId");

                    b.HasIndex("HotelExId");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_RoomCategoryEx_hotel_id");

                    // Serves lookups by hotel_id and AppSettingsId, optionally narrowed by
                    // partner_id. Lookups by hotel_id alone can use it as well, since hotel_id
                    // leads.
                    b.HasIndex("hotel_id", "AppSettingsId", "partner_id")
                        .HasDatabaseName("IX_RoomCategoryEx_hotelId_AppSettingsId_partnerId");

                    // At most one RoomCategoryEx per (rc_id, hotel_id, AppSettingsId): category 3
                    // of hotel 10 may exist once under each settings row. A second (3, 10, 1) row
                    // fails.
                    b.HasIndex("rc_id", "hotel_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("RoomCategoryEx", (string)null);
                });

            // RoomContract links a RoomCategory to a Contract for one season. Both foreign keys
            // cascade, so deleting either parent deletes the RoomContract and its Prices.
            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("RoomCategoryId")
                        .HasColumnType("int");

                    // TimeStamp is an ordinary bigint that the code sets, not a
                    // database-maintained rowversion.
                    b.Property<long>("TimeStamp")
                        .HasColumnType("bigint");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("endseason")
                        .HasColumnType("datetime2");

                    b.Property<int>("season_id")
                        .HasColumnType("int");

                    // As in ContractEx, nothing checks that startseason falls before endseason.
                    b.Property<DateTime>("startseason")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("RoomCategoryId")
                        .HasDatabaseName("IX_RoomContracts_RoomCategoryId");

                    b.HasIndex("contract_id")
                        .HasDatabaseName("IX_RoomContracts_contract_id");

                    b.ToTable("RoomContracts", (string)null);
                });

            // RoomTypes stand alone. name_lat, name_origin and roomcategoryname are required, and
            // adult is a non-nullable int that defaults to 0.
            modelBuilder.Entity("QuaneTia.Models.RoomType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    b.ToTable("RoomTypes", (string)null);
                });

            // ConnectionString is required here, unlike the nullable one in AppSettings. The int
            // settings are all non-nullable and default to 0 when not set.
            modelBuilder.Entity("QuaneTia.Models.SSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // rootId is a short stored as smallint, so its values must stay within -32768
                    // to 32767.
                    b.Property<short>("rootId")
                        .HasColumnType("smallint");

                    b.Property<int>("stateId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("SSettings", (string)null);
                });

            // StopList rows take part in no relationship and have no secondary index. Filtering by
            // HOTEL_ID, CONTRACT_ID or the stop dates scans the table, and the ids are not checked
            // against their tables.
            modelBuilder.Entity("QuaneTia.Models.StopList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<string>("CATEGORYNAME")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("CONTRACT_ID")
                        .HasColumnType("int");

                    b.Property<int>("HOTEL_ID")
                        .HasColumnType("int");

                    b.Property<int>("ROOMCATEGORY_GUIDE_ID")
                        .HasColumnType("int");

                    b.Property<int>("ROOMCATEGORY_ID")
                        .HasColumnType("int");

                    // STOP_BEGIN and STOP_END are required datetime2 values with no check on their
                    // order.
                    b.Property<DateTime>("STOP_BEGIN")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("STOP_END")
                        .HasColumnType("datetime2");

                    b.Property<int>("STOP_KIND")
                        .HasColumnType("int");

                    b.Property<int>("SUBHOTEL_ID")
                        .HasColumnType("int");

                    b.Property<int>("WSI_GUIDESSUBHOTEL_ID")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("StopLists", (string)null);
                });

            // SubHotel joins a Hotel to a SubHotelDict entry. Deleting either parent cascades here
            // and on to the SubHotel's RoomCategories.
            modelBuilder.Entity("QuaneTia.Models.SubHotel", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("hotel_id")
                        .HasColumnType("int");

                    b.Property<int?>("master_id")
                        .HasColumnType("int");

                    b.Property<int?>("partner_id")
                        .HasColumnType("int");

                    b.Property<int?>("samo_id")
                        .HasColumnType("int");

                    // subhotel_id is the foreign key to SubHotelDict's WSI_GUIDESSUBHOTEL_ID key.
                    // The named index below backs that link.
                    b.Property<int>("subhotel_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_SubHotels_hotel_id");

                    b.HasIndex("subhotel_id")
                        .HasDatabaseName("IX_SubHotels_subhotel_id");

                    b.ToTable("SubHotels", (string)null);
                });

            // Dictionary of sub-hotel names keyed by an id the code supplies. SUBHOTELNAME has the
            // same 60-character limit as RDict.CATEGORYNAME.
            modelBuilder.Entity("QuaneTia.Models.SubHotelDict", b =>
                {
                    b.Property<int>("WSI_GUIDESSUBHOTEL_ID")
                        .HasColumnType("int");

                    b.Property<string>("SUBHOTELNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESSUBHOTEL_ID");

                    b.ToTable("SubHotelDicts", (string)null);
                });

            // Surcharg maps to the table Surcharges. Each row is a named, dated charge tied to a
            // Contract and deleted with it.
            modelBuilder.Entity("QuaneTia.Models.Surcharg", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    // startdate and enddate are required, and their order is not checked.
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

                    b.ToTable("Surcharges", (string)null);
                });

            // A double maps to SQL float, an 8-byte type with about 15–16 significant digits,
            // unlike the 4-byte real columns elsewhere. A rate copied from here into a real column
            // loses digits: 1.234567891 becomes about 1.234568.
            modelBuilder.Entity("QuaneTia.Models.USDCource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.ToTable("USDCources", (string)null);
                });

            // A log of changes: Method and Entry are required strings, ChangedId is a plain int
            // with no foreign key, and TimeStamp is a bigint the code sets.
            modelBuilder.Entity("QuaneTia.Models.UpdateServerHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // Lets a read of entries after a given point seek. For TimeStamp > 1000, the
                    // scan starts at the first key above 1000 instead of the start of the table.
                    b.HasIndex("TimeStamp")
                        .HasDatabaseName("IX_UpdateServerHistory_TimeStamp");

                    b.ToTable("UpdateServerHistories", (string)null);
                });

            // One upload configuration per row, owned by an AppSettings row and deleted with it.
            // paketName and paketLName are required, while the CO_ text fields may be null.
            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    // CO_SaleDateBeg and CO_SaleDateEnd may each be null independently, so code
                    // reading them must handle a range with one or both ends missing.
                    b.Property<DateTime?>("CO_SaleDateBeg")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("CO_SaleDateEnd")
                        .HasColumnType("datetime2");

                    b.Property<int?>("CO_SeasonId")
                        .HasColumnType("int");

                    // CurrentCource is a double stored as float, the same precision as
                    // USDCource.CurrentCource.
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

                    b.ToTable("UploadSettings", (string)null);
                });

            // Email and PwdHash are required strings. Email carries no index, unique or otherwise.
            modelBuilder.Entity("QuaneTia.Models.UserData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

                    b.Property<string>("Email")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("PwdHash")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("UserData", (string)null);
                });

            // spo rows belong to a Contract through ContractId and are deleted with it. SPO_ID is
            // a nullable plain int with no foreign key.
            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    b.ToTable("spos", (string)null);
                });

            // ContracExtId is a plain int with no foreign key. The one-to-one link to ContractEx
            // runs the other way, through ContractEx.spoExId.
            modelBuilder.Entity("QuaneTia.Models.spoEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    b.ToTable("spoEx", (string)null);
                });

            // A per-settings list of names, deleted with its AppSettings row. partner_id and
            // partnerh_id are non-nullable and default to 0.
            modelBuilder.Entity("QuaneTia.Models.spoType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:Identity", "1, 1");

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

                    b.ToTable("spoTypes", (string)null);
                });

            // Second pass: relationships. A Cascade rule makes the database delete dependent rows
            // along with their principal, and IsRequired keeps the foreign key NOT NULL. Deleting
            // a Country therefore removes its Cities, and in turn their Hotels, SubHotels,
            // RoomCategories, RoomContracts and Prices.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("Cities")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Registers City.Country as the reference EF fills when a City is loaded with
                    // its country, for example through Include. The matching Country.Cities
                    // collection is registered in the last pass.
                    b.Navigation("Country");
                });

            // CityEx has two cascading parents, AppSettings and Country. Deleting either removes
            // the CityEx row and the HotelEx rows beneath it.
            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    // Every table with an AppSettingsId is owned by one settings row. Deleting an
                    // AppSettings row removes its CityEx, HPlacements, HotelCategories, Pansions,
                    // UploadSettings and spoTypes. HotelEx, RoomCategoryEx and ContractEx are
                    // reached only through CityEx → HotelEx → RoomCategoryEx → ContractEx.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany("Cities")
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Country is a second cascade path into CityEx. SQL Server accepts this
                    // because the two paths start from different tables.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("CitiesEx")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("Country");
                });

            // NoAction on the settings link is needed here. AppSettings already reaches ContractEx
            // by cascade through CityEx, HotelEx and RoomCategoryEx, and SQL Server refuses a
            // foreign key that would give a table a second cascade path from the same table.
            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    // ContractEx rows are removed when their RoomCategoryEx is deleted, not
                    // straight from their settings row.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.RoomCategoryEx", "RoomCategoryEx")
                        .WithMany("ContractEx")
                        .HasForeignKey("RoomCategoryExId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // An optional one-to-one link: spoExId is nullable and no delete rule is
                    // written, so EF's default for optional links applies. When an spoEx is
                    // deleted through the context, ContractEx rows that are being tracked get
                    // spoExId set to null. Together with the filtered unique index, this means
                    // each spoEx is referenced by at most one ContractEx.
                    b.HasOne("QuaneTia.Models.spoEx", "spoExs")
                        .WithOne("ContractExs")
                        .HasForeignKey("QuaneTia.Models.ContractEx", "spoExId");

                    b.Navigation("AppSettings");

                    b.Navigation("RoomCategoryEx");

                    b.Navigation("spoExs");
                });

            // A one-to-one link from ContractSpo to Contract.Spo through contract_id. The unique
            // index on contract_id above enforces that the link is one-to-one.
            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithOne("Spo")
                        .HasForeignKey("QuaneTia.Models.ContractSpo", "contract_id");

                    b.Navigation("Contract");
                });

            // Placements are deleted with their settings row. WithMany() without an argument means
            // AppSettings exposes no collection of them.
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
                    // city_id is the foreign key to City.city_id. A Hotel whose city_id has no
                    // City row fails on insert.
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

            // As with ContractEx, the settings link uses NoAction. A Cascade rule here would add a
            // second path from AppSettings to HotelEx next to the one through CityEx, which SQL
            // Server rejects.
            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // HotelEx rows go with their CityEx, and on down through RoomCategoryEx to
                    // ContractEx.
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

            // Prices are deleted with their RoomContract. RoomContract.Prices is the inverse
            // collection, registered in the last pass.
            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    b.HasOne("QuaneTia.Models.RoomContract", "RoomContract")
                        .WithMany("Prices")
                        .HasForeignKey("RoomContractId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("RoomContract");
                });

            // RoomCategory has two cascading parents, SubHotel and RDict, so it disappears when
            // either row is deleted.
            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.HasOne("QuaneTia.Models.SubHotel", "SubHotel")
                        .WithMany("RoomCategories")
                        .HasForeignKey("SubHotelId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Deleting an RDict entry removes every RoomCategory that uses its id across
                    // all sub-hotels, and through them their RoomContracts and Prices.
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
                    // NoAction for the same reason as HotelEx and ContractEx: this table is
                    // already reached from AppSettings by cascade through CityEx and HotelEx.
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

            // RoomContract has two cascading parents from separate roots: the chain through
            // RoomCategory and Contract directly. Deleting a row on either side removes the
            // RoomContract and its Prices.
            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.HasOne("QuaneTia.Models.RoomCategory", "RoomCategory")
                        .WithMany("RoomContracts")
                        .HasForeignKey("RoomCategoryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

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
                    // Deleting a Hotel deletes its SubHotels here and everything below them.
                    b.HasOne("QuaneTia.Models.Hotel", "Hotel")
                        .WithMany("SubHotels")
                        .HasForeignKey("hotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.SubHotelDict", "SubHotelDict")
                        .WithMany("SubHotels")
                        .HasForeignKey("subhotel_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Hotel");

                    b.Navigation("SubHotelDict");
                });

            // The navigation is named Contaract, so Include calls and other code that reaches the
            // contract from a Surcharg must use that spelling.
            modelBuilder.Entity("QuaneTia.Models.Surcharg", b =>
                {
                    b.HasOne("QuaneTia.Models.Contract", "Contaract")
                        .WithMany("Surcharges")
                        .HasForeignKey("contract_id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Contaract");
                });

            // Upload settings are deleted with their settings row, and AppSettings exposes no
            // collection of them.
            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            // WithMany() with no argument means Contract has no collection of spo rows, so they
            // are found by querying spo on ContractId. Deleting a Contract still cascades to them.
            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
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

            // Last pass: principal-side navigations, paired with the foreign keys above.
            // AppSettings lists only Cities because every other settings-owned table was
            // configured with WithMany() and so has no inverse collection.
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

            // Contract exposes RoomContracts and Surcharges as collections and Spo as a single
            // reference. Its spo rows have no navigation here.
            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    b.Navigation("RoomContracts");

                    b.Navigation("Spo");

                    b.Navigation("Surcharges");
                });

            // Country holds two collections, one for each table that points at it through
            // CountryId.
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

            // IsRequired on a one-to-one navigation from the principal side marks the dependent as
            // required: EF expects each spoEx to have a ContractEx on the other end. The foreign
            // key column ContractEx.spoExId stays nullable in the database.
            modelBuilder.Entity("QuaneTia.Models.spoEx", b =>
                {
                    b.Navigation("ContractExs")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
