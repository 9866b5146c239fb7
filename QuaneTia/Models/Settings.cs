/*
 * Plain data types for settings, users, exchange rates, upload state, cost offers and cities, with
 * no logic beyond change notification. [Key], [NotMapped] and [DatabaseGenerated] are
 * data-annotation schema attributes: they mark the key property, properties left out of the stored
 * table, and a key value the database does not generate. UploadSettings is the one type here that
 * implements INotifyPropertyChanged, so views bound to some of its properties see changes.
 * CostOffer holds its services in a list of CostOfferService items, and City keeps a list of its
 * hotels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class IlSettings
    {
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// A newly constructed instance starts with AutoUpdate set to true unless something sets it
        /// otherwise.
        /// </summary>
        public bool AutoUpdate { get; set; } = true;
    }

    /// <summary>
    /// Pairs an email with a stored password hash under an integer key.
    /// </summary>
    public class UserData
    {
        [Key]
        public int Id { get; set; }
        public string Email { get; set; }
        public string PwdHash { get; set; }
    }

    /// <summary>
    /// Connection details are kept both as one ConnectionString and as separate Server, Db,
    /// UserName and Password parts, and nothing in this type keeps the two forms in step.
    /// </summary>
    public class AppSettings
    {
        [Key]
        public int id { get; set; }
        public string PartnerName { get; set; }
        public string ConnectionString { get; set; }

        public string Server { get; set; }
        public string Db { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add cities without a null check.
        /// </summary>
        public List<CityEx> Cities { get; set; } = new();
        public int adult { get; set; }
        public int child { get; set; }
    }

    public class USDCource
    {
        [Key]
        public int Id { get; set; }
        public double CurrentCource { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }

    /// <summary>
    /// Mixes stored columns with display values: the properties whose setters call
    /// OnPropertyChanged keep their data in private [NotMapped] backing properties, so a bound view
    /// refreshes on each assignment, including one that sets the same value again. The other CO_
    /// properties are plain and raise nothing.
    /// </summary>
    public class UploadSettings : INotifyPropertyChanged
    {
        [Key]
        public int Id { get; set; }
        public DateTime LastTime { get; set; }
        public int AppSettingsId { get; set; }
        public AppSettings AppSettings { get; set; }
        public int PaketId { get; set; }
        public double CurrentCource { get; set; }
        public DateTime LastUpdateTime { get; set; }
        [NotMapped]
        public bool IsReady { get; set; }
        public int CO_Id { get; set; }
        [NotMapped] private int ServiceId { get; set; }

        public int serviceId
        {
            get => ServiceId;
            set
            {
                ServiceId = value;
                OnPropertyChanged(nameof(serviceId));
            }
        }

        [NotMapped] private string _CO_Code { get; set; }

        public string CO_Code
        {
            get => _CO_Code;
            set
            {
                _CO_Code = value;
                OnPropertyChanged(nameof(CO_Code));
            }
        }

        [NotMapped] private string _CO_Description { get; set; }

        public string CO_Description
        {
            get => _CO_Description;
            set
            {
                _CO_Description = value;
                OnPropertyChanged(nameof(CO_Description));
            }
        }

        /// <summary>
        /// The sale dates are nullable, unlike CO_CreateDate, so an offer without a sale period can
        /// be held.
        /// </summary>
        public DateTime? CO_SaleDateBeg { get; set; }
        public DateTime? CO_SaleDateEnd { get; set; }
        [NotMapped] private int? _CO_SPOTypeId { get; set; }

        /// <summary>
        /// Nullable here, while CostOffer declares CO_SPOTypeId and CO_SeasonId as plain int.
        /// </summary>
        public int? CO_SPOTypeId
        {
            get => _CO_SPOTypeId;
            set
            {
                _CO_SPOTypeId = value;
                OnPropertyChanged(nameof(CO_SPOTypeId));
            }
        }

        [NotMapped] private int? _CO_SeasonId { get; set; }

        public int? CO_SeasonId
        {
            get => _CO_SeasonId;
            set
            {
                _CO_SeasonId = value;
                OnPropertyChanged(nameof(CO_SeasonId));
            }
        }

        public DateTime CO_CreateDate { get; set; }
        public string CO_Comment { get; set; }

        [NotMapped] private string _CO_Name{ get; set; }

        public string CO_Name
        {
            get => _CO_Name;
            set
            {
                _CO_Name = value;
                OnPropertyChanged(nameof(CO_Name));
            }
        }
        public string CO_Rate { get; set; }

        [NotMapped] private string PaketName { get; set; }

        public string paketName
        {
            get => PaketName;
            set
            {
                PaketName = value;
                OnPropertyChanged(nameof(paketName));
            }
        }

        [NotMapped] private string PaketLName { get; set; }

        public string paketLName
        {
            get => PaketLName;
            set
            {
                PaketLName = value;
                OnPropertyChanged(nameof(paketLName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// The setters pass the name with nameof, and a call with no argument from inside a
        /// property gets that property's name through CallerMemberName.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
    }

    public class Service
    {
        public int serviceId { get; set; }
        public string serviceName { get; set; }
    }

    /// <summary>
    /// Flat record of one cost offer whose CostServices list starts empty.
    /// </summary>
    public class CostOffer
    {
        public int CO_Id { get; set; }
        public int CO_PKKey { get; set; }
        public int CO_PartnerKey { get; set; }
        public int CO_SVKey { get; set; }
        public string CO_Code { get; set; }
        public string CO_Description { get; set; }
        public DateTime? CO_SaleDateBeg { get; set; }
        public DateTime? CO_SaleDateEnd { get; set; }
        public int CO_DaysBeforeCheckInFrom { get; set; }
        public int CO_DaysBeforeCheckInTo { get; set; }
        public int CO_SPOTypeId { get; set; }
        public int CO_SeasonId { get; set; }
        public DateTime CO_CreateDate { get; set; }
        public string CO_Comment { get; set; }
        public int contract_id{ get; set; }
        public string CO_Name { get; set; }
        public string CO_Rate { get; set; }
        public List<CostOfferService> CostServices { get; set; } = new();
        // Fields of the older [tbl_CostOffers] layout that SqlHelper.AddMasterCostOfferAsync writes.
        public int CO_CNKEY { get; set; }
        public int CO_HRKEY { get; set; }
        public int regime { get; set; }
        public int CO_REGIME { get; set; }
        public DateTime date { get; set; }
        public DateTime dateend { get; set; }
        public int NMF { get; set; }
        public float RPRICE3 { get; set; }
        public float BRUTTO { get; set; }
        public float GLOBALBRUTTO { get; set; }
        public short DAILY { get; set; }
        public short LONG { get; set; }
        public short ALL { get; set; }

    }

    public class CostOfferService
    {
        public int COS_Id { get; set; }
        public int COS_COID { get; set; }
        public int COS_SVKEY { get; set; }
        public int COS_CODE { get; set; }
    }

    /// <summary>
    /// The application must assign city_id itself, since the database generates no value for it;
    /// CountryId pairs with the Country reference, and Hotels starts as an empty list.
    /// </summary>
    public class City
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int city_id { get; set; }
        public int CountryId { get; set; }
        public Country Country { get; set; }
        public string cityname { get; set; }
        public List<Hotel> Hotels { get; set; } = new();
    }
}
