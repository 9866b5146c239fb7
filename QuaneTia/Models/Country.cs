/*
 * Holds a country with two name fields, optional external ids and two city collections, both
 * created empty so a new instance never has null lists.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class Country
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Lname { get; set; }
        public int? partner_id { get; set; }
        public int? master_id { get; set; }
        public int? samo_id { get; set; }
        public string? cn_code { get; set; }
        public List<City> Cities { get; set; } = new List<City>();
        public List<CityEx> CitiesEx { get; set; } = new List<CityEx>();
    }
}
