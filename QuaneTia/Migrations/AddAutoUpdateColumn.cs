/*
 * An Entity Framework Core migration that adds a required boolean AutoUpdate column to the
 * AppSettings table and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class AddAutoUpdateColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false gives existing rows a value, so the non-nullable column can be
            // added to a table that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "AutoUpdate",
                table: "AppSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the column and every stored AutoUpdate value with it.
            migrationBuilder.DropColumn(
                name: "AutoUpdate",
                table: "AppSettings");
        }
    }
}
