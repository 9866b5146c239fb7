/*
 * Narrows the hotel and city name columns from unbounded to 450-character text so each can be
 * indexed, then adds a non-unique index on each; Down reverses these steps in opposite order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QuaneTia.Migrations
{
    public partial class AlterHotelCityNameColumns : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // 450 characters at two bytes each is 900 bytes, the SQL Server index key limit, and
            // nvarchar(max) cannot be an index key. Any existing name longer than 450 characters
            // makes this alter fail.
            migrationBuilder.AlterColumn<string>(
                name: "hotelname",
                table: "Hotels",
                type: "nvarchar(450)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            migrationBuilder.AlterColumn<string>(
                name: "cityname",
                table: "Cities",
                type: "nvarchar(450)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // These indexes must come after both alters, because they need the bounded column
            // type.
            migrationBuilder.CreateIndex(
                name: "IX_Hotels_hotelname",
                table: "Hotels",
                column: "hotelname");

            migrationBuilder.CreateIndex(
                name: "IX_Cities_cityname",
                table: "Cities",
                column: "cityname");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The indexes are dropped first because SQL Server refuses to alter a column that an
            // index depends on.
            migrationBuilder.DropIndex(
                name: "IX_Hotels_hotelname",
                table: "Hotels");

            migrationBuilder.DropIndex(
                name: "IX_Cities_cityname",
                table: "Cities");

            migrationBuilder.AlterColumn<string>(
                name: "hotelname",
                table: "Hotels",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(450)");

            migrationBuilder.AlterColumn<string>(
                name: "cityname",
                table: "Cities",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(450)");
        }
    }
}
