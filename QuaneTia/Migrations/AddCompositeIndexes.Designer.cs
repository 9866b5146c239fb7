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
    [Migration("20251121074949_21112501")]
    partial class AddCompositeIndexes
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("QuaneTia.Models.AppSettings", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("id"), 1L, 1);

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

            modelBuilder.Entity("QuaneTia.Models.AttachHistory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("Date")
                        .IsDescending()
                        .HasDatabaseName("IX_AttachHistory_Date");

                    b.ToTable("AttachHistories");
                });

            modelBuilder.Entity("QuaneTia.Models.ChangeRate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("datetimeoffset");

                    b.Property<float>("K")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("ChangeRates");
                });

            modelBuilder.Entity("QuaneTia.Models.City", b =>
                {
                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("CountryId")
                        .HasColumnType("int");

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("city_id")
                        .HasDatabaseName("IX_CitiesEx_city_id");

                    b.HasIndex("city_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("CitiesEx");
                });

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

                    b.HasIndex("contract_id")
                        .HasDatabaseName("IX_Contracts_contract_id");

                    b.ToTable("Contracts");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("spoExId")
                        .IsUnique()
                        .HasFilter("[spoExId] IS NOT NULL");

                    b.ToTable("ContractEx");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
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

                    b.HasIndex("contract_id")
                        .IsUnique()
                        .HasDatabaseName("IX_ContractSpos_contract_id");

                    b.ToTable("ContractSpos");
                });

            modelBuilder.Entity("QuaneTia.Models.Country", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_HPlacements_AppSettingsId");

                    b.HasIndex("Placement");

                    b.ToTable("HPlacements");
                });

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

                    b.Property<int?>("child_maxage")
                        .HasColumnType("int");

                    b.Property<int?>("child_minage")
                        .HasColumnType("int");

                    b.Property<int>("city_id")
                        .HasColumnType("int");

                    b.Property<int>("hotelclass_id")
                        .HasColumnType("int");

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

                    b.HasIndex("hotelname");

                    b.ToTable("Hotels");
                });

            modelBuilder.Entity("QuaneTia.Models.HotelCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_HotelExs_AppSettingsId");

                    b.HasIndex("CityExId");

                    b.HasIndex("city_id")
                        .HasDatabaseName("IX_HotelExs_city_id");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_HotelExs_hotel_id");

                    b.HasIndex("partner_id", "AppSettingsId", "isLoad")
                        .HasDatabaseName("IX_HotelExs_partnerId_AppSettingsId_isLoad")
                        .HasFilter("[partner_id] IS NOT NULL AND [partner_id] > 0");

                    b.ToTable("HotelExs");
                });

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

                    b.HasIndex("HR_RMKEY", "HR_RCKEY")
                        .HasDatabaseName("IX_HotelRooms_RMKEY_RCKEY");

                    b.ToTable("HotelRooms");
                });

            modelBuilder.Entity("QuaneTia.Models.IlSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("AppSettingsId", "isbreakfast_adult", "isbreakfast_child", "islunch_adult", "islunch_child", "isdinner_adult", "isdinner_child")
                        .HasDatabaseName("IX_Pansions_MealComposition");

                    b.ToTable("Pansions");
                });

            modelBuilder.Entity("QuaneTia.Models.Partner", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.Property<long>("ts")
                        .HasColumnType("bigint");

                    b.Property<int>("twin_available")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("RoomContractId")
                        .HasDatabaseName("IX_Prices_RoomContractId");

                    b.HasIndex("adult");

                    b.HasIndex("adult_exb");

                    b.HasIndex("child");

                    b.HasIndex("child_abf");

                    b.HasIndex("child_exb");

                    b.HasIndex("RoomContractId", "adult", "child", "adult_exb", "child_exb", "child_abf")
                        .HasDatabaseName("IX_Prices_RoomContractId_Composition");

                    b.ToTable("Prices");
                });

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

            modelBuilder.Entity("QuaneTia.Models.RoomCategory", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

                    b.Property<int>("SubHotelId")
                        .HasColumnType("int");

                    b.Property<int>("rc_id")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("SubHotelId")
                        .HasDatabaseName("IX_RoomCategory_SubHotelId");

                    b.HasIndex("rc_id")
                        .HasDatabaseName("IX_RoomCategory_rc_id");

                    b.ToTable("RoomCategory");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomCategoryEx", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("AppSettingsId")
                        .HasDatabaseName("IX_RoomCategoryEx_AppSettingsId");

                    b.HasIndex("HotelExId");

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_RoomCategoryEx_hotel_id");

                    b.HasIndex("hotel_id", "AppSettingsId", "partner_id")
                        .HasDatabaseName("IX_RoomCategoryEx_hotelId_AppSettingsId_partnerId");

                    b.HasIndex("rc_id", "hotel_id", "AppSettingsId")
                        .IsUnique();

                    b.ToTable("RoomCategoryEx");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomContract", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("RoomCategoryId")
                        .HasDatabaseName("IX_RoomContracts_RoomCategoryId");

                    b.HasIndex("contract_id")
                        .HasDatabaseName("IX_RoomContracts_contract_id");

                    b.ToTable("RoomContracts");
                });

            modelBuilder.Entity("QuaneTia.Models.RoomType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("hotel_id")
                        .HasDatabaseName("IX_SubHotels_hotel_id");

                    b.HasIndex("subhotel_id")
                        .HasDatabaseName("IX_SubHotels_subhotel_id");

                    b.ToTable("SubHotels");
                });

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    b.HasIndex("TimeStamp")
                        .HasDatabaseName("IX_UpdateServerHistory_TimeStamp");

                    b.ToTable("UpdateServerHistories");
                });

            modelBuilder.Entity("QuaneTia.Models.UploadSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

            modelBuilder.Entity("QuaneTia.Models.spo", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

            modelBuilder.Entity("QuaneTia.Models.spoType", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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
                    b.HasOne("QuaneTia.Models.AppSettings", "AppSettings")
                        .WithMany("Cities")
                        .HasForeignKey("AppSettingsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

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

                    b.HasOne("QuaneTia.Models.spoEx", "spoExs")
                        .WithOne("ContractExs")
                        .HasForeignKey("QuaneTia.Models.ContractEx", "spoExId");

                    b.Navigation("AppSettings");

                    b.Navigation("RoomCategoryEx");

                    b.Navigation("spoExs");
                });

            modelBuilder.Entity("QuaneTia.Models.ContractSpo", b =>
                {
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
                    b.Navigation("ContractExs")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
