/*
 * Represents a city row bound to a WPF view, with a link icon and an isLoad check flag that saves
 * itself. When isLoad is cleared, the setter passes the false value down to every hotel in Hotels.
 * The CheckCity command then writes the current isLoad to the database through its own short-lived
 * context. isAttach picks one of two packed resource icons from partner_id each time it is read,
 * so the icon shows whether partner_id holds a positive value.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Input;

namespace QuaneTia.Models
{
    public class CityEx : INotifyPropertyChanged
    {

        /// <summary>
        /// Bound to the parameterless RelayCommand overload, so any command parameter is ignored.
        /// </summary>
        public ICommand CheckCity { get;  }
        public CityEx()
        {
            CheckCity = new RelayCommand(ExecuteCheck);
        }

        /// <summary>
        /// This method is async void, so the command returns before the save finishes and any
        /// failure is shown in a message box instead of propagating.
        /// </summary>
        private async void ExecuteCheck()
        {
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    // Attach the city to the context
                    _db.CitiesEx.Attach(this);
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
        public int city_id { get; set; }
        public string cityname { get; set; }
        public int CountryId { get; set; }
        public Country Country { get; set; }
        public int? partner_id { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public List<HotelEx> Hotels { get; set; } = new List<HotelEx>();

        [NotMapped]
        private string IsAttach
        { get; set; }
        public string isAttach
        {
            get
            {
                // A null partner_id compares false, so both null and non-positive ids give the
                // broken-link icon.
                if (partner_id > 0)
                    return "pack://application:,,,/Resources/link.png";
                else
                {
                    return "pack://application:,,,/Resources/brlink.png";
                }
            }
            // The assigned value is ignored; assigning anything only raises a change notification
            // so bindings re-read the getter.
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
                // Only clearing cascades: false goes to each hotel, which in turn clears its room
                // categories, while true stays on the city, so a hotel setting its city true
                // cannot loop back down.
                if (!isLoad)
                {
                    foreach (HotelEx rc in Hotels)
                    {
                        rc.isLoad = false;
                    }
                }
                OnPropertyChanged("isLoad");
            }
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
