/*
 * Updates the main window while a background hotel update reports progress and when it finishes,
 * loads room, contract and price data on demand when list selections change, and handles the
 * partner-link and settings dialogs. Progress reports carry a colon-separated UserState whose
 * fourth field picks the kind of report. The completion handler detaches the worker's handlers,
 * clears the shared EF context's tracker and turns the controls back on. Selection handlers do
 * nothing while IsLoadingHotels is set, and they use explicit loading on the shared _context,
 * checking IsLoaded so a navigation already loaded isn't queried again.
 */
using QuaneTia.Extentions;
using Microsoft.EntityFrameworkCore;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using QuaneTia.Models;
using System.Data;
using MenuItem = System.Windows.Controls.MenuItem;
using Encoding = System.Text.Encoding;
using ClosedXML.Excel;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Hotel = QuaneTia.Models.Hotel;

namespace QuaneTia
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Newtonsoft.Json;
    using System.Text;
    using System.Security.Cryptography;
    using Newtonsoft.Json.Linq;
    using System.Net.Http.Json;
    using System.Windows.Controls.Primitives;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using System.Net.NetworkInformation;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using System.ComponentModel;
    using Microsoft.IdentityModel.Tokens;
    using System.Web;
    using System.Runtime.InteropServices.JavaScript;
    using System.Threading.Tasks;
    using Button = System.Windows.Controls.Button;


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. UserState is split on ":" and field
        /// 3 selects the branch. For types 0 and 4, fields 0–2 are city id, hotel id and a percent.
        /// For type 2, field 0 is the text to show. Any parse failure or missing city or hotel is
        /// thrown and then swallowed by the catch, so that report changes nothing further.
        /// </summary>
        private void worker_BackUpdateHotelsChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // A state such as "12:345:60:0" gives type 0, with city 12, hotel 345 and percent
                // 60.
                int type = Convert.ToInt32(e.UserState.ToString().Split(":")[3]);

                if(type==1)
                {
                    if (_news != null)
                    {
                        newsViewSource.Source =  _news.ToObservableCollection();
                    }

                    // Type 1 rebinds the news list and resets the hotel counter, so the overall
                    // percent starts again from zero.
                    currenthotel = 0;
                }
                // Type 2 resets tickerpr, shows field 0 of the state as status text in the info
                // window and starts progressTicker.
                if (type == 2)
                {
                  
                    tickerpr = 0;

                    // The info window's controls are only written while it is shown, and this
                    // check is repeated before every write.
                    if (infownd.IsVisible) { 
                        infownd.infotxt.Text = e.UserState.ToString().Split(":")[0];
                    }
                    progressTicker.Start();
                }
                // Type 3 sets tickerpr to 100 and stops progressTicker, closing what type 2
                // started.
                if (type == 3)
                {
                    tickerpr = 100;

                    Task.Delay(12);
                    
                    progressTicker.Stop();

                }

               

                // Type 4 is the preparation stage for a hotel. It shows the overall percent and
                // the hotel being prepared, but leaves the counter and the hotel's own fields
                // alone.
                if (type == 4)
                {

                    if (infownd.IsVisible)
                    {
                        // The overall percent uses integer division: with currenthotel 3 and
                        // hotelscount 12 it is 3*100/12 = 25. A hotelscount of 0 throws here, and
                        // the catch then skips the rest of the report.
                        infownd.modalpr.Value = currenthotel * 100 / hotelscount;
                    }
                    mprogress.Value = currenthotel * 100 / hotelscount;


                    int c_id = Convert.ToInt32(e.UserState.ToString().Split(":")[0]);
                    int h_id = Convert.ToInt32(e.UserState.ToString().Split(":")[1]);

                    // A positive field 2 replaces the overall percent in the modal bar with this
                    // step's own percent.
                    int l = Convert.ToInt32(e.UserState.ToString().Split(":")[2]);
                    if (l > 0)
                    {
                        if (infownd.IsVisible) { 
                            infownd.modalpr.Value = l;
                        }
                    }
                    if (infownd.IsVisible)
                    {
                        infownd.infotxt.Text = "Идет подготовка данных для отеля:" + Cities.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).hotelname + ", " + Cities.FirstOrDefault(x => x.city_id == c_id).cityname; ;
                    }

                }




                // Type 0 is the update stage for one hotel. It moves the bars, counts finished
                // hotels and writes progress onto the hotel item in Cities.
                if (type == 0)
                {


                    // Обновление progressbar
                    if (infownd.IsVisible)
                    {
                        infownd.modalpr.Value = currenthotel * 100 / hotelscount;
                    }
                    mprogress.Value = currenthotel * 100 /hotelscount;


                    int c_id = Convert.ToInt32(e.UserState.ToString().Split(":")[0]);
                    int h_id = Convert.ToInt32(e.UserState.ToString().Split(":")[1]);

                    int l = Convert.ToInt32(e.UserState.ToString().Split(":")[2]);

                    // A percent of exactly 100 marks the hotel as done. The counter goes up and
                    // LastUpdated is stamped, so a hotel that reports 100 twice is counted twice.
                    if (l == 100)
                    {
                        currenthotel++;

                        Cities.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).LastUpdated = System.DateTime.Now;

                    }

                    // Until the first hotel finishes, the overall figure would read 0, so the
                    // hotel's own percent is shown on both bars instead.
                    if (currenthotel == 0)
                    {
                        if (l > 0)
                        {
                            if (infownd.IsVisible) { 
                                infownd.modalpr.Value = l;
                            }
                            mprogress.Value =l;

                        }
                    }

                    // The percent and colour are written to the hotel object found in Cities, so
                    // the hotel list shows them once its view refreshes.
                    Cities.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).progress = l;
                    Cities.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).color = "#FF6212FD";

                    if (infownd.IsVisible) { 
                      infownd.infotxt.Text = "Идет обновление данных по отелю:" + Cities.FirstOrDefault(x => x.city_id==c_id).Hotels.FirstOrDefault(x => x.hotel_id==h_id).hotelname+ ", "+ Cities.FirstOrDefault(x => x.city_id == c_id).cityname; ;
                    }
                }
            }
            catch { }

        }
        /// <summary>
        /// Runs once the worker ends, whether or not it failed. The handlers are removed before
        /// Dispose, so this worker is not kept alive by the window's subscriptions.
        /// </summary>
        void worker_BackRunUpdateHotelsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.DoWork -= worker_DoBackUpdateHotels;
                worker.ProgressChanged -= worker_BackUpdateHotelsChanged;
                worker.RunWorkerCompleted -= worker_BackRunUpdateHotelsCompleted;
                worker.Dispose();
            }

            // Clearing the tracker drops every entity loaded during the update from the shared
            // context. Later selection handlers then load their data fresh.
            _context?.ChangeTracker.Clear();
            currenthotel = 0;


            mprogress.Value = 0;
            infownd.Hide();
            tomaster.IsEnabled = true;
            tosamo.IsEnabled = true;

            IsLoadingHotels = false;

            citiesViewSource.View.Refresh();
            updateHotels.IsEnabled = true;
            Settings.IsEnabled = true;
            // All controls are re-enabled and the loading flag is cleared before this check, so
            // both the error path and the success path leave the window usable.
            if (e.Error != null)
            {
                MessageBox.Show($"Ошибка: {e.Error.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // averageHotelTime is shown with two decimals, followed by the minutes unit.
            MessageBox.Show("Данные обновлены. \n Cреднее время обновления 1 отлеля: " + averageHotelTime.ToString("N2") + "мин.", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        /// <summary>
        /// Loads the chosen room category's contracts, ordered by contract_id, and for each
        /// contract its prices ordered by price, its Contract with that contract's Spo and its
        /// Surcharges. It then refreshes the contract lists and selects the first entry when none
        /// is selected.
        /// </summary>
        private void roomlList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Skipped during a hotel update, so these queries don't run on the shared _context
                // while the update is still in progress.
                if (!IsLoadingHotels)
                {
                    roomlList.Items.Refresh();
                    if (roomlList.SelectedItem is RoomCategory selectedItem)
                    {
                        // Query().Load() adds the rows to the context. EF fix-up then fills
                        // selectedItem.RoomContracts, which the loop below walks.
                        CollectionEntry<RoomCategory, RoomContract> collectionEntry = _context.Entry(selectedItem).Collection(x => x.RoomContracts);
                        if (!collectionEntry.IsLoaded)
                            collectionEntry.Query().OrderBy(x => x.contract_id).Load();

                        foreach(var rc in selectedItem.RoomContracts)
                        {
                            EntityEntry<RoomContract> rcEntityEntry = _context.Entry(rc);

                            CollectionEntry<RoomContract, Price> prices = rcEntityEntry.Collection(x => x.Prices);
                            if (!prices.IsLoaded) { 
                                prices.Query().OrderBy(x=>x.price).Load();
                            }

                            // The Contract reference must be loaded before the next two steps,
                            // because they call _context.Entry(rc.Contract) and need a non-null
                            // Contract.
                            ReferenceEntry<RoomContract, Contract> referenceEntry = rcEntityEntry.Reference(x => x.Contract);
                            if (!referenceEntry.IsLoaded)
                            {
                                referenceEntry.Load();
                            }

                            ReferenceEntry<Contract, ContractSpo> contractSpoReference = _context.Entry(rc.Contract).Reference(x => x.Spo);
                            if (!contractSpoReference.IsLoaded)
                            {
                                contractSpoReference.Load();
                            }

                            CollectionEntry<Contract, Surcharg> surchargesCollection = _context.Entry(rc.Contract).Collection(x => x.Surcharges);
                            if (!surchargesCollection.IsLoaded)
                            {
                                surchargesCollection.Load();
                            }
                        }

                        if (cViewSource.View != null)
                        {
                            cViewSource.View.Refresh();
                        }

                        rcList.Items.Refresh();
                        // An index of -1 means nothing is selected, so the first contract is
                        // picked for the user.
                        if (rcList.SelectedIndex == -1)
                            rcList.SelectedIndex = 0;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Loads the chosen sub-hotel's room categories and each category's RDict asynchronously,
        /// then refreshes the rooms view.
        /// </summary>
        private async void subHotelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!IsLoadingHotels)
                {
                    SubHotel selectedItem = (SubHotel)subHotelList.SelectedItem;
                    if (selectedItem != null)
                    {
                        // The awaits run in sequence, one query at a time, on the shared context.
                        CollectionEntry<SubHotel, RoomCategory> rcsCollection = _context.Entry(selectedItem).Collection(x => x.RoomCategories);
                        if (!rcsCollection.IsLoaded) {
                          await  rcsCollection.LoadAsync();
                        }

                        foreach (var rc in selectedItem.RoomCategories) {
                            var dictRef = _context.Entry(rc).Reference(x => x.RDict);
                            if (!dictRef.IsLoaded)
                            {
                                await dictRef.LoadAsync();
                            }
                        }

                        if (roomsViewSource.View != null) {
                         roomsViewSource.View.Refresh();
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Opens the partner mapping dialog. Its UpdateCity, UpdateHotel and UpdateRoom events are
        /// wired to the Refresh methods below, so they fire while the modal dialog is open.
        /// </summary>
        private void MakeTemplate_Click(object sender, RoutedEventArgs e)
        {
            SamoSettings samoSettings = new SamoSettings(_appSettings, _settings, _country);
            samoSettings.UpdateCity += RefreshCity;
            samoSettings.UpdateHotel += RefreshHotel;
            samoSettings.UpdateRoom += RefreshRoom;
            samoSettings.ShowDialog();
            // New partner cities and hotels added by the dialog show in the partner city list.
            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
        }

        /// <summary>
        /// Uses its own short-lived AppDbContext to read and save the first IlSettings row. First()
        /// throws if that table is empty.
        /// </summary>
        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            using (var dbContext = new AppDbContext())
            {
                var settingsupd = dbContext.IlSettings.First();
                JaldalixSettings jaldalixSettings = new JaldalixSettings();
                jaldalixSettings.Owner = this;
                jaldalixSettings.IsAutoUpdate.IsChecked = settingsupd.AutoUpdate;
                // Only an OK result (true) saves the flag and updates the window. Cancel leaves
                // the stored value as it was.
                if (jaldalixSettings.ShowDialog() == true)
                {
                    settingsupd.AutoUpdate = jaldalixSettings.AutoUpdate;
                    dbContext.SaveChanges();
                    IsAutoUpdate = settingsupd.AutoUpdate;
                    // When auto-update is on, the manual update button is hidden. When it is off,
                    // the button is shown.
                    updateHotels.Visibility = IsAutoUpdate ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        private void updateHotels_Click(object sender, RoutedEventArgs e)
        {
            UpdateAllHotels();
        }

        /// <summary>
        /// Marks the local city with the partner id and the link icon, then adds a partner city
        /// with that id and the local city's name to PartnerCityEx.
        /// </summary>
        private void RefreshCity(int c_id, int p_id)
        {
            CityEx.FirstOrDefault(x => x.city_id == c_id).partner_id = p_id;
            CityEx.FirstOrDefault(x => x.city_id == c_id).isAttach = "pack://application:,,,/Resources/link.png";
            PartnerCityEx.Add(new CityEx() { partner_id = p_id, cityname = CityEx.FirstOrDefault(x => x.city_id == c_id).cityname });
        }

        /// <summary>
        /// Does the same for a hotel. The partner city is found through the local city's
        /// partner_id, so RefreshCity must already have run for that city. If it hasn't, the lookup
        /// returns null and the throw is caught. By then the hotel's own link fields are already
        /// set, but no partner hotel is added.
        /// </summary>
        private void RefreshHotel(int c_id, int h_id, int p_id)
        {
            try
            {
                CityEx.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).partner_id = p_id;
                CityEx.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).isAttach = "pack://application:,,,/Resources/link.png";
                PartnerCityEx.FirstOrDefault(x => x.partner_id == CityEx.FirstOrDefault(x=>x.city_id==c_id).partner_id).Hotels.Add(new HotelEx() {  partner_id=p_id, hotelname = CityEx.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id).hotelname });
            }
            catch { }
            
        }

        /// <summary>
        /// A detached hotel is attached first, because the context can only load RoomCategoryEx for
        /// an entity it tracks. The matching room category then gets the partner id and link icon.
        /// If no room has rc_id equal to r_id, nothing changes.
        /// </summary>
        private async void RefreshRoom(int c_id, int h_id, int r_id, int p_id)
        {
            try
            {
                var hotel = CityEx.FirstOrDefault(x => x.city_id == c_id).Hotels.FirstOrDefault(x => x.hotel_id == h_id);
                if (hotel != null)
                {
                    if (_context.Entry(hotel).State == EntityState.Detached)
                    {
                        _context.Attach(hotel);
                    }
                    CollectionEntry<HotelEx, RoomCategoryEx> hotelRoomsCollection = _context.Entry(hotel).Collection(x => x.RoomCategoryEx);
                    if (!hotelRoomsCollection.IsLoaded)
                    {
                        await hotelRoomsCollection.LoadAsync();
                    }
                    if (hotel.RoomCategoryEx.Any() && hotel.RoomCategoryEx.FirstOrDefault(x => x.rc_id == r_id) != null)
                    {
                        hotel.RoomCategoryEx.FirstOrDefault(x => x.rc_id == r_id).partner_id = p_id;
                        hotel.RoomCategoryEx.FirstOrDefault(x => x.rc_id == r_id).isAttach = "pack://application:,,,/Resources/link.png";
                    }
                }
            }
            catch { }
        }


        private void updateHotelsCheck_Checked(object sender, RoutedEventArgs e)
        {
        }

      

        /// <summary>
        /// Clearing IsUpdateHotelsStart is the only thing the checkbox does. Checking it does
        /// nothing here.
        /// </summary>
        private void updateHotelsCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            IsUpdateHotelsStart = false;
        }

        private void priceToUploadList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Makes contract loading exclusive within a partner hotel. When a contract is checked,
        /// every contract shown under the partner hotel with the same partner_id is set to isLoad
        /// false, except the one with the checked contract_id.
        /// </summary>
        private async void CheckBox_Click(object sender, RoutedEventArgs e)
        {
           
                // OriginalSource is the checkbox itself, and its DataContext is the ContractEx row
                // it is bound to. Any other source leaves data null, and nothing happens.
                var checkbox = e.OriginalSource as System.Windows.Controls.CheckBox;
                ContractEx? data = checkbox?.DataContext as ContractEx;
                if (data != null)
                {
                    // partner_id comes from the stored row for the current settings id, with
                    // RoomCategoryEx.HotelEx included so the hotel is read in the same query. It
                    // isn't tracked, so saving or exporting the shown lines doesn't clash with it.
                    var dataBF = await _context.ContractEx.AsNoTracking().Include(c => c.RoomCategoryEx.HotelEx).FirstOrDefaultAsync(x => x.AppSettingsId == _appSettings.id && x.contract_id == data.contract_id);

                    // If the stored contract, its room category or its hotel is missing, no
                    // partner id is known and no flags change.
                    if (dataBF != null && dataBF.RoomCategoryEx != null && dataBF.RoomCategoryEx.HotelEx != null)
                    {
                        var partner_id = dataBF.RoomCategoryEx.HotelEx.partner_id;

                        foreach (var pCity in PartnerCityEx)
                        {
                            foreach (var pHotel in pCity.Hotels)
                            {
                                var partnerhotel = pHotel.partner_id;
                                foreach (var rc in pHotel.RoomCategoryEx)
                                {
                                    foreach (var cn in rc.ContractEx)
                                    {
                                        // Unchecking sets isLoad to false on the clicked row only,
                                        // through its binding. For example, with contracts 5, 7
                                        // and 9 under one partner hotel, checking 7 leaves 7 true
                                        // and sets 5 and 9 to false.
                                        if (data.isLoad == true)
                                        {
                                            if (partner_id == partnerhotel)
                                            {
                                                if (cn.contract_id == data.contract_id)
                                                {
                                                    cn.isLoad = true;
                                                }
                                                else { cn.isLoad = false; }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            
        }
    }
}
