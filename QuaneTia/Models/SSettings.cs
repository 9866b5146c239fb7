/*
 * Holds one settings row: integer ids such as stateId, mealId, regionId and currencyId, a short
 * rootId, and a ConnectionString.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class SSettings
    {
        [Key]
        public int Id { get; set; }
        public short rootId { get; set; }
        public int jaldalixId { get; set; }
        public int partnerType { get; set; }
        public int stateId { get; set; }
        public int mealId { get; set; }
        public int regionId { get; set; }
        public int currencyId { get; set; }
        public int jaldalixCityId { get;set; }
        public string ConnectionString { get; set; }
    }
}
