/*
 * Holds spo terms for one ContractEx, linked through ContracExtId: integer MINSTAYNIGHT,
 * NONREFUNDABLE, STRICTDATES and BOOKINGINADVANCETERM values, a booking period, and SPO_KIND.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class spoEx
    {
        [Key]
        public int Id { get; set; }
        public int ContracExtId { get; set; }
        public ContractEx ContractExs { get; set; }
        public int MINSTAYNIGHT { get; set; }
        public int NONREFUNDABLE { get; set; }
        public int STRICTDATES { get; set; }
        public int BOOKINGINADVANCETERM { get; set; }
        public DateTime BOOKINGPERIODSTART { get; set; }
        public DateTime BOOKINGPERIODEND { get; set; }
        public string SPO_KIND { get; set; }
    }
}
