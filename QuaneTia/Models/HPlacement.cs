/*
 * Represents a placement row with two separate link icons for a WPF view: isAttach follows
 * partner_id and ishAttach follows partnerh_id. Each icon getter picks one of two packed resource
 * images at read time, so the icon always reflects the current id. The setters ignore the assigned
 * value and only raise a change notification. Assigning to them is therefore a way to refresh a
 * bound view after an id changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class HPlacement : INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public string Placement { get; set; }

        [NotMapped]
        private string IsAttach
        { get; set; }
        public string isAttach
        {
            get
            {
                // partner_id is non-nullable, so 0 and negative ids both give the broken-link
                // icon.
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
        private string IshAttach
        { get; set; }
        public string ishAttach
        {
            get
            {
                // Same rule as isAttach, but tested against partnerh_id, so one placement can show
                // one icon linked and the other not.
                if (partnerh_id > 0)
                    return "pack://application:,,,/Resources/link.png";
                else
                {
                    return "pack://application:,,,/Resources/brlink.png";
                }
            }
            set
            {
                if (partnerh_id > 0)
                    IshAttach = "pack://application:,,,/Resources/link.png";
                else
                {
                    IshAttach = "pack://application:,,,/Resources/brlink.png";
                }
                OnPropertyChanged("ishAttach");
            }
        }
        public int partner_id { get; set; }
        public int partnerh_id { get; set; }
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
