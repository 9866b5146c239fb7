/*
 * Holds a named float value for a date, keyed by an integer Id.
 */
namespace QuaneTia.Models
{
    public class Cource
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public float value { get; set; }
    }
}
