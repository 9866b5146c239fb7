/*
 * Represents one price line of a room contract: guest counts by kind, a base price and optional
 * adult and child amounts. HPlacement turns the counts into a text placement label. It takes the
 * hotel's child age range through RoomContract, RoomCategory and SubHotel, and caches the label
 * after the first read. AdultCount and ChildCount sum the guest counts.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class Price : INotifyPropertyChanged
    {
        public Price( ) { }
        /// <summary>
        /// Id, RoomContractId, RoomContract, isLoad and the cached label are not copied, so the
        /// copy starts at Id 0 with no contract and rebuilds its label on first read.
        /// </summary>
        public Price(Price p)
        {
            dbl_available = p.dbl_available;
            twin_available = p.twin_available;
            adult = p.adult;
            child = p.child;
            child_abf = p.child_abf;
            child_exb = p.child_exb;
            adult_exb = p.adult_exb;
            combination = p.combination;
            breakfast_included = p.breakfast_included;
            price = p.price;
            lunch_adult = p.lunch_adult;
            lunch_child = p.lunch_child;
            dinner_adult = p.dinner_adult;
            dinner_child = p.dinner_child;
            exb_adult = p.exb_adult;
            exb_child = p.exb_child;
            breakfast_adult = p.breakfast_adult;
            breakfast_child = p.breakfast_child;
            ts = p.ts;
        }

        [Key]
        public int Id { get; set; }
        public int dbl_available { get; set; }
        public int twin_available { get; set; }
        public int adult { get; set; }
        public int child { get; set; }
        public int child_abf { get; set; }
        public int child_exb { get; set; }
        public int adult_exb { get; set; }
        public int combination { get; set; }
        public int? breakfast_included { get; set; }

        /// <summary>
        /// Returns true only for a non-null, non-zero breakfast_included; both null and 0 give
        /// false.
        /// </summary>
        public bool GetBreakfast()
        {
            if (breakfast_included != null && breakfast_included != 0) //Включен
                return true;
            else
                return false;
        }

        public float price { get; set; }
        public float? lunch_adult { get; set; }
        public float? lunch_child { get; set; }
        public float? dinner_adult { get; set; }
        public float? dinner_child { get; set; }
        public float? exb_adult { get; set; }
        public float? exb_child { get; set; }
        public float? breakfast_adult { get; set; }
        public float? breakfast_child { get; set; }

        [NotMapped]
        private string hpl { get; set; }

        [NotMapped]
        public string HPlacement
        {
            get
            {
                // The label is built once and cached in hpl, so later changes to counts or to the
                // hotel's ages are not reflected; reading it before RoomContract and its chain are
                // set caches the default 5-12 range.
                if (string.IsNullOrEmpty(hpl))
                {
                    int ch_min = 5;
                    int ch_max = 12;
                    // A null anywhere along the chain keeps the defaults; a null age on the hotel
                    // also falls back to 5 or 12.
                    if (RoomContract?.RoomCategory?.SubHotel?.Hotel != null)
                    {
                        ch_min = RoomContract.RoomCategory.SubHotel.Hotel.child_minage ?? 5;
                        ch_max = RoomContract.RoomCategory.SubHotel.Hotel.child_maxage ?? 12;
                    }
                    // Example: adult 2, child 1, child_exb 1, others 0, hotel ages 2-11 gives
                    // 2ADL+1CHD(2-11)+1CHD(2-11)_EXB.
                    hpl = $"{adult}ADL";
                    if (child > 0)
                        hpl += $"+{child}CHD({ch_min}-{ch_max})";
                    if (child_abf > 0)
                        hpl += $"+{child_abf}CHD({ch_min}-{ch_max})_ABF";
                    if (child_exb > 0)
                        hpl += $"+{child_exb}CHD({ch_min}-{ch_max})_EXB";
                    if (adult_exb > 0)
                        hpl += $"+{adult_exb}ADL_EXB";
                }
                return hpl;
            }
        }
        public bool isLoad { get; set; }
        public int RoomContractId { get; set; }
        public RoomContract RoomContract { get; set; }
        public long ts { get; set; }

        /// <summary>
        /// Adds adult_exb to adult; for adult 2 and adult_exb 1 this gives 3.
        /// </summary>
        public int AdultCount()
        {
            return adult + adult_exb;
        }
        /// <summary>
        /// Sums all three child kinds; for the label example, child 1 plus child_exb 1 gives 2.
        /// </summary>
        public int ChildCount()
        {
            return child + child_abf + child_exb;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
