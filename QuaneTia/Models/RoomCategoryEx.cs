/*
 * Holds a room category under a HotelEx together with its ContractEx rows, for a WPF view notified
 * through INotifyPropertyChanged. Setting isLoad to true spreads up to HotelEx, and setting it to
 * false spreads down to every ContractEx in the list. ContractEx only climbs on true, so the two
 * setters never call each other in a loop. The isAttach and ishAttach properties pick a link or
 * broken-link image from partner_id and partnerh_id.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace QuaneTia.Models
{
    public class RoomCategoryEx:INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public int rc_id { get; set; }
        public string? roomcategoryname{get;set;}
        public int hotel_id { get; set; }
        public int HotelExId { get; set; }
        public HotelEx HotelEx { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public int? partner_id { get; set; }
        public int? partnerh_id { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        [NotMapped]
        private bool IsLoad { get; set; }
        public bool isLoad { get => IsLoad; set 
            { 
                IsLoad = value;

                if (isLoad) 
                  {if(HotelEx!=null)this.HotelEx.isLoad=true;}
                else { foreach(var c in ContractEx) c.isLoad=false;}
                
                OnPropertyChanged(nameof(isLoad)); 
            } }
        [NotMapped]
        private string IsAttach { get; set; }
        /// <summary>
        /// The getter and setter work out the image from partner_id in the same way and ignore the
        /// assigned value; a null partner_id compares as false and gives brlink. Any assignment
        /// only raises PropertyChanged so the binding refreshes.
        /// </summary>
        public string isAttach { get => partner_id!>0? "pack://application:,,,/Resources/link.png":"pack://application:,,,/Resources/brlink.png"; set { IsAttach = (partner_id! > 0 ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png"); OnPropertyChanged(nameof(isAttach)); } }
        [NotMapped]
        private string IshAttach { get; set; }
        public string ishAttach { get => partnerh_id != null && partnerh_id > 0 ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png"; set { IshAttach = (partnerh_id != null && partnerh_id > 0 ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png"); OnPropertyChanged(nameof(ishAttach)); } }

        public List<ContractEx> ContractEx { get; set; }=new List<ContractEx>();
    }
}
