/*
 * Records an entry name, a method name, the id of the changed row and a long timestamp.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class UpdateServerHistory
    {
        [Key]
        public int Id { get; set; }
        public string Entry { get; set; }
        public string Method { get; set; }
        public int ChangedId { get; set; }
        public long TimeStamp { get; set; }
    }
}
