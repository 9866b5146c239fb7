/*
 * Moves the AutoUpdate flag out of AppSettings into its own IlSettings table. Up drops the column
 * and then creates the table, and Down undoes both steps in the reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class IlSettingsAutoUpdateMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "AutoUpdate",
                table: "AppSettings");

            // The new table starts empty, because no values from the dropped column are copied
            // into it.
            migrationBuilder.CreateTable(
                name: "IlSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AutoUpdate = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Id is an identity column with seed 1 and step 1.
                    table.PrimaryKey("PK_IlSettings", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "IlSettings");

            // Existing rows need a value for this non-nullable column, so each one gets false.
            migrationBuilder.AddColumn<bool>(
                name: "AutoUpdate",
                table: "AppSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
