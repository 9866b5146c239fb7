using QuaneTia;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;

#nullable disable

namespace QuaneTia.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20251112104737_11122502")]
    partial class IlSettingsAutoUpdateMigration
    {
        /// <summary>
        /// This is the model as of this migration. The next migration is built by diffing the
        /// entity classes against it, so a hand edit here changes what that migration emits.
        /// Entities are named by string, so renaming a class shows up as a change.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // 128 is the SQL Server identifier limit, and EF shortens generated key, index and
            // constraint names that exceed it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Int keys marked ValueGeneratedOnAdd become IDENTITY(1,1) columns. Values start at 1,
            // are not reused after deletes, and gaps can appear after failed inserts.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    // The key here is lowercase id. The AppSettingsId foreign keys in other
                    // entities refer to it.
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("id"));

                    b.Property<string>("ConnectionString")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Db")
                        .HasColumnType("nvarchar(max)");

                    // PartnerName is the only required string on AppSettings, so the other text
                    // columns accept NULL.
                    b.Property<string>("PartnerName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Password")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Server")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("UserName")
                        .HasColumnType("nvarchar(max)");

                    // adult and child are non-null, so a row saved without setting them stores 0.
                    b.Property<int>("adult")
                        .HasColumnType("int");

                    b.Property<int>("child")
                        .HasColumnType("int");

                    b.HasKey("id");

                    b.ToTable("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.ChangeRate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // datetimeoffset stores the UTC offset with the value. The datetime2 columns
                    // elsewhere store neither an offset nor a DateTimeKind, and values read back
                    // from them have Kind Unspecified.
                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("datetimeoffset");

                    // K is also real, so it keeps only about 7 significant digits.
                    b.Property<float>("K")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("ChangeRates");
                });

            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    // There is no ValueGeneratedOnAdd, so this key is not an identity column. The
                    // caller must set city_id, and inserting a value already present fails on the
                    // primary key.
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

                    // This column is nvarchar(450) rather than max because it is indexed below,
                    // and SQL Server cannot use nvarchar(max) as an index key. 450 characters at 2
                    // bytes each is 900 bytes, the usual key size limit.
                    b.Property<string>("cityname")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.HasKey("city_id");

                    b.HasIndex("CountryId");

                    b.HasIndex("cityname");

                    b.ToTable("Cities");
                });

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

                    // A city_id may appear only once per AppSettings row, so a second CityEx with
                    // the same pair fails on insert. The same city_id under different AppSettings
                    // rows is allowed.
                    b.HasIndex("city_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("CitiesEx");
                });

            modelBuilder.Entity("QuaneTia.Models.Contract", b =>
                {
                    // As with City, the key is supplied by the caller rather than generated, so
                    // two contracts with the same id cannot be inserted.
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

                    // contract_id, hotel_id and rc_id on ContractEx have no foreign keys here, so
                    // the database accepts any int in them.
                    b.Property<int>("contract_id")
                        .HasColumnType("int");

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

                    // C# float maps to SQL Server real, a 4-byte type with about 7 significant
                    // digits. For example, 1234567.89 is stored as 1234567.875.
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

                    // Without this filter, SQL Server treats NULL as a value and allows only one
                    // ContractEx row without a spoExId. With it, any number of rows may be null,
                    // while each non-null spoExId appears at most once.
                    b.HasIndex("spoExId")
                        .IsUnique()
                        .HasFilter("[spoExId] IS NOT NULL");

                    b.ToTable("ContractEx");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    // SPO_ID is caller-assigned, not generated.
                    b.Property<int>("SPO_ID")
                        .HasColumnType("int");

                    b.Property<string>("BOOKINGCODE")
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

                    b.Property<string>("bn")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("contract_id")
                        .HasColumnType("int");

                    b.HasKey("SPO_ID");

                    // The unique contract_id makes ContractSpo one-to-one with Contract, so a
                    // contract has at most one row here.
                    b.HasIndex("contract_id")
                        .IsUnique();

                    b.ToTable("ContractSpos");
                });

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

            modelBuilder.Entity("QuaneTia.Models.HPlacement", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("AppSettingsId")
                        .HasColumnType("int");

                    // This is capped at 450 for the same reason as City.cityname: the index on
                    // Placement needs a bounded key.
                    b.Property<string>("Placement")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<string>("isAttach")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ishAttach")
                        .HasColumnType("nvarchar(max)");

                    // partner_id and partnerh_id are non-null here, so 0 is stored when they are
                    // unset. On CityEx and HotelEx, partner_id is nullable.
                    b.Property<int>("partner_id")
                        .HasColumnType("int");

                    b.Property<int>("partnerh_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("AppSettingsId");

                    b.HasIndex("Placement");

                    b.ToTable("HPlacements");
                });

            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    // hotel_id is caller-assigned, not an identity column. A hotel must carry its
                    // id before it is inserted.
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

                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("hotelclass_id")
                        .HasColumnType("int");

                    // Capped at 450 so the index on hotelname can be built. By contrast,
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

            modelBuilder.Entity("QuaneTia.Models.HotelRoom", b =>
                {
                    // HR_KEY is caller-assigned. A zero or repeated key is inserted as given, and
                    // a duplicate fails on the primary key.
                    b.Property<int>("HR_KEY")
                        .HasColumnType("int");

                    b.Property<int>("HR_ACKEY")
                        .HasColumnType("int");

                    // short maps to smallint, with a range of -32768 to 32767. HR_AGEFROM and
                    // HR_AGETO may be NULL; HR_MAIN may not.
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

            // IlSettings has no foreign key to AppSettings, so its rows stand alone. Nothing here
            // limits the table to a single row.
            modelBuilder.Entity("QuaneTia.Models.IlSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // AutoUpdate is a non-null bit, so a row created without setting it stores
                    // false.
                    b.Property<bool>("AutoUpdate")
                        .HasColumnType("bit");

                    b.HasKey("Id");

                    b.ToTable("IlSettings");
                });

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

                    // PN_KEY is unique within one AppSettings row, so a duplicate under the same
                    // settings fails on insert.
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

                    // Here breakfast_included is a nullable int, whereas
                    // ContractEx.breakfast_included is a non-null bit. Copying between them needs
                    // an explicit conversion that handles NULL.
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

                    // ts, like TimeStamp and LastTimeStamp elsewhere, is a plain bigint. None of
                    // them is marked as a row version or concurrency token, so EF does not compare
                    // them on update.
                    b.Property<long>("ts")
                        .HasColumnType("bigint");

                    b.Property<int>("twin_available")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("RoomContractId");

                    // adult, adult_exb, child, child_abf and child_exb each have their own
                    // non-unique index. Repeated values are allowed, and every insert must update
                    // all of these indexes.
                    b.HasIndex("adult");

                    b.HasIndex("adult_exb");

                    b.HasIndex("child");

                    b.HasIndex("child_abf");

                    b.HasIndex("child_exb");

                    b.ToTable("Prices");
                });

            modelBuilder.Entity("QuaneTia.Models.RDict", b =>
                {
                    // This key is caller-assigned. RoomCategory.rc_id refers to these values, so
                    // they must be set before dependent rows are saved.
                    b.Property<int>("WSI_GUIDESROOMCATEGORY_ID")
                        .HasColumnType("int");

                    // HasMaxLength(60) makes the column nvarchar(60). SQL Server rejects longer
                    // values with a truncation error, which SaveChanges surfaces as a
                    // DbUpdateException.
                    b.Property<string>("CATEGORYNAME")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)");

                    b.HasKey("WSI_GUIDESROOMCATEGORY_ID");

                    b.ToTable("RDicts");
                });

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

                    // A room category is unique per hotel_id and AppSettings row. rc_id alone may
                    // repeat across hotels or settings.
                    b.HasIndex("rc_id", "hotel_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("RoomCategoryEx");
                });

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

            modelBuilder.Entity("QuaneTia.Models.SSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Unlike AppSettings.ConnectionString, this one is required, so saving a row
                    // with it null fails.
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

                    // rootId is smallint, so values outside -32768 to 32767 cannot be stored.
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

            modelBuilder.Entity("QuaneTia.Models.SubHotelDict", b =>
                {
                    // This key is caller-assigned and is referenced by SubHotel.subhotel_id.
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

            modelBuilder.Entity("QuaneTia.Models.USDCource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // double maps to SQL Server float, 8 bytes with about 15 to 16 digits, so this
                    // rate keeps more precision than the real price columns.
                    b.Property<double>("CurrentCource")
                        .HasColumnType("float");

                    b.Property<DateTime>("LastUpdateTime")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.ToTable("USDCources");
                });

            modelBuilder.Entity("QuaneTia.Models.UpdateServerHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("ChangedId")
                        .HasColumnType("int");

                    // Entry and Method are required, so inserting a history row with either one
                    // null fails.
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

                    // This is a non-null DateTime, so an unset value is saved as 0001-01-01.
                    // datetime2 accepts that date.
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

                    // This SPO_ID is a plain nullable int with no relationship, so the database
                    // does not check it against any table.
                    b.Property<int?>("SPO_ID")
                        .HasColumnType("int");

                    b.Property<string>("SPO_KIND")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("STRICTDATES")
                        .HasColumnType("int");

                    b.Property<string>("bn")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("ContractId");

                    b.ToTable("spos");
                });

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

                    // ContracExtId has no relationship configured. The link EF uses between spoEx
                    // and ContractEx is ContractEx.spoExId.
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

            // This is a second block for City. EF merges all Entity calls for one type, so the
            // relationships here add to the properties and keys declared above.
            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    // With Restrict, deleting a Country that still has Cities fails in the
                    // database. The same holds for every Restrict relationship here, so deletes
                    // must run from dependents up to their principals.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("Cities")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Country");
                });

            modelBuilder.Entity("QuaneTia.Models.CityEx", b =>
                {
                    // AppSettings.Cities holds CityEx rows, not City rows. The City collection
                    // lives on Country.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany("Cities")
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Country has two collections, Cities and CitiesEx, one for each dependent
                    // type, and each uses its own CountryId foreign key.
                    b.HasOne("QuaneTia.Models.Country", "Country")
                        .WithMany("CitiesEx")
                        .HasForeignKey("CountryId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("Country");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    // WithMany() takes no name because AppSettings has no ContractEx collection,
                    // so these rows are found only through AppSettingsId. HPlacement,
                    // HotelCategory, HotelEx, Pansion, RoomCategoryEx, UploadSettings and spoType
                    // are the same.
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.RoomCategoryEx", "RoomCategoryEx")
                        .WithMany("ContractEx")
                        .HasForeignKey("RoomCategoryExId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // This one-to-one runs through the nullable spoExId. The filtered unique index
                    // keeps each spoEx tied to at most one ContractEx, and ContractEx rows with a
                    // null spoExId are allowed.
                    b.HasOne("QuaneTia.Models.spoEx", "spoExs")
                        .WithOne("ContractExs")
                        .HasForeignKey("QuaneTia.Models.ContractEx", "spoExId");

                    b.Navigation("AppSettings");

                    b.Navigation("RoomCategoryEx");

                    b.Navigation("spoExs");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
                    // This pairs with the unique index on contract_id. A second ContractSpo for
                    // the same contract fails on insert.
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.Hotel", b =>
                {
                    // city_id refers to the caller-assigned City.city_id. The city must be saved
                    // with its key before its hotels.
                    b.HasOne("QuaneTia.Models.City", "City")
                        .WithMany("Hotels")
                        .HasForeignKey("city_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("City");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelCategory", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelEx", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.CityEx", "CityEx")
                        .WithMany("Hotels")
                        .HasForeignKey("CityExId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("CityEx");
                });

            modelBuilder.Entity("QuaneTia.Models.Pansion", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.Price", b =>
                {
                    // With Restrict, a RoomContract that still has Prices cannot be deleted, so
                    // its Prices must be removed first.
                    b.HasOne("QuaneTia.Models.RoomContract", "RoomContract")
                        .WithMany("Prices")
                        .HasForeignKey("RoomContractId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("RoomContract");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.HasOne("QuaneTia.Models.SubHotel", "SubHotel")
                        .WithMany("RoomCategories")
                        .HasForeignKey("SubHotelId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // rc_id refers to RDict's key, so the RDict row with that id must exist before
                    // the RoomCategory is saved.
                    b.HasOne("QuaneTia.Models.RDict", "RDict")
                        .WithMany("RoomCategories")
                        .HasForeignKey("rc_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("RDict");

                    b.Navigation("SubHotel");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.HotelEx", "HotelEx")
                        .WithMany("RoomCategoryEx")
                        .HasForeignKey("HotelExId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");

                    b.Navigation("HotelEx");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    // A RoomContract needs both an existing RoomCategory and an existing Contract,
                    // and it must be deleted before either parent.
                    b.HasOne("QuaneTia.Models.RoomCategory", "RoomCategory")
                        .WithMany("RoomContracts")
                        .HasForeignKey("RoomCategoryId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithMany("RoomContracts")
                        .HasForeignKey("contract_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Contract");

                    b.Navigation("RoomCategory");
                });

            modelBuilder.Entity("QuaneTia.Models.SubHotel", b =>
                {
                    b.HasOne("QuaneTia.Models.Hotel", "Hotel")
                        .WithMany("SubHotels")
                        .HasForeignKey("hotel_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // subhotel_id refers to SubHotelDict's key, so the dictionary row must exist
                    // before a SubHotel that uses it.
                    b.HasOne("QuaneTia.Models.SubHotelDict", "SubHotelDict")
                        .WithMany("SubHotels")
                        .HasForeignKey("subhotel_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Hotel");

                    b.Navigation("SubHotelDict");
                });

            modelBuilder.Entity("QuaneTia.Models.Surcharg", b =>
                {
                    // EF binds navigations by name, so Contaract must match the property on
                    // Surcharg exactly.
                    b.HasOne("QuaneTia.Models.Contract", "Contaract")
                        .WithMany("Surcharges")
                        .HasForeignKey("contract_id")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Contaract");
                });

            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    // spo is many-to-one with Contract and has no inverse collection. ContractSpo,
                    // by contrast, is one-to-one through Contract.Spo.
                    b.HasOne("QuaneTia.Models.Contract", "Contract")
                        .WithMany()
                        .HasForeignKey("ContractId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Contract");
                });

            modelBuilder.Entity("QuaneTia.Models.spoType", b =>
                {
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany()
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AppSettings");
                });

            // These closing blocks list only collections that have an inverse. Each name must
            // match a property on the entity class.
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
                    // IsRequired on this principal-side navigation marks the dependent ContractEx
                    // as required for each spoEx. It does not change the spoExId column, which
                    // stays nullable on ContractEx.
                    b.Navigation("ContractExs")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
