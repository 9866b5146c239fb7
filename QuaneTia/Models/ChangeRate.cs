/*
 * Stores one float Coefficient per row, dated with a DateTimeOffset and keyed by Id.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class ChangeRate
    {
        [Key]
        public int Id { get; set; }
        public DateTimeOffset Date { get; set; }
        public float Coefficient { get; set; }
    }
}
