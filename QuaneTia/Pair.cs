namespace QuaneTia
{
    /// <summary>
    /// A hotel picked for upload, taken from a mapped HotelEx: key is the local hotel_id, partner_id
    /// the back-office hotel, min and max the hotel's child ages.
    /// </summary>
    public class Pair
    {
        public int key { get; set; }
        public string name { get; set; }
        public int partner_id { get; set; }
        public int? min { get; set; }
        public int? max { get; set; }
    }
}
