/*
 * Holds a row of HR_-prefixed integer keys and optional age bounds, keyed by HR_KEY, which the
 * database does not generate, so it must be supplied.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class HotelRoom
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int HR_KEY { get; set; }
        public int HR_RMKEY { get; set; }
        public int HR_RCKEY { get; set; }
        public short HR_MAIN { get; set; }
        public short? HR_AGEFROM { get; set; }
        public short? HR_AGETO { get; set; }
        public int HR_ACKEY { get; set; }
    }
}
