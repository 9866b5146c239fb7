/*
 * Lets the user choose hotels from the local database and creates, in an external system reached
 * through SqlHelper, each city, hotel and room category that has no external id yet, saving the
 * returned ids locally. Window_Loaded loads the hotels with their cities and the hotel categories
 * while a bouncing busy bar runs. Start_Click then runs worker_DoWork on a BackgroundWorker, which
 * sends "detail:text" progress strings that worker_ProgressChanged parses. UpdateCity, UpdateHotel
 * and UpdateRoom announce each new id. The shared DbContext is disposed on close, or after the
 * worker completes if it was still running.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Controls;
using QuaneTia.Extentions;
using System.Text.RegularExpressions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для SamoSettings.xaml
    /// </summary>
    public partial class SamoSettings : Window
    {
        /// <summary>
        /// Raised after a new external id is saved for a city, hotel or room. The arguments are the
        /// local ids followed by the new external id, in the order used at the Invoke calls in
        /// worker_DoWork.
        /// </summary>
        public event System.Action<int, int> UpdateCity;
        public event System.Action<int, int, int> UpdateHotel;
        public event System.Action<int, int, int, int> UpdateRoom;
        AppSettings? _appSettings { get; set; }
        SSettings? _settings { get; set; }
        /// <summary>
        /// Holds the hotels loaded in Window_Loaded; worker_DoWork walks this same list and acts
        /// only on entries with isLoad set.
        /// </summary>
        List<HotelEx>? _hotels { get; set; } = new();
        List<HotelCategory>? categories { get; set; }
        List<RoomType>? roomtypes { get; set; }
        Country? _country { get; set; }
        /// <summary>
        /// Drives the bouncing busy animation on PrBar while data loads; tickerpr is its current
        /// value and tickdirect tells whether it is rising.
        /// </summary>
        private readonly DispatcherTimer progressTickers = new();
        private int tickerpr;
        private bool tickdirect = true;
        /// <summary>
        /// One context is shared by the load, the worker and close handling.
        /// </summary>
        AppDbContext? _context;
        BackgroundWorker? _worker;
        bool _closed;
        CollectionViewSource hotelsViewSource;
        CollectionViewSource placementViewSource;
        public SamoSettings(AppSettings appSettings, SSettings settings, Country country)
        {
            InitializeComponent();
            hotelsViewSource = (CollectionViewSource)FindResource("hotelsViewSource");
            placementViewSource = (CollectionViewSource)FindResource("placementViewSource");
            _appSettings = appSettings;
            _settings = settings;
            _context = new();
            _country = country;
            progressTickers.Tick += progressTicker_Tick;
            progressTickers.Interval = TimeSpan.FromMilliseconds(10);
        }
        /// <summary>
        /// Moves the bar one step per 10 ms tick and bounces between 0 and 100. At 100 while
        /// rising, the next tick gives 101, which is clamped to 100 and flips the direction, so the
        /// tick after that shows 99.
        /// </summary>
        private void progressTicker_Tick(object sender, EventArgs e)
        {
            if (tickdirect)
                tickerpr++;
            else
                tickerpr--;
            if (tickerpr > 100)
            {
                tickerpr = 100;
                tickdirect = false;
            }
            if (tickerpr < 0)
            {
                tickerpr = 0;
                tickdirect = true;
            }
            PrBar.Value = tickerpr;
            PrBar.Refresh();
        }
        /// <summary>
        /// Hides the detail bar and makes PrBar 2.2 times taller; StopTicker divides by the same
        /// factor, so the two must be called in pairs to restore the height.
        /// </summary>
        void StartTicker()
        {
            tickerpr = 0;
            DetailProgressBar.Visibility = Visibility.Hidden;
            PrBar.Height = PrBar.Height * 2.2;
            progressTickers.Start();
        }
        void StopTicker()
        {
            tickerpr = 0;
            DetailProgressBar.Visibility = Visibility.Visible;
            PrBar.Height = PrBar.Height / 2.2;
            progressTickers.Stop();
        }
        private async void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Work runs only if SqlHelper reports a connection; otherwise the method ends
                // without any progress report.
                SqlHelper sql = new(_appSettings.ConnectionString);
                if (sql.IsConnection)
                {
                    // j counts every hotel, checked or not, so the percentage is the position in
                    // the whole list: the 1st of 3 hotels gives 1/3*100 = 33.3, rounded to 33.
                    int j = 0;
                    foreach (HotelEx item in _hotels)
                    {
                        try
                        {
                            j++;
                            if (item.isLoad)
                            {
                                // The interpolated {0} is the literal 0, so hotel and city
                                // messages read "0:..." and set the detail bar to 0.
                                int pr = Convert.ToInt32(j / (double)_hotels.Count() * 100.0);
                                (sender as BackgroundWorker).ReportProgress(pr, $"{0}:Обновление данных по отелю...[{item.hotelname}]");
                                // A city is sent to the partner only when it has no external id
                                // yet (null or 0); the new id is then announced, saved, and the
                                // tracker cleared.
                                if (item.CityEx.partner_id == null || item.CityEx.partner_id == 0)
                                {
                                    (sender as BackgroundWorker).ReportProgress(pr, $"{0}:Обновление данных по городу...[{item.CityEx.cityname}]");
                                    // PartnerName picks the target: "SAMO" uses the SAMO calls
                                    // with _settings, and any other value uses the Master calls
                                    // with _country.
                                    if (_appSettings.PartnerName == "SAMO")
                                    {
                                        if (item.CityEx.partner_id == null || item.CityEx.partner_id == 0)
                                            item.CityEx.partner_id = sql.AddSamoCity(item.CityEx, _settings);
                                    }
                                    else
                                    {
                                        if (item.CityEx.partner_id == null || item.CityEx.partner_id == 0)
                                            item.CityEx.partner_id = sql.AddMasterCity(item.CityEx, _country);
                                    }
                                    UpdateCity.Invoke(item.city_id, Convert.ToInt32(item.CityEx.partner_id));
                                    _context.CitiesEx.Update(item.CityEx);
                                    _context.SaveChanges();
                                    _context.ChangeTracker.Clear();
                                }
                                (sender as BackgroundWorker).ReportProgress(pr, $"{0}:Обновление данных по отелю...[{item.hotelname}]");
                                // Categories match only on exact equality of Name with the hotel's
                                // stars text. Without a match the user is warned, and break ends
                                // the whole hotel loop rather than just this hotel; completion is
                                // still reported afterwards.
                                var cat = categories.FirstOrDefault(x => x.Name == item.stars);
                                int catId = 0;
                                if (cat == null)
                                {
                                    MessageBox.Show("Свяжите данные по классу отелей \n Вкладка: География\\Привязка параметров\\Класс отеля", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    break;
                                }
                                else
                                    catId = cat.partner_id;
                                // catId is used only in the SAMO branch; the other branch takes
                                // the whole category object.
                                if (item.partner_id == null || item.partner_id == 0)
                                {
                                    if (_appSettings.PartnerName == "SAMO")
                                        item.partner_id = sql.AddSamoHotel(_settings, catId, item);
                                    else
                                        item.partner_id = sql.AddMasterHotel(cat, item, _country);
                                    UpdateHotel.Invoke(item.city_id, item.hotel_id, Convert.ToInt32(item.partner_id));
                                    _context.HotelExs.Update(item);
                                    _context.SaveChanges();
                                    _context.ChangeTracker.Clear();
                                }
                                // i numbers this hotel's rooms, so pr_ gives the detail bar a
                                // per-hotel percentage. For example, the 2nd of 4 rooms gives 50,
                                // while the main bar keeps the hotel percentage pr.
                                int i = 0;
                                // Room categories are not in the Window_Loaded query, so they are
                                // loaded here for each hotel. A save above clears the tracker, so a
                                // detached hotel is attached first.
                                if (_context.Entry(item).State == EntityState.Detached)
                                    _context.Attach(item);
                                _context.Entry(item).Collection(x => x.RoomCategoryEx).Load();
                                foreach (RoomCategoryEx? room in item.RoomCategoryEx)
                                {
                                    i++;
                                    int pr_ = Convert.ToInt32(i / (double)item.RoomCategoryEx.Count() * 100.0);
                                    if (_appSettings.PartnerName == "SAMO")
                                    {
                                        // Rooms that already have an id are skipped.
                                        if (room.partner_id != null && room.partner_id != 0)
                                            continue;
                                        (sender as BackgroundWorker).ReportProgress(pr, $"{pr_}:Проверка наличия типа апартаментов [{room.roomcategoryname}] - отель [{item.hotelname}]");
                                        // Each found id is saved straight away, so an error on a
                                        // later room keeps the ids already stored for earlier
                                        // ones.
                                        room.partner_id = sql.GetSamoRoomId(_settings.rootId, room);
                                        UpdateRoom.Invoke(item.city_id, item.hotel_id, room.rc_id, Convert.ToInt32(room.partner_id));
                                        _context.RoomCategoryEx.Update(room);
                                        _context.SaveChanges();
                                        _context.ChangeTracker.Clear();
                                    }
                                    else
                                    {
                                        // Rooms that already have an id are skipped here as well;
                                        // the lookup uses the room category name alone.
                                        if (room.partner_id != null && room.partner_id != 0)
                                            continue;
                                        room.partner_id = sql.GetMasterRoomId(room.roomcategoryname);
                                        UpdateRoom.Invoke(item.city_id, item.hotel_id, room.rc_id, Convert.ToInt32(room.partner_id));
                                        _context.RoomCategoryEx.Update(room);
                                        _context.SaveChanges();
                                        _context.ChangeTracker.Clear();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error in one hotel is shown, and the loop continues with the next
                            // hotel.
                            MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    (sender as BackgroundWorker).ReportProgress(100, $"{100}:Обновление завершено...");
                }
            }
            catch (Exception ex)
            {
                // Catches failures in creating the SqlHelper or anywhere outside the per-hotel
                // try.
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Splits the "detail:text" user state at its colons. The part before the first colon sets
        /// DetailProgressBar, the part after it becomes the new top line of progressList, and the
        /// percentage sets PrBar. A parse failure adds the error text to the list instead.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                progressList.Items.Insert(0, new ListBoxItem { Content = e.UserState.ToString().Split(":")[1] });
                PrBar.Value = e.ProgressPercentage;
                DetailProgressBar.Value = Convert.ToDouble(e.UserState.ToString().Split(":")[0]);
            }
            catch (Exception ex)
            {
                progressList.Items.Insert(0, new ListBoxItem { Content = ex.Message });
            }
        }
        /// <summary>
        /// Re-enables Start and reports success whether or not errors were shown during the run. If
        /// the window was closed meanwhile, it disposes the context that Window_Closed left open.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Start.IsEnabled = true;
            MessageBox.Show("Данные обновлены", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
            if (_closed && _context != null)
            {
                _context.Dispose();
                _context = null;
            }
        }
        /// <summary>
        /// Removes every digit from names that contain an asterisk, so "5*" becomes "*"; other
        /// names are returned unchanged.
        /// </summary>
        private string GetStarName(string name)
        {
            if (name.Contains("*"))
                return Regex.Replace(name, "[0-9]", "", RegexOptions.IgnoreCase);
            else
                return name;
        }
        /// <summary>
        /// Loads the hotels for the current settings id with their cities, sorted by name, and then
        /// the hotel categories. The buttons are enabled only afterwards, so worker_DoWork cannot
        /// start while categories is still null.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartTicker();
            var h = await _context.HotelExs.Include(x => x.CityEx).Where(x => x.AppSettingsId == _appSettings.id).OrderBy(x => x.hotelname).ToListAsync();
            _hotels = h;
            hotelsViewSource.Source = _hotels.ToObservableCollection();
            var cs = await _context.HotelCategories.Where(x => x.AppSettingsId == _appSettings.id).ToListAsync();
            categories = cs;
            checkAllHotels.IsEnabled = true;
            uncheckAllHotels.IsEnabled = true;
            Start.IsEnabled = true;
            StopTicker();
        }
        /// <summary>
        /// Sets isLoad on every hotel; refreshing the view makes the bound check boxes show the new
        /// values.
        /// </summary>
        private void checkAllHotels_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in _hotels) item.isLoad = true;
            hotelsViewSource.View.Refresh();
        }
        private void uncheckAllHotels_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in _hotels) item.isLoad = false;
            hotelsViewSource.View.Refresh();
        }
        /// <summary>
        /// Disabling Start stops a second worker from running over the same context. A new worker
        /// is made for each run and kept in _worker, so Window_Closed can check whether it is busy.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            Start.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            _worker = worker;
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }
        /// <summary>
        /// Stops the ticker and marks the window closed. While the worker is busy, the context is
        /// left for worker_RunWorkerCompleted to dispose, and any exception here is swallowed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {


                progressTickers?.Stop();

                _closed = true;
                if (_worker != null && _worker.IsBusy)
                    return;

                if (_context != null)

                {
                    _context.Dispose();
                    _context = null;
                }
            }
            catch { }
        }
    }
}
