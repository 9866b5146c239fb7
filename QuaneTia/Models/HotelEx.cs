/*
 * Represents a hotel row under a CityEx, bound to a WPF view with a link icon and an isLoad check
 * flag. The isLoad setter keeps the hierarchy consistent: checking a hotel checks its city, and
 * clearing it clears every room category beneath it. The CheckHotel command then writes only the
 * current isLoad value to the database through a short-lived AppDbContext. Any failure is reported
 * in a message box.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Input;

namespace QuaneTia.Models
{

    public class HotelEx : INotifyPropertyChanged
    {
        /// <summary>
        /// Uses the parameterless RelayCommand overload, so command parameters are ignored and the
        /// command can always execute.
        /// </summary>
        public ICommand CheckHotel { get; }
        public HotelEx()
        {
            CheckHotel = new RelayCommand(ExecuteCheck);
        }

        /// <summary>
        /// Being async void, this method cannot hand exceptions back to the command, so every
        /// exception is caught and shown here.
        /// </summary>
        private async void ExecuteCheck()
        {
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    // Attach the hotel to the context
                    _db.HotelExs.Attach(this);
                    // Mark isLoad as modified
                    _db.Entry(this).Property(x => x.isLoad).IsModified = true;
                    // Save the changes to the database
                    await _db.SaveChangesAsync();
                  
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Ошибка: " + e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        [Key]
        public int Id { get; set; }
        public int hotel_id { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public string hotelname { get; set; }
        public int city_id { get; set; }
        public int CityExId { get; set; }
        public CityEx CityEx { get; set; }
        public string? cityname { get; set; }
        public bool IsHide { get; set; }
        public string stars { get; set; }
        public virtual List<RoomCategoryEx> RoomCategoryEx { get; set; } = new List<RoomCategoryEx>();
        public int? child_minage { get; set; }
        public int? child_maxage { get; set; }
        public int? partner_id { get; set; }

        [NotMapped]
        private string IsAttach
        { get; set; }
        public string isAttach
        {
            get
            {
                // partner_id is nullable: null or a non-positive value gives the broken-link icon.
                if (partner_id > 0)
                    return "pack://application:,,,/Resources/link.png";
                else
                {
                    return "pack://application:,,,/Resources/brlink.png";
                }
            }
            set
            {
                if (partner_id > 0)
                    IsAttach = "pack://application:,,,/Resources/link.png";
                else
                {
                    IsAttach = "pack://application:,,,/Resources/brlink.png";
                }
                OnPropertyChanged("isAttach");
            }
        }
        [NotMapped]
        private bool IsLoad { get; set; }
        public bool isLoad
        {
            get
            {
                return IsLoad;
            }
            set
            {
                IsLoad = value;

                // Reads the value just stored. Setting true marks the city, so checking one hotel
                // checks its CityEx; the city's setter does not cascade on true, so this cannot
                // recurse.
                if (isLoad)
                {
                    // When CityEx is null, only the hotel itself is marked.
                    if (CityEx != null)
                        CityEx.isLoad = true;
                }
                else
                {
                    // Clearing pushes false to each room category; the city stays checked even if
                    // no hotel in it remains checked.
                    foreach (RoomCategoryEx rc in RoomCategoryEx)
                    {
                        rc.isLoad = false;
                    }
                }
                OnPropertyChanged("isLoad");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// virtual, so a derived type can change how notifications are raised.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
