/*
 * Mirrors a flat table row of CS_-prefixed columns with no key attribute, using nullable types for
 * optional values.
 */
namespace QuaneTia.Models
{
    public class tbl_cost
    {
        public DateTime CS_UPDDATE { get; set; }
        public int CS_SVKEY { get; set; }
        public int? CS_COID { get; set; }
        public int CS_CODE { get; set; }
        public int? CS_SUBCODE1 { get; set; }
        public int? CS_SUBCODE2 { get; set; }
        public int CS_PRKEY { get; set; }
        public int? CS_PKKEY { get; set; }
        /// <summary>
        /// Two date spans: CS_DATE to CS_DATEEND is non-nullable, while cs_DateSellBeg and
        /// cs_DateSellEnd are nullable.
        /// </summary>
        public DateTime CS_DATE { get; set; }
        public DateTime CS_DATEEND { get; set; }
        /// <summary>
        /// Both cost values are float, so they carry binary rounding, unlike the decimal amounts in
        /// tbl_samoprice.
        /// </summary>
        public float CS_COSTNETTO { get; set; }
        public float CS_COST { get; set; }
        public string CS_RATE { get; set; }
        public int CS_CREATOR { get; set; }
        public short? CS_LONG { get; set; }
        public short? CS_LONGMIN { get; set; }
        public short? CS_TYPE { get; set; }
        public short CS_BYDAY { get; set; }
        public string CS_UPDUSER { get; set; }
        public int? CS_AgeMin { get; set; }
        public int? CS_AgeMax { get; set; }
        public short? CS_DISCOUNT { get; set; }
        public DateTime? cs_DateSellBeg { get; set; }
        public DateTime? cs_DateSellEnd { get; set; }
    }
}
