/*
 * Builds an automatic price block (cost offer) for one hotel contract, and handles the main
 * window's buttons for auto-update, mapping reset, partner room reload and placement filtering.
 * CreateAutoCostoffer fills the shared _costOffer field. When connected to a MASTER partner
 * database it inserts the block through SqlHelper and stores the returned id in _uploadSettings.
 * It then inserts a service row linked to the block. Most handlers pick a MASTER query or another
 * partner query from _appSettings.PartnerName. ClearAll_Click zeroes the partner ids in spoTypes,
 * Placements and the city, hotel and room mappings, and CreateAutoCostoffer reads those ids to
 * decide whether it can build a block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using ClosedXML.Excel;
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.Data.SqlClient;
using Microsoft.Data.SqlClient.Server;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.SqlServer.Internal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using static QuaneTia.SqlHelper;
using Path = System.IO.Path;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The days-before-check-in range of an offer, for the MASTER block and the SAMO price rows.
        /// </summary>
        private static (int From, int To) DaysBeforeCheckIn(Contract contract)
        {
            // Abs makes each span non-negative whatever the order of the dates, and the int cast
            // drops fractional days. For example, if the earliest season start is 30.6 days after
            // the booking period start, From is 30. Min throws on an empty RoomContracts, so
            // callers need at least one room contract.
            return (
                (int)Math.Abs((contract.RoomContracts.Min(x => x.startseason) - contract.Spo.BOOKINGPERIODSTART).TotalDays),
                (int)Math.Abs((contract.Spo.BOOKINGPERIODEND - contract.RoomContracts.Min(x => x.endseason)).TotalDays));
        }
        /// <summary>
        /// Returns true once the block's service row is inserted, and false when the SPO type has
        /// no partner mapping or any step throws. Callers only get that flag; the created block is
        /// left in _costOffer, with its service added to CostServices.
        /// </summary>
        private bool CreateAutoCostoffer(Pair hotel, Contract contract)
        {
            try
            {
                // With no Spo the contract is treated as "Ordinary". A missing type name makes
                // FirstOrDefault return null, so .partner_id throws and the catch returns false.
                var _sponame = spoTypes.FirstOrDefault(x => x.Name == "Ordinary").partner_id;
                if (contract.Spo != null)
                {
                    _sponame = spoTypes.FirstOrDefault(x => x.Name == contract.Spo.SPO_KIND).partner_id;
                }
                // A partner_id of 0 means the SPO type is not mapped to a partner package;
                // ClearAll_Click resets every type to this value.
                if (_sponame == 0) return false;
                // CO_SVKey 3 is also copied into the service row below, so the block and its
                // service share one service key.
                _costOffer = new CostOffer()
                {
                    CO_CreateDate = DateTime.Now,
                    CO_PartnerKey = Convert.ToInt32(_partner.master_id),
                    CO_PKKey = _sponame,
                    CO_Rate = "$",
                    contract_id = contract.contract_id,
                    CO_SeasonId = 0,
                    CO_SVKey = 3,
                };
                // Code, comment, description and name all get the same timestamped text, to the
                // minute, naming the hotel, the contract and the SPO kind.
                if (contract.Spo != null)
                {
                    _costOffer.CO_Code = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>{contract.Spo.SPO_KIND})";
                    _costOffer.CO_Comment = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>{contract.Spo.SPO_KIND})";
                    _costOffer.CO_Description = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>{contract.Spo.SPO_KIND})";
                    _costOffer.CO_Name = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>{contract.Spo.SPO_KIND})";
                    // The sale window runs from the earliest season start to the latest season end
                    // across all room contracts.
                    _costOffer.CO_SaleDateBeg = contract.RoomContracts.Min(x => x.startseason);
                    _costOffer.CO_SaleDateEnd = contract.RoomContracts.Max(x => x.endseason);
                    (_costOffer.CO_DaysBeforeCheckInFrom, _costOffer.CO_DaysBeforeCheckInTo) = DaysBeforeCheckIn(contract);
                    _costOffer.CO_SPOTypeId = 1;
                }
                else
                {
                    // Base contracts get SPO type 0 and keep the default sale dates and
                    // days-before-check-in values.
                    _costOffer.CO_Code = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>Базовый контракт)";
                    _costOffer.CO_Comment = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>Базовый контракт)";
                    _costOffer.CO_Description = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>Базовый контракт)";
                    _costOffer.CO_Name = $"{DateTime.Now.ToString("dd.MM.yy:HH:mm")} QuaneTia-autoblock => ({hotel.name}=>{contract.contract_id}=>Базовый контракт)";
                    _costOffer.CO_SPOTypeId = 0;
                }
                using (var co = new AppDbContext())
                {
                    var sql_helper = new SqlHelper(_connectionString);
                    // Only a MASTER partner with a live connection gets the block inserted. The
                    // .Result calls block until each database call finishes.
                    if (sql_helper.IsConnection && _appSettings.PartnerName == "MASTER")
                    {
                        var res = sql_helper.AddOfferBlockAsync(_costOffer).Result;
                        // The returned key becomes the block's CO_Id and is also saved in upload
                        // settings, so later steps can find the block.
                        _costOffer.CO_Id = res;
                        _uploadSettings.CO_Id = res;
                        co.UploadSettings.Update(_uploadSettings);
                        co.SaveChanges();
                        // Clearing the tracker detaches _uploadSettings, so the next Update on
                        // another context can attach it again.
                        co.ChangeTracker.Clear();
                        // A bonus action is added only for SPO contracts that have a non-empty
                        // BonusNote; its result is not used.
                        if (contract.Spo != null && !string.IsNullOrEmpty(contract.Spo.BonusNote))
                        {
                            var _bnact = sql_helper.AddBnAction(_costOffer, contract, res, hotel.name).Result;
                        }
                    }

                    // The service row ties the hotel's partner id to the block via COS_COID, which
                    // holds whatever CO_Id _costOffer has at this point.
                    var serv = new CostOfferService()
                    {
                        COS_CODE = Convert.ToInt32(hotel.partner_id),
                        COS_SVKEY = _costOffer.CO_SVKey,
                        COS_COID = _costOffer.CO_Id,
                    };
                    var _serv = sql_helper.AddMasterServiceAsync(serv).Result;
                    serv.COS_Id = _serv;
                    _costOffer.CostServices.Add(serv);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turning the option on asks for confirmation; answering No unticks the box again, so
        /// LoadAllHotels and the checkbox stay in step.
        /// </summary>
        private void LoadAll_Click(object sender, RoutedEventArgs e)
        {
            if (LoadAll.IsChecked.Value)
            {
                if (MessageBox.Show("Вы уверены, что хотите произвести загрузку всех контрактов?", "Загрузка данных!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    LoadAllHotels = true;
                }
                else
                {
                    LoadAllHotels = false;
                    LoadAll.IsChecked = false;
                }
            }
            else
            {
                LoadAllHotels = false;
            }
        }

        /// <summary>
        /// Switching on minimizes the window and starts the background run. Switching off only
        /// restores the settings controls.
        /// </summary>
        private void ChangeAutoLoading(object sender, RoutedEventArgs e)
        {
            if (ToAutoUploading.IsChecked.Value)
            {
                AutoUpdateData = true;
                ToAutoUploading.Content = "Выключить автообновление!!!";
                WindowState = WindowState.Minimized;
                RunAutoUpdate();

            }
            else
            {
                AutoUpdateData = false;
                ToAutoUploading.Content = "Включить автообновление!!!";
                StopAutoUpdate();
            }
        }

        /// <summary>
        /// Collapses the settings column to 0 px and hides the controls that could change settings
        /// or start another load while the run is active.
        /// </summary>
        private async void RunAutoUpdate()
        {
            try
            {
                SettingsColumn.Width = new GridLength(0D, GridUnitType.Pixel);
                Settings_Tab.Visibility = Visibility.Collapsed;
                Settings_Tab2.Visibility = Visibility.Collapsed;
                BackAuto.Visibility = Visibility.Collapsed;
                Start.Visibility = Visibility.Collapsed;
                LoadAll.Visibility = Visibility.Collapsed;
                autocountspanel.Visibility = Visibility.Collapsed;
                // The run reads fresh stop lists, as Start_Click's does.
                await RefreshStops();
                // RunWorkerAsync throws if the worker is already running, so a second start while
                // busy is skipped.
                if (!MasterAutoLoadWorker.IsBusy)
                {
                    MasterAutoLoadWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка" + ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Undoes RunAutoUpdate's layout changes, restoring the 76 px settings column.
        /// MasterAutoLoadWorker itself is not touched here.
        /// </summary>
        private void StopAutoUpdate()
        {
            SettingsColumn.Width = new GridLength(76, GridUnitType.Pixel);
            Settings_Tab.Visibility = Visibility.Visible;
            Settings_Tab2.Visibility = Visibility.Visible;
            autocountspanel.Visibility = Visibility.Visible;
            BackAuto.Visibility = Visibility.Visible;
            Start.Visibility = Visibility.Visible;
            LoadAll.Visibility = Visibility.Visible;

        }
        private void ReloadAll_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Clears every partner mapping for the current settings: city, hotel and room category ids
        /// and room type master ids become null, while placement and SPO type ids become 0. Each
        /// list is loaded from the database first if it is empty in memory.
        /// </summary>
        private async void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (CityEx.Any() == false)
            {
                // Hotels are included in order by name so that clearing a city also reaches its
                // hotels and their room categories.
                CityEx = _context.CitiesEx.Include(x => x.Hotels.OrderBy(c => c.hotelname)).Where(c => c.AppSettingsId == _appSettings.id).OrderBy(z => z.cityname).ToList();
            }
            foreach (var ct in CityEx)
            {
                ct.partner_id = null;
                foreach (var ht in ct.Hotels)
                {
                    ht.partner_id = null;
                    foreach (var rc in ht.RoomCategoryEx)
                    {
                        rc.partner_id = null;
                        rc.partnerh_id = null;
                    }
                }
            }
            // UpdateRange marks the whole city graph as modified, so the nulled hotel and room
            // category ids are saved too.
            _context.CitiesEx.UpdateRange(CityEx);
            cityExViewSource.View.Refresh();
            hotelExViewSource.View.Refresh();
            if (Placements.Any() == false)
            {
                var pl = await _context.HPlacements.Where(h => h.AppSettingsId == _appSettings.id).ToListAsync();
                Placements = pl;
            }
            foreach (var pl in Placements)
            {
                pl.partnerh_id = 0;
                pl.partner_id = 0;
            }
            if (spoTypes.Any() == false)
            {
                var pl = await _context.spoTypes.Include(x => x.AppSettings).Where(x => x.AppSettingsId == _appSettings.id).ToListAsync();
                spoTypes = pl;
            }
            foreach (var pl in spoTypes)
            {
                pl.partner_id = 0;
            }
            if (roomtypes.Any() == false)
            {
                var rt = await _context.RoomTypes.ToListAsync();
                roomtypes = rt;
            }
            foreach (var rt in roomtypes)
            {
                rt.master_id = null;
            }
            // Placements, SPO types and room types are changed only in memory, so DetectChanges is
            // needed for SaveChangesAsync to write those edits.
            _context.ChangeTracker.DetectChanges();
            await _context.SaveChangesAsync();
            _context.ChangeTracker.Clear();
        }

        /// <summary>
        /// Reloads the partner database's room category list into the view sources, choosing MASTER
        /// or the other partner's query from PartnerName.
        /// </summary>
        private async void reloadpartnerrooms_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper helper = new SqlHelper(this._connectionString);
                if (helper.IsConnection)
                {
                    if (this._appSettings.PartnerName == "MASTER")
                    {
                        List<RoomCategoryEx> masterRoomsAsync = await helper.GetMasterRoomsAsync();
                        this.Partnerrooms = new ObservableCollection<RoomCategoryEx>(masterRoomsAsync);
                        this.partnerRoomsViewSource.Source = this.Partnerrooms;
                        // MASTER also has a second room list, bound to partnerhRoomsViewSource.
                        List<RoomCategoryEx> table = await helper.GetMasterhRoomsAsync();
                        this.partnerhRoomsViewSource.Source = table.ToObservableCollection<RoomCategoryEx>();
                        this.partnerhRoomsViewSource.View.Refresh();
                    }
                    else
                    {
                        List<RoomCategoryEx> samoRoomsAsync = await helper.GetSamoRoomsAsync();
                        this.Partnerrooms = new ObservableCollection<RoomCategoryEx>(samoRoomsAsync);
                        // The other branch fetches the view source from the window resources
                        // again. It then sets the list's ItemsSource to null and back to the view,
                        // so the list rebinds to the new data.
                        this.partnerRoomsViewSource = (CollectionViewSource)this.FindResource(nameof(partnerRoomsViewSource));
                        this.partnerRoomsViewSource.Source = this.Partnerrooms;
                        this.partnerRoomsViewSource.View.Refresh();
                        this.PartnerRoomsList.ItemsSource = null;
                        this.PartnerRoomsList.ItemsSource = this.partnerRoomsViewSource.View;
                    }
                }
                MessageBox.Show("Данные успешно обновлены", "Обновление данных по категориям.", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка при обновлении данных по категориям.", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Each row's copy button has that row's RoomCategoryEx as its DataContext, so the name
        /// copied comes from the clicked row.
        /// </summary>
        private void copyRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var hex = (RoomCategoryEx)RoomsList.SelectedItem;
                var s = (Button)e.OriginalSource;
                var o = (RoomCategoryEx)s.DataContext;
                Clipboard.SetText(o.roomcategoryname);
            }
            catch (Exception ex)
            {
                // If the cast or the clipboard call fails, the error text is put on the clipboard
                // instead.
                Clipboard.SetText(ex.Message);
            }
        }

        /// <summary>
        /// Saves the adult and child counts, then lists the placements used by prices within those
        /// counts for hotels that have a partner mapping. Placement names not yet stored are added.
        /// </summary>
        private async void applyhpl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var db = new AppDbContext())
                {
                    // The button stays hidden while the work runs, so it can't be clicked twice,
                    // and both exit paths show it again.
                    applyhpl.Visibility = Visibility.Collapsed;
                    int? adc = autoadultcount1.Value;
                    int? chc = autochildcount1.Value;
                    // .Value throws if a count box is empty; the catch then reports the error and
                    // shows the button again.
                    _appSettings.child = chc.Value;
                    _appSettings.adult = adc.Value;
                    db.AppSettings.Update(_appSettings);
                    await db.SaveChangesAsync();
                    db.ChangeTracker.Clear();
                    // Only hotels with partner_id above 0, that is hotels mapped to a partner,
                    // count.
                    var hotel_ids = await db.HotelExs.Where(x => x.AppSettingsId == _appSettings.id && x.partner_id > 0).Select(x => x.hotel_id).ToListAsync();

                    // With both counts at 0 the placement lists are left as they are, and only the
                    // saved settings change.
                    if (adc > 0 || chc > 0)
                    {
                        // A price qualifies when both its adult and child counts are within the
                        // limits. For example, with adc 2 and chc 1, a 2+0 price qualifies and a
                        // 3+0 price does not.
                        var pllist = await db.Prices.Include(x => x.RoomContract.RoomCategory.SubHotel.Hotel).Where(x => x.adult <= adc && x.child <= chc && hotel_ids.Contains(x.RoomContract.RoomCategory.SubHotel.Hotel.hotel_id)).Select(x => x.HPlacement).ToListAsync();
                        // GroupBy on the placement value itself yields each distinct placement
                        // once.
                        var gpls = pllist.GroupBy(x => x).Select(x => x.Key).ToList();
                        Placements = await (from c in _context.HPlacements where c.AppSettingsId == _appSettings.id && gpls.Contains(c.Placement) orderby c.Placement select c).ToListAsync();
                        var pln = Placements.Select(x => x.Placement).ToList();
                        // Placement names that have no stored row get one with both partner ids at
                        // 0, meaning unmapped.
                        var nplacements = gpls.Where(x => pln.Contains(x) == false).Select(z => new HPlacement() { AppSettingsId = _appSettings.id, partner_id = 0, partnerh_id = 0, Placement = z }).ToList();
                        if (nplacements.Any())
                        {
                            db.HPlacements.AddRange(nplacements);
                            await db.SaveChangesAsync();
                            db.ChangeTracker.Clear();
                        }
                        // The query runs again because the new rows were saved through db and the
                        // earlier _context query could not include them.
                        Placements = await (from c in _context.HPlacements where c.AppSettingsId == _appSettings.id && gpls.Contains(c.Placement) orderby c.Placement select c).ToListAsync();

                        hplacementViewSource.Source = Placements.ToObservableCollection<HPlacement>();
                        var helper = new SqlHelper(this._connectionString);
                        if (helper.IsConnection)
                        {
                            if (this._appSettings.PartnerName == "MASTER")
                            {
                                // The partner's own placement list is loaded for the right-hand
                                // list from the MASTER or the other partner's database.
                                Partnerpl = await helper.GetMasterPlacementsAsync();
                                phplacementViewSource.Source = Partnerpl.ToObservableCollection<HPlacement>();
                                pplacementsamoList.ItemsSource = phplacementViewSource.View;
                            }
                            else
                            {
                                Partnerpl = await helper.GetSamoPlacementsAsync();
                                phplacementViewSource.Source = Partnerpl.ToObservableCollection<HPlacement>();
                                pplacementsamoList.ItemsSource = phplacementViewSource.View;
                            }
                        }
                    }
                    MessageBox.Show("Данные обновлены", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
                    applyhpl.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                applyhpl.Visibility = Visibility.Visible;
                MessageBox.Show("Ошибка: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
