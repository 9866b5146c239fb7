/*
 * Represents a hotel keyed by an externally supplied hotel_id, holding its sub-hotels and some
 * view-only state for a WPF list. The copy constructor duplicates the stored fields and builds a
 * new SubHotel from each source sub-hotel, so the copy's list holds different objects from the
 * original's. progress and color are NotMapped and raise change notifications so a bound view can
 * show per-hotel progress and a color.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class Hotel : INotifyPropertyChanged
    {
        public Hotel() { }
        /// <summary>
        /// City, progress, color, IsHide and LastUpdated are not copied and keep their defaults on
        /// the new instance.
        /// </summary>
        public Hotel(Hotel hotel)
        {
            hotel_id = hotel.hotel_id;
            hotelname = hotel.hotelname;
            city_id = hotel.city_id;
            hotelclass_id = hotel.hotelclass_id;
            stars = hotel.stars;
            child_minage = hotel.child_minage;
            child_maxage = hotel.child_maxage;
            path = hotel.path;
            photo = hotel.photo;
            IsBaseLoad = hotel.IsBaseLoad;
            LastTimeStamp = hotel.LastTimeStamp;
            SubHotels.AddRange(hotel.SubHotels.Select(x => new SubHotel(x)));
        }

        /// <summary>
        /// DatabaseGeneratedOption.None means the database does not create this key, so hotel_id
        /// must be set before saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int hotel_id { get; set; }
        public string hotelname { get; set; }
        public int city_id { get; set; }
        public City City { get;set; }
        public int hotelclass_id { get; set; }
        public string stars { get; set; }
        public int? child_minage { get; set; }
        public int? child_maxage { get; set; } 
        public string path { get; set; }
        public string? photo { get; set; }
        public bool IsBaseLoad { get; set; }
        public long LastTimeStamp { get; set; }
        public virtual List<SubHotel> SubHotels { get; set; } = new List<SubHotel>();

        [NotMapped]
        private double Progress { get; set; }
        [NotMapped]
        public double progress
        {
            get
            {
                return Progress;
            }
            set
            {
                Progress = value;
                OnPropertyChanged("progress");
            }
        }
        [NotMapped]
        private string Color { get; set; }
        [NotMapped]
        public string color
        {
            get
            {
                return Color;
            }
            set
            {
                Color = value;
                OnPropertyChanged("color");
            }
        }
        /// <summary>
        /// IsHide and LastUpdated raise no change notification, unlike progress and color.
        /// </summary>
        public bool IsHide { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        public DateTime LastUpdated { get; set; }
    }
}
