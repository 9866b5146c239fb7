/*
 * Holds one priced rate row for a room category and notifies a WPF view through
 * INotifyPropertyChanged. The meal toggles change price in place: switching a meal on adds that
 * meal's nullable price, switching it off subtracts it, and then both price and the toggle raise
 * PropertyChanged. Setting isLoad to true passes up to the owning RoomCategoryEx, which passes it
 * on to its HotelEx. RoomCategoryEx passes false back down to its contracts. AdultCount and
 * ChildCount add up the occupancy columns and need every one of them to be set.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace QuaneTia.Models
{
    public class ContractEx:INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public int contract_id { get; set; }
        public int rc_id { get; set; }
        public int RoomCategoryExId { get; set; }
        public RoomCategoryEx RoomCategoryEx { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        /// <summary>
        /// A null spoExId means no spoEx row is linked, and spoExs stays null.
        /// </summary>
        public int? spoExId { get; set; }
        public spoEx? spoExs { get; set; }
        
        public DateTime startseason { get; set; }
        public DateTime endseason { get; set;}
        
        /// <summary>
        /// This running total is changed directly by the meal toggles below, so the saved value
        /// includes any meal that is switched on.
        /// </summary>
        public float price { get; set; }
        
        public string? HPlacement { get; set;}
        public int hotel_id { get; set; }
        
        public int? adult { get; set;}
        public int? child { get; set; }
        public int? child_abf { get; set; }
        public int? child_exb { get; set;}
        public int? adult_exb { get; set; }
        /// <summary>
        /// When this is true, the breakfast toggles neither add nor subtract breakfast prices.
        /// </summary>
        public bool breakfast_included { get; set; }
        /// <summary>
        /// The meal prices are nullable; a null price makes its toggle leave price as it is.
        /// </summary>
        public float? lunch_adult { get; set; }
        public float? lunch_child { get; set; }
        public float? dinner_adult { get; set; }
        public float? dinner_child { get; set; }
        public float? exb_adult { get; set; }
        
        public float? exb_child { get; set; }
        
        public float? breakfast_adult { get; set; }
        
        public float? breakfast_child { get; set; }

        public int? partner_id { get; set; }
        public DateTime? createdate { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in prop only when no argument is given; the setters here pass
        /// nameof explicitly, so one setter can announce another property, such as price.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        [NotMapped]
        private bool IsLoad { get; set; }
        /// <summary>
        /// Setting true also marks the attached RoomCategoryEx as loaded; setting false leaves the
        /// parent alone, so a false coming down from RoomCategoryEx never climbs back up and causes
        /// a loop.
        /// </summary>
        public bool isLoad
        {
            get => IsLoad; set
            {
                IsLoad = value;
                if(isLoad && RoomCategoryEx!=null) this.RoomCategoryEx.isLoad=true;

                OnPropertyChanged(nameof(isLoad));
            }
        }
        [NotMapped]
        private string IsAttach { get; set; }
        /// <summary>
        /// The setter keeps the checkall image only when partner_id is above zero, and a null
        /// partner_id compares as false. Any other value, or an unlinked row, stores uncheckall
        /// instead; for example, partner_id 0 with checkall stores uncheckall.
        /// </summary>
        public string isAttach { get => IsAttach; set { if (partner_id! > 0 && value== "pack://application:,,,/Resources/checkall.png") IsAttach = value; else IsAttach = "pack://application:,,,/Resources/uncheckall.png"; OnPropertyChanged(nameof(isAttach)); } }
        
        /// <summary>
        /// Held in memory only and not saved as a column.
        /// </summary>
        [NotMapped]
        public int? PansionId { get; set; }
        [NotMapped]
        private bool Islunch_child { get; set; }
        [NotMapped]
        public bool islunch_child
        {
            get => Islunch_child; set
            {
                // With lunch_child 300 and price 1000, assigning true gives 1300 and assigning
                // false brings it back to 1000. Each assignment adds or subtracts once whatever
                // the current flag is, so two true assignments in a row add the meal twice. When
                // lunch_child is null, price is unchanged and the stored flag becomes the opposite
                // of the assigned value.
                if (value & this.lunch_child != null) { price += Convert.ToSingle(this.lunch_child); Islunch_child = value; }
                else if (!value & this.lunch_child != null) { price -= Convert.ToSingle(this.lunch_child); Islunch_child = value; }
                else Islunch_child = !value;
                // This is raised even when price did not change, as with a null meal price.
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(islunch_child));
            }
        }
        [NotMapped]
        private bool Islunch_adult { get; set; }
        [NotMapped]
        public bool islunch_adult
        {
            get => Islunch_adult; set
            {
                // Follows the same add-or-subtract rule as islunch_child, using lunch_adult.
                if (value & this.lunch_adult != null) { price += Convert.ToSingle(this.lunch_adult); Islunch_adult = value; }
                else if (!value & this.lunch_adult != null) { price -= Convert.ToSingle(this.lunch_adult); Islunch_adult = value; }
                else Islunch_adult = !value;
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(islunch_adult));
            }
        }
        [NotMapped]
        private bool Isdinner_adult { get; set; }
        [NotMapped]
        public bool isdinner_adult
        {
            get => Isdinner_adult; set
            {
                // Follows the same rule, using dinner_adult.
                if (value & this.dinner_adult != null) { price += Convert.ToSingle(this.dinner_adult); Isdinner_adult = value; }
                else if (!value & this.dinner_adult != null) { price -= Convert.ToSingle(this.dinner_adult); Isdinner_adult = value; }
                else Isdinner_adult = !value;
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(isdinner_adult));
            }
        }
        [NotMapped]
        private bool Isdinner_child { get; set; }
        [NotMapped]
        public bool isdinner_child
        {
            get => Isdinner_child; set
            {
                // Follows the same rule, using dinner_child.
                if (value & this.dinner_child != null) { price += Convert.ToSingle(this.dinner_child); Isdinner_child = value; }
                else if (!value & this.dinner_child != null) { price -= Convert.ToSingle(this.dinner_child); Isdinner_child = value; }
                else Isdinner_child = !value;
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(isdinner_child));
            }
        }
        [NotMapped]
        private bool Isbreakfast_adult { get; set; }
        [NotMapped]
        public bool isbreakfast_adult
        {
            // A read returns breakfast_included, not Isbreakfast_adult, so the value read back
            // follows breakfast_included rather than the last assignment.
            get => breakfast_included; set
            {
                // Price moves only when breakfast is not already included and breakfast_adult is
                // set; for example, 800 becomes 950 on true with a breakfast_adult of 150.
                // Otherwise price stays as it is and the stored flag becomes the opposite of the
                // value.
                if (!breakfast_included & value & this.breakfast_adult != null) { price += Convert.ToSingle(this.breakfast_adult); Isbreakfast_adult = value; }
                else if (!breakfast_included && !value && this.breakfast_adult != null) { price -= Convert.ToSingle(this.breakfast_adult); Isbreakfast_adult = value; }
                else Isbreakfast_adult = !value;
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(isbreakfast_adult));
            }
        }
        [NotMapped]
        private bool Isbreakfast_child { get; set; }
        [NotMapped]
        public bool isbreakfast_child
        {
            get => breakfast_included; set
            {
                // Follows the same rule as isbreakfast_adult, using breakfast_child.
                if (!breakfast_included & value & this.breakfast_child != null) { price += Convert.ToSingle(this.breakfast_child); Isbreakfast_child = value; }
                else if (!breakfast_included && !value && this.breakfast_child != null) { price -= Convert.ToSingle(this.breakfast_child); Isbreakfast_child = value; }
                else Isbreakfast_child = !value;
                OnPropertyChanged(nameof(price));
                OnPropertyChanged(nameof(isbreakfast_child));
            }
        }
        /// <summary>
        /// Adds adult and adult_exb, so 2 plus 1 gives 3. If either is null, .Value throws
        /// InvalidOperationException, because the ! only silences the nullable warning.
        /// </summary>
        public int AdultCount()
        {
            return adult!.Value+adult_exb!.Value;
        }
        /// <summary>
        /// Adds child, child_abf and child_exb under the same rule that none may be null; for
        /// example, 1, 0 and 1 give 2.
        /// </summary>
        public int ChildCount()
        {
            return child!.Value+child_abf!.Value+child_exb!.Value;
        }
    }
}
