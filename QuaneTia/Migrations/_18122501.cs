/*
 * Adds two standalone SQL Server tables: Up creates StopLists and UserData, and Down drops them in
 * reverse order. Each table gets an int identity key seeded at 1 with step 1. The partial class
 * shares its name with the designer file, which supplies the model snapshot for this migration.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class _18122501 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every StopLists column is non-nullable. The hotel, room category and contract ids
            // are plain ints with no foreign keys, so deleting a Contract or Hotel leaves its stop
            // rows in place.
            migrationBuilder.CreateTable(
                name: "StopLists",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    WSI_GUIDESSUBHOTEL_ID = table.Column<int>(type: "int", nullable: false),
                    SUBHOTEL_ID = table.Column<int>(type: "int", nullable: false),
                    ROOMCATEGORY_ID = table.Column<int>(type: "int", nullable: false),
                    ROOMCATEGORY_GUIDE_ID = table.Column<int>(type: "int", nullable: false),
                    HOTEL_ID = table.Column<int>(type: "int", nullable: false),
                    CONTRACT_ID = table.Column<int>(type: "int", nullable: false),
                    CATEGORYNAME = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    STOP_BEGIN = table.Column<DateTime>(type: "datetime2", nullable: false),
                    STOP_END = table.Column<DateTime>(type: "datetime2", nullable: false),
                    STOP_KIND = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is the only constraint, and no index is declared, so
                    // filtering by HOTEL_ID or the STOP dates has no index to use.
                    table.PrimaryKey("PK_StopLists", x => x.Id);
                });

            // The saved login (Email, PwdHash) goes to UserData, which no earlier migration creates.
            migrationBuilder.CreateTable(
                name: "UserData",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Email = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    PwdHash = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserData", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other, so the drop order only mirrors Up. Rolling back
            // deletes every stored row.
            migrationBuilder.DropTable(
                name: "UserData");

            migrationBuilder.DropTable(
                name: "StopLists");
        }
    }
}
