#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class _03042503 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
