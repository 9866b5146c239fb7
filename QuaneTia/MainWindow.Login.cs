/*
 * Handles sign-in, registration and start-up loading for the main window. Sign-in posts to the
 * Account/Login endpoint from three places. WLogin takes the details from a dialog and saves the
 * e-mail and encrypted credentials to a settings file in the working directory. UpdateToken reads
 * that file back to renew the token. AutoLogin signs in with a prepared model and stores its
 * e-mail and hash in the local database. All three set the shared _user, _token and _tokenStart
 * fields and start the service timer on success, while IsRegisterChanged switches the controls
 * between signed-in and signed-out layouts. Window_Loaded fills lookup lists from the database,
 * checks the token and may start a background refresh of all hotels.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Windows;
using QuaneTia.Core;
using Newtonsoft.Json;
using QuaneTia.Models;
using QuaneTia.Extentions;
using Window = System.Windows.Window;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using JsonSerializer = System.Text.Json.JsonSerializer;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Windows.Media.Media3D;
using System.Security.Policy;
using System.IO.Compression;
using System.Security.Cryptography;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Concurrent;
using CheckBox = System.Windows.Controls.CheckBox;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns true when a usable token is held, renewing it first if needed, and false when
        /// renewal is impossible or fails. It blocks on the HTTP call and on deserialization
        /// through .Result instead of awaiting them.
        /// </summary>
        private bool UpdateToken()
        {
            // A new login from the saved file is tried when _tokenStart is more than 22 hours
            // ago or no token is held. Otherwise it returns true with no request.
            if ((_tokenStart < DateTime.Now.AddHours(-22)) || string.IsNullOrEmpty(_token))
            {
                // The settings file is found relative to the current working directory, not the
                // executable's folder, so it is only found if the process starts in the same
                // directory that WLogin wrote to.
                var currentDirectory = System.Environment.CurrentDirectory;
                if (System.IO.File.Exists(currentDirectory + "\\Jaldalix.Settings"))
                {
                    using (var reader = new StreamReader(currentDirectory + "\\Jaldalix.Settings"))
                    {
                        var content = reader.ReadToEnd();
                        var usermail = content.Split(";").First().Split(":").Last();
                        // The second ';'-separated part is the encrypted blob plus the line ending
                        // that WriteLineAsync appended.
                        var hash = content.Split(";")[1];
                        var pwd = Coder.Decrypt(hash.Substring(0, hash.Length - 2), usermail).Split(";")[1].Split(":").Last();

                        // The request carries both the plain password and a fresh pwdHash built
                        // from the same "email:...;password:...;" text that WLogin encrypts.
                        var _model = new LoginViewModel() { Email = usermail, Password = pwd, pwdHash = Coder.Encrypt($"email:{usermail};password:{pwd};", usermail) };
                        string json = JsonConvert.SerializeObject(_model, Formatting.Indented);
                        try
                        {
                            var url = "https://integrationsapi.booking-hub.example/api/Account/Login";
                            StringContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                            // A status other than 200 skips the success block and falls through to
                            // the final return false below. A network or deserialization exception
                            // is caught and also returns false.
                            HttpResponseMessage response = this._MainHttpClient.PostAsync(url, httpContent).Result;

                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                using (Stream stream = response.Content.ReadAsStream())
                                {
                                    _user = JsonSerializer.DeserializeAsync<User>(stream, options).Result;
                                    _token = _user._token;
                                    // Resetting _tokenStart restarts the 22-hour window checked at
                                    // the top of this method.
                                    _tokenStart = DateTime.Now;
                                    this.StartServiceKindTimerIfNeeded();
                                }
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                            return false;
                        }
                    }
                }
                // Reached when the settings file is missing or the login was not answered with
                // 200.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Loads the lookup data, then decides the signed-in state, and only then may start the
        /// background hotel refresh, because that refresh needs a non-empty token.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            progressTicker.Start();

            var currentDirectory = System.Environment.CurrentDirectory;
            using (var loadContext = new AppDbContext())
            {   // Загружаем партнера, страну и типы номеров
                // These queries use AsNoTracking, so the hotel objects bound to the lists are not
                // tracked by _context. hotelList_SelectionChanged deals with that when a hotel is
                // selected.
                _partner = await loadContext.Partners.AsNoTracking().FirstOrDefaultAsync(x => x.lname == "JALDALIX TOUR");
                _country = await loadContext.Countries.AsNoTracking().FirstOrDefaultAsync(x => x.cn_code == "THA");
                roomtypes = await loadContext.RoomTypes.AsNoTracking().ToListAsync();
                
                // Загружаем список городов относящихся к отелям
                Cities = await loadContext.Cities.AsNoTracking().Include(x => x.Hotels.OrderBy(x => x.hotelname)).Where(c => c.city_id != 0).OrderBy(z => z.cityname).ToListAsync();

                // Получаем количество отелей и загружаем данные 
                hotelscount = await loadContext.Hotels.AsNoTracking().CountAsync();
                
                // Загружаем историю
                var history = await loadContext.AttachHistories.AsNoTracking().OrderByDescending(x => x.Date).Take(100).ToListAsync();
                // Only the 100 newest history records, ordered by Date descending, are shown.
                historyViewSource.Source = history.ToObservableCollection();
            }
            // Сбрасываем выбранный отель
            currenthotel = 0;
            // Cities excludes city_id 0, and each city's Hotels collection is already ordered by
            // hotel name through the filtered Include.
            citiesViewSource.Source = Cities.ToObservableCollection();
            // Обновляем прогрессбар
            tickerpr = 100;
            // The ticker is stopped after loading completes. It is not stopped here if one of the
            // queries above throws.
            progressTicker.Stop();

            // Проверяем токен 
            if (await SetToken())
            {
                // The result of SetToken only picks which control layout IsRegisterChanged shows.
                IsRegisterChanged(true);
            }
            else
            {
                IsRegisterChanged(false);
            }

            // Если автообновление - то запускаем фоновое обновление всех отелей при запуске
            if ((IsAutoUpdate) && (!string.IsNullOrEmpty(_token)))
            {
                // These three buttons are disabled before the refresh starts, so a MASTER/SAMO
                // switch or a manual update cannot begin while it runs.
                updateHotels.IsEnabled = false;
                tomaster.IsEnabled = false;
                tosamo.IsEnabled = false;
                UpdateAllHotels();  
            }
        }

        /// <summary>
        /// Starts the background refresh of all hotels unless one is already running.
        /// IsLoadingHotels acts as the guard, so a second call during a refresh does nothing.
        /// </summary>
        private void UpdateAllHotels()
        {
            if (!(IsLoadingHotels))
            {
                IsLoadingHotels = true;
                infownd.Owner= this;
                // The info window is owned by the main window, so it stays above it while the
                // refresh runs.
                infownd.Show();
                Settings.IsEnabled = false; // запрет на вход в настройки
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                // DoWork runs on a pool thread. ProgressChanged and RunWorkerCompleted are raised
                // on the thread that called RunWorkerAsync, here the UI thread, so those handlers
                // can touch controls.
                worker.DoWork += worker_DoBackUpdateHotels;
                // Что то в процессе загрузки обновилось:
                worker.ProgressChanged += worker_BackUpdateHotelsChanged;
                // Вся работа окончательно закончена:
                worker.RunWorkerCompleted += worker_BackRunUpdateHotelsCompleted;
                // Метка прохода, которую получит LastTimeStamp каждого отеля
                _ts = DateTime.Now.Ticks;
                // Старт обновления отелей
                worker.RunWorkerAsync(); // вызывает событие DoWork.
            }
        }



        /// <summary>
        /// Awaited by AutoLogin and WLogin only when _currentRate is still 0.0 after a successful
        /// login.
        /// </summary>
        private async Task SetCurrentRate()
        {
        }

        /// <summary>
        /// Makes sure the selected hotel's sub-hotels and their SubHotelDict references are loaded
        /// through _context before the views refresh. Nothing happens while a hotel refresh is
        /// running (IsLoadingHotels).
        /// </summary>
        private async void hotelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!IsLoadingHotels)
                {
                    // Проверяем, не null ли выбранный элемент
                    Hotel selectedHotel = (Hotel)hotelList.SelectedItem;
                    // A cleared selection gives null, and that case is skipped.
                    if (selectedHotel != null)
                    {
                        // Проверяем, отслеживается ли уже отель в контексте
                        var trackedHotel = await _context.Hotels.FirstOrDefaultAsync(h => h.hotel_id == selectedHotel.hotel_id);
                        // The query runs against the database through _context. If the hotel has
                        // no row there, the list's own instance is attached so that Entry(...)
                        // below can load its related data.
                        if (trackedHotel == null)
                        {
                            // Отель не отслеживается - прикрепляем его к контексту
                            _context.Attach(selectedHotel);
                            trackedHotel = selectedHotel;
                        }

                        // Явная загрузка подотелей
                        var subHotelsCollection = _context.Entry(trackedHotel).Collection(x => x.SubHotels);
                        // The IsLoaded guard means loading and the UI refresh happen only the
                        // first time a given tracked hotel is selected. Later selections of it do
                        // nothing here.
                        if (!subHotelsCollection.IsLoaded)
                        {
                            await subHotelsCollection.LoadAsync();

                            // После загрузки подотелей, явно загружаем их SubHotelDict
                            foreach (var subHotel in trackedHotel.SubHotels)
                            {
                                // Each sub-hotel's SubHotelDict is loaded separately, because
                                // Collection(...).LoadAsync loads only the sub-hotels themselves.
                                var subHotelDictReference = _context.Entry(subHotel).Reference(x => x.SubHotelDict);
                                if (!subHotelDictReference.IsLoaded)
                                {
                                    await subHotelDictReference.LoadAsync();
                                }
                            }

                            // Синхронизируем данные с selectedHotel, если они разные
                            if (trackedHotel != selectedHotel && selectedHotel.SubHotels != null)
                            {
                                // The list item came from an AsNoTracking query and can be a
                                // different object from the tracked hotel. Copying the loaded
                                // sub-hotels into its own collection makes them visible through
                                // the item the UI is bound to.
                                selectedHotel.SubHotels.Clear();
                                foreach (var subHotel in trackedHotel.SubHotels)
                                {
                                    selectedHotel.SubHotels.Add(subHotel);
                                }
                            }

                            // Обновление интерфейса
                            if (cityhotelsViewSource.View != null)
                            {
                                // Both views are refreshed only when they exist, so a selection
                                // made before the view sources are bound still works.
                                cityhotelsViewSource.View.Refresh();
                            }
                            if (subhotelsViewSource.View != null)
                            {
                                subhotelsViewSource.View.Refresh();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Более подробное сообщение об ошибке
                string errorMessage = "Ошибка при выборе отеля:\n" + ex.Message;
                // The inner exception is added because database errors often carry the useful
                // detail there, for example the message of a failed LoadAsync.
                if (ex.InnerException != null)
                {
                    errorMessage += "\n\nВнутренняя ошибка:\n" + ex.InnerException.Message;
                }
                MessageBox.Show(errorMessage, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Реакция на нажатие кнопки SAMO (Открыть интерфейс SAMO вместо MASTER)
        private async void tosamo_Click(object sender, RoutedEventArgs e)
        {

            // Switching to SAMO disables the SAMO button and swaps the MASTER-only panels for the
            // partner and SAMO panels.
            tosamo.IsEnabled = false;
            tomaster.Visibility = Visibility.Hidden;
            masterOther.Visibility = Visibility.Hidden;
            partnersposList.Visibility = Visibility.Visible;
            samoOther.Visibility = Visibility.Visible;
            Profile.Visibility = Visibility.Hidden;

            // An AppSettings row with PartnerName "SAMO" must exist, because its Password is read
            // a few lines below.
            _appSettings = await _context.AppSettings.FirstOrDefaultAsync(x => x.PartnerName == "SAMO");
            Settings_Tab.Visibility = Visibility.Visible;
            Settings_Tab.IsSelected = true;
            Settings_Tab.DataContext = this._appSettings;

            // SAMO работать не может пока у нас нет работающих отелей зато появляются другие кнопки
            updateHotels.IsEnabled = false;
            autocountspanel.DataContext = this._appSettings;
            autocountspanel11.DataContext = this._appSettings;
            // The PasswordBox cannot be bound, so the stored password is copied into it by hand.
            txtPassword.Password = this._appSettings.Password;
            tomaster.Visibility = Visibility.Visible;
        }

        // Реакция на нажатие кнопки MASTER (Открыть интерфейс MASTER вместо SAMO)
        private async void tomaster_Click(object sender, RoutedEventArgs e)
        {
            // An AppSettings row with PartnerName "MASTER" must exist for the same reason: its
            // Password is read below.
            _appSettings = await _context.AppSettings.FirstOrDefaultAsync(x => x.PartnerName == "MASTER");
            tosamo.Visibility = Visibility.Hidden;
            samoOther.Visibility = Visibility.Hidden;
            Settings_Tab.Visibility = Visibility.Visible;
            Settings_Tab.IsSelected = true;
            Settings_Tab.DataContext = this._appSettings;
            autocountspanel.DataContext = this._appSettings;
            updateHotels.IsEnabled = false;
            txtPassword.Password = this._appSettings.Password;
            Profile.Visibility = Visibility.Hidden;
        }




        // Регистрация пользователя
        private async void RegisterUser_Click(object sender, RoutedEventArgs e)
        {
            // The model is built from the profile text boxes. textChangedEventHandler enables this
            // button only when all of them are filled and the e-mail matches isEmailValid.
            RegisterViewModel model = new RegisterViewModel()
            {
                Company = Company.Text,
                FName = Fname.Text,
                SName = Sname.Text,
                TName = Tname.Text,
                Email = Email.Text,
            };
            Password pwd = new Password();
            if (pwd.ShowDialog() == true)
            {
                model.Password = pwd.pwd;
                // The dialog asks for the password once, so the same value is sent as the
                // confirmation.
                model.PasswordConfirm = pwd.pwd;

                if (!string.IsNullOrEmpty(model.Password))
                {
                    // Выполняем сериализацию объекта в строку;
                    string json = JsonConvert.SerializeObject(model, Formatting.Indented);

                    try
                    {
                        var url = "https://integrationsapi.booking-hub.example/api/Account/Register";
                        StringContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                        httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        // Registration only creates the account. No token is stored here, and the
                        // user must confirm the e-mail and then sign in through Login_Click.
                        HttpResponseMessage response = await this._MainHttpClient.PostAsync(url, httpContent);
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var responseStr = await response.Content.ReadAsStringAsync();
                            MessageBox.Show("Регистрация прошла успешно, на почту: " + model.Email + " отпарвлено уведомление. Подтвердите почту перейдя по ссылке.", "Регистрация", MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                        else
                        {
                            var r = await response.Content.ReadAsStringAsync();
                            // The server's response body is shown next to the status code so that
                            // its validation message reaches the user.
                            MessageBox.Show($"Ошибка регистрации: {response.StatusCode} - {r};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show($"Ошибка соединения: "+ex.Message+";", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    MessageBox.Show($"Некорректный пароль!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
            return;

        }
        /// <summary>
        /// true shows the signed-in layout and enables updating and the MASTER/SAMO switches. false
        /// shows the sign-in and registration buttons and hides the workflow buttons. NextStep,
        /// AutoLoadMaster and MakeTemplate are only hidden here; the true branch does not show them
        /// again.
        /// </summary>
        private void IsRegisterChanged(bool status)
        {
            if (status == true)
            {
                RegisterUser.Visibility = Visibility.Hidden;
                SaveUserData.Visibility = Visibility.Visible;
                ChangePassword.Visibility = Visibility.Visible;
                Login.Visibility = Visibility.Hidden;
                Login.IsEnabled = false;
                Logout.Visibility = Visibility.Visible;

                updateHotels.IsEnabled = true;
                tosamo.IsEnabled = true;
                tomaster.IsEnabled = true;
            }
            else
            {
                RegisterUser.Visibility = Visibility.Visible;
                SaveUserData.Visibility = Visibility.Hidden;
                ChangePassword.Visibility = Visibility.Hidden;
                Login.Visibility = Visibility.Visible;
                Login.IsEnabled = true;
                NextStep.Visibility = Visibility.Hidden;
                AutoLoadMaster.Visibility = Visibility.Hidden;
                MakeTemplate.Visibility = Visibility.Hidden;
                Logout.Visibility = Visibility.Hidden;
            }
        }

        private void textChangedEventHandler(object sender, TextChangedEventArgs e)
        {
            // The button ends up enabled only if every TextBox in UserData has text. The first
            // empty box disables it and stops the loop, and if none is empty the last assignment
            // leaves it enabled. Which button is affected depends on whether a token is held:
            // RegisterUser when signed out, SaveUserData when signed in.
            foreach (var item in UserData.Children)
            {
                if (item is TextBox)
                {
                    if (((TextBox)item).Text.Length > 0)
                    {
                        if (string.IsNullOrEmpty(_token))
                            RegisterUser.IsEnabled = true;
                        else
                            SaveUserData.IsEnabled = true;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_token))
                            RegisterUser.IsEnabled = false;
                        else
                            SaveUserData.IsEnabled = false;
                        break;
                    }
                }
            }
            // An invalid e-mail always disables RegisterUser, even after the loop enabled it, but
            // SaveUserData is left as the loop set it.
            if (!isEmailValid(Email.Text))
            {
                RegisterUser.IsEnabled = false;
            }
        }

        Boolean isEmailValid(string email)
        {
            var regex = @"[.\-_a-z0-9]+@([a-z0-9][\-a-z0-9]+\.)+[a-z]{2,6}";
            var match = Regex.Match(email, regex, RegexOptions.IgnoreCase);
            return match.Success;
        }


        /// <summary>
        /// Signs in with an already filled model. On 200 it sets the session fields and saves the
        /// e-mail and pwdHash to the first UserData row. It returns true only on that path and
        /// false on every other status and on any exception, without a message for exceptions.
        /// </summary>
        private async Task<bool> AutoLogin(LoginViewModel model)
        {
            string json = JsonConvert.SerializeObject(model, Formatting.Indented);
            try
            {
                var url = "https://integrationsapi.booking-hub.example/api/Account/Login";
                StringContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = await this._MainHttpClient.PostAsync(url, httpContent);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        // The body is deserialized with the shared options, and the token is taken
                        // from the returned user.
                        _user = JsonSerializer.DeserializeAsync<User>(stream, options).Result;
                        _token = _user._token;
                        _tokenStart = DateTime.Now;
                        UserData.DataContext = _user;
                    };
                    try
                    {
                        using (var dbContext = new AppDbContext())
                        {
                            // A single UserData row is kept. The first row is updated if present,
                            // otherwise a new one is added, with Id 0 telling the two cases apart.
                            var userData = dbContext.UserData.FirstOrDefault();
                            if (userData == null)
                            {
                                userData = new UserData();
                            }
                            userData.Email = model.Email;
                            userData.PwdHash = model.pwdHash;
                            if (userData.Id == 0)
                            {
                                dbContext.UserData.Add(userData);
                            }
                            else
                            {
                                dbContext.UserData.Update(userData);
                            }
                            // A failure while saving locally is caught and ignored, so the login
                            // still counts as successful.
                            dbContext.SaveChanges();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    this.StartServiceKindTimerIfNeeded();
                    if (_currentRate == 0.0d)
                    {
                        await this.SetCurrentRate();
                    }
                    return true;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var r = await response.Content.ReadAsStringAsync();
                    // A 400 response whose body is exactly "NotEmailConfirmed" opens the login
                    // dialog in verification mode. Its model is then posted to SendVerifyCode, and
                    // the method still returns false so the user signs in again after confirming.
                    if (r == "NotEmailConfirmed")
                    {
                        LoginUser win = new LoginUser(true, model.Email);
                        if (win.ShowDialog() == true)
                        {
                            model = win.model;
                            json = JsonConvert.SerializeObject(model, Formatting.Indented);
                            httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                            var url2 = "https://integrationsapi.booking-hub.example/api/Account/SendVerifyCode";
                            HttpResponseMessage response2 = await this._MainHttpClient.PostAsync(url2, httpContent);
                            if (response2.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                MessageBox.Show("Код подтверждения отправлен на почту: " + model.Email + ", подтвердите его и попробуйте войти заново.", "Информация", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                            else
                            {
                                r = await response2.Content.ReadAsStringAsync();
                                MessageBox.Show($"Ошибка: {response2.StatusCode} - {r};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                    else
                        MessageBox.Show($"Ошибка подключения: {response.StatusCode} - {r};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Every non-200 response ends here with false, including the e-mail confirmation
                // path.
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Asks for credentials in a dialog, signs in, and on success writes the settings file that
        /// UpdateToken later reads. It returns false if the dialog is cancelled, the input fails
        /// validation, the server rejects the login or a request throws.
        /// </summary>
        private async Task<bool> WLogin()
        {
            LoginUser login = new LoginUser();
            LoginViewModel _model = new LoginViewModel();
            if (login.ShowDialog() == true)
            {
                _model = login.model;
                // Password.Length > 5 means at least six characters: "abc123" passes and "abc12"
                // fails.
                if (isEmailValid(_model.Email) && (_model.Password.Length > 5)) // валидация пароля
                {
                    string json = JsonConvert.SerializeObject(_model, Formatting.Indented);
                    try
                    {
                        var url = "https://integrationsapi.booking-hub.example/api/Account/Login";
                        StringContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                        httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        HttpResponseMessage response = await this._MainHttpClient.PostAsync(url, httpContent);
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            using (Stream stream = await response.Content.ReadAsStreamAsync())
                            {
                                _user = JsonSerializer.DeserializeAsync<User>(stream, options).Result;
                                _token = _user._token;
                                _tokenStart = DateTime.Now;
                                UserData.DataContext = _user;
                                var currentDirectory = System.Environment.CurrentDirectory;
                                // The line has the format "Usermail:<email>;" followed by the
                                // encrypted "email:<email>;password:<pwd>;" with the e-mail as
                                // key. UpdateToken's splitting and its two-character trim depend
                                // on exactly this layout and on the line ending added by
                                // WriteLineAsync.
                                var data = "Usermail:" + _model.Email + ";" + Coder.Encrypt($"email:{_model.Email};password:{_model.Password};", _model.Email);
                                // The second argument false overwrites the file, so only the last
                                // successful login is kept.
                                using (StreamWriter writer = new StreamWriter(currentDirectory + "\\Jaldalix.Settings", false))
                                {
                                    await writer.WriteLineAsync(data);
                                }
                                this.StartServiceKindTimerIfNeeded();
                            }; if (_currentRate == 0.0d)
                            {
                                // The current rate is requested only while it is still 0.0, so
                                // repeated logins do not request it again.
                                await this.SetCurrentRate();
                            }
                            return true;
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            var r = await response.Content.ReadAsStringAsync();
                            if (r == "NotEmailConfirmed")
                            {
                                // Same e-mail confirmation path as in AutoLogin: the dialog opens
                                // with the e-mail already filled and the result goes to
                                // SendVerifyCode.
                                LoginUser win = new LoginUser(true, _model.Email);
                                if (win.ShowDialog() == true)
                                {
                                    _model = win.model;
                                    json = JsonConvert.SerializeObject(_model, Formatting.Indented);
                                    httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
                                    httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                                    var url2 = "https://integrationsapi.booking-hub.example/api/Account/SendVerifyCode";
                                    HttpResponseMessage response2 = await this._MainHttpClient.PostAsync(url2, httpContent);
                                    if (response2.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        MessageBox.Show("Код подтверждения отправлен на почту: " + _model.Email + ", подтвердите его и попробуйте войти заново.", "Информация", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                    else
                                    {
                                        r = await response2.Content.ReadAsStringAsync();
                                        MessageBox.Show($"Ошибка: {response2.StatusCode} - {r};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                            }
                            else
                                MessageBox.Show($"Ошибка подключения: {response.StatusCode} - {r};", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        // Unlike AutoLogin, a connection exception here is reported to the user
                        // before returning false.
                        MessageBox.Show("Ошибка подключения: "+ex.Message+";", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            return false;
        }
        private async void Login_Click(object sender, RoutedEventArgs e)
        {
            // Any false result, including a cancelled dialog, switches to the signed-out layout.
            if (await WLogin() == true)
            {
                IsRegisterChanged(true);
            }
            else
            {
                IsRegisterChanged(false);
            }
        }

        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            // An empty token counts as signed out in textChangedEventHandler and in UpdateToken.
            // The settings file is left in place, so a later UpdateToken call logs in again from
            // it.
            _token = "";
            IsRegisterChanged(false);
            // Clearing the DataContext empties the bound profile fields.
            UserData.DataContext = null;
            this._serviceKindTimer?.Stop();
            this._serviceKindTimer?.Stop();
        }
    }
}
