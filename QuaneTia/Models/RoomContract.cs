/*
 * Maps one room category's season under a contract, with its price list and a timestamp, and
 * derives two display strings from the Contract navigation and its Spo. The copy constructor
 * carries the season data and prices over to a new, unsaved instance. display_path builds a
 * one-line label and contract_desc a multi-line text of surcharges and special-offer fields, and
 * both give an empty string when Contract is null.
 */
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace QuaneTia.Models
{
    public class RoomContract
    {
        /// <summary>
        /// Declaring the copy constructor stops C# from generating a default one, so this keeps
        /// parameterless construction available.
        /// </summary>
        public RoomContract( ) { }
        /// <summary>
        /// Prices are deep-copied and sorted ascending by price. Id, Contract and RoomCategory are
        /// not copied.
        /// </summary>
        public RoomContract(RoomContract roomc)
        {

            contract_id = roomc.contract_id;
            season_id = roomc.season_id;
            startseason = roomc.startseason;
            endseason = roomc.endseason;
            TimeStamp = roomc.TimeStamp;
            // Prices starts as an empty list here, so it ends up holding only the copies, ordered
            // by price: source prices 300, 100, 200 become 100, 200, 300.
            Prices.AddRange(roomc.Prices.Select(x=>new Price(x)).OrderBy(x=>x.price).ToList());

        }

        [Key]
        public int Id { get; set; }
        public int contract_id { get; set; }
        public Contract Contract { get; set; }
        public int RoomCategoryId { get; set; }
        public RoomCategory RoomCategory { get; set; }
        public int season_id { get; set; }
        public DateTime startseason { get; set; }
        public DateTime endseason { get; set;}
        public List<Price> Prices { get; set; } = new List<Price>();
        public long TimeStamp { get; set; }
        [NotMapped]
        public string display_path {
            get
            {
                string desc = "";

                // Returns an empty string unless the Contract navigation is loaded.
                if (Contract == null) return desc;

                if (Contract.Spo != null)
                {
                    desc = $"{Contract.Spo.SPONO}/{Contract.Spo.SPO_ID}/";
                }

                // The contract id and season dates, formatted as day.month.two-digit year, follow
                // any SPONO/SPO_ID prefix, giving "SPONO/SPO_ID/contract_id /start-end/".
                desc = $"{desc}{contract_id} /{startseason.ToString("dd.MM.yy")}-{endseason.ToString("dd.MM.yy")}/";

                if (Contract.Spo != null)
                {
                    // The offer kind and booking period are appended after the season, so the
                    // whole path reads prefix, contract, season, then offer.
                    desc += $" СПО:{Contract.Spo.SPO_KIND} /{Contract.Spo.BOOKINGPERIODSTART.ToString("dd.MM.yy")}-{Contract.Spo.BOOKINGPERIODEND.ToString("dd.MM.yy")}/";
                }

                return desc;
            }
        }
        [NotMapped]
        public string contract_desc
        {
            get
            {
                string desc = "";
                if (Contract == null) return desc;

                // Contract.Surcharges must not be null, because Any() throws on null.
                if (Contract.Surcharges.Any())
                {
                    foreach (Surcharg surcharg in Contract.Surcharges)
                    {
                        // A newline goes before every entry except the first, so the text never
                        // starts with a blank line.
                        desc += desc.Length > 0 ? "\n" : "";
                        desc += $"Наценка: {surcharg.price} - {surcharg.name}";
                    }
                }

                if (Contract.Spo != null)
                {
                    // The offer block starts on a new line only when surcharge lines already
                    // precede it.
                    desc += desc.Length > 0 ? "\n" : "";
                    desc += "SPONO:     " + Contract.Spo.SPONO;
                    desc += $"\nSPO_ID:     {Contract.Spo.SPO_ID}";
                    desc += $"\nНочей минимум:     {Contract.Spo.MINSTAYNIGHT}";
                    desc += $"\nSTRICTDATES:     {Contract.Spo.STRICTDATES}";
                    desc += $"\nBOOKINGINADVANCETERM:     {Contract.Spo.BOOKINGINADVANCETERM}";
                    // Exact, case-sensitive match. Only this kind adds the bonus-night lines.
                    if (Contract.Spo.SPO_KIND == "Bonusnights")
                    {
                        desc += $"\nIS_EXB_FOC:     {Contract.Spo.IS_EXB_FOC}";
                        desc += $"\nIS_MEAL_INCLUDED_ATBONUSNIGHTS:     {Contract.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS}";
                        desc += "\nБесплатные ночи:     " + Contract.Spo.BonusNote;
                        desc += $"\nMAXBONUSNIGHT:     {Contract.Spo.MAXBONUSNIGHT}";
                    }
                }

                return desc;
            }
        }
    }
}
