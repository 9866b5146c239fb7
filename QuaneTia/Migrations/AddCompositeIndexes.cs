/*
 * Up creates four non-unique composite indexes on existing tables, and Down drops the same four by
 * name, so rolling back restores the earlier index set without touching data.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class AddCompositeIndexes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Column order matters: hotel_id leads, so queries filtering on AppSettingsId or
            // partner_id alone cannot seek on this index.
            migrationBuilder.CreateIndex(
                name: "IX_RoomCategoryEx_hotelId_AppSettingsId_partnerId",
                table: "RoomCategoryEx",
                columns: new[] { "hotel_id", "AppSettingsId", "partner_id" });

            migrationBuilder.CreateIndex(
                name: "IX_Prices_RoomContractId_Composition",
                table: "Prices",
                columns: new[] { "RoomContractId", "adult", "child", "adult_exb", "child_exb", "child_abf" });

            migrationBuilder.CreateIndex(
                name: "IX_Pansions_MealComposition",
                table: "Pansions",
                columns: new[] { "AppSettingsId", "isbreakfast_adult", "isbreakfast_child", "islunch_adult", "islunch_child", "isdinner_adult", "isdinner_child" });

            // The filter leaves out rows whose partner_id is null, zero or negative, so SQL Server
            // uses this index only for queries whose predicate implies partner_id > 0.
            migrationBuilder.CreateIndex(
                name: "IX_HotelExs_partnerId_AppSettingsId_isLoad",
                table: "HotelExs",
                columns: new[] { "partner_id", "AppSettingsId", "isLoad" },
                filter: "[partner_id] IS NOT NULL AND [partner_id] > 0");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each name must match its CreateIndex in Up exactly, or the rollback fails.
            migrationBuilder.DropIndex(
                name: "IX_RoomCategoryEx_hotelId_AppSettingsId_partnerId",
                table: "RoomCategoryEx");

            migrationBuilder.DropIndex(
                name: "IX_Prices_RoomContractId_Composition",
                table: "Prices");

            migrationBuilder.DropIndex(
                name: "IX_Pansions_MealComposition",
                table: "Pansions");

            migrationBuilder.DropIndex(
                name: "IX_HotelExs_partnerId_AppSettingsId_isLoad",
                table: "HotelExs");
        }
    }
}
