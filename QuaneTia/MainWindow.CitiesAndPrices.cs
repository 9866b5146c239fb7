/*
 * Links local countries, cities, hotels and a currency to a partner database, and builds hotel
 * price lines from local contracts. Each handler branches on _appSettings.PartnerName: "MASTER"
 * uses the Master calls of SqlHelper, and any other name uses the Samo calls. Most partner reads
 * run only after SqlHelper.IsConnection passes. Choices are saved through the shared _context or a
 * short-lived AppDbContext, and the tracker is cleared after each save so later Update calls on
 * the same objects don't clash. The in-memory CityEx list is the shared state: double-clicks
 * change partner_id on its cities and hotels and log AttachHistory entries in HistoryBag, and the
 * price worker fills its hotels before UpdateCityEx writes the whole graph.
 */
using ClosedXML.Excel;
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reloads the partner's countries into countriesViewSource. If the current country already
        /// holds an id for the active branch, the view moves to that entry. attachCountry is
        /// enabled only when the list has at least one country.
        /// </summary>
        private async void reloadCountries_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper helper = new SqlHelper(_connectionString);
                // A new SqlHelper is built on each click, and the list is queried only when its
                // connection check passes; otherwise an error message about the database
                // connection is shown.
                if (helper.IsConnection)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        var dat = await helper.GetMasterCountriesAsync();
                        countriesViewSource.Source = dat.ToObservableCollection();
                        // An id above zero counts as an existing link, so zero and null both leave
                        // the current position alone.
                        if (_country.master_id != null && _country.master_id>0)
                            countriesViewSource.View.MoveCurrentTo(dat.FirstOrDefault(x => x.partner_id == _country.master_id));
                        if (dat.Any())
                            attachCountry.IsEnabled = true;
                        else
                            attachCountry.IsEnabled = false;
                    }
                    else
                    {
                        var dat = await helper.GetSamoCountriesAsync();
                        countriesViewSource.Source = dat.ToObservableCollection();
                        if (_country.samo_id != null && _country.samo_id>0)
                            countriesViewSource.View.MoveCurrentTo(dat.FirstOrDefault(x => x.partner_id == _country.samo_id));
                        if (dat.Any())
                            attachCountry.IsEnabled = true;
                        else
                            attachCountry.IsEnabled = false;
                    }
                }
                else
                    MessageBox.Show("Проверьте соединение с базой данных Мастер-тура", "Message", new MessageBoxButton(), MessageBoxImage.Error);
            }
            catch(Exception ex) {
                // The handler is async void, so this catch is the only place a failed query or
                // binding error reaches the user.
                MessageBox.Show(ex.Message, "Message", new MessageBoxButton(), MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Creates or fetches the country on the partner side instead of picking one from the list.
        /// The new id goes onto _country, that country's partner cities are loaded, then _country
        /// is saved through a fresh AppDbContext and the header turns green with the link icon.
        /// </summary>
        private async void addCountry_Click(object sender, RoutedEventArgs e)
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

                            // The id returned by AddMasterCountry is converted back with
                            // Convert.ToInt32, which turns a null id into 0 for the city query.
                            _country.master_id = await helper.AddMasterCountry();
                            PartnerCityEx = await helper.GetMasterCitiesAsync(Convert.ToInt32(_country.master_id));
                            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                            partnerscityViewSource.View.Refresh();
                        }
                    }
                    else
                    {
                        SqlHelper helper = new SqlHelper(_connectionString);

                        if (helper.IsConnection)
                        {
                            // The Samo branch takes the country id from GetTHAAsync using
                            // _settings.rootId, and its city query also passes
                            // _settings.jaldalixId.
                            _country.samo_id = await helper.GetTHAAsync(_settings.rootId);
                            PartnerCityEx = await helper.GetSamoCitiesAsync(Convert.ToInt32(_country.samo_id), _settings.jaldalixId);
                            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                            partnerscityViewSource.View.Refresh();
                        }
                    }
                    // The save and the green header run whether or not the connection check
                    // passed, because they sit outside both connection branches.
                    _db.Countries.Update(_country);
                    await _db.SaveChangesAsync();
                    _db.ChangeTracker.Clear();
                    BitmapImage mtlogo = new BitmapImage(new Uri(@"pack://application:,,,/Resources/link.png"));
                    CountryName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                    attachCountryimg.Source = mtlogo;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Message", new MessageBoxButton(), MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Links _country to the id picked in countriesCombo and loads the partner cities for it.
        /// It returns false when nothing is selected or when any step throws, and true only after
        /// the save through the shared _context succeeds.
        /// </summary>
        async Task<bool> AttachCountry()
        {

            try
            {
                var currentValue = countriesCombo.SelectedValue;
                if (currentValue != null)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        _country.master_id = Convert.ToInt32(currentValue);
                        SqlHelper helper = new SqlHelper(_connectionString);

                        if (helper.IsConnection)
                        {
                            PartnerCityEx = await helper.GetMasterCitiesAsync(Convert.ToInt32(_country.master_id));
                            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                            partnerscityViewSource.View.Refresh();
                        }
                    }
                    else
                    {
                        _country.samo_id = Convert.ToInt32(currentValue);
                        // The Samo branch also stores the chosen id as _settings.stateId and marks
                        // the settings for update, so the one SaveChangesAsync below writes both
                        // the settings and the country.
                        _settings.stateId = Convert.ToInt32(currentValue);
                        _context.SSettings.Update(_settings);
                        SqlHelper helper = new SqlHelper(_connectionString);
                        if (helper.IsConnection)
                        {
                            PartnerCityEx = await helper.GetSamoCitiesAsync(Convert.ToInt32(_country.samo_id), _settings.jaldalixId);
                            partnerscityViewSource.Source = PartnerCityEx.ToObservableCollection();
                        }
                    }
                    // The country is saved even when the connection check failed, in which case
                    // only the id change is written and no cities are loaded.
                    _context.Countries.Update(_country);
                    await _context.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                    BitmapImage mtlogo = new BitmapImage(new Uri(@"pack://application:,,,/Resources/link.png"));
                    CountryName.Foreground = new SolidColorBrush(Colors.LawnGreen);
                    attachCountryimg.Source = mtlogo;
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Keeps the button disabled while the link runs and logs into the partner database only
        /// when AttachCountry reports success. Afterwards it sets tickerpr to 100, waits 12 ms and
        /// then stops progressTicker.
        /// </summary>
        private async void attachCountry_Click(object sender, RoutedEventArgs e)
        {
            progressTicker.Start();
            attachCountry.IsEnabled = false;
            if (await AttachCountry())
            {
                await LoginToPartnerDB();
            }
            attachCountry.IsEnabled = true;
            tickerpr = 100;
            await Task.Delay(12);
            progressTicker.Stop();
        }
        /// <summary>
        /// Sets isLoad on every city in CityEx and refreshes the list before saving, so the ticks
        /// show even if the save then fails and the message box appears.
        /// </summary>
        private async void checkAllCities_Click(object sender, RoutedEventArgs e)
        {

            foreach (CityEx cityEx in CityEx)
            {
                cityEx.isLoad = true;
            }
            cityExViewSource.View.Refresh();
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    _db.CitiesEx.UpdateRange(CityEx);
                    await _db.SaveChangesAsync();
                    // The fresh _db is disposed at the end of this block; the tracker cleared here
                    // belongs to the shared _context.
                    _context.ChangeTracker.Clear();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Clears isLoad on every city in CityEx and saves them the same way as
        /// checkAllCities_Click.
        /// </summary>
        private async void uncheckAllCities_Click(object sender, RoutedEventArgs e)
        {

            foreach (CityEx cityEx in CityEx)
            {
                cityEx.isLoad = false;
            }
            cityExViewSource.View.Refresh();
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    _db.CitiesEx.UpdateRange(CityEx);
                    await _db.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Ticks isLoad on every hotel of the selected city, which is the flag worker_DoWork
        /// filters on. Each CityEx entry with that city_id is saved in its own context, and a
        /// failed save shows a message while the loop goes on to the next entry.
        /// </summary>
        private async void checkAllHotels_Click(object sender, RoutedEventArgs e)
        {
            CityEx cicity = (CityEx)cityExList.SelectedItem;
            foreach (CityEx cityEx1 in CityEx.Where(x => x.city_id == cicity.city_id))
            {
                foreach (var hoteltucity in cityEx1.Hotels)
                {
                    hoteltucity.isLoad = true;
                }
                try
                {
                    using (AppDbContext _db = new AppDbContext())
                    {
                        _db.HotelExs.UpdateRange(cityEx1.Hotels);
                        await _db.SaveChangesAsync();
                        _context.ChangeTracker.Clear();
                    }

                }
                catch(Exception ex)
                {
                    MessageBox.Show("Ошибка: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            hotelExViewSource.View.Refresh();
        }
        /// <summary>
        /// Clears isLoad on every hotel of the selected city, saving each matching CityEx entry
        /// separately as in checkAllHotels_Click.
        /// </summary>
        private async void uncheckAllHotels_Click(object sender, RoutedEventArgs e)
        {
            CityEx cityEx = (CityEx)cityExList.SelectedItem;
            foreach (CityEx cityEx1 in CityEx.Where(x => x.city_id == cityEx.city_id))
            {
                foreach (var hoteltucity in cityEx1.Hotels)
                {
                    hoteltucity.isLoad = false;
                }
                try
                {
                    using (AppDbContext _db = new AppDbContext())
                    {
                        _db.HotelExs.UpdateRange(cityEx1.Hotels);
                        await _db.SaveChangesAsync();
                        _context.ChangeTracker.Clear();
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Ошибка: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            hotelExViewSource.View.Refresh();
        }

        /// <summary>
        /// Toggles the link between the selected local city and the double-clicked partner city. If
        /// the local city already holds that partner id, the link is removed by setting partner_id
        /// to 0. Otherwise each other local city holding that id is unlinked first, so a partner
        /// city stays linked to one local city. Example: local city A holds 7 and the user
        /// double-clicks partner 7 while city B is selected; A gets 0 with an automatic entry and B
        /// gets 7.
        /// </summary>
        private void partnerscity_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {

                CityEx pc = (CityEx)partnerscity.SelectedItem;
                CityEx ic = (CityEx)cityExList.SelectedItem;
                AttachHistory ah = new AttachHistory() { Date = DateTime.Now };
                // The city is looked up in CityEx by city_id so the change lands on the object in
                // the shared list that UpdateCityEx later saves.
                var cc = CityEx.FirstOrDefault(x => x.city_id == ic.city_id);
                if (cc.partner_id == Convert.ToInt32(pc.partner_id))
                {
                    ah.Desc = "Отмена привязки города:" + ic.cityname + " к " + pc.cityname;
                    ah.BaseId = cc.city_id;
                    ah.OriginalId = (int)cc.partner_id;
                    HistoryBag.Add(ah);
                    cc.partner_id = 0;
                }
                else
                {
                    var otherCities=CityEx.Where(x=>x.partner_id==Convert.ToInt32(pc.partner_id)).ToList();
                    if(otherCities.Any())
                    {
                        foreach(var city in otherCities)
                        {
                            // Each automatic entry records the selected city's id as BaseId and
                            // the released partner id as OriginalId.
                            AttachHistory ahcic = new AttachHistory() { Date = DateTime.Now, Desc = "Автоматическая отмена привязки города:" + cc.cityname + " к " + city.cityname, BaseId = cc.city_id, OriginalId = (int)city.partner_id };
                            city.partner_id = 0;
                            HistoryBag.Add(ahcic);
                        }
                        // UpdateRange only marks the released cities; the single SaveChanges below
                        // writes them together with the selected city.
                        _context.CitiesEx.UpdateRange(otherCities);
                    }
                    ah.Desc = "Привязка города:" + ic.cityname + " к " + pc.cityname;
                    ah.BaseId = cc.city_id;
                    ah.OriginalId = Convert.ToInt32(pc.partner_id); ;
                    HistoryBag.Add(ah);
                    cc.partner_id = Convert.ToInt32(pc.partner_id);
                }
                _context.CitiesEx.Update(cc);
                _context.SaveChanges();
                // The view is refreshed and the tracker cleared only after the save, so a failed
                // save skips updateAttachHistory and goes straight to the message box.
                cityExViewSource.View.Refresh();
                _context.ChangeTracker.Clear();
                updateAttachHistory();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка" + ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Toggles the link between the selected local hotel and the double-clicked partner hotel,
        /// the same way as the city handler. The hotel is resolved through the selected city in
        /// CityEx, so the change lands on the shared object.
        /// </summary>
        private void partnershotel_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HotelEx ph = (HotelEx)partnershotel.SelectedItem;
                HotelEx ih = (HotelEx)hotelExList.SelectedItem;
                CityEx ic = (CityEx)cityExList.SelectedItem;
                var hotel = CityEx.FirstOrDefault(x => x.city_id == ic.city_id).Hotels.FirstOrDefault(x => x.hotel_id == ih.hotel_id);
                AttachHistory ah = new AttachHistory() { Date = DateTime.Now };
                if (hotel.partner_id == Convert.ToInt32(ph.partner_id))
                {
                    ah.Desc = "Отмена привязки отеля:" + hotel.hotelname + " к " + ph.hotelname;
                    ah.BaseId = hotel.hotel_id;
                    ah.OriginalId = Convert.ToInt32(ph.partner_id);
                    HistoryBag.Add(ah);
                    hotel.partner_id = 0;
                }
                else
                {
                    // The automatic unlink scans hotels of every city but only those whose
                    // AppSettingsId matches the current settings, so links held under other
                    // settings stay as they are.
                    var otherhotels = CityEx.SelectMany(x => x.Hotels).Where(x => x.partner_id == Convert.ToInt32(ph.partner_id) && x.AppSettingsId == _appSettings.id).ToList();
                    if (otherhotels.Any())
                    {
                        foreach (var hsam in otherhotels)
                        {
                            AttachHistory ahother = new AttachHistory() { Date = DateTime.Now, Desc = "Автоматическая отмена привязки отеля:" + hotel.hotelname + " к " + hsam.hotelname, BaseId = hotel.hotel_id, OriginalId = (int)hsam.partner_id };
                            HistoryBag.Add(ahother);
                            hsam.partner_id = 0;
                        }
                        _context.HotelExs.UpdateRange(otherhotels);
                    }
                    ah.Desc = "Привязка отеля:" + hotel.hotelname + " к " + ph.hotelname;
                    ah.BaseId = hotel.hotel_id;
                    ah.OriginalId = Convert.ToInt32(ph.partner_id);
                    HistoryBag.Add(ah);
                    hotel.partner_id = Convert.ToInt32(ph.partner_id);
                }
                // A detached hotel is attached first, and Update then marks it modified before the
                // one SaveChanges call also writes any released hotels.
                if (_context.Entry(hotel).State == EntityState.Detached)
                {
                    _context.Attach(hotel);
                }
                _context.HotelExs.Update(hotel);
                _context.SaveChanges();
                hotelExViewSource.View.Refresh();
                _context.ChangeTracker.Clear();
                updateAttachHistory();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка" + ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Opens the second settings tab. It loads the partner currencies into currencyCombo,
        /// showing name and using Id as the value, and enables attachUSD. If the partner already
        /// holds a currency id above zero, that currency is preselected and marked green with the
        /// link icon. Nothing happens, and the tab stays hidden, when the connection check fails.
        /// </summary>
        private async void NextStep_Click(object sender, RoutedEventArgs e)
        {
            Uri mtlogo = new Uri(@"pack://application:,,,/Resources/link.png");
            BitmapImage bitmap = new BitmapImage(mtlogo);
            SqlHelper helper = new SqlHelper(_connectionString);
            if (helper.IsConnection)
            {
                if (_appSettings.PartnerName == "MASTER")
                {
                    var usd = await helper.GetMasterCurrenciesAsync();
                    currencyCombo.ItemsSource = usd;
                    currencyCombo.DisplayMemberPath = "name";
                    currencyCombo.SelectedValuePath = "Id";
                    attachUSD.IsEnabled = true;
                    if (_partner.master_usd != null && _partner.master_usd>0)
                    {
                        USD.Foreground = new SolidColorBrush(Colors.LawnGreen);
                        attachUSDimg.Source = (ImageSource)bitmap;
                        currencyCombo.SelectedValue = _partner.master_usd;
                    }
                }
                else
                {
                    // The Samo branch hides the pansions panel before loading its currencies.
                    pansions.Visibility = Visibility.Collapsed;
                    var usd = await helper.GetSamoCurrenciesAsync();
                    currencyCombo.ItemsSource = usd;
                    currencyCombo.DisplayMemberPath = "name";
                    currencyCombo.SelectedValuePath = "Id";
                    attachUSD.IsEnabled = true;
                    if (_partner.samo_usd != null && _partner.samo_usd>0)
                    {
                        USD.Foreground = new SolidColorBrush(Colors.LawnGreen);
                        attachUSDimg.Source = bitmap;
                        currencyCombo.SelectedValue = _partner.samo_usd;
                    }

                }
                Settings_Tab2.Visibility = Visibility.Visible;
                Settings_Tab2.IsSelected = true;
            }
        }

        /// <summary>
        /// Stores the currency picked in currencyCombo and does nothing when none is selected. The
        /// green mark and icon are set before the save. The Master branch updates only the partner
        /// and saves synchronously. The Samo branch also writes _settings.currencyId, and both rows
        /// go out in one save.
        /// </summary>
        private async void attachUSD_Click(object sender, RoutedEventArgs e)
        {
            Currency cur = (Currency)currencyCombo.SelectedItem;
            if (cur != null)
            {
                BitmapImage mtlogo = new BitmapImage(new Uri(@"pack://application:,,,/Resources/link.png"));
                USD.Foreground = new SolidColorBrush(Colors.LawnGreen);
                attachUSDimg.Source = mtlogo;
                if (_appSettings.PartnerName == "MASTER")
                {
                    _partner.master_usd = cur.Id;
                    _context.Partners.Update(_partner);
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                else
                {
                    _partner.samo_usd = cur.Id;
                    _settings.currencyId = cur.Id;
                    _context.Partners.Update(_partner);
                    _context.SSettings.Update(_settings);
                    await _context.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                }

            }
        }

        /// <summary>
        /// Creates the currency on the partner side and stores the returned id exactly as
        /// attachUSD_Click stores a picked one. Nothing is created or saved when the connection
        /// check fails.
        /// </summary>
        private async void addUSD_Click(object sender, RoutedEventArgs e)
        {
            SqlHelper helper = new SqlHelper(_connectionString);
            if (helper.IsConnection)
            {
                if (_appSettings.PartnerName == "MASTER")
                {
                    var id1 = await helper.AddMasterUSDAsync();
                    _partner.master_usd = id1;
                    _context.Partners.Update(_partner);
                    await _context.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                }
                else
                {
                    var id1 = await helper.AddSamoUSDAsync();
                    _partner.samo_usd = id1;
                    _context.Partners.Update(_partner);
                    _settings.currencyId = id1;
                    _context.SSettings.Update(_settings);
                    await _context.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                }
                BitmapImage mtlogo = new BitmapImage(new Uri(@"pack://application:,,,/Resources/link.png"));
                USD.Foreground = new SolidColorBrush(Colors.LawnGreen);
                attachUSDimg.Source = mtlogo;
            }
        }

        /// <summary>
        /// Searches depth-first for the TreeViewItem whose DataContext is the same reference as
        /// item, then selects and scrolls to the first match. A node's children are searched before
        /// its later siblings. OfType skips entries of the collection that are not TreeViewItem
        /// objects themselves.
        /// </summary>
        static bool SelectItem(ItemCollection collection, object item)
        {
            foreach (var tvitem in collection.OfType<TreeViewItem>())
            {
                if (tvitem.DataContext == item)
                {
                    tvitem.IsSelected = true;
                    tvitem.BringIntoView();
                    return true;
                }
                else if (tvitem.Items.Count > 0)
                {
                    var subcollection = tvitem.Items;
                    if (SelectItem(subcollection, item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Hides the button and shows infownd, owned by this window, while RefreshRooms(false)
        /// runs, then restores both.
        /// </summary>
        private async void UpdateRooms_Click(object sender, RoutedEventArgs e)
        {
            UpdateRooms.Visibility=Visibility.Collapsed;
            infownd.Owner = this;
            infownd.Show();
            await RefreshRooms(false);
            infownd.Hide();
            UpdateRooms.Visibility = Visibility.Visible;
            return;

        }
        private void worker_ProgressChanged(object? sender, ProgressChangedEventArgs e)
        {
            try
            {
                var ttype = Convert.ToBoolean(e.UserState);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Runs on the UI thread after worker_DoWork ends. It shows the contract toolbar, refreshes
        /// the city list, and calls UpdateCityEx, which writes the categories and price lines that
        /// the worker hung on CityEx.
        /// </summary>
        private void worker_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            contracsToolBar.Visibility = Visibility.Visible;
            cityExViewSource.View.Refresh();
            UpdateCityEx();
        }

        /// <summary>
        /// Builds the price lines of each checked hotel. Each room category of these settings
        /// keeps its stored lines and gets one ContractEx per local price of every contract it
        /// doesn't hold yet, so a second run adds nothing. The completed handler stores them.
        /// </summary>
        private void worker_DoWork(object? sender, DoWorkEventArgs e)
        {
            // One context serves the whole run. Every query is AsNoTracking, so the loaded
            // categories stay detached until UpdateCityEx attaches the graph.
            using var db = new AppDbContext();
            foreach (var hotel in CityEx.SelectMany(c => c.Hotels).Where(h => h.isLoad))
            {
                // These are the stored categories for this hotel under the current settings,
                // loaded with the price lines they already hold.
                var categories = db.RoomCategoryEx.AsNoTracking().Include(x => x.ContractEx)
                    .Where(x => x.HotelExId == hotel.Id && x.AppSettingsId == _appSettings.id).ToList();
                // Read as the upload reads them, so a price's HPlacement carries the hotel's child
                // ages.
                var local = db.RoomCategory.AsNoTracking()
                    .Include(x => x.SubHotel).ThenInclude(s => s.Hotel)
                    .Include(x => x.RoomContracts).ThenInclude(r => r.Prices)
                    .Include(x => x.RoomContracts).ThenInclude(r => r.Contract).ThenInclude(c => c.Spo)
                    .Where(x => x.SubHotel.Hotel.hotel_id == hotel.hotel_id).ToList();
                foreach (var rc in categories)
                {
                    // Points each category at the in-memory hotel so the saved graph refers to the
                    // same CityEx object.
                    rc.HotelEx = hotel;
                    // The held set drives the skip. Example: a category holds lines for contracts
                    // 3 and 5 while local rows hold 3, 5 and 8; only contract 8 passes the filter,
                    // and it adds one ContractEx for each of its price rows.
                    var held = rc.ContractEx.Select(x => x.contract_id).ToHashSet();
                    foreach (var roomContract in local.Where(x => x.rc_id == rc.rc_id).SelectMany(x => x.RoomContracts).Where(r => !held.Contains(r.contract_id)))
                    {
                        // A contract without an Spo gives lines with spoExs set to null.
                        var spo = roomContract.Contract.Spo;
                        rc.ContractEx.AddRange(roomContract.Prices.Select(p => new ContractEx
                        {
                            contract_id = roomContract.contract_id,
                            rc_id = rc.rc_id,
                            hotel_id = hotel.hotel_id,
                            AppSettingsId = _appSettings.id,
                            RoomCategoryEx = rc,
                            startseason = roomContract.startseason,
                            endseason = roomContract.endseason,
                            price = p.price,
                            HPlacement = p.HPlacement,
                            adult = p.adult,
                            child = p.child,
                            child_abf = p.child_abf,
                            child_exb = p.child_exb,
                            adult_exb = p.adult_exb,
                            breakfast_included = p.GetBreakfast(),
                            lunch_adult = p.lunch_adult,
                            lunch_child = p.lunch_child,
                            dinner_adult = p.dinner_adult,
                            dinner_child = p.dinner_child,
                            exb_adult = p.exb_adult,
                            exb_child = p.exb_child,
                            breakfast_adult = p.breakfast_adult,
                            breakfast_child = p.breakfast_child,
                            spoExs = spo == null ? null : new spoEx
                            {
                                MINSTAYNIGHT = spo.MINSTAYNIGHT,
                                NONREFUNDABLE = spo.NONREFUNDABLE,
                                STRICTDATES = spo.STRICTDATES,
                                BOOKINGINADVANCETERM = spo.BOOKINGINADVANCETERM,
                                BOOKINGPERIODSTART = spo.BOOKINGPERIODSTART,
                                BOOKINGPERIODEND = spo.BOOKINGPERIODEND,
                                SPO_KIND = spo.SPO_KIND
                            }
                        }));
                    }
                }
                // The hotel's categories are replaced by the freshly loaded list. Local categories
                // with no stored RoomCategoryEx row under these settings get no lines.
                hotel.RoomCategoryEx = categories;
            }
        }

        /// <summary>
        /// Starts the price build on a new BackgroundWorker. When CityEx is empty it first calls
        /// ReloadCityEx and goes on only if that returns true. Exceptions raised before the worker
        /// starts are swallowed; exceptions inside DoWork reach RunWorkerCompleted instead.
        /// </summary>
        private async void UpdatePrices_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool gethotels = true;
                if (!CityEx.Any())
                {
                    var jj = await ReloadCityEx();
                    gethotels = jj;
                }
                if (gethotels)
                {
                    // The worker replaces the hotels' room categories, so no older copy stays
                    // tracked for UpdateCityEx to clash with.
                    _context.ChangeTracker.Clear();
                    BackgroundWorker worker = new BackgroundWorker() { WorkerReportsProgress = true };
                    worker.DoWork += worker_DoWork;
                    worker.ProgressChanged += worker_ProgressChanged;
                    worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the whole CityEx graph with Update. EF Core marks entities whose generated key is
        /// set as modified and those without one as added, so the new ContractEx lines are
        /// inserted. A failed save is ignored, and the tracker is cleared after a successful one.
        /// </summary>
        public void UpdateCityEx()
        {
            try
            {
                _context.CitiesEx.UpdateRange(CityEx);
                _context.SaveChanges();
                _context.ChangeTracker.Clear();
            }
            catch
            {
            }
        }
    }
}
