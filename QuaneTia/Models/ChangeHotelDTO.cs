/*
 * Carries a hotel_id and contract_id pair with no other data or behavior.
 */
namespace QuaneTia.Models
{
    public class ChangeHotelDTO
    {
        public int hotel_id { get; set; }
        public int contract_id { get; set; }
    }
}
