/*
 * Holds one spo row tied to a Contract, with stay, refund, booking-window and bonus-night fields.
 * The copying constructor carries the data fields onto a new instance but not Id, ContractId or
 * Contract, so the copy has no key or owner until one is assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace QuaneTia.Models
{
    public class spo
    {
        public spo() { }
        public spo(spo _spo)
        {
            this.SPO_ID= _spo.SPO_ID;
            this.MINSTAYNIGHT= _spo.MINSTAYNIGHT;
            this.NONREFUNDABLE= _spo .NONREFUNDABLE;
            this.STRICTDATES= _spo.STRICTDATES;
            this.BOOKINGINADVANCETERM = _spo.BOOKINGINADVANCETERM;
            this.BOOKINGPERIODSTART = _spo.BOOKINGPERIODSTART;
            this.BOOKINGPERIODEND = _spo.BOOKINGPERIODEND;
            this.SPO_KIND= _spo.SPO_KIND;
            this.IS_EXB_FOC = _spo.IS_EXB_FOC;
            this.IS_MEAL_INCLUDED_ATBONUSNIGHTS = _spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS;
            this.MAXBONUSNIGHT = _spo.MAXBONUSNIGHT;
            this.SPONO= _spo.SPONO;
            this.BonusNote= _spo.BonusNote;
        }
        /// <summary>
        /// Id is always left out of System.Text.Json serialization and deserialization, so JSON
        /// made from a spo never carries the database key.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// SPO_ID is nullable and is copied, unlike Id.
        /// </summary>
        public int? SPO_ID { get; set; }
        public int ContractId { get; set; }
        public Contract Contract { get; set; }
        public int MINSTAYNIGHT { get; set; }
        public int NONREFUNDABLE { get; set; }
        public int STRICTDATES { get; set; }
        public int BOOKINGINADVANCETERM { get; set; }
        public DateTime BOOKINGPERIODSTART { get; set; }
        public DateTime BOOKINGPERIODEND { get; set; }
        public string? SPO_KIND { get; set; }
        public int? IS_EXB_FOC { get; set; }
        public int? IS_MEAL_INCLUDED_ATBONUSNIGHTS { get; set; }
        public int? MAXBONUSNIGHT { get; set; }
        public string? SPONO { get; set; }
        public string? BonusNote { get; set; }
    }
}
