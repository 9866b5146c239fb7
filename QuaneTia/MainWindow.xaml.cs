/*
 * Sets up the main window's background workers, data views, timers and shared HTTP client, and
 * manages a bearer token used to report a service state to a remote API. The constructor wires two
 * BackgroundWorkers: one loads contracts and one saves attach history. It also loads or creates
 * the single settings row and resolves each CollectionViewSource from the window resources.
 * SetToken gets the token either from credentials stored in a settings file plus AutoLogin, or
 * from WLogin. SendServiceKindAsync needs that token; it sends kind 0 each minute while its timer
 * runs and kind 1 when the window closes.
 */
using ClosedXML.Excel;
using QuaneTia.Core;
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using System.Web;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Xps.Serialization;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using ListBox = System.Windows.Controls.ListBox;
using Path = System.IO.Path;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Controls.TextBox;

namespace QuaneTia;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{    
    #region vars
    private bool IsBisy = false;
    private bool IsAutoUpdate = false;
    static volatile int count = 0;
    private List<City> Cities { get; set; } = new List<City>();
    private ObservableCollection<RoomCategoryEx> Partnerrooms { get; set; } = new ObservableCollection<RoomCategoryEx>();
    public ProgressWnd progress = new ProgressWnd();
    private int bnot = 0;
    private double pr_2 = 0;
    private double pr_3 = 0;
    private List<Models.HotelRoom> HotelRooms { get; set; }= new List<HotelRoom>();
    private List<Models.HotelCategory> HotelCategories { get; set; } = new List<HotelCategory>();
    private List<RoomType> roomtypes { get; set; }
    private List<spoType> spoTypes { get; set; } = new List<spoType>();
    private List<HPlacement> Placements { get; set; } = new List<HPlacement>();
    private List<Pansion> Pansions { get; set; } = new List<Pansion>();
    private string pr_city = "";
    private string pr_hotel = "";
    private string pr_contract = "";
    private bool IsUpdateHotelsStart;
    #endregion
    public MainWindow()
    {    
        InitializeComponent();
        // The contract worker reports progress and can be cancelled; DoWork runs on a pool thread,
        // while ProgressChanged and RunWorkerCompleted are raised on the UI thread when the worker
        // is started from it.
        MasterAutoLoadWorker = new BackgroundWorker();
        MasterAutoLoadWorker.WorkerReportsProgress = true;
        MasterAutoLoadWorker.WorkerSupportsCancellation = true;
        MasterAutoLoadWorker.DoWork += new DoWorkEventHandler(worker_LoadContracts);
        MasterAutoLoadWorker.ProgressChanged += new ProgressChangedEventHandler(worker_LoadContractsChanged);
        MasterAutoLoadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_LoadContractsCompleted);
        // The history worker has neither progress nor cancellation, only a save step and a
        // completion step that reloads the history view.
        historyWorker = new BackgroundWorker();
        historyWorker.DoWork += new DoWorkEventHandler(worker_history);
        historyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_historyCompleted);
        _context = new AppDbContext();
        // Only the first IlSettings row is read; if the table is empty a row with AutoUpdate true
        // is inserted, so later starts find it and auto-update is on by default.
        var settingsupd = _context.IlSettings.FirstOrDefault();
        if (settingsupd == null)
        {
            settingsupd = new IlSettings() { AutoUpdate = true };
            _context.IlSettings.Add(settingsupd);
            _context.SaveChanges();
            // Clearing the tracker detaches the new row, so the long-lived _context starts with
            // nothing tracked.
            _context.ChangeTracker.Clear();
        }
        IsAutoUpdate = settingsupd.AutoUpdate;
        // With auto-update on, the manual updateHotels control is hidden; with it off, the control
        // is shown.
        updateHotels.Visibility = IsAutoUpdate ? Visibility.Collapsed : Visibility.Visible;
        
        // FindResource throws when a key is absent, so every key here must match a resource
        // declared in the window's XAML.
        citiesViewSource = ((CollectionViewSource)(FindResource("citiesViewSource")));
        cityhotelsViewSource = ((CollectionViewSource)(FindResource("cityhotelsViewSource")));
        subhotelsViewSource = ((CollectionViewSource)(FindResource("subhotelsViewSource")));
        roomsViewSource = ((CollectionViewSource)(FindResource("roomsViewSource")));
        cViewSource = ((CollectionViewSource)(FindResource("cViewSource")));
        cityExViewSource = ((CollectionViewSource)(FindResource("cityExViewSource")));
        partnersViewSource = ((CollectionViewSource)(FindResource("partnersViewSource")));
        countriesViewSource = ((CollectionViewSource)(FindResource("countriesViewSource")));
        hotelExViewSource = ((CollectionViewSource)(FindResource("hotelExViewSource")));
        partnerscityViewSource = ((CollectionViewSource)(FindResource("partnerscityViewSource")));
        partnershotelViewSource = ((CollectionViewSource)(FindResource("partnershotelViewSource")));
        roomsExViewSource = ((CollectionViewSource)(FindResource("roomsExViewSource")));
        contractExViewSource = ((CollectionViewSource)(FindResource("contractExViewSource")));
        partnerRoomsViewSource = ((CollectionViewSource)(FindResource("partnerRoomsViewSource")));
        partnerhRoomsViewSource = ((CollectionViewSource)(FindResource("partnerhRoomsViewSource")));
        partnerstarsViewSource = ((CollectionViewSource)(FindResource("partnerstarsViewSource")));
        contractsViewSource = ((CollectionViewSource)(FindResource("contractsViewSource")));
        historyViewSource = ((CollectionViewSource)(FindResource("historyViewSource")));        
        starsViewSource = ((CollectionViewSource)(FindResource("starsViewSource")));
        spoViewSource = ((CollectionViewSource)(FindResource("spoViewSource")));
        partnerspoViewSource = ((CollectionViewSource)(FindResource("partnerspoViewSource")));
        partnersposViewSource = ((CollectionViewSource)(FindResource("partnersposViewSource")));
        hplacementViewSource = ((CollectionViewSource)(FindResource("hplacementViewSource")));
        phplacementViewSource = ((CollectionViewSource)(FindResource("phplacementViewSource")));
        partnerroomEXViewSource = ((CollectionViewSource)(FindResource("partnerroomEXViewSource")));
        pansionViewSource = ((CollectionViewSource)(FindResource("pansionViewSource")));
        toUploadcontractExViewSource = ((CollectionViewSource)(FindResource("toUploadcontractExViewSource")));
        newsViewSource = ((CollectionViewSource)(FindResource("newsViewSource")));
        progressTicker.Tick += new EventHandler(progressTicker_Tick);
        // At 10 ms per tick a full sweep from 0 to 100 takes about 101 ticks, roughly a second,
        // though DispatcherTimer does not fire exactly on time.
        progressTicker.Interval = TimeSpan.FromMilliseconds(10);
        // The timer is created but not started here; StartServiceKindTimerIfNeeded starts it, and
        // each tick sends kind 0 only while a token is held.
        _serviceKindTimer = new System.Windows.Threading.DispatcherTimer();
        _serviceKindTimer.Interval = TimeSpan.FromMinutes(1);
        _serviceKindTimer.Tick += async (s, e) =>
        {
            if (!string.IsNullOrEmpty(_token))
                await SendServiceKindAsync(0);
        };
        this.Closing += MainWindow_Closing;
    }
    private void StartServiceKindTimerIfNeeded()
    {
        // The IsEnabled check keeps repeated calls from restarting the timer or sending extra
        // reports; on first start kind 0 is sent at once rather than after a minute, without
        // awaiting the send.
        if (_serviceKindTimer == null) return;
        if (string.IsNullOrEmpty(_token)) return;

        if (!_serviceKindTimer.IsEnabled)
        {
            _serviceKindTimer.Start();
            _ = SendServiceKindAsync(0);
        }
    }
    private async Task SendServiceKindAsync(int kind)
    {
        // Without a token nothing is sent, so calls made before login simply return.
        if (string.IsNullOrEmpty(_token))
            return;

        try
        {
            var url = $"https://api.example/jaldalix/SetServiceKind?kind={kind}";

            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _token);

            // The shared client also attaches the Accept and APIKEY default headers added in the
            // static constructor, and applies its five-minute timeout.
            var resp = await _MainHttpClient.SendAsync(request);
            // A non-success status throws here and lands in the catch below together with network
            // errors, so callers never see a failed report.
            resp.EnsureSuccessStatusCode();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// e.Cancel is never set, so closing goes ahead; the handler returns at its first await and the
    /// kind 1 request may still be running as the window closes.
    /// </summary>
    private async void MainWindow_Closing(object? sender, CancelEventArgs e)
    {
        try
        {
            await SendServiceKindAsync(1);
        }
        catch
        {
        }
    }
    public void updateAttachHistory()
    {
        // RunWorkerAsync throws InvalidOperationException while the worker is busy, so this must
        // not be called again before the previous flush has completed.
        historyWorker.RunWorkerAsync();
    }
    private void worker_history(object sender, DoWorkEventArgs e)
    {
        try
        {
            using var dbc = new AppDbContext();
            // The bag is copied and then emptied, so each entry queued before the copy is written
            // once; a fresh context is used because this runs off the UI thread and must not share
            // _context.
            var toadd = HistoryBag.ToList();
            HistoryBag.Clear();
            // Errors are caught below and dropped, so the completed handler still runs and reloads
            // the view even when the save fails.
            dbc.AttachHistories.AddRange(toadd);
            dbc.SaveChanges();
            dbc.ChangeTracker.Clear();
        }
        catch (Exception ex)
        {
        }
      
    }
    /// <summary>
    /// Runs on the UI thread after the save, reading the newest 100 entries by Date without
    /// tracking, since the rows are only displayed.
    /// </summary>
    private void worker_historyCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        using var dbc= new AppDbContext();
        var attachhistory = dbc.AttachHistories.AsNoTracking().OrderByDescending(x => x.Date).Take(100).ToList();
        // Setting Source to null first forces the view to rebuild from the new collection instead
        // of keeping the old one.
        historyViewSource.Source = null;
        historyViewSource.Source = attachhistory.ToObservableCollection();
        historyViewSource.View.Refresh();
       
    }
    private void progressTicker_Tick(object sender, EventArgs e)
    {
        // tickerpr moves by one per tick and bounces between 0 and 100: at 100 going up it becomes
        // 101, is clamped to 100 and turns down, so the next tick gives 99.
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
        // The modal bar is only updated while the info window is shown; the main bar is updated on
        // every tick.
        if (infownd.IsVisible)
        {
            infownd.modalpr.Value = tickerpr;
            infownd.modalpr.Refresh();
        }
        mprogress.Value = tickerpr;
        mprogress.Refresh();
    }

    /// <summary>
    /// Both properties return the one static client, so every request shares its default headers
    /// and timeout.
    /// </summary>
    private HttpClient _MainHttpClient => _mainHttpClient;
    private HttpClient _httpClient => _mainHttpClient;
    /// <summary>
    /// Reads names case-insensitively, omits nulls when writing, skips read-only properties and
    /// caps nesting at 32.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        PropertyNameCaseInsensitive = true,
        MaxDepth = 32,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        IgnoreReadOnlyProperties = true
    };
    /// <summary>
    /// Also drops reference cycles, keeps property names as declared, accepts trailing commas,
    /// reads numbers given as strings and writes numbers as strings.
    /// </summary>
    private static readonly JsonSerializerOptions Coptions = new JsonSerializerOptions
    {
        ReferenceHandler = ReferenceHandler.IgnoreCycles,
        PropertyNamingPolicy = null,
        AllowTrailingCommas = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.WriteAsString,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        WriteIndented = false,
        PropertyNameCaseInsensitive = true,
        MaxDepth = 32,
        IgnoreReadOnlyProperties = true
    };
    private static JsonSerializerOptions options => Options;
    private static JsonSerializerOptions coptions => Coptions;

    private string _connectionString;
    private AppSettings _appSettings;
    private UploadSettings _uploadSettings;
    private CostOffer _costOffer;
    private AppDbContext _context;
    private Partner _partner;
    private Country _country;
    private List<News> _news;
    #region collectionViewSources
    private System.Windows.Data.CollectionViewSource citiesViewSource;
    private System.Windows.Data.CollectionViewSource cityhotelsViewSource;
    private System.Windows.Data.CollectionViewSource subhotelsViewSource;
    private System.Windows.Data.CollectionViewSource roomsViewSource;
    private System.Windows.Data.CollectionViewSource cityExViewSource;
    private System.Windows.Data.CollectionViewSource hotelExViewSource;
    private System.Windows.Data.CollectionViewSource roomsExViewSource;
    private System.Windows.Data.CollectionViewSource contractExViewSource;
    private System.Windows.Data.CollectionViewSource partnerRoomsViewSource;
    private System.Windows.Data.CollectionViewSource partnerhRoomsViewSource;
    private System.Windows.Data.CollectionViewSource starsViewSource;
    private System.Windows.Data.CollectionViewSource partnerstarsViewSource;
    private System.Windows.Data.CollectionViewSource spoViewSource;
    private System.Windows.Data.CollectionViewSource partnerspoViewSource;
    private System.Windows.Data.CollectionViewSource partnersposViewSource;
    private System.Windows.Data.CollectionViewSource hplacementViewSource;
    private System.Windows.Data.CollectionViewSource phplacementViewSource;
    private System.Windows.Data.CollectionViewSource partnerroomEXViewSource;
    private System.Windows.Data.CollectionViewSource pansionViewSource;
    private System.Windows.Data.CollectionViewSource toUploadcontractExViewSource;
    private System.Windows.Data.CollectionViewSource contractsViewSource;
    private System.Windows.Data.CollectionViewSource cViewSource;
    private System.Windows.Data.CollectionViewSource historyViewSource;
    #endregion
    private System.Threading.CancellationTokenSource _cts;
    private bool IsLoaded = false;
    public static volatile bool IsLoadingHotels = false;
    BackgroundWorker MasterAutoLoadWorker;
    private int hotelscount = 0;
    private int currenthotel = 0;
    private int contractcount = 0;
    private int currcontract = 0;
    private bool LoadAllHotels = false;
    private DispatcherTimer progressTicker = new DispatcherTimer();
    private int tickerpr;
    private bool tickdirect = true;
    private bool ReloadAll = false;
    private bool AutoUpdateData = false;
    private BackgroundWorker historyWorker;
    /// <summary>
    /// A ConcurrentBag lets entries be added from several threads; it keeps no order, so displayed
    /// order comes from each entry's Date.
    /// </summary>
    private ConcurrentBag<AttachHistory> HistoryBag = new ConcurrentBag<AttachHistory>();
    /// <summary>
    /// Token and start time are static, so they are shared by every window instance; SetToken
    /// treats a token started more than 12 hours ago as expired.
    /// </summary>
    private static string _token;
    private static DateTime _tokenStart;
    private TimeSpan UpDelay = new TimeSpan(0, 0, 0);
    private User _user = null;
    private info infownd = new info();
    private List<UpdateProgress> _progress = new List<UpdateProgress>();
    private DispatcherTimer? _serviceKindTimer;
    private static double _currentRate = 0.0;  // приватное статическое поле для хранения значения
    private bool isLogintoDB = false;
    private static string APIKEY = "YOUR_API_KEY";
    /// <summary>
    /// One client for the whole process, with a five-minute timeout applied to every request.
    /// </summary>
    private static readonly HttpClient _mainHttpClient = new HttpClient
    {
        Timeout = TimeSpan.FromMinutes(5)
    };
    private CollectionViewSource partnersViewSource;
    private CollectionViewSource countriesViewSource;
    private CollectionViewSource partnerscityViewSource;
    private CollectionViewSource partnershotelViewSource;
    private CollectionViewSource newsViewSource;
    private List<HPlacement> Partnerpl;
    private WindowState m_storedWindowState;
    private Models.Hotel _currHotel;
        /// <summary>
        /// Runs once before the type is first used; the APIKEY value is copied into the headers
        /// here, so later changes to the field do not reach requests.
        /// </summary>
        static MainWindow()
    {
        _mainHttpClient.DefaultRequestHeaders.Accept
            .Add(new MediaTypeWithQualityHeaderValue("application/json"));

        _mainHttpClient.DefaultRequestHeaders.Add("APIKEY", APIKEY);
    }
    #region internals

    private List<CityEx> PartnerCityEx { get; set; } = new List<CityEx>();
    private List<CityEx> CityEx { get; set; } = new List<CityEx>();
    private List<Models.Hotel> HotelsToUpdate { get; set; } = new List<Models.Hotel>();
    private SSettings _settings { get; set; } = new SSettings();
    private List<Contract> TrashContracts { get; set; } = new List<Contract>();
    private static volatile bool isHotelSaving=false;
    #endregion
    private void scraptoolBar_Loaded(object sender, RoutedEventArgs e)
    {
        // The names looked up are parts of the ToolBar template; when a part is absent the lookup
        // returns null and that step is skipped.
        ToolBar toolBar = sender as ToolBar;
        var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
        if (overflowGrid != null)
        {
            // Collapsing the overflow grid hides the overflow arrow, and the zero margin lets the
            // items use the freed space.
            overflowGrid.Visibility = Visibility.Collapsed;
        }

        var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
        if (mainPanelBorder != null)
        {
            mainPanelBorder.Margin = new Thickness();
        }
    }
    private async Task<bool> SetToken()
    {
        // A token is reused while it exists and started within the last 12 hours; otherwise a new
        // login is made.
        if(_tokenStart<DateTime.Now.AddHours(-12) || string.IsNullOrEmpty(_token) ) { 
            string path = System.Environment.CurrentDirectory;
            if (File.Exists(path + "\\Jaldalix.Settings"))
            {
                using (StreamReader reader = new(path + "\\Jaldalix.Settings"))
                {
                    string data = await reader.ReadToEndAsync();
                    string email = data.Split(";")[0].Split(":").Last();
                    string dt = data.Split(";")[1];
                    // The decrypted text is expected to hold at least two ';' parts; the password
                    // is what follows the last ':' in the second part.
                    string pwd = Coder.Decrypt(dt.Substring(0, dt.Length - 2), email).Split(";")[1].Split(":").Last();
                    LoginViewModel login = new LoginViewModel()
                    {
                        Email = email,
                        Password = pwd,
                        pwdHash = Coder.Encrypt($"email:{email};password:{pwd};", email)
                    };
                    try
                    {
                        using (var context = new AppDbContext())
                        {
                            // Only one UserData row is kept; an Id of 0 means a new row was
                            // created, so it is added, otherwise the existing row is updated.
                            var ud = context.UserData.FirstOrDefault() ?? new UserData();
                            ud.Email = email;
                            // The untrimmed dt, including its last two characters, is what gets
                            // stored.
                            ud.PwdHash = dt;
                            if (ud.Id == 0)
                            {
                                context.UserData.Add(ud);
                            }
                            else
                            {
                                context.UserData.Update(ud);
                            }

                            context.SaveChanges();
                        }

                    }
                    catch (Exception e)
                    {
                    }
                    // Database errors above are ignored, so the login attempt happens whether or
                    // not the stored user row was saved.
                    var success = await AutoLogin(login);
                    if (!success)
                        return false;
                    else
                        return true;
                }
            }
            else
            {
                // Without the settings file the method falls back to WLogin and returns its
                // result.
                return await WLogin();
            }
        }
        else
        {
            return true;
        }

    }
    
}
