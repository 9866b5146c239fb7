/*
 * Holds a dated text description tied to two integer ids, OriginalId and BaseId.
 */
namespace QuaneTia.Models
{
    public class AttachHistory
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Desc { get; set; }
        public int OriginalId { get; set; }
        public int BaseId { get; set; }
    }
}
