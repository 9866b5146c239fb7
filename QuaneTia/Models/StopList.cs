/*
 * Holds one stop period, from STOP_BEGIN to STOP_END with a STOP_KIND code, for a room category of
 * a sub-hotel under a contract.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class StopList
    {
        public StopList() { }
        /// <summary>
        /// Copies every column except Id, which stays at its default of 0, so the copy carries no
        /// key of its own.
        /// </summary>
        public StopList(StopList list)
        {
            HOTEL_ID=list.HOTEL_ID;
            SUBHOTEL_ID=list.SUBHOTEL_ID;
            WSI_GUIDESSUBHOTEL_ID=list.WSI_GUIDESSUBHOTEL_ID;
            CONTRACT_ID=list.CONTRACT_ID;
            ROOMCATEGORY_ID=list.ROOMCATEGORY_ID;
            ROOMCATEGORY_GUIDE_ID=list.ROOMCATEGORY_GUIDE_ID;
            CATEGORYNAME=list.CATEGORYNAME;
            STOP_BEGIN=list.STOP_BEGIN;
            STOP_END=list.STOP_END;
            STOP_KIND=list.STOP_KIND;
        }
        [Key]
        public int Id { get; set; }
        public int HOTEL_ID { get; set; }
        public int SUBHOTEL_ID { get; set; }
        public int WSI_GUIDESSUBHOTEL_ID { get; set; }
        public int CONTRACT_ID { get; set; }
        public int ROOMCATEGORY_ID { get; set; }
        public int ROOMCATEGORY_GUIDE_ID { get; set; }
        public string CATEGORYNAME { get; set; }
        public DateTime STOP_BEGIN { get; set; }
        public DateTime STOP_END { get; set; }
        public int STOP_KIND { get; set; }
    }
}
