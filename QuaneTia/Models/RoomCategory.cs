/*
 * Represents a room category under a SubHotel, identified by rc_id and linked to an RDict and its
 * room contracts.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class RoomCategory
    {
        public RoomCategory( ) { }
        /// <summary>
        /// Copies only rc_id; Id, SubHotelId, Name and RDict stay at their defaults, and
        /// RoomContracts stays empty.
        /// </summary>
        public RoomCategory( RoomCategory rc)
        {
            rc_id = rc.rc_id;
        }

        [Key]
        public int Id { get; set; }
        public int SubHotelId { get; set; }
        public SubHotel SubHotel { get; set; }
        public int rc_id { get; set; }
        public RDict RDict { get; set; }
        [NotMapped]
        public string Name { get; set; }
        public List<RoomContract> RoomContracts { get; set; } = new List<RoomContract>();
    }
}
