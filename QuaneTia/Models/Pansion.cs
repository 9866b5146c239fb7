/*
 * Holds one pansion row for an AppSettings, with PN_KEY, PN_CODE and PN_NAME. Six flags mark which
 * adult and child breakfast, lunch and dinner items it covers, and they share their names with the
 * meal toggles on ContractEx.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class Pansion
    {
        [Key]
        public int Id { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }        
        public int PN_KEY { get; set; }
        public string PN_CODE { get; set; }
        public string PN_NAME { get; set; }
        public bool isbreakfast_adult { get; set; }
        public bool isbreakfast_child { get; set; }
        public bool islunch_child { get; set; }
        public bool islunch_adult { get; set; }
        public bool isdinner_adult { get; set; }
        public bool isdinner_child { get; set;}
    }
}
