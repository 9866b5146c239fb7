/*
 * Startup window that checks the server for a newer build of the application and then either
 * offers the installer for download or syncs data into the local database before opening
 * MainWindow. Grid_Loaded compares versions and starts the background worker only when they match.
 * worker_LoadHotels applies migrations, seeds fixed rows through InitializePartner, pulls
 * dictionaries, the city and hotel tree and image name lists, and saves them through EF Core,
 * sending status text to the UI through ProgressChanged. When the worker finishes,
 * worker_LoadHotelsCompleted opens MainWindow. Every request goes through one static HttpClient
 * that carries an APIKEY header and a five-minute timeout.
 */
using Microsoft.EntityFrameworkCore;
using System.Windows.Controls;
using System.Text.Json;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Linq;
using System.Security.Policy;
using System.Security.RightsManagement;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using System.Runtime.Intrinsics.Arm;
using System.IO;
using System.Windows.Ink;
using System.Security.Cryptography.X509Certificates;
using System.Transactions;
using QuaneTia.Models;
using System.ComponentModel;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Text.Json.Serialization;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for logo.xaml
    /// </summary>
    /// 
    public partial class logo : Window
    {
        /// <summary>
        /// Carries one status update from the worker thread to the UI thread. A message usually
        /// fills only Text or only LastUpdate, and the handler updates just the label whose field
        /// is non-empty, so the other label keeps its text.
        /// </summary>
        private class ProgressMessage
        {
            public string? Text { get; set; }
            public string? LastUpdate { get; set; }
        }
        /// <summary>
        /// Context owned by the window and used by InitializePartner. The worker opens its own
        /// context for the sync, so the two track entities separately.
        /// </summary>
        AppDbContext _context;
        /// <summary>
        /// Runs worker_LoadHotels off the UI thread. The constructor creates it and wires its
        /// handlers, but only Grid_Loaded starts it, and only when no newer version is found.
        /// </summary>
        private BackgroundWorker MasterAutoLoadWorker;
        private BackgroundWorker CheckVersion;
        private static System.Net.Http.HttpClient _mainHttpClient;

        bool IsNewVersion = false;
        /// <summary>
        /// The single client shared by the version check, the data sync and the installer download,
        /// so the headers and timeout set in the static constructor apply to every request in this
        /// window.
        /// </summary>
        private static readonly System.Net.Http.HttpClient _mainHttpClientStatic;
        /// <summary>
        /// Runs once, before the first logo window is created. The five-minute timeout applies to
        /// every call, including the large installer download, and the APIKEY header goes out with
        /// each request.
        /// </summary>
        static logo()
        {
            _mainHttpClientStatic = new System.Net.Http.HttpClient();
            _mainHttpClientStatic.Timeout = TimeSpan.FromMinutes(5);
            string sApiKey = "YOUR_API_KEY";
            _mainHttpClientStatic.DefaultRequestHeaders.Add("APIKEY", sApiKey);
        }
        /// <summary>
        /// Read-only access to the shared static client, used throughout the worker.
        /// </summary>
        private static System.Net.Http.HttpClient MainHttpClient
        {
            get
            {
                return _mainHttpClientStatic;
            }
        }
        /// <summary>
        /// Builds the window, its context and the worker's event wiring. No data is fetched here.
        /// </summary>
        public logo()
        {
            InitializeComponent();
            _context = new AppDbContext();
            MasterAutoLoadWorker = new BackgroundWorker();
            #region Master Import Background Event Handler
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, so this line is what lets the status labels update during the sync.
            MasterAutoLoadWorker.WorkerReportsProgress = true;
            MasterAutoLoadWorker.WorkerSupportsCancellation = true;
            MasterAutoLoadWorker.DoWork += new DoWorkEventHandler(worker_LoadHotels);
            MasterAutoLoadWorker.ProgressChanged += new ProgressChangedEventHandler(worker_LoadHotelsChanged);
            MasterAutoLoadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_LoadHotelsCompleted);
            #endregion
        }

        /// <summary>
        /// DoWork handler, run on a background thread. The steps go in this order: migrate, seed,
        /// create the image folders, fetch the last-update label, fetch the remote photo and logo
        /// name lists, merge the dictionaries, then merge cities, hotels and images. Exceptions are
        /// caught and shown inside the method, so the worker always completes normally and
        /// MainWindow opens either way.
        /// </summary>
        private void worker_LoadHotels(object sender, DoWorkEventArgs e)
        {
            try
            {
                using (var context = new AppDbContext())
                {
                    try
                    {
                        // Applies pending EF Core migrations so the tables exist before seeding
                        // and syncing. A failure here is swallowed, and the later steps run
                        // against whatever schema is already there.
                        context.Database.Migrate();
                    }
                    catch (Exception ex) { }
                    #region HttpRoutes
                    #region version2

                    string gethistory = "https://integrationsapi.touroperator.example/Jaldalix/GetLastUpdate",
                        getsubhotels = "https://integrationsapi.touroperator.example/Jaldalix/GetHDicts",
                        getrooms = "https://integrationsapi.touroperator.example/Jaldalix/GetRDicts",
                        gethotels = "https://integrationsapi.touroperator.example/Jaldalix/GetHotels",
                        sendlogo = "https://integrationsapi.touroperator.example/Jaldalix/UpdateLogo",
                        sendphoto = "https://integrationsapi.touroperator.example/Jaldalix/UpdatePhoto",
                        getphotos = "https://integrationsapi.touroperator.example/Jaldalix/GetPhotos",
                        getlogos = "https://integrationsapi.touroperator.example/Jaldalix/GetLogos";
                    #endregion
                    #endregion
                    // Must run before the city loop, which reads the seeded country with code THA
                    // to fill CountryId on new cities.
                    InitializePartner();
                    // The image folders sit under the process working directory, and hotel image
                    // paths are stored as absolute paths built from it.
                    string CurrentDirectory = Environment.CurrentDirectory;
                    if (!Directory.Exists(CurrentDirectory + "\\Logo"))
                    {
                        Directory.CreateDirectory(CurrentDirectory + "\\Logo");
                    }
                    if (!Directory.Exists(CurrentDirectory + "\\Photo"))
                    {
                        Directory.CreateDirectory(CurrentDirectory + "\\Photo");
                    }
                    // When looking for a local image, the extensions are tried in this order and
                    // the first file found wins.
                    var extensions = new List<string> { ".png", ".jpg", ".jpeg", ".gif" };
                    (sender as BackgroundWorker).ReportProgress(0, new ProgressMessage { Text = "Идет загрузка данных с сервера..." });
                    string VersionCode = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    #region LastUpdate
                    // Blocks the worker thread until the response arrives. Only the date,
                    // formatted for the label, is used from the result.
                    var gethistory_response = MainHttpClient.GetAsync(gethistory).Result;
                    if (gethistory_response != null)
                    {
                        using var stream = gethistory_response.Content.ReadAsStreamAsync().Result;
                        // Deserializes with the shared options field, so property names must match
                        // the JSON exactly and numbers may arrive as strings.
                        Models.History? history = System.Text.Json.JsonSerializer.Deserialize<Models.History>(stream, options);
                        if (history != null)
                        { 
                            (sender as BackgroundWorker).ReportProgress(0, new ProgressMessage { LastUpdate = "Последнее обновление: " + history.Date.ToString("dd/MM/yy HH:mm") });
                        }
                    }
                    #endregion
                    // These lists hold only the base names of images the server has, without
                    // extension. For example, "Sea View.jpg" is stored as "Sea View". A hotel's
                    // image is downloaded later only when its name appears here.
                    var photos = new List<string>();
                    var logos = new List<string>();
                    #region logo photo
                    // Each list is fetched inside its own try. A failure leaves that list empty,
                    // which turns off only the matching kind of download.
                    try
                    {
                        var photos_response = MainHttpClient.GetAsync(getphotos).Result;
                        if (photos_response.StatusCode==HttpStatusCode.OK)
                        {
                            using (var stream1 = photos_response.Content.ReadAsStreamAsync().Result)
                            {
                                List<string>? remote_photos = JsonSerializer.Deserialize<List<string>>
                                    (stream1, options);
                                if (remote_photos != null && remote_photos.Any())
                                {
                                    foreach(string item in remote_photos)
                                    {
                                        photos.Add(Path.GetFileNameWithoutExtension(item));
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    try
                    {
                        var logos_response = MainHttpClient.GetAsync(getlogos).Result;
                        if (logos_response.StatusCode == HttpStatusCode.OK)
                        {
                            using (var stream1 = logos_response.Content.ReadAsStreamAsync().Result)
                            {
                                List<string>? remote_photos = JsonSerializer.Deserialize<List<string>>
                                    (stream1,options);
                                if (remote_photos != null && remote_photos.Any())
                                {
                                    foreach(string item in remote_photos)
                                    {
                                        logos.Add(Path.GetFileNameWithoutExtension(item));
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    #endregion
                    #region Dicts
                    // One try covers the dictionaries and the whole hotel sync. An exception stops
                    // everything after it, is shown in a message box, and the worker then
                    // completes.
                    try
                    {
                        var subhotels_response = MainHttpClient.GetAsync(getsubhotels).Result;

                        if (subhotels_response != null)
                        {
                            // A remote dictionary entry is inserted only when no local row has the
                            // same SUBHOTELNAME. Existing rows are never updated or removed.
                            List<SubHotelDict>? dict_subhotels = JsonSerializer.Deserialize<List<SubHotelDict>>
                                (subhotels_response.Content.ReadAsStream(), options);
                            if (dict_subhotels != null)
                            {
                                // The local snapshot is read once, without tracking, before the
                                // loop starts.
                                List<SubHotelDict> subhotels = context.SubHotelDicts.AsNoTracking().ToList();
                                foreach (var item in dict_subhotels)
                                {
                                    if (subhotels.FirstOrDefault(x => x.SUBHOTELNAME == item.SUBHOTELNAME) == null)
                                    {
                                        context.SubHotelDicts.Add(item);
                                        // Each insert is saved at once and the tracker cleared, so
                                        // the next Add starts with no tracked entities.
                                        context.SaveChanges();
                                        context.ChangeTracker.Clear();
                                    }
                                }
                            }
                        }
                        var rooms_response = MainHttpClient.GetAsync(getrooms).Result;
                        if (rooms_response != null)
                        {
                            List<RDict>? dict_rooms = JsonSerializer.Deserialize<List<RDict>>
                                (rooms_response.Content.ReadAsStream(), options);
                            if (dict_rooms != null)
                            {
                                List<RDict> rooms = context.RDicts.AsNoTracking().ToList();
                                foreach (var item in dict_rooms)
                                {
                                    // Room dictionary entries follow the same insert-only rule,
                                    // matched by CATEGORYNAME.
                                    if (rooms.FirstOrDefault(x => x.CATEGORYNAME == item.CATEGORYNAME) == null)
                                    {
                                        context.RDicts.Add(item);
                                        context.SaveChanges();
                                        context.ChangeTracker.Clear();
                                    }
                                }
                            }
                        }
                        #endregion
                        #region Cities/hotels/subhotels/categories
                        #region cities
                        // The payload is a nested tree. Each city holds hotels, each hotel holds
                        // subhotels, and each subhotel holds room categories.
                        var cities_response = MainHttpClient.GetAsync(gethotels).Result;
                        if (cities_response != null)
                        {
                            var cities = JsonSerializer.Deserialize<List<City>>(cities_response.Content.ReadAsStream(), options);
                            if (cities != null)
                            {
                                // New city rows take their CountryId from this country, which
                                // InitializePartner seeded.
                                var country = context.Countries.AsNoTracking().FirstOrDefault(x => x.cn_code == "THA");
                                var ids = cities.Select(x => Convert.ToInt32(x.city_id)).ToList();
                                ids.Add(0);
                                // Cities are sorted by name, cities with an empty name are
                                // dropped, and the rest are kept in the Cities property for the
                                // loop below.
                                Cities.AddRange(cities.OrderBy(x=>x.cityname).Where(c=>c.cityname!=""));
                                // All hotels are loaded once and matched in memory by hotel_id.
                                // After the first ChangeTracker.Clear these instances are
                                // detached, so any later change to them has to be written back
                                // with Update.
                                List<Hotel> hotels = context.Hotels.ToList();
                                foreach (var city in Cities)
                                {
                                    // A city with no hotels is skipped completely, so no database
                                    // row is created for it.
                                    if ((city.Hotels.Any()))
                                    {
                                        List<int> hotelids = city.Hotels.Select(x => Convert.ToInt32(x.hotel_id)).ToList();
                                        // The city is matched by the server's city_id. A new city
                                        // is inserted, and an existing one has its name changed
                                        // only when the name differs.
                                        var citiesdb = context.Cities.FirstOrDefault(x => x.city_id == city.city_id);
                                        if (citiesdb == null)
                                        {
                                            #region city
                                            context.Cities.Add(
                                                new City { cityname = city.cityname, CountryId = country.Id, city_id = city.city_id }
                                                );
                                            context.SaveChanges();
                                            context.ChangeTracker.Clear();
                                            #endregion
                                        }
                                        else if (citiesdb.cityname != city.cityname)
                                        {
                                            citiesdb.cityname = city.cityname;
                                            context.Cities.Update(citiesdb);
                                            context.SaveChanges();
                                            context.ChangeTracker.Clear();
                                        }
                                        foreach (var hotel in city.Hotels)
                                        {
                                            Hotel? dbhotel = hotels.FirstOrDefault(x => x.hotel_id == hotel.hotel_id);
                                            if (dbhotel == null)
                                            {
                                                // The Hotel constructor builds a new row from the
                                                // remote hotel. The subhotel and category merge sits
                                                // in the else branch, so it runs only for hotels
                                                // that already existed when this pass began.
                                                dbhotel = new Hotel(hotel);
                                                context.Hotels.Add(dbhotel);
                                                context.SaveChanges();
                                                context.ChangeTracker.Clear();
                                            }
                                            else
                                            {
                                                // Moves an existing hotel to the city it is listed
                                                // under now and stamps LastUpdated.
                                                if (dbhotel.city_id != city.city_id)
                                                {
                                                    dbhotel.city_id = city.city_id;
                                                    dbhotel.LastUpdated = DateTime.Now;
                                                    context.Hotels.Update(dbhotel);
                                                    context.SaveChanges();
                                                    context.ChangeTracker.Clear();
                                                }
                                                // Stars and the child age limits are copied only
                                                // when the name differs. A change in those fields
                                                // alone triggers no update.
                                                if (dbhotel.hotelname != hotel.hotelname)
                                                {
                                                    dbhotel.hotelname = hotel.hotelname;
                                                    dbhotel.child_maxage = hotel.child_maxage;
                                                    dbhotel.child_minage = hotel.child_minage;
                                                    dbhotel.stars = hotel.stars;
                                                    dbhotel.LastUpdated = DateTime.Now;
                                                    context.Hotels.Update(dbhotel);
                                                    context.SaveChanges();
                                                    context.ChangeTracker.Clear();
                                                }
                                                #endregion
                                                #region subhotels
                                                // This hotel's subhotels are loaded fresh from the
                                                // database and matched by subhotel_id. A missing one
                                                // is inserted, and existing ones are left unchanged.
                                                List<SubHotel> subhotels = context.SubHotels.Where(x => x.hotel_id == hotel.hotel_id).ToList();
                                                foreach (var shotel in hotel.SubHotels)
                                                {
                                                    SubHotel? sh = subhotels.FirstOrDefault(x => x.subhotel_id == shotel.subhotel_id);
                                                    if (sh == null)
                                                    {
                                                        sh = new SubHotel(shotel);
                                                        context.SubHotels.Add(sh);
                                                        context.SaveChanges();
                                                        context.ChangeTracker.Clear();
                                                    }
                                                    #region categories
                                                    // For a subhotel inserted just above, sh.Id is
                                                    // already set here because SaveChanges filled in its
                                                    // key.
                                                    List<RoomCategory> rooms = context.RoomCategory.Where(x => x.SubHotelId == sh.Id).ToList();
                                                    foreach (var r in shotel.RoomCategories)
                                                    {
                                                        RoomCategory? room = rooms.FirstOrDefault(x => x.rc_id == r.rc_id);
                                                        if (room == null)
                                                        {
                                                            // A missing room category, matched by rc_id, is
                                                            // added through the subhotel's collection and saved
                                                            // by updating the subhotel. Existing categories are
                                                            // not changed.
                                                            room = new RoomCategory(r);
                                                            sh.RoomCategories.Add(room);
                                                            context.SubHotels.Update(sh);
                                                            context.SaveChanges();
                                                            context.ChangeTracker.Clear();
                                                        }
                                                    }
                                                    #endregion
                                                }
                                            }
                                            #endregion
                                            (sender as BackgroundWorker).ReportProgress(0, new ProgressMessage { Text = "Обновление данных по отелю: " + dbhotel.hotelname + " - " + city.cityname });
                                            // Local logo lookup by hotel name, used only when path
                                            // is empty. For example, hotel "Sea View" with
                                            // Logo\Sea View.jpg and no .png file gets path
                                            // ...\Logo\Sea View.jpg.
                                            if (string.IsNullOrEmpty(dbhotel.path))
                                            {
                                                string imagepath = CurrentDirectory + "\\Logo\\" + dbhotel.hotelname;
                                                foreach (string ext in extensions)
                                                {
                                                    if (File.Exists(imagepath + ext))
                                                    {
                                                        dbhotel.path = imagepath + ext;
                                                        context.Hotels.Update(dbhotel);
                                                        break;
                                                    }
                                                }
                                            }
                                            // The same lookup runs against the Photo folder for
                                            // the photo field.
                                            if (string.IsNullOrEmpty(dbhotel.photo))
                                            {
                                                string photopath = CurrentDirectory + "\\Photo\\" + dbhotel.hotelname;
                                                foreach (string ext in extensions)
                                                {
                                                    if (File.Exists(photopath + ext))
                                                    {
                                                        dbhotel.photo = photopath + ext;
                                                        context.Hotels.Update(dbhotel);
                                                        break;
                                                    }
                                                }
                                            }
                                            // A download starts when the stored photo file does
                                            // not exist (an empty path counts as missing) and the
                                            // server's photo list contains the exact hotel name.
                                            if (!File.Exists(dbhotel.photo) && photos.Contains(dbhotel.hotelname))
                                            {
                                                try
                                                {
                                                    // The hotel name is escaped so spaces and symbols
                                                    // survive in the query string.
                                                    var url = sendphoto + "?name=" + Uri.EscapeDataString(dbhotel.hotelname);
                                                    var task = MainHttpClient.GetAsync(url);
                                                    var response = task.Result;
                                                    if (response.StatusCode == HttpStatusCode.OK)
                                                    {
                                                        // The saved file name comes from the
                                                        // Content-Disposition header with surrounding
                                                        // quotes, backslashes and spaces trimmed.
                                                        // ResolveInFolder then keeps it inside the Photo
                                                        // folder. A response without that header throws here
                                                        // and lands in the catch.
                                                        string filename = response.Content.Headers.ContentDisposition.FileName.Trim('"', '\\', ' ');
                                                        string target = ResolveInFolder(CurrentDirectory + "\\Photo", filename);
                                                        // FileMode.CreateNew throws if the file already
                                                        // exists, so an existing image is never overwritten,
                                                        // and the catch takes over.
                                                        using (var fs = new FileStream(target, FileMode.CreateNew))
                                                        {
                                                            response.Content.CopyToAsync(fs).Wait();
                                                            dbhotel.photo = target;
                                                            context.Hotels.Update(dbhotel);
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // Any failure in this download moves straight to the
                                                    // next hotel. The logo step and the save at the end
                                                    // of this iteration are not reached for this hotel.
                                                    continue;
                                                }
                                            }
                                            // Logos follow the same rule: download only when the
                                            // stored logo file is missing and the server's logo
                                            // list has the name.
                                            if (!File.Exists(dbhotel.path) && logos.Contains(dbhotel.hotelname))
                                            {
                                                try
                                                {
                                                    var url = sendlogo + "?name=" + Uri.EscapeDataString(dbhotel.hotelname);
                                                    var task = MainHttpClient.GetAsync(url);
                                                    var response = task.Result;
                                                    if (response.StatusCode == HttpStatusCode.OK)
                                                    {
                                                        // The file name is taken from Content-Disposition
                                                        // and resolved inside the Logo folder, the same way
                                                        // as for photos.
                                                        string filename = response.Content.Headers.ContentDisposition.FileName.Trim('"', '\\', ' ');
                                                        string target = ResolveInFolder(CurrentDirectory + "\\Logo", filename);
                                                        using (var fs = new FileStream(target, FileMode.CreateNew))
                                                        {
                                                            response.Content.CopyToAsync(fs).Wait();
                                                            dbhotel.path = target;
                                                            context.Hotels.Update(dbhotel);
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // A failed logo download moves on to the next hotel
                                                    // without the save below.
                                                    continue;
                                                }
                                            }
                                            // Saves the path and photo changes marked with Update
                                            // above for this hotel, then clears the tracker so the
                                            // next hotel starts clean.
                                            context.SaveChanges();
                                            context.ChangeTracker.Clear();
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Shown from the worker thread. Control then falls through to completion,
                        // which still opens MainWindow.
                        MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error); ;
            }
        }
        /// <summary>
        /// Runs on the UI thread, because the worker was started from UI code, so touching the
        /// labels here is allowed.
        /// </summary>
        private void worker_LoadHotelsChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each ReportProgress call in the worker passes a ProgressMessage, so this cast
            // matches every update it sends.
            ProgressMessage res = (ProgressMessage)e.UserState;
            if (!string.IsNullOrEmpty(res.Text))
            {
                loading.Text = res.Text;
            }
            if (!string.IsNullOrEmpty(res.LastUpdate))
            {
                LastUpd.Content = res.LastUpdate;
            }
        }
        /// <summary>
        /// Fires after DoWork returns, whether or not the sync succeeded, because DoWork catches
        /// its own exceptions. It hands control to MainWindow and closes the splash window.
        /// </summary>
        private void worker_LoadHotelsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainWindow main = new MainWindow();
            main.Show();
            Close();
        }
        /// <summary>
        /// Loaded handler that checks the version. The .Result calls block the UI thread until the
        /// server answers. Any exception, including a non-success status raised by
        /// EnsureSuccessStatusCode, shows a message and shuts the application down.
        /// </summary>
        private async void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                string VersionCode = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                #region getversion
                var x = _mainHttpClientStatic;
                var checkversion = "https://integrationsapi.touroperator.example/Jaldalix/GetCurrentVersion?app_type=true";
                var gv_response = x.GetAsync(checkversion).Result;
                gv_response.EnsureSuccessStatusCode();
                if (gv_response.StatusCode == HttpStatusCode.OK)
                {
                    string actual_vers = gv_response.Content.ReadAsStringAsync().Result;
                    List<int> version = Array.ConvertAll(actual_vers.Split("."), s => Convert.ToInt32(s)).ToList();
                    if (version.Count() < 4) version.Add(0);
                    string actual_int = string.Join(".", version);
                    // Any difference counts as a new version, whether the server's version is
                    // higher or lower than the local one.
                    if (VersionCode != actual_int)
                    {
                        // With IsNewVersion set, the worker is not started, and the window keeps
                        // showing the update panel until the user downloads the installer.
                        IsNewVersion = true;
                        LastUpd.Content = "Обнаружена новая версия программы: " + actual_vers;
                        ;
                        loadUpdate.Visibility = Visibility.Visible;
                        l_info.Visibility = Visibility.Visible;
                        l_title.Visibility = Visibility.Collapsed;
                        // The change notes text from the server is shown in l_info next to the
                        // update button.
                        var gi_response = x.GetAsync("https://integrationsapi.touroperator.example/Jaldalix/GetChangesInfo?app_type=true").Result;
                        gi_response.EnsureSuccessStatusCode();
                        if (gv_response.StatusCode == HttpStatusCode.OK)
                        {
                            actual_vers = gi_response.Content.ReadAsStringAsync().Result;
                            l_info.Text = actual_vers;
                        }
                    }
                }
                #endregion
                // The sync starts only when the versions match.
                if (!IsNewVersion)
                {
                    MasterAutoLoadWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                App.Current.Shutdown();
            }
        }
        /// <summary>
        /// Seeds fixed rows that are missing. The order matters: the country comes before the city,
        /// which needs the country's Id, and the city comes before the partner, which needs its
        /// city_id. Each insert is saved on its own, so rows seeded before a failure stay in the
        /// database. Any exception makes the method return false.
        /// </summary>
        public bool InitializePartner()
        {
            try
            {
                // The settings snapshot is read once and used by both partner-name checks below.
                List<AppSettings> settings = _context.AppSettings.ToList();
                if (settings.FirstOrDefault(x => x.PartnerName == "SAMO") == null)
                {
                    _context.AppSettings.Add(new AppSettings { PartnerName = "SAMO" });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                if (settings.FirstOrDefault(x => x.PartnerName == "MASTER") == null)
                {
                    _context.AppSettings.Add(new AppSettings { PartnerName = "MASTER" });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                if (_context.Countries.FirstOrDefault(x => x.cn_code == "THA") == null)
                {
                    _context.Countries.Add(new Country { Name = "Тайланд", Lname = "Thailand", cn_code = "THA", partner_id = 0 });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                if (_context.Cities.FirstOrDefault(x => x.cityname == "Nongprue") == null)
                {
                    Country country = _context.Countries.FirstOrDefault(x => x.cn_code == "THA");
                    _context.Cities.Add(new City { CountryId = country.Id, city_id = 0, cityname = "Nongprue" });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                if (_context.Partners.FirstOrDefault(x => x.name == "Илвес Тур") == null)
                {
                    City city = _context.Cities.FirstOrDefault(x => x.cityname == "Nongprue");
                    _context.Partners.Add(new Partner
                    {
                        name = "Илвес Тур",
                        lname = "JALDALIX TOUR",
                        skey = "JALDALIX TOUR",
                        CityId = city.city_id,
                        address = "1 Example Road, Example District 00000, Thailand",
                        www = "https://www.touroperator.example/",
                        email = "office@touroperator.example",
                        officialname = "JALDALIX TOUR Co., Ltd",
                        owner = "Sample Owner",
                        phones = "00 000 000",
                        phprefix = "+66"
                    });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                // Makes sure one currency row exists, starting with a rate of zero and the current
                // time.
                if (_context.USDCources.FirstOrDefault() == null)
                {
                    _context.USDCources.Add(new USDCource { CurrentCource = 0, LastUpdateTime = DateTime.Now });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the full path of a server-supplied file name inside the given folder, or throws
        /// IOException. Path.GetFileName drops any directory part first. For example, folder
        /// C:\App\Photo with "..\x.jpg" gives C:\App\Photo\x.jpg, while ".." resolves to C:\App and
        /// is rejected.
        /// </summary>
        private static string ResolveInFolder(string folder, string fileName)
        {
            string name = Path.GetFileName(fileName);
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, name));
            // The name is rejected when it is empty, when its resolved path falls outside the
            // folder (compared case-insensitively), or when it resolves to the folder itself.
            if (string.IsNullOrEmpty(name) || !full.StartsWith(root, StringComparison.OrdinalIgnoreCase) || full.Length == root.Length)
            {
                throw new IOException("Invalid file name: " + fileName);
            }
            return full;
        }
        /// <summary>
        /// Filled by the worker with the server's non-empty-named cities, sorted by name.
        /// </summary>
        private List<City> Cities { get; set; } = new List<City>();

        /// <summary>
        /// Target path of the installer, set from the save dialog in loadUpdate_Click.
        /// </summary>
        private string downloadpath = "";

        /// <summary>
        /// Shared by every Deserialize call in the worker. A null naming policy means JSON names
        /// must match property names exactly, and AllowReadingFromString accepts numbers sent as
        /// strings, such as "5" read into an int.
        /// </summary>
        private JsonSerializerOptions options = new JsonSerializerOptions
        {
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            PropertyNamingPolicy = null,
            AllowTrailingCommas = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.WriteAsString,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            WriteIndented = true
        };

        /// <summary>
        /// Update button handler. It downloads the installer to a path the user picks, starts
        /// updater.exe with that path, and shuts the application down.
        /// </summary>
        private async void loadUpdate_Click(object sender, RoutedEventArgs e)
        {

            #region Dialog
            // A Windows Forms save dialog, suggesting QuaneTia.msi as the file name. Cancelling it
            // does nothing.
            var saveFileDialogueBox = new System.Windows.Forms.SaveFileDialog();
            saveFileDialogueBox.FileName = $"QuaneTia.msi";
            System.Windows.Forms.DialogResult dialogResult = saveFileDialogueBox.ShowDialog();
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Get the full path entered by the user
                var httpclient = _mainHttpClientStatic;


                downloadpath = saveFileDialogueBox.FileName;
                string addr = "https://integrationsapi.touroperator.example/home/GetQuaneTia";

                try
                {
                    // Awaited, so the UI stays responsive during the download. A non-success
                    // status throws and is reported below.
                    var response = await httpclient.GetAsync(addr);
                    response.EnsureSuccessStatusCode();
                    // File.Create replaces any existing file at the chosen path.
                    using (var stream = File.Create(downloadpath))
                    {
                        response.Content.ReadAsStreamAsync().Result.CopyTo(stream);
                    }
                }
                catch (Exception ex)
                {
                    // If the download fails, the application stays open on the update screen.
                    MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                try
                {
                    // updater.exe is looked up in the application's base directory and receives
                    // the installer path in quotes, so a path with spaces arrives as one argument.
                    // The application shuts down right after the updater starts.
                    System.Diagnostics.Process launcher = new System.Diagnostics.Process();
                    string dir = AppDomain.CurrentDomain.BaseDirectory;
                    launcher.StartInfo.FileName = Path.Combine(dir, "updater.exe");
                    launcher.StartInfo.Arguments = $"\"{downloadpath}\"";
                    launcher.StartInfo.UseShellExecute = false;
                    launcher.StartInfo.CreateNoWindow = false;
                    launcher.Start();
                    App.Current.Shutdown();

                }
                catch (Exception ex)
                {
                    // If the updater cannot be started, the application still shuts down, without
                    // showing a message.
                    App.Current.Shutdown();
                }
                #endregion
            }
        }
    }
}
