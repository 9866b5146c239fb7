/*
 * Holds a partner's names, contact details and official name, plus an optional CityId and several
 * optional external ids.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class Partner
    {
        [Key]
        public int Id { get; set; }
        public string name { get; set; }
        public string lname { get; set; }
        public string skey { get; set; }
        public int? CityId { get; set; }
        public string address { get; set; }
        public string owner { get; set; }
        public string phprefix { get; set; }
        public string phones { get; set; }
        public string email { get; set; }
        public string www { get; set; }
        public string officialname { get; set; }
        /// <summary>
        /// The five nullable ints below are optional and null on a new instance.
        /// </summary>
        public int? partner_id { get; set; }
        public int? master_id { get; set; }
        public int? samo_id { get; set; }
        public int? master_usd { get; set; }
        public int? samo_usd { get; set; }
    }
}
