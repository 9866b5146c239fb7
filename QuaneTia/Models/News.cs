/*
 * Holds one entry naming a city and a hotel, with a creation time and a contract count.
 */
namespace QuaneTia.Models
{
    public class News
    {
        public int id{get;set;}
        public string? cityname { get; set; }
        public string? hotelname { get; set; }
        public DateTime createdate { get; set;}
        public int contractcount{get;set;}
    }
}
