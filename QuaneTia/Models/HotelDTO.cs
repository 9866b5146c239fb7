/*
 * Carries a hotel's id, name, class and stars flattened with its city id and name.
 */
namespace QuaneTia.Models
{
    public class HotelDTO
    {
        public int hotel_id { get; set; }
        public string hotelname { get; set; }
        public int city_id { get; set; }
        public string cityname { get; set; }
        public int hotelclass_id { get; set; }
        public string stars { get; set; }
    }
}
