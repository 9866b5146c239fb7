/*
 * Holds a currency by integer Id with an optional name.
 */
namespace QuaneTia.Models
{
    public class Currency
    {
        public int Id { get; set; }
        public string? name { get; set; }
    }
}
