#pragma warning disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    public partial class AppDbContextMigration : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ChangeRates");

            migrationBuilder.DropTable(
                name: "ContractEx");

            migrationBuilder.DropTable(
                name: "ContractSpos");

            migrationBuilder.DropTable(
                name: "Cources");

            migrationBuilder.DropTable(
                name: "HotelCategories");

            migrationBuilder.DropTable(
                name: "HotelRooms");

            migrationBuilder.DropTable(
                name: "HPlacements");

            migrationBuilder.DropTable(
                name: "Pansions");

            migrationBuilder.DropTable(
                name: "Partners");

            migrationBuilder.DropTable(
                name: "Prices");

            migrationBuilder.DropTable(
                name: "RoomTypes");

            migrationBuilder.DropTable(
                name: "spos");

            migrationBuilder.DropTable(
                name: "spoTypes");

            migrationBuilder.DropTable(
                name: "SSettings");

            migrationBuilder.DropTable(
                name: "UpdateServerHistories");

            migrationBuilder.DropTable(
                name: "UploadSettings");

            migrationBuilder.DropTable(
                name: "USDCources");

            migrationBuilder.DropTable(
                name: "RoomCategoryEx");

            migrationBuilder.DropTable(
                name: "spoEx");

            migrationBuilder.DropTable(
                name: "RoomContracts");

            migrationBuilder.DropTable(
                name: "HotelExs");

            migrationBuilder.DropTable(
                name: "Contracts");

            migrationBuilder.DropTable(
                name: "RoomCategory");

            migrationBuilder.DropTable(
                name: "CitiesEx");

            migrationBuilder.DropTable(
                name: "RDicts");

            migrationBuilder.DropTable(
                name: "SubHotels");

            migrationBuilder.DropTable(
                name: "AppSettings");

            migrationBuilder.DropTable(
                name: "Hotels");

            migrationBuilder.DropTable(
                name: "SubHotelDicts");

            migrationBuilder.DropTable(
                name: "Cities");

            migrationBuilder.DropTable(
                name: "Countries");
        }
    }
}
