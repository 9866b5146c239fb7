/*
 * Switches the BOOKINGCODE column of ContractSpos between nullable and required while keeping its
 * nvarchar(max) type; Up allows NULL and Down requires a value again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class MakeBookingCodeNullable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Allowing NULL needs no default, because every value already stored stays valid.
            migrationBuilder.AlterColumn<string>(
                name: "BOOKINGCODE",
                table: "ContractSpos",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The empty-string default gives rows that hold NULL by then a value, so the NOT NULL
            // change can be applied to them.
            migrationBuilder.AlterColumn<string>(
                name: "BOOKINGCODE",
                table: "ContractSpos",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);
        }
    }
}
