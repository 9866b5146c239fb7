/*
 * Holds one Id with a long Timestamp value per row.
 */
namespace QuaneTia.Models
{
    public class UpdateHistory
    {
        public int Id { get; set; }
        public long Timestamp { get; set; }
    }
}
