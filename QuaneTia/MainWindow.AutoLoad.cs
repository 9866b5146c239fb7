/*
 * Runs the window's automatic upload tab for the master partner. Opening the tab finds or creates
 * the local UploadSettings package record and fills the service list. Start reloads the stop lists
 * from the web API before it starts MasterAutoLoadWorker. The worker's progress reports drive the
 * progress bar, the info window and two newest-first lists. When a run ends, the controls are
 * restored and, while AutoUpdateData is on, another run starts after UpDelay. The handlers share
 * the window's _context, _appSettings and _uploadSettings, and the contract counters read by the
 * worker.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Resources;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opens the automatic upload tab and binds autotb to the package record that later runs
        /// use. For partners other than MASTER, it only shows the tab and its buttons.
        /// </summary>
        private async void AutoLoadMaster_Click(object sender, RoutedEventArgs e)
        {
            AutoLoadMaster.IsEnabled = false;
            // Entities still tracked from earlier work are dropped, so later Update calls on
            // _context start from an empty tracker.
            _context.ChangeTracker.Clear();
            if (_appSettings.PartnerName == "MASTER")
            {
                ToAutoUploading.Visibility = Visibility.Hidden;
            }
            else
            {
                ToAutoUploading.Visibility = Visibility.Visible;
            }
            Start.Visibility = Visibility.Visible;
            autoloadMaster.Visibility = Visibility.Visible;
            autoloadMaster.IsSelected = true;
            // _uploadSettings is read through this short-lived context.
            // MserviceCombo_SelectionChanged later attaches it to _context with Update.
            using (var _db = new AppDbContext())
            {
                try
                {
                    SqlHelper sql = new SqlHelper(_connectionString);
                    if (sql.IsConnection)
                    {
                        if (_appSettings.PartnerName == "MASTER")
                        {
                            var all = await sql.GetMasterPaketsAsync(Convert.ToInt32(_country.master_id));
                            // The back office returns either a list of packages or a value that is
                            // cast to int and used as a package id. From a list, the package with
                            // the highest PaketId is used: for ids 3, 7 and 5, package 7 is
                            // chosen.
                            if (all is List<UploadSettings> uplist)
                            {
                                var lst = uplist.OrderBy(x => x.PaketId).LastOrDefault();
                                _uploadSettings = await _db.UploadSettings.FirstOrDefaultAsync(x => x.AppSettingsId == _appSettings.id && x.PaketId == lst.PaketId);
                                // If no local record matches these settings and that package, one
                                // is added with the back office's names and the current time.
                                if (_uploadSettings == null)
                                {
                                    await _db.UploadSettings.AddAsync(new UploadSettings() { AppSettingsId = _appSettings.id, PaketId = lst.PaketId, paketLName = lst.paketLName, paketName = lst.paketName, LastTime = DateTime.Now }); ;
                                    await _db.SaveChangesAsync();
                                    _db.ChangeTracker.Clear();
                                    // After the save, the tracker is cleared and the query runs
                                    // again. It returns the row with the latest LastTime for these
                                    // settings.
                                    _uploadSettings = await _db.UploadSettings.Where(x => x.AppSettingsId == _appSettings.id).OrderBy(c => c.LastTime).LastAsync();
                                }
                            }
                            else
                            {
                                // The auto package is named from the current time in
                                // dd.MM.yy:HH:mm form, so packages created in different minutes
                                // get different names.
                                await _db.UploadSettings.AddAsync(new UploadSettings() { AppSettingsId = _appSettings.id, PaketId = (int)all, paketLName = $"QuaneTia_Auto_Paket_{DateTime.Now.ToString("dd.MM.yy:HH:mm")}", paketName = $"QuaneTia (Авто пакет:{DateTime.Now.ToString("dd.MM.yy:HH:mm")})", LastTime = DateTime.Now }); ;
                                await _db.SaveChangesAsync();
                                _db.ChangeTracker.Clear();
                                _uploadSettings = await _db.UploadSettings.Where(x => x.AppSettingsId == _appSettings.id).OrderBy(c => c.LastTime).LastAsync();
                            }
                            autotb.DataContext = _uploadSettings;
                            // The back office's services, for the block's service key.
                            MserviceCombo.ItemsSource = await sql.GetMasterServicesAsync();

                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // The button is enabled again when the block ends, also after an error.
                AutoLoadMaster.IsEnabled = true;
            }

        }
        /// <summary>
        /// Any change of selection writes _uploadSettings through _context. Clearing the tracker
        /// afterwards lets the next Update attach the same object again, and errors are ignored.
        /// </summary>
        private async void MserviceCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _uploadSettings.serviceId = 3;
                _context.UploadSettings.Update(_uploadSettings);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Asks the worker to stop and goes back to the settings tab without waiting for the run to
        /// end.
        /// </summary>
        private void BackAuto_Click(object sender, RoutedEventArgs e)
        {
            MasterAutoLoadWorker.CancelAsync();
            Settings_Tab.IsSelected = true;

        }
        /// <summary>
        /// Resets the run's lists and counters and swaps Start for Stop. It reloads the stop lists
        /// before the worker starts, so the run sees the current stops.
        /// </summary>
        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            contracts.Items.Clear();
            loadinfo.Items.Clear();
            Stop.Visibility = Visibility.Visible;
            ToAutoUploading.Visibility = Visibility.Hidden;
            Stop.IsEnabled = true;
            Start.IsEnabled = false;
            Start.Visibility = Visibility.Hidden;
            Stop.Refresh();
            Start.Refresh();
            currcontract = 0;
            if (LoadAllHotels)
            {
                // With LoadAllHotels, the total for the run is the number of rows in Contracts.
                contractcount = _context.Contracts.Count();
            }
            else
            {
                var c1 = _context.HotelExs.Where(x => x.isLoad == true && x.AppSettingsId == _appSettings.id).Select(x => Convert.ToInt32(x.hotel_id)).Distinct().ToList();
            }
            // This is awaited first, because the worker must not start until the stop list table
            // has been replaced.
            await RefreshStops();
            MasterAutoLoadWorker.RunWorkerAsync();

        }
        /// <summary>
        /// Only asks for cancellation. worker_LoadContractsCompleted puts the buttons back when the
        /// run actually ends.
        /// </summary>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            MasterAutoLoadWorker.CancelAsync();
        }
        /// <summary>
        /// Replaces the StopLists table with the list fetched from the integration API. The request
        /// is sent with the window's bearer token.
        /// </summary>
        async Task RefreshStops()
        {
            try
            {
                var client = _mainHttpClient;
                var requestUri = "https://integrationsapi.example/Jaldalix/GetStopList";
                var httpRequestMessage = new HttpRequestMessage(
                        HttpMethod.Get,
                        requestUri)
                {
                    Headers =
                            {

                                Authorization = new AuthenticationHeaderValue("Bearer", _token)
                            }
                };



                using (var response = client.Send(httpRequestMessage, HttpCompletionOption.ResponseHeadersRead))
                {

                    // A status outside 2xx throws into the catch below. The OK check that follows
                    // therefore only skips other success codes, such as 204.
                    response.EnsureSuccessStatusCode();
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {

                        using (var stream = response.Content.ReadAsStream())
                        {
                            List<StopList>? result = System.Text.Json.JsonSerializer.Deserialize<List<StopList>>(stream, coptions);

                            // ExecuteDeleteAsync deletes every row in the database directly,
                            // bypassing the change tracker, before the new rows are added.
                            await _context.StopLists.ExecuteDeleteAsync();

                            // Each deserialized item is copied through the StopList constructor
                            // before the copies are added and saved in one SaveChangesAsync.
                            result = result.Select(x => new StopList(x)).ToList();
                            await _context.StopLists.AddRangeAsync(result);
                            await _context.SaveChangesAsync();


                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // The run's log shows the failure, and the upload goes on with the stop list as
                // it now stands.
                loadinfo.Items.Insert(0, new ListBoxItem() { Content = ex.Message });
            }
        }
        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. UserState must be a MessageInfo.
        /// </summary>
        void worker_LoadContractsChanged(object sender, ProgressChangedEventArgs e)
        {
            MessageInfo m = (MessageInfo)e.UserState;
            // The upload's progress, in percent of its hotels.
            mprogress.Value = m.pr;
            // The info window stays open across reports while showWaiting is set, showing the
            // latest message. It is hidden by the first report without the flag.
            if (m.showWaiting)
            {
                infownd.infotxt.Text = m.message;
                infownd.Owner = this;
                infownd.Show();




            }
            else
            {
                infownd.Hide();
            }
            // Contract messages go into both lists, other messages only into the log. Inserting at
            // index 0 keeps the newest entry on top.
            if (m.inContract)
            {
                contracts.Items.Insert(0, new ImageCaptionPair<string, string>(m.img, m.cmessage));
                loadinfo.Items.Insert(0, new ListBoxItem() { Content = m.message });
            }
            else
            {
                loadinfo.Items.Insert(0, new ListBoxItem() { Content = m.message });
            }
        }
        /// <summary>
        /// Puts back what Start_Click changed and, while automatic updating is on, starts the next
        /// run after UpDelay.
        /// </summary>
        async void worker_LoadContractsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Stop.Visibility = Visibility.Hidden;
            Start.IsEnabled = true;
            // RunAutoUpdate keeps Start hidden while automatic updating is on.
            Start.Visibility = AutoUpdateData ? Visibility.Collapsed : Visibility.Visible;
            if (_appSettings.PartnerName != "MASTER")
            {
                ToAutoUploading.Visibility = Visibility.Visible;
            }
            infownd.Hide();
            if (AutoUpdateData)
            {
                // During the delay, AutoUpdateData may be turned off, or a run may be started by
                // hand.
                await Task.Delay(UpDelay);
                // Each automatic run reads fresh stop lists, as Start_Click's does.
                await RefreshStops();
                // Both are checked again after the wait. RunWorkerAsync throws
                // InvalidOperationException if the worker is still busy.
                if (AutoUpdateData && !MasterAutoLoadWorker.IsBusy)
                {
                    MasterAutoLoadWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Sends every hotel in CityEx with a positive partner_id, together with _settings, to
        /// UpdateSamoStopList. A failed connection or any exception is ignored.
        /// </summary>
        private void UpdateStopList()
        {
            try
            {
                var all = CityEx.SelectMany(x => x.Hotels).Where(x => x.partner_id > 0).ToList();
                SqlHelper sql = new SqlHelper(_connectionString);
                if (sql.IsConnection)
                {
                    sql.UpdateSamoStopList(all, _settings);
                }
            }
            catch { }
        }
    }
}
