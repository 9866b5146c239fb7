/*
 * Up creates the Surcharges table with a cascading foreign key from Contaractcontract_id to
 * Contracts.contract_id. It then moves that link onto contract_id by dropping the key, its index
 * and the column, and by indexing and constraining contract_id instead. Down runs the same swap in
 * reverse, fills the re-added column from contract_id, and ends by dropping the table. The paired
 * designer class records the resulting model, where Surcharg reaches Contract through its
 * Contaract navigation on contract_id.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QuaneTia.Migrations
{
    /// <inheritdoc />
    public partial class _05062502 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No earlier migration creates Surcharges: create it in the shape Down restores.
            migrationBuilder.CreateTable(
                name: "Surcharges",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Contaractcontract_id = table.Column<int>(type: "int", nullable: false),
                    contract_id = table.Column<int>(type: "int", nullable: false),
                    enddate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    name = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    price = table.Column<float>(type: "real", nullable: false),
                    startdate = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Surcharges", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Surcharges_Contracts_Contaractcontract_id",
                        column: x => x.Contaractcontract_id,
                        principalTable: "Contracts",
                        principalColumn: "contract_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index covers the column the first key uses, and it is dropped again a few steps
            // below.
            migrationBuilder.CreateIndex(
                name: "IX_Surcharges_Contaractcontract_id",
                table: "Surcharges",
                column: "Contaractcontract_id");

            // The key and the index must go before the column, because SQL Server refuses to drop
            // a column that a constraint or index still references.
            migrationBuilder.DropForeignKey(
                name: "FK_Surcharges_Contracts_Contaractcontract_id",
                table: "Surcharges");

            migrationBuilder.DropIndex(
                name: "IX_Surcharges_Contaractcontract_id",
                table: "Surcharges");

            migrationBuilder.DropColumn(
                name: "Contaractcontract_id",
                table: "Surcharges");

            // From here on each surcharge belongs to the Contracts row named by contract_id, and
            // deleting that contract deletes its surcharges through the cascade.
            migrationBuilder.CreateIndex(
                name: "IX_Surcharges_contract_id",
                table: "Surcharges",
                column: "contract_id");

            migrationBuilder.AddForeignKey(
                name: "FK_Surcharges_Contracts_contract_id",
                table: "Surcharges",
                column: "contract_id",
                principalTable: "Contracts",
                principalColumn: "contract_id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint goes first, then its index, in the same order as Up, so that
            // contract_id is left free of both.
            migrationBuilder.DropForeignKey(
                name: "FK_Surcharges_Contracts_contract_id",
                table: "Surcharges");

            migrationBuilder.DropIndex(
                name: "IX_Surcharges_contract_id",
                table: "Surcharges");

            // Existing rows get 0 here and then take their contract_id value, which the constraint
            // added below is checked against.
            migrationBuilder.AddColumn<int>(
                name: "Contaractcontract_id",
                table: "Surcharges",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This runs after the column exists and before its foreign key is added, and on an
            // empty table it changes nothing.
            migrationBuilder.Sql("UPDATE [Surcharges] SET [Contaractcontract_id] = [contract_id]");

            migrationBuilder.CreateIndex(
                name: "IX_Surcharges_Contaractcontract_id",
                table: "Surcharges",
                column: "Contaractcontract_id");

            migrationBuilder.AddForeignKey(
                name: "FK_Surcharges_Contracts_Contaractcontract_id",
                table: "Surcharges",
                column: "Contaractcontract_id",
                principalTable: "Contracts",
                principalColumn: "contract_id",
                onDelete: ReferentialAction.Cascade);

            // Dropping the table also removes the index and key created just above, so Down leaves
            // no Surcharges table behind.
            migrationBuilder.DropTable(
                name: "Surcharges");
        }
    }
}
