/*
 * Holds a named progress value, stored as a double and keyed by Id.
 */
namespace QuaneTia.Models
{
    public class UpdateProgress
    {
        public int Id { get; set; }
        public string? Name { get;set; }
        public double Progress { get;set; }
    }
}
