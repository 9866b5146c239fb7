/*
 * Holds a room type with its category name, Latin and original names, an adult count, and optional
 * master_id and samo_id.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class RoomType
    {
        [Key]
        public int Id { get; set; }
        public string roomcategoryname{get;set;}
        public string name_lat { get; set; }
        public string name_origin { get; set; }
        public int adult { get; set; }
        public int? master_id { get;set;}
        public int? samo_id { get; set;}
    }
}
