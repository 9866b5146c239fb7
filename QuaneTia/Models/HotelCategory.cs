/*
 * Represents a named hotel category tied to an AppSettings row, with a link icon for a WPF view
 * chosen from partner_id.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class HotelCategory : INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public int partner_id { get; set; }

        [NotMapped]
        private string IsAttach
        { get; set; }
        public string isAttach
        {
            get
            {
                // partner_id is a plain int, so 0 or a negative value selects the broken-link
                // icon.
                if (partner_id > 0)
                    return "pack://application:,,,/Resources/link.png";
                else
                {
                    return "pack://application:,,,/Resources/brlink.png";
                }
            }
            // The value assigned is discarded; the setter stores an icon path in the private
            // IsAttach, which the getter does not read, and raises a change notification so
            // bindings re-read the getter.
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
