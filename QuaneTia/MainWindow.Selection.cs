/*
 * Event handlers that link the window's lists of local data to their partner lists, save the
 * tourist counts and drive single-hotel updates and partner exports. Each selection handler reads
 * the partner id stored on the chosen local item, selects the item with that value in the paired
 * partner list, and queues a dispatcher callback that scrolls the partner list to it.
 * UpdateCurrentHotel loads one hotel on a background task, then starts a BackgroundWorker on the
 * UI thread. That worker reports colon-separated progress strings, which
 * worker_BackUpdateHotelChanged parses, and worker_BackRunUpdateHotelCompleted unlocks the window
 * again. The count spinners, the placement toggle and the exports all share the window's _context
 * and clear its change tracker after each save.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace QuaneTia
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// A nonzero partner_id selects the partner city. Unlike the sibling handlers, this test is
        /// != 0 rather than &gt; 0, so a negative id is still applied. Any exception, including a
        /// failed cast of SelectedItem, is swallowed.
        /// </summary>
        private void cityExList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CityEx cityEx = (CityEx)cityExList.SelectedItem;
                if (cityEx != null)
                {

                    if (cityEx.partner_id != 0)
                    {

                        // SelectedValue picks the item whose SelectedValuePath value equals
                        // partner_id. If no item matches, SelectedItem is null, which is why the
                        // queued block checks it before scrolling.
                        partnerscity.SelectedValue = cityEx.partner_id;
                        // BeginInvoke defers the scroll until after this handler returns.
                        // UpdateLayout first generates item containers so that ScrollIntoView can
                        // reach the newly selected row.
                        this.partnerscity.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            partnerscity.UpdateLayout();
                            if (partnerscity.SelectedItem != null)
                            {
                                partnerscity.ScrollIntoView(partnerscity.SelectedItem);
                            }
                        }));
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Same pattern for hotels. Only a positive partner_id changes partnershotel, so zero or a
        /// negative id leaves its previous selection in place.
        /// </summary>
        private void hotelExList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HotelEx hotelEx = (HotelEx)hotelExList.SelectedItem;
                if (hotelEx != null)
                {
                    if (hotelEx.partner_id > 0)
                    {
                        partnershotel.SelectedValue = hotelEx.partner_id;
                        this.partnershotel.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            partnershotel.UpdateLayout();
                            if (partnershotel.SelectedItem != null)
                            {
                                partnershotel.ScrollIntoView(partnershotel.SelectedItem);
                            }
                        }));

                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Same pattern for room categories, syncing PartnerRoomsList with the chosen
        /// RoomCategoryEx.
        /// </summary>
        private void RoomsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RoomCategoryEx roomCategory = (RoomCategoryEx)RoomsList.SelectedItem;
                if (roomCategory != null)
                {
                    if (roomCategory.partner_id > 0)
                    {
                        PartnerRoomsList.SelectedValue = roomCategory.partner_id;
                        this.PartnerRoomsList.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            PartnerRoomsList.UpdateLayout();
                            if (PartnerRoomsList.SelectedItem != null)
                            {
                                PartnerRoomsList.ScrollIntoView(PartnerRoomsList.SelectedItem);
                            }
                        }));
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Star categories use the same select-then-deferred-scroll sequence, with the null and
        /// positive-id tests combined.
        /// </summary>
        private void starsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HotelCategory hotelCategory = (HotelCategory)starsList.SelectedItem;
                if (hotelCategory != null && hotelCategory.partner_id > 0)
                {
                    partnerstarsList.SelectedValue = hotelCategory.partner_id;
                    this.partnerstarsList.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        partnerstarsList.UpdateLayout();
                        if (partnerstarsList.SelectedItem != null)
                        {
                            partnerstarsList.ScrollIntoView(partnerstarsList.SelectedItem);
                        }
                    }));
                }

            }
            catch { }
        }

        /// <summary>
        /// Besides partnerspoList, the SAMO partner mode also syncs a second list, partnersposList,
        /// using partnerh_id.
        /// </summary>
        private void spoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                spoType stoplan = (spoType)spoList.SelectedItem;
                if (stoplan != null && stoplan.partner_id > 0)
                {
                    partnerspoList.SelectedValue = stoplan.partner_id;
                    this.partnerspoList.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        partnerspoList.UpdateLayout();
                        if (partnerspoList.SelectedItem != null)
                        {
                            partnerspoList.ScrollIntoView(partnerspoList.SelectedItem);
                        }
                    }));
                    // partnerh_id is assigned without a positivity check. A value that matches
                    // nothing leaves partnersposList with no selection, and the scroll is then
                    // skipped.
                    if (_appSettings.PartnerName == "SAMO")
                    {
                        partnersposList.SelectedValue = stoplan.partnerh_id;
                        // The callback is queued through partnerspoList's dispatcher, behind the
                        // first callback at the same priority, so the two scrolls run in order.
                        this.partnerspoList.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            partnersposList.UpdateLayout();
                            if (partnersposList.SelectedItem != null)
                            {
                                partnersposList.ScrollIntoView(partnersposList.SelectedItem);
                            }
                        }));
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// The two checks are independent. partner_id drives pplacementList and partnerh_id drives
        /// PartnerhRoomsList, so a placement can sync both lists, one of them, or neither.
        /// </summary>
        private void placementList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HPlacement hPlacement = (HPlacement)placementList.SelectedItem;
                if (hPlacement != null && hPlacement.partner_id > 0)
                {
                    pplacementList.SelectedValue = hPlacement.partner_id;
                    this.pplacementList.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        pplacementList.UpdateLayout();
                        if (pplacementList.SelectedItem != null)
                        {
                            pplacementList.ScrollIntoView(pplacementList.SelectedItem);
                        }
                    }));
                }
                if (hPlacement != null && hPlacement.partnerh_id > 0)
                {
                    PartnerhRoomsList.SelectedValue = hPlacement.partnerh_id;
                    this.PartnerhRoomsList.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        PartnerhRoomsList.UpdateLayout();
                        if (PartnerhRoomsList.SelectedItem != null)
                        {
                            PartnerhRoomsList.ScrollIntoView(PartnerhRoomsList.SelectedItem);
                        }
                    }));
                }
            }
            catch { }
        }


        /// <summary>
        /// SAMO-tab counterpart of placementList_SelectionChanged. It syncs only pplacementsamoList
        /// from partner_id.
        /// </summary>
        private void placementList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HPlacement hPlacement = (HPlacement)placementsamoList.SelectedItem;
                if (hPlacement != null && hPlacement.partner_id > 0)
                {
                    pplacementsamoList.SelectedValue = hPlacement.partner_id;
                    this.pplacementsamoList.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        pplacementsamoList.UpdateLayout();
                        if (pplacementsamoList.SelectedItem != null)
                        {
                            pplacementsamoList.ScrollIntoView(pplacementsamoList.SelectedItem);
                        }
                    }));
                }
            }
            catch { }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void LoadMasterDB_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stores the spinner value as the adult count in the shared AppSettings row.
        /// Convert.ToInt32 turns a null Value into 0. autoadultcount1 writes the same field, so
        /// whichever spinner changed last wins.
        /// </summary>
        private async void countadultChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                _appSettings.adult = Convert.ToInt32(autoadultcount.Value);
                // Update marks the whole _appSettings entity as modified. Clearing the tracker
                // after the save detaches it, so the next Update on the same instance can attach
                // it again.
                this._context.AppSettings.Update(_appSettings);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
            }
            catch { }
        }
        /// <summary>
        /// Second adult spinner. It writes the same _appSettings.adult field as countadultChanged.
        /// </summary>
        private async void countadult1Changed(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                _appSettings.adult = Convert.ToInt32(autoadultcount1.Value);
                this._context.AppSettings.Update(_appSettings);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
            }
            catch { }
        }
        /// <summary>
        /// Child count counterpart of countadultChanged. Save errors are swallowed silently.
        /// </summary>
        private async void countchildChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                _appSettings.child = Convert.ToInt32(autochildcount.Value);
                this._context.AppSettings.Update(_appSettings);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
            }
            catch { }
        }
        /// <summary>
        /// Second child spinner. It writes the same _appSettings.child field as countchildChanged.
        /// </summary>
        private async void countchild1Changed(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                _appSettings.child = Convert.ToInt32(autochildcount1.Value);
                this._context.AppSettings.Update(_appSettings);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
            }
            catch { }
        }

        private void news_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Walks the full city → hotel → room category → contract tree and marks every ContractEx
        /// for loading. Refresh then rebuilds the contract view so the grid shows the new flags.
        /// </summary>
        private void checkAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CityEx ce in CityEx)
            {
                foreach (HotelEx hotel in ce.Hotels)
                {
                    foreach (RoomCategoryEx roomCategory in hotel.RoomCategoryEx)
                    {
                        foreach (ContractEx contractEx in roomCategory.ContractEx)
                        {
                            contractEx.isLoad = true;
                        }
                    }
                }
            }
            contractExViewSource.View.Refresh();
        }
        /// <summary>
        /// Mirror of checkAll_Click that clears isLoad on every ContractEx.
        /// </summary>
        private void uncheckAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CityEx ce in CityEx)
            {
                foreach (HotelEx hotel in ce.Hotels)
                {
                    foreach (RoomCategoryEx roomCategory in hotel.RoomCategoryEx)
                    {
                        foreach (ContractEx contractEx in roomCategory.ContractEx)
                        {
                            contractEx.isLoad = false;
                        }
                    }
                }
            }
            contractExViewSource.View.Refresh();
        }

        /// <summary>
        /// Marks every hotel for loading. City isLoad flags are left as they are.
        /// </summary>
        private void checkAllRooms_Click(object sender, RoutedEventArgs e)
        {
            foreach (CityEx ce in CityEx)
            {
                foreach (HotelEx hotel in ce.Hotels)
                {
                    hotel.isLoad = true;
                }
            }
            cityExViewSource.View.Refresh();
        }

        /// <summary>
        /// Unlike checkAllRooms_Click, this clears the city flags as well as the hotel flags.
        /// </summary>
        private void uncheckAllRooms_Click(object sender, RoutedEventArgs e)
        {
            foreach (CityEx ce in CityEx)
            {
                ce.isLoad = false;
                foreach (HotelEx hotel in ce.Hotels)
                {
                    hotel.isLoad = false;
                }
            }
            cityExViewSource.View.Refresh();
        }

        /// <summary>
        /// Runs on a thread-pool task started by MenuItem_Click. It therefore uses its own
        /// short-lived AppDbContext rather than the UI thread's _context, because a DbContext must
        /// not be shared across threads.
        /// </summary>
        private void UpdateCurrentHotel(Hotel hotel)
        {
            // The hotel with its sub-hotels, room categories and their stored room contracts, and
            // the contracts stored locally: UpdateHotel appends room contracts only for those.
            Hotel current;
            List<Contract> contracts;
            using (var db = new AppDbContext())
            {
                // AsNoTracking entities outlive the disposed context. FirstOrDefault yields null
                // when no stored hotel has this hotel_id.
                current = db.Hotels.AsNoTracking().Include(h => h.SubHotels).ThenInclude(s => s.RoomCategories).ThenInclude(r => r.RoomContracts).FirstOrDefault(h => h.hotel_id == hotel.hotel_id);
                // Every locally stored contract is loaded, not only those for this hotel.
                contracts = db.Contracts.AsNoTracking().ToList();
            }
            // The busy check and flag are set on the UI thread, so they are serialized with the
            // completed handler that clears them. If an update is already running, the freshly
            // loaded data is simply dropped.
            Dispatcher.Invoke(() =>
            {
                if (IsLoadingHotels) return;
                IsLoadingHotels = true;
                tomaster.IsEnabled = false;
                tosamo.IsEnabled = false;
                // _currHotel and _updContracts hand the loaded data to worker_DoBackUpdateHotel.
                // The completed handler resets _currHotel to null.
                _currHotel = current;
                _updContracts = contracts;
                // The worker is created and started on the UI thread. Its ProgressChanged and
                // RunWorkerCompleted events are therefore raised there, which lets those handlers
                // touch controls directly.
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.DoWork += worker_DoBackUpdateHotel;
                worker.ProgressChanged += worker_BackUpdateHotelChanged;
                worker.RunWorkerCompleted += worker_BackRunUpdateHotelCompleted;
                worker.RunWorkerAsync();
            });
        }

        /// <summary>
        /// Starts the single-hotel update for the hotel selected in hotelList, off the UI thread.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Hotel curh = (Hotel)hotelList.SelectedItem;
            if (curh != null)
            {
                Task task = new Task(() => { UpdateCurrentHotel(curh); });
                task.Start();
                // This runs right away. UpdateCurrentHotel disables tosamo again once its
                // dispatcher block runs, unless an update is already in progress.
                tosamo.IsEnabled = true;
            }
        }

        /// <summary>
        /// Puts the selected hotel's hotelname on the clipboard. Nothing happens when no hotel is
        /// selected.
        /// </summary>
        private void CopyHotelName(object sender, RoutedEventArgs e)
        {
            Hotel curh = (Hotel)hotelList.SelectedItem;
            if (curh != null)
            {
                Clipboard.SetText(curh.hotelname);
            }

        }
        /// <summary>
        /// Routes the helper's Update events to UpdateWnd, then shows the progress window. Each new
        /// SqlHelper gets its own subscription.
        /// </summary>
        public void ShowProgress(SqlHelper helper)
        {
            helper.Update += UpdateWnd;
            this.progress.Show();
        }
        /// <summary>
        /// Copies the message and three percentages into the progress window (cpr to citypr, hpr to
        /// hotelpr, rpr to roompr), then asks it to redraw.
        /// </summary>
        public void UpdateWnd(String msg, double cpr, double hpr, double rpr)
        {
            this.progress.Message = msg;
            this.progress.citypr = cpr;
            this.progress.hotelpr = hpr;
            this.progress.roompr = rpr;
            this.progress.Update();
        }

        /// <summary>
        /// If IsConnection is false, the click does nothing and shows no message. Any exception is
        /// shown in an error box.
        /// </summary>
        private async void ExportSamo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper samohelper = new SqlHelper(_connectionString);
                if (samohelper.IsConnection)
                {
                    // Offer types and placements are read from the database only when the
                    // in-memory lists are empty. Otherwise the lists already held by the window
                    // are exported.
                    if (!spoTypes.Any())
                    {
                        List<spoType> stoplans = await _context.spoTypes.Include(x => x.AppSettings).Where(c => c.AppSettingsId == _appSettings.id).OrderBy(x => x.Name).ToListAsync();
                        spoTypes = stoplans;
                    }
                    if (!Placements.Any())
                    {
                        List<HPlacement> placements = await _context.HPlacements.Where(c => c.AppSettingsId == _appSettings.id).OrderBy(x => x.Placement).ToListAsync();
                        Placements = placements;
                    }
                    // False means the partner accepted only part of the data. This is reported as
                    // a warning, not an error. The progress window follows the export.
                    ShowProgress(samohelper);
                    var sent = await samohelper.SendSamoCostsAsync(_context, PartnerCityEx, _settings, Placements, spoTypes);
                    progress.Hide();
                    if (sent)
                    {
                        MessageBox.Show($"Данные успешно переданы.", "Информация о загрузке", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show($"Данные переданы не в полном объеме, прверьте привязки данных к реальным значениям.", "Информация о загрузке", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show($"{exc.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Toggles the link between the placement selected in placementsamoList and a partner
        /// placement. For example, with partner_id 0 and a partner item whose partner_id is 7, the
        /// first double click sets 7 and a second one sets it back to 0. If either list has no
        /// selection, the resulting exception is shown in the error box.
        /// </summary>
        private async void pplacementsamoList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HPlacement selectedplacement = (HPlacement)pplacementsamoList.SelectedItem;
                HPlacement baseplacement = (HPlacement)placementsamoList.SelectedItem;
                // The placement is looked up by Id in Placements, so the edit lands on the
                // instance that the exports and the view use.
                HPlacement curplacement = Placements.FirstOrDefault(x => x.Id == baseplacement.Id);
                if (curplacement.partner_id > 0)
                {
                    // When unlinking, the history records the placement's own partnerh_id. When
                    // linking, it records the chosen partner item's partnerh_id. The entry is
                    // added before the save runs.
                    HistoryBag.Add(new AttachHistory { Date = DateTime.Now, Desc = $"Отключение размещения: {baseplacement.Placement}", BaseId = baseplacement.Id, OriginalId = curplacement.partnerh_id });
                    curplacement.partner_id = 0;
                }
                else
                {
                    HistoryBag.Add(new AttachHistory { Date = DateTime.Now, Desc = $"Привязка размещения: {baseplacement.Placement} к {selectedplacement.Placement}", BaseId = baseplacement.Id, OriginalId = selectedplacement.partnerh_id });
                    // Only partner_id changes. The placement's partnerh_id is left as it was.
                    curplacement.partner_id = selectedplacement.partner_id;
                }
                this._context.HPlacements.Update(curplacement);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                hplacementViewSource.View.Refresh();
                updateAttachHistory();
            }
            catch (Exception exc)
            {
                MessageBox.Show($"Ошибка: {exc.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Both buttons are hidden while the reload runs, so it cannot be started twice, and both
        /// paths restore them. Local placements are always reloaded from the database.
        /// </summary>
        private async void reloadsamoOtrher_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                reloadsamoOtrher.Visibility = System.Windows.Visibility.Collapsed;
                applyhpl.Visibility = System.Windows.Visibility.Collapsed;
                List<HPlacement> phplacement;
                List<HPlacement> placements = await _context.HPlacements.Where(c => c.AppSettingsId == _appSettings.id).OrderBy(x => x.Placement).ToListAsync();
                Placements = placements;
                hplacementViewSource.Source = Placements.ToObservableCollection();
                SqlHelper samohelper = new SqlHelper(_connectionString);
                if (samohelper.IsConnection)
                {
                    // MASTER mode fetches master placements. Any other partner name fetches SAMO
                    // placements, and only that branch rebinds pplacementsamoList to the view.
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        phplacement = await samohelper.GetMasterPlacementsAsync();
                        Partnerpl = phplacement;
                        phplacementViewSource.Source = Partnerpl.ToObservableCollection();
                    }
                    else
                    {
                        phplacement = await samohelper.GetSamoPlacementsAsync();
                        Partnerpl = phplacement;
                        phplacementViewSource.Source = Partnerpl.ToObservableCollection();
                        this.pplacementsamoList.ItemsSource = phplacementViewSource.View;
                    }
                    phplacementViewSource.View.Refresh();
                }
                reloadsamoOtrher.Visibility = System.Windows.Visibility.Visible;
                applyhpl.Visibility = System.Windows.Visibility.Visible;
                // This success message appears even when the connection check failed, in which
                // case only the local placements were reloaded.
                MessageBox.Show($"Данные успешно обновлены", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception exc)
            {
                reloadsamoOtrher.Visibility = System.Windows.Visibility.Visible;
                applyhpl.Visibility = System.Windows.Visibility.Visible;
                MessageBox.Show($"Ошибка: {exc.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Stops the ticker, unhooks and disposes both workers, disposes the shared context and
        /// cancels pending work. Any failure in that cleanup is swallowed, so Shutdown still runs.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                progressTicker?.Stop();
                if (MasterAutoLoadWorker != null)
                {
                    MasterAutoLoadWorker.DoWork -= worker_LoadContracts;
                    MasterAutoLoadWorker.ProgressChanged -= worker_LoadContractsChanged;
                    MasterAutoLoadWorker.RunWorkerCompleted -= worker_LoadContractsCompleted;
                    MasterAutoLoadWorker.Dispose();
                }
                if (historyWorker != null)
                {
                    historyWorker.DoWork -= worker_history;
                    historyWorker.RunWorkerCompleted -= worker_historyCompleted;
                    historyWorker.Dispose();
                }
                _context?.Dispose();
                if (_cts != null)
                {
                    // Cancel comes before Dispose, because calling Cancel on a disposed
                    // CancellationTokenSource throws ObjectDisposedException.
                    _cts.Cancel();
                    _cts.Dispose();
                }
            }
            catch
            {
            }
            Application.Current.Shutdown();
        }

        /// <summary>
        /// UserState is a string of four colon-separated fields: city id, hotel id, hotel percent
        /// and state. State 1 rebinds the news list and resets the hotel counter, 2 starts the
        /// ticker from 0, 3 sets it to 100 and stops it, and 0 is a per-hotel progress report. A
        /// string with fewer than four fields throws and is ignored.
        /// </summary>
        private void worker_BackUpdateHotelChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                int State = Convert.ToInt32(e.UserState.ToString().Split(':')[3]);
                if (State == 1)
                {
                    if (_news != null)
                    {
                        newsViewSource.Source = _news.ToObservableCollection();
                    }
                    currenthotel = 0;
                }
                if (State == 2)
                {
                    tickerpr = 0;
                    progressTicker.Start();
                }
                if (State == 3)
                {
                    tickerpr = 100;
                    Task.Delay(12);
                    progressTicker.Stop();
                }
                if (State == 0)
                {
                    // The bar uses integer division and the count from before this report. For
                    // example, 3 of 8 hotels gives 300/8 = 37. A hotelscount of 0 throws
                    // DivideByZeroException, and the empty catch then skips the rest of this
                    // report.
                    mprogress.Value = currenthotel * 100 / hotelscount;
                    int City_ID = Convert.ToInt32(e.UserState.ToString().Split(':')[0]);
                    int Hotel_id = Convert.ToInt32(e.UserState.ToString().Split(':')[1]);
                    int loadpr = Convert.ToInt32(e.UserState.ToString().Split(':')[2]);
                    // Progress is written onto the City objects of Cities, as the full update's
                    // handler does.
                    var ss = Cities;
                    // A hotel counts as finished only at exactly 100, which also stamps its
                    // LastUpdated time. A missing city or hotel throws NullReferenceException and
                    // the report is dropped.
                    if (loadpr == 100)
                    {
                        currenthotel++;
                        ss.FirstOrDefault(x => x.city_id == City_ID).Hotels.FirstOrDefault(x => x.hotel_id == Hotel_id).LastUpdated = DateTime.Now;
                    }
                    // Until the first hotel finishes, the bar shows that hotel's own percent. With
                    // one hotel, a report of 40 shows 40, but a report of 100 raises the count to
                    // 1 first, so the bar stays at 0.
                    if (currenthotel == 0 && loadpr > 0)
                    {
                        mprogress.Value = loadpr;
                    }
                    ss.FirstOrDefault(x => x.city_id == City_ID).Hotels.FirstOrDefault(x => x.hotel_id == Hotel_id).progress = loadpr;
                    // The progress and colour set here are displayed after citiesViewSource is
                    // refreshed in the completed handler.
                    ss.FirstOrDefault(x => x.city_id == City_ID).Hotels.FirstOrDefault(x => x.hotel_id == Hotel_id).color = "#FF6212FD";
                }
            }
            catch { }
        }

        /// <summary>
        /// Cleanup runs before the error check, so a failed run still re-enables both buttons and
        /// clears IsLoadingHotels, which lets UpdateCurrentHotel start again.
        /// </summary>
        private void worker_BackRunUpdateHotelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                // Unhooking all three handlers before Dispose leaves the finished worker with no
                // references to this window.
                worker.DoWork -= worker_DoBackUpdateHotel;
                worker.ProgressChanged -= worker_BackUpdateHotelChanged;
                worker.RunWorkerCompleted -= worker_BackRunUpdateHotelCompleted;
                worker.Dispose();
            }
            tickerpr = 100;
            progressTicker.Stop();
            currenthotel = 0;
            _currHotel = null;
            mprogress.Value = 0;
            tomaster.IsEnabled = true;
            tosamo.IsEnabled = true;
            IsLoadingHotels = false;
            // Refresh redraws the city list with the progress, colour and LastUpdated values
            // written during the run.
            citiesViewSource.View.Refresh();
            if (e.Error != null)
            {
                MessageBox.Show($"Ошибка: {e.Error.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // averageHotelTime is shown in minutes with two decimals, for example 1.2345 appears
            // as 1.23.
            MessageBox.Show($"Данные обновлены. \n Cреднее время обновления 1 отлеля: {averageHotelTime:N2}мин.", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
        }

    }


}
