/*
 * A lookup of room category names keyed by WSI_GUIDESROOMCATEGORY_ID, which the application
 * supplies rather than the database; names are capped at 60 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class RDict
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int WSI_GUIDESROOMCATEGORY_ID { get; set; }
        [StringLength(60)]
        public string CATEGORYNAME { get; set; }
        public List<RoomCategory> RoomCategories { get; set; } = new List<RoomCategory>();
    }
}
