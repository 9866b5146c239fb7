/*
 * Partial MainWindow handlers for two jobs: updating the signed-in user's account through an HTTP
 * API, and linking the app to a partner SQL Server database in either "MASTER" mode or the other
 * mode. The account handlers only act when _token is set and the login file exists in the current
 * directory; they read the e-mail and password back out of that file and post JSON with a bearer
 * token through the shared _MainHttpClient. The database flow starts from four input fields:
 * ConnectionStringChanged rebuilds _connectionString, TestBtn_Click runs LoadPartnerData and then
 * LoginToPartnerDB, and the partner buttons fill the partner's external id. Once both the partner
 * and the country have positive ids for the active mode, LoginToPartnerDB copies the local cities
 * and hotels into CityEx/HotelEx rows. The handlers share _appSettings, _partner, _country,
 * _settings and _connectionString and save them through short-lived AppDbContext instances.
 */
using ClosedXML.Excel;
using QuaneTia.Core;
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Reflection.Metadata.Ecma335;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {    

        /// <summary>
        /// Posts the name and company fields, together with the stored e-mail and a freshly
        /// encrypted login string, to the SaveUserData endpoint. With no token or no settings file
        /// it returns without any message.
        /// </summary>
        private async void SaveUserData_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_token))
            {
                string currentDir = Environment.CurrentDirectory;
                // Environment.CurrentDirectory is the process working directory, so the file is
                // found only when the app runs from the folder that holds it.
                if (File.Exists(currentDir + @"\Jaldalix.Settings"))
                {                    
                    using (StreamReader reader = new StreamReader(currentDir + @"\Jaldalix.Settings"))
                    {
                        string LocalHashOfSettings = await reader.ReadToEndAsync();
                        // The file holds one line in the form ChangePassword_Click writes:
                        // "Usermail:<mail>;<encrypted>". The e-mail is the text after the last
                        // colon of the first segment, and the encrypted part is the second
                        // segment.
                        string sMail = LocalHashOfSettings.Split(";")[0].Split(":").Last(); string bMail = LocalHashOfSettings.Split(";")[1];
                        // The last two characters are the line ending that WriteLineAsync adds.
                        // The rest is decrypted with the e-mail as key into
                        // "email:<mail>;password:<pwd>;", and the password is the text after the
                        // last colon of its second segment.
                        string fPwd = Coder.Decrypt(bMail.Substring(0, bMail.Length-2), sMail).Split(";")[1].Split(":").Last();
                        // pwdHash is built in the same "email:...;password:...;" form and with the
                        // same e-mail key as the hash stored in the file.
                        var UserData = new User() { Company = Company.Text, FName = Fname.Text, SName = Sname.Text, TName = Tname.Text, Email= sMail, pwdHash = Coder.Encrypt($"email:{sMail};password:{fPwd};", sMail) };
                        string serializedUserData = JsonConvert.SerializeObject(UserData, Formatting.Indented);

                        try
                        {
                            string url = $"https://integrationsapi.tourservice.example/api/Account/SaveUserData";

                            var datad = new StringContent(serializedUserData.ToString(), Encoding.UTF8, "application/json");
                            datad.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                            // The header is set on the shared client's defaults, so it stays on
                            // every later request made through _MainHttpClient until it is
                            // replaced.
                            _MainHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                            HttpResponseMessage response = await _MainHttpClient.PostAsync(url, datad);

                            // Only status 200 counts as success; any other status, including other
                            // 2xx codes, shows the error branch with the response body.
                            if (response.StatusCode == System.Net.HttpStatusCode.OK) // 200 
                            {
                                var responseContent = await response.Content.ReadAsStringAsync();
                                MessageBox.Show("Личные данные обновлены", "Личные данные", MessageBoxButton.OK, MessageBoxImage.Information);       
                            }
                            else
                            {
                                var errorContent = await response.Content.ReadAsStringAsync();
                                MessageBox.Show($"Ошибка обновления: {response.StatusCode} - {errorContent};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);                                
                            }
                        }
                        catch (Exception ex)
                        {
                            // Обработка исключений
                            MessageBox.Show("Ошибка соединения: " + ex.Message + ";", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the old password from the settings file and a new one from the Password dialog to
        /// the ChangePassword endpoint. It then logs in again with the new password and rewrites
        /// the settings file only if that login succeeds.
        /// </summary>
        private async void ChangePassword_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_token))
            {
                string currentDir = Environment.CurrentDirectory;
                if (File.Exists(currentDir + @"\Jaldalix.Settings"))
                {
                    using (StreamReader reader = new StreamReader(currentDir + @"\Jaldalix.Settings"))
                    {
                        string LocalHashOfSettings = await reader.ReadToEndAsync();
                        reader.Close(); // not held open: the new password is written to it below
                        string sMail = LocalHashOfSettings.Split(";")[0].Split(":").Last(); string bMail = LocalHashOfSettings.Split(";")[1];
                        // Same parsing as SaveUserData_Click: the stored password is recovered so
                        // it can be sent as OldPassword.
                        string fPwd = Coder.Decrypt(bMail.Substring(0, bMail.Length - 2), sMail).Split(";")[1].Split(":").Last();

                        Password cp = new Password();
                        ChangePasswordViewModel model = new ChangePasswordViewModel() { Email=sMail, OldPassword=fPwd};

                        // Closing the dialog without a true result leaves everything unchanged and
                        // sends nothing.
                        if (cp.ShowDialog() == true)
                        {
                            model.NewPassword = cp.pwd;
                            string serializedUserData = JsonConvert.SerializeObject(model, Formatting.Indented);
                            try
                            {
                                string url = $"https://integrationsapi.tourservice.example/api/Account/ChangePassword";
                                var data = new StringContent(serializedUserData.ToString(), Encoding.UTF8, "application/json");

                                data.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                                _MainHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                                HttpResponseMessage response = await _MainHttpClient.PostAsync(url, data);

                                if (response.StatusCode == System.Net.HttpStatusCode.OK) // 200 
                                {
                                    var responseContent = await response.Content.ReadAsStringAsync();

                                    // The new hash uses the same string layout and key as the one
                                    // parsed above, so the next read of the file yields the new
                                    // password.
                                    LoginViewModel lm = new LoginViewModel() { Email = sMail, Password = model.NewPassword, pwdHash = Coder.Encrypt($"email:{sMail};password:{model.NewPassword};", sMail) };

                                    // The file is overwritten only after AutoLogin reports
                                    // success; if that login fails, the file keeps the old
                                    // password even though the server has already accepted the
                                    // change.
                                    bool IsAuth = await AutoLogin(lm);
                                    if (IsAuth)
                                    {
                                        // The stored login, in WLogin's form, keeps the new password for the next start.
                                        using (StreamWriter writer = new StreamWriter(currentDir + @"\Jaldalix.Settings", false))
                                        {
                                            // append is false, so the whole file is replaced by
                                            // this one line, which the parsing above expects.
                                            await writer.WriteLineAsync("Usermail:" + sMail + ";" + lm.pwdHash);
                                        }
                                        MessageBox.Show("Пароль успешно изменен.", "Изменение пароля", MessageBoxButton.OK, MessageBoxImage.Information);
                                        // IsRegisterChanged gets true only on this path; every
                                        // failure after the dialog passes false.
                                        IsRegisterChanged(true);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Ошибка авторизации", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                        IsRegisterChanged(false);
                                    }
                                }
                                else
                                {
                                    var errorContent = await response.Content.ReadAsStringAsync();
                                    MessageBox.Show($"Ошибка обновления пароля: {response.StatusCode} - {errorContent};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    IsRegisterChanged(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                IsRegisterChanged(false);
                                // Обработка исключений
                                MessageBox.Show("Ошибка соединения: " + ex.Message + ";", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);

                            }
                        }
                    }
                }
            }
        }




        private void SimpleExcell_Click(object sender, RoutedEventArgs e)
        {
            

        }

        private void SPOExcell_Click(object sender, RoutedEventArgs e)
        {            
            

        }


        /// <summary>
        /// Builds the connection string from the inputs, checks it with SqlHelper, and stores the
        /// server fields in _appSettings. It then loads mode-specific data: pansions and master
        /// cities for "MASTER", or the detected ids, cities and hotel categories for the other
        /// mode. If the connection check fails, nothing is shown and the buttons stay as they were.
        /// </summary>
        private async Task LoadPartnerData()
        {
            // Unlike the text built in ConnectionStringChanged, this string adds a 120-second
            // connection timeout, and it replaces _connectionString for the later handlers.
            _connectionString = string.Format("Data Source={0};Persist Security Info = False; Initial Catalog={1};Pooling = False; Encrypt = False; TrustServerCertificate=True; User ID={2}; Password={3};Connection Timeout=120;", txtServer.Text, txtDBname.Text, txtUsername.Text, txtPassword.Password.ToString());
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    SqlHelper helper = new SqlHelper(_connectionString);
                    if (helper.IsConnection)
                    {
                        _appSettings.Server = txtServer.Text;
                        _appSettings.Db = txtDBname.Text;
                        _appSettings.UserName = txtUsername.Text;
                        _appSettings.Password = txtPassword.Password;
                        _appSettings.ConnectionString = _connectionString;
                        // Update only marks _appSettings as modified; the SaveChangesAsync call in
                        // either branch below writes it.
                        _db.AppSettings.Update(_appSettings);

                        reloadCountries.IsEnabled = true;
                        reloadPartners.IsEnabled = true;
                        
                        addPartner.IsEnabled = true;
                        addCountry.IsEnabled = true;


                        Uri resourceUri = new Uri("pack://application:,,,/Resources/link.png");
                        BitmapImage bitmap = new BitmapImage(resourceUri);

                        if (_appSettings.PartnerName == "MASTER")
                        {
                            // tickerpr is reset to 0 so the progress shown in infownd starts over
                            // for this load.
                            if (infownd.IsVisible) { infownd.infotxt.Text = "Загрузка данных из МАСТЕРТУР..."; tickerpr = 0; }

                            // A Currency of 0 means USD; any other value is shown as THB.
                            currencytxt.Text = "Ваша валюта:" + ((_user.Currency == 0) ? "USD" : "THB");

                            var apns = await _db.Pansions.AsNoTracking().Where(x=>x.AppSettingsId== _appSettings.id).OrderBy(c => c.PN_NAME).ToListAsync();
                            Pansions = apns;
                            pansionViewSource.Source = Pansions.ToObservableCollection();

                            // A master_id above 0 means the partner is already linked; otherwise
                            // the name is shown without the green colour and link icon.
                            if (_partner.master_id > 0)
                            {
                                PartnerName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                                attachPartnerimg.Source = bitmap;

                            }
                            PartnerName.Text = _partner.officialname;

                            if (_country.master_id > 0)
                            {
                                CountryName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                                attachCountryimg.Source = bitmap;

                                // Master cities are fetched only for a linked country, so with
                                // master_id 0 the city list keeps its previous source.
                                var pc = await helper.GetMasterCitiesAsync(Convert.ToInt32(_country.master_id));
                                PartnerCityEx = pc;

                                partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                                partnerscityViewSource.View.Refresh();
                            }
                            CountryName.Text = _country.Lname;
                            // Persists the _appSettings update marked above.
                            await _db.SaveChangesAsync();
                        }
                        else
                        {
                            if (infownd.IsVisible) { infownd.infotxt.Text = "Загрузка данных из САМОТУР..."; tickerpr = 0; }

                            currencytxt.Text = "Ваша валюта:" + ((_user.Currency == 0) ? "USD": "THB");

                           bnot = await helper.GeWithoutMeal();
                            // The row is matched on the exact connection string, so changing any
                            // of the four fields (password included) finds no row and triggers
                            // detection of a new set of ids.
                            SSettings sset = await _db.SSettings.AsNoTracking().FirstOrDefaultAsync(x => x.ConnectionString == _connectionString);
                            _settings = sset;

                            if (_settings == null)
                            {
                                _settings = new SSettings();
                                _settings.ConnectionString = _connectionString;
                                // The lookups run in dependency order: stateId needs rootId,
                                // regionId needs both, jaldalixCityId needs all three, and
                                // jaldalixId needs rootId, jaldalixCityId and partnerType.
                                _settings.rootId = await helper.GetRootId();
                                _settings.mealId = await helper.GetMealId();
                                _settings.currencyId = await helper.GetUSDId();
                                _settings.stateId = await helper.GetTHAAsync(_settings.rootId);
                                _settings.regionId = await helper.GetRegionId(_settings.rootId, _settings.stateId);
                                _settings.jaldalixCityId = await helper.GetJaldalixCityId(_settings.rootId, _settings.stateId, _settings.regionId);
                                _settings.partnerType = await helper.GetPartnerTypeId();
                                _settings.jaldalixId = await helper.GetJaldalixId(_settings.rootId, _settings.jaldalixCityId, _settings.partnerType);

                                _db.SSettings.Add(_settings);
                                await _db.SaveChangesAsync();
                                // Clearing the tracker detaches _settings and _appSettings after
                                // the insert; the Update calls further down attach them again as
                                // modified.
                                _db.ChangeTracker.Clear();
                            }



                            // An id already stored on the partner wins over the detected one. For
                            // example, with a detected jaldalixId of 15 and samo_id 42,
                            // _settings.jaldalixId becomes 42; with samo_id null, the partner gets
                            // 15.
                            if (_partner.samo_id == null)
                            {
                                _partner.samo_id = _settings.jaldalixId;
                            }
                            else
                            {
                                _settings.jaldalixId = Convert.ToInt32(_partner.samo_id ?? _settings.jaldalixId);
                            }
                            

                            PartnerName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                            attachPartnerimg.Source = bitmap;
                            PartnerName.Text = _partner.officialname;

                            // Same rule for the country: a stored samo_id overrides the detected
                            // stateId, and a null one is filled from it.
                            if (_country.samo_id == null)
                            {
                                _country.samo_id = _settings.stateId;
                            }
                            else
                            {
                                _settings.stateId = Convert.ToInt32(_country.samo_id ?? _settings.stateId);
                            }

                            // Same rule for the partner's currency id against the detected
                            // currencyId.
                            if (_partner.samo_usd == null)
                            {
                                _partner.samo_usd = _settings.currencyId;
                            }
                            else
                            {
                                _settings.currencyId = Convert.ToInt32(_partner.samo_usd ?? _settings.currencyId);
                            }
                            

                            CountryName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                            attachCountryimg.Source = bitmap;

                            // Cities are read for the country's id and the partner id just
                            // reconciled, so both must be settled before this call.
                            var pc = await helper.GetSamoCitiesAsync(Convert.ToInt32(_country.samo_id), _settings.jaldalixId);
                            PartnerCityEx=pc;

                            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                            partnerscityViewSource.View.Refresh();

                            CountryName.Text = _country.Lname;

                            // The settings, partner and country rows are all written in one save,
                            // so the reconciled ids are stored together.
                            _db.SSettings.Update(_settings);
                            _db.Partners.Update(_partner);
                            _db.Countries.Update(_country);
                            await _db.SaveChangesAsync();
                            _db.ChangeTracker.Clear();

                            // Hotel categories come from the window's long-lived _context, not the
                            // _db created for this method.
                            var abd = await _context.HotelCategories.AsNoTracking().Where(z=>z.AppSettingsId==_appSettings.id).OrderBy(x => x.Name).ToListAsync();
                            HotelCategories = abd;

                            
                           starsViewSource.Source = HotelCategories.ToObservableCollection();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Message", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows infownd, runs the load and the link steps in order, then collapses the connection
        /// row. LoadPartnerData and LoginToPartnerDB catch their own exceptions, so the button is
        /// always re-enabled and the window hidden.
        /// </summary>
        private async void TestBtn_Click(object sender, RoutedEventArgs e)
        {
            progressTicker.Start();
            TestBtn.IsEnabled = false;
            infownd.Owner = this;
            infownd.Show();            

            await LoadPartnerData();
            // LoginToPartnerDB checks the partner and country ids, which LoadPartnerData may have
            // just filled in for the non-MASTER mode, so it must run second.
            await LoginToPartnerDB();

            TestBtn.IsEnabled = true;

            tickerpr = 100;
            progressTicker.Stop();

            infownd.Hide();
            // A zero height on the first row hides the connection inputs once the test has run,
            // whatever its result.
            connectionGrid.RowDefinitions[0].Height = new GridLength(0);
        }


        /// <summary>
        /// Loads into CityEx only the cities marked isLoad for the current settings, sorted by
        /// name, with each city's hotels sorted by hotel name, and binds them. Returns whether any
        /// city was found.
        /// </summary>
        private async Task<bool> ReloadCityEx()
        {
            var citist = await _context.CitiesEx.Include(x=>x.Hotels.OrderBy(x=>x.hotelname)).Where(c=>c.AppSettingsId==_appSettings.id && c.isLoad).OrderBy(z=>z.cityname).ToListAsync();

            CityEx = citist;
            cityExViewSource.Source =CityEx.ToObservableCollection();

            if (CityEx.Any())
            {
                return true;

            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Runs once the partner and the country are linked for the current settings: adds a
        /// CityEx/HotelEx row for each local city and hotel that has none yet, loads them and shows
        /// the next steps.
        /// </summary>
        private async Task LoginToPartnerDB()
        {
            try
            {
                // Linking needs both ids above 0 for the active mode; a null id compares as false,
                // so an unlinked partner or country skips the rest without a message.
                isLogintoDB = _appSettings.PartnerName == "MASTER" ? _partner.master_id > 0 && _country.master_id > 0 : _partner.samo_id > 0 && _country.samo_id > 0;
                if (isLogintoDB)
                {
                    using (AppDbContext _db = new AppDbContext())
                    {
                        // All existing CityEx rows for these settings are loaded once, before the
                        // loop, and the matches below are made against this list.
                        var citiesEx = await _db.CitiesEx.Include(x => x.Hotels).Where(c => c.AppSettingsId == _appSettings.id).ToListAsync();
                        // Cities is the local city list; each entry is matched to a CityEx row by
                        // city_id.
                        foreach (var city in Cities)
                        {
                            var cityEx = citiesEx.FirstOrDefault(x => x.city_id == city.city_id);
                            if (cityEx == null)
                            {
                                // A new city starts checked, so ReloadCityEx lists it.
                                cityEx = new CityEx { city_id = city.city_id, cityname = city.cityname, CountryId = city.CountryId, AppSettingsId = _appSettings.id, partner_id = 0, isLoad = true };
                                _db.CitiesEx.Add(cityEx);
                            }
                            // Only hotels whose hotel_id is not yet on the CityEx row are
                            // converted, so re-running adds just the new ones. ToList builds them
                            // before AddRange, so the filter has finished reading cityEx.Hotels
                            // before that same collection grows.
                            cityEx.Hotels.AddRange(city.Hotels.Where(h => !cityEx.Hotels.Any(x => x.hotel_id == h.hotel_id)).Select(h => CreateHotelEx(h, city.cityname, city.city_id)).ToList());
                        }
                        await _db.SaveChangesAsync();
                        _db.ChangeTracker.Clear();
                    }
                    // The list is reloaded after the save, so the view shows the rows just added
                    // together with the earlier ones.
                    await ReloadCityEx();
                    NextStep.Visibility = Visibility.Visible;
                    AutoLoadMaster.Visibility = Visibility.Visible;
                    MakeTemplate.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Message", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        

        /// <summary>
        /// Rebuilds _connectionString on every text change and mirrors it in connectionString.Text.
        /// The reload and add handlers use whatever this last produced until LoadPartnerData
        /// replaces it.
        /// </summary>
        private void ConnectionStringChanged(object sender, TextChangedEventArgs e)
        {
                        
            _connectionString = string.Format("Data Source={0};Persist Security Info = False; Initial Catalog={1};Pooling = False; Encrypt = False; TrustServerCertificate=True; User ID={2}; Password={3};", txtServer.Text, txtDBname.Text, txtUsername.Text, txtPassword.Password.ToString());
            connectionString.Text = _connectionString;
        }

        private async void OkBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same rebuild as above, with the RoutedEventHandler signature so it can serve events that
        /// pass RoutedEventArgs instead of TextChangedEventArgs.
        /// </summary>
        private void ConnectionStringChanged(object sender, RoutedEventArgs e)
        {
            
            _connectionString = string.Format("Data Source={0};Persist Security Info = False; Initial Catalog={1};Pooling = False; Encrypt = False; TrustServerCertificate=True; User ID={2}; Password={3};", txtServer.Text, txtDBname.Text, txtUsername.Text, txtPassword.Password.ToString());
            connectionString.Text = _connectionString;
        }

        /// <summary>
        /// Lists the partners from the partner database for the active mode and preselects the one
        /// already linked. attachPartner is enabled only when the list is not empty.
        /// </summary>
        private async void reloadPartners_Click(object sender, RoutedEventArgs e)
        {
            //загрузка из БД
            try
            {
                //подключение к БД
                SqlHelper helper = new SqlHelper(_connectionString);
                if (helper.IsConnection)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        var pr = await helper.GetMasterPartnersAsync();
                        partnersViewSource.Source = pr.ToObservableCollection();

                        if (_partner.master_id != null)
                        {
                            if (_partner.master_id > 0)
                            {
                                // If no listed partner has that id, FirstOrDefault yields null and
                                // no partner is made current.
                                partnersViewSource.View.MoveCurrentTo(pr.FirstOrDefault(x => x.partner_id == _partner.master_id));
                            }
                        }


                        if (pr.Any())
                        {
                            attachPartner.IsEnabled = true;
                        }
                        else { attachPartner.IsEnabled = false; }
                    }
                    else
                    {
                        var pr = await helper.GetSamoPartnersAsync();
                        partnersViewSource.Source = pr.ToObservableCollection();
                        if (_partner.samo_id != null)
                        {
                            if (_partner.samo_id > 0)
                            {

                                // Same preselection by samo_id for the non-MASTER mode.
                                partnersViewSource.View.MoveCurrentTo(pr.FirstOrDefault(x => x.partner_id == _partner.samo_id));
                            }
                        }

                        if (pr.Any())
                        {
                            attachPartner.IsEnabled = true;
                        }
                        else { attachPartner.IsEnabled = false; }
                    }
                }
                else
                {

                    MessageBox.Show("Проверьте соединение с базой данных", "Message", MessageBoxButton.OK, MessageBoxImage.Error);


                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Message", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sets the partner's external id for the active mode, saves the partner and marks it as
        /// linked. In "MASTER" mode the id comes from AddMasterPartnerAsync; in the other mode all
        /// settings ids are detected again and the partner takes the detected jaldalixId.
        /// </summary>
        private async void addPartner_Click(object sender, RoutedEventArgs e)
        {
                        
            try
            {

                using (AppDbContext _db = new AppDbContext())
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        SqlHelper helper = new SqlHelper(_connectionString);
                        if (helper.IsConnection)
                        {
                            int id = await helper.AddMasterPartnerAsync();
                            _partner.master_id = id;

                        }
                    }
                    else
                    {
                        SqlHelper helper = new SqlHelper(_connectionString);
                        if (helper.IsConnection)
                        {
                            // This is the same detection sequence, in the same dependency order,
                            // as the first-run path of LoadPartnerData; the stored values are
                            // overwritten.
                            bnot = await helper.GeWithoutMeal();
                            _settings.rootId = await helper.GetRootId();
                            _settings.mealId = await helper.GetMealId();
                            _settings.currencyId = await helper.GetUSDId();
                            _settings.stateId = await helper.GetTHAAsync(_settings.rootId);
                            _settings.regionId = await helper.GetRegionId(_settings.rootId, _settings.stateId);
                            _settings.jaldalixCityId = await helper.GetJaldalixCityId(_settings.rootId, _settings.stateId, _settings.regionId);
                            _settings.partnerType = await helper.GetPartnerTypeId();
                            _settings.jaldalixId = await helper.GetJaldalixId(_settings.rootId, _settings.jaldalixCityId, _settings.partnerType);

                            _db.SSettings.Update(_settings);
                            await _db.SaveChangesAsync();
                            _db.ChangeTracker.Clear();

                            _partner.samo_id = _settings.jaldalixId;
                        }
                    }                
                 
                    // The partner is saved after either branch with whatever id that branch set.
                    _db.Partners.Update(_partner);
                    await _db.SaveChangesAsync();
                    _db.ChangeTracker.Clear();

                    Uri resourceUri = new Uri("pack://application:,,,/Resources/link.png");
                    BitmapImage bitmap = new BitmapImage(resourceUri);

                    PartnerName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                    attachPartnerimg.Source = bitmap;


                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Message", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Links the partner chosen in partnersCombo and returns true. It returns false when
        /// nothing is selected or when any exception occurs, and shows no message either way.
        /// </summary>
        public async Task<bool> AttachPartner()
        {
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    // SelectedValue is converted with Convert.ToInt32, so it must hold the
                    // partner's numeric id.
                    var selected = partnersCombo.SelectedValue;
                    if (selected != null)
                    {
                        if (_appSettings.PartnerName == "MASTER")
                        {
                            _partner.master_id = Convert.ToInt32(selected);

                        }
                        else
                        {
                            _partner.samo_id = Convert.ToInt32(selected);
                            // jaldalixId is set to the same id so that LoadPartnerData's
                            // reconciliation of samo_id and jaldalixId finds them equal.
                            _settings.jaldalixId = Convert.ToInt32(selected);
                            _db.SSettings.Update(_settings);
                        }
                        
                        _db.Partners.Update(_partner);
                        await _db.SaveChangesAsync();
                        _db.ChangeTracker.Clear();

                        Uri resourceUri = new Uri("pack://application:,,,/Resources/link.png");
                        BitmapImage bitmap = new BitmapImage(resourceUri);

                        PartnerName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                        attachPartnerimg.Source = bitmap;

                        return true;
                    }
                    else { return false; }
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Attaches the selected partner and, on success, builds the city and hotel rows at once;
        /// on failure only the progress and the button are reset.
        /// </summary>
        private async void attachPartner_Click(object sender, RoutedEventArgs e)
        {
            progressTicker.Start();
            attachPartner.IsEnabled= false;
            if (await AttachPartner())
            {
                await LoginToPartnerDB();
            }
            attachPartner.IsEnabled= true;
            tickerpr = 100;
            // Awaiting the 12 ms delay returns control to the UI loop with tickerpr at 100 before
            // progressTicker is stopped.
            await Task.Delay(12);
                  progressTicker.Stop();
        }
    }
}
