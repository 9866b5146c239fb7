/*
 * Holds a named spo type for each AppSettings, with two partner ids, and picks a link or
 * broken-link image for a WPF binding.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace QuaneTia.Models
{
    public class spoType:INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public int partner_id { get; set; }
        public int partnerh_id { get; set; }
        [NotMapped]
        private string IsAttach { get; set; }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the link image shows when both partner ids are
        /// positive, or when partner_id is positive and AppSettings.PartnerName is "MASTER". For
        /// example, partner_id 4 and partnerh_id 0 with MASTER gives link. The setter ignores its
        /// value and only raises PropertyChanged.
        /// </summary>
        public string isAttach { get => partner_id > 0 && partnerh_id > 0 || AppSettings!=null && partner_id>0 && AppSettings.PartnerName== "MASTER" ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png"; set { IsAttach = (partner_id > 0 && partnerh_id > 0 || AppSettings != null && partner_id > 0 && AppSettings.PartnerName == "MASTER" ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png"); OnPropertyChanged(nameof(isAttach)); } }

        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
    }
}
