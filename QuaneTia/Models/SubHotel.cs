/*
 * Links a hotel to a named sub-hotel entry in SubHotelDict and owns that sub-hotel's room
 * categories.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class SubHotel
    {
        public SubHotel() { }
        /// <summary>
        /// Copies hotel_id and subhotel_id and builds a new RoomCategory from each source entry;
        /// Id, the navigations, and the partner, master and samo ids are left unset.
        /// </summary>
        public SubHotel(SubHotel sub)
        {
            hotel_id = sub.hotel_id;
            subhotel_id = sub.subhotel_id;
            RoomCategories.AddRange(sub.RoomCategories.Select(x => new RoomCategory(x)));
        }
        [Key]
        public int Id { get; set; }
        public int hotel_id { get; set; }
        public Hotel Hotel { get; set; }
        public int subhotel_id { get; set; }
        public SubHotelDict SubHotelDict { get; set; }
        public virtual List<RoomCategory> RoomCategories { get; set; } = new List<RoomCategory>();
        public int? partner_id { get; set; }
        public int? master_id { get; set; }
        public int? samo_id { get; set; }
    }
}
