/*
 * Up creates the AttachHistories table and then adds nine non-unique indexes: eight on existing
 * tables and one on the new table. Down reverses this by dropping the same nine indexes by name,
 * and only then the table. Each index name matches a HasDatabaseName entry in the target model,
 * which keeps the model snapshot and the database in step.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class HotelSchemaMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No earlier migration creates AttachHistories, which the last index below needs.
            migrationBuilder.CreateTable(
                name: "AttachHistories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    BaseId = table.Column<int>(type: "int", nullable: false),
                    Date = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Desc = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    OriginalId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Id is an identity column seeded at 1 with a step of 1, so the first inserted
                    // row gets Id 1 and the next gets 2. The primary key is built on this column.
                    table.PrimaryKey("PK_AttachHistories", x => x.Id);
                });

            // None of these indexes is unique, so duplicate values stay allowed. Each one only
            // speeds up lookups on its column.
            migrationBuilder.CreateIndex(
                name: "IX_UpdateServerHistory_TimeStamp",
                table: "UpdateServerHistories",
                column: "TimeStamp");

            migrationBuilder.CreateIndex(
                name: "IX_RoomCategoryEx_hotel_id",
                table: "RoomCategoryEx",
                column: "hotel_id");

            migrationBuilder.CreateIndex(
                name: "IX_Hotels_hotel_id",
                table: "Hotels",
                column: "hotel_id");

            // Column order matters here. The index can serve a seek that filters on HR_RMKEY alone
            // or on both keys, but not one that filters on HR_RCKEY alone.
            migrationBuilder.CreateIndex(
                name: "IX_HotelRooms_RMKEY_RCKEY",
                table: "HotelRooms",
                columns: new[] { "HR_RMKEY", "HR_RCKEY" });

            migrationBuilder.CreateIndex(
                name: "IX_HotelExs_city_id",
                table: "HotelExs",
                column: "city_id");

            migrationBuilder.CreateIndex(
                name: "IX_HotelExs_hotel_id",
                table: "HotelExs",
                column: "hotel_id");

            migrationBuilder.CreateIndex(
                name: "IX_Contracts_contract_id",
                table: "Contracts",
                column: "contract_id");

            migrationBuilder.CreateIndex(
                name: "IX_CitiesEx_city_id",
                table: "CitiesEx",
                column: "city_id");

            // This must run after the CreateTable above. The empty descending array marks every
            // column descending, which matches IsDescending() on Date in the model.
            migrationBuilder.CreateIndex(
                name: "IX_AttachHistory_Date",
                table: "AttachHistories",
                column: "Date",
                descending: new bool[0]);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops each index by the name Up gave it, so renaming an index in Up means
            // renaming it here as well.
            migrationBuilder.DropIndex(
                name: "IX_UpdateServerHistory_TimeStamp",
                table: "UpdateServerHistories");

            migrationBuilder.DropIndex(
                name: "IX_RoomCategoryEx_hotel_id",
                table: "RoomCategoryEx");

            migrationBuilder.DropIndex(
                name: "IX_Hotels_hotel_id",
                table: "Hotels");

            migrationBuilder.DropIndex(
                name: "IX_HotelRooms_RMKEY_RCKEY",
                table: "HotelRooms");

            migrationBuilder.DropIndex(
                name: "IX_HotelExs_city_id",
                table: "HotelExs");

            migrationBuilder.DropIndex(
                name: "IX_HotelExs_hotel_id",
                table: "HotelExs");

            migrationBuilder.DropIndex(
                name: "IX_Contracts_contract_id",
                table: "Contracts");

            migrationBuilder.DropIndex(
                name: "IX_CitiesEx_city_id",
                table: "CitiesEx");

            // This index is dropped before the table because DropIndex fails once AttachHistories
            // no longer exists.
            migrationBuilder.DropIndex(
                name: "IX_AttachHistory_Date",
                table: "AttachHistories");

            // The table is removed last, along with all its rows, so rolling back this migration
            // loses the stored history.
            migrationBuilder.DropTable(
                name: "AttachHistories");
        }
    }
}
