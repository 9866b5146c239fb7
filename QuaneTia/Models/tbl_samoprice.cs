/*
 * Mirrors a flat price row with no key attribute. Amounts use decimal, while counts, codes and ids
 * use int or short. Several fields come in pairs where an r-prefixed copy sits beside the plain
 * one, such as htplace and rhtplace or meal and rmeal.
 */
namespace QuaneTia.Models
{
    public class tbl_samoprice
    {
        public int inc { get; set; }
        public int hotel {  get; set; }
        public int htplace {  get; set; }
        public DateTime datebeg {  get; set; }
        public DateTime dateend {  get; set; }
        public short nights {  get; set; }
        public short? night_till {  get; set; }
        public bool complete {  get; set; }
        public int currency {  get; set; }
        public int meal {  get; set; }
        public int spotype {  get; set; }
        public int spos {  get; set; }
        /// <summary>
        /// The rq date window and rnights are nullable, so they can be empty even when datebeg and
        /// dateend are set.
        /// </summary>
        public DateTime? rqdatebeg { get; set; }
        public DateTime? rqdateend { get; set; }
        public int? rnights { get; set; }
        public int rhtplace { get; set; }
        public int rmeal { get; set; }
        public int rspotype { get; set; }
        public int rspos { get; set; }
        public int cure { get; set; }
        public int room { get; set; }
        public int rroom { get; set; }
        public bool pernight { get; set; }
        public bool as_checkin { get; set; }
        /// <summary>
        /// net and cnet are required decimals; adult, child, nobedchild and infant are nullable and
        /// stay null when not set.
        /// </summary>
        public decimal net { get; set; }
        public decimal? adult { get; set; }
        public decimal? child { get; set; }
        public decimal? nobedchild { get; set; }
        public decimal? infant { get; set; }
        public decimal cnet { get; set; }
        public int partner { get; set; }
        public bool usecontract { get; set; }
        public bool addcontract { get; set; }
        public short author { get; set; }
        public short user { get; set; }
        public DateTime adate { get; set; }
        public DateTime edate { get; set; }
        /// <summary>
        /// These day and tour-length bounds are nullable, so a null means no value was given for
        /// that bound.
        /// </summary>
        public int? rqdaystill {  get; set; }
        public int? rqdaysfrom {  get; set; }
        public int? minlentour {  get; set; }
        public int? maxlentour {  get; set; }
        public string bookingcode {  get; set; }
        
    }
}
