/*
 * Click and double-click handlers of the main window that link this application's placements, room
 * categories, pansions and pakets to a partner database reached through SqlHelper. They use the
 * MASTER queries when the partner name is "MASTER" and the other queries otherwise. They share the
 * EF context _context, the current _appSettings, and window lists such as Placements,
 * Partnerrooms, Pansions, _uploadSettings and _costOffer, which back the collection view sources.
 * Each write is followed by ChangeTracker.Clear, so loaded entities are untracked and later saves
 * reattach them with Update or UpdateRange. Export reads Placements and Partnerrooms as these
 * handlers leave them.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow: Window
    {
        /// <summary>
        /// Adds a placement row for each distinct HPlacement value in these settings' contracts
        /// that has none yet, then reloads the local placements and the partner's placements so the
        /// two lists can be paired. For example, contracts with "DBL", "DBL" and "SGL" give the
        /// groups "DBL" and "SGL"; if "DBL" is already stored, only "SGL" is added, with partner_id
        /// 0 until it is paired.
        /// </summary>
        private async void reloadOtrher_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // The grouping runs in the database, and each projected HPlacement carries only
                // the settings id, the placement text and partner_id 0.
                List<HPlacement?> pl = await _context.ContractEx.Where(x => x.AppSettingsId == _appSettings.id).GroupBy(c => c.HPlacement).Select(z => new HPlacement()
                {
                    AppSettingsId = _appSettings.id,
                    Placement = z.Key,
                    partner_id = 0
                }).ToListAsync();
                List<HPlacement> ipl = await _context.HPlacements.Where(h => h.AppSettingsId == _appSettings.id).ToListAsync();
              
                foreach (HPlacement? item in pl)
                {
                    // The test runs in memory with string equality, so a value that differs only
                    // in case or spacing becomes a new row.
                    if(ipl.FirstOrDefault(x=>x.AppSettingsId==_appSettings.id&&x.Placement==item.Placement)==null)
                    {
                        await _context.HPlacements.AddAsync(item);
                    }
                }
                
                await _context.SaveChangesAsync();
                // Clearing leaves the reloaded list untracked, and the double-click handlers below
                // write it back with Update or UpdateRange.
                _context.ChangeTracker.Clear();
                Placements = await _context.HPlacements.Where(c => c.AppSettingsId == _appSettings.id).OrderBy(x=>x.Placement).ToListAsync();
                hplacementViewSource.Source = Placements.ToObservableCollection();

                // Partner placements load only when the partner database connects; the local
                // placements are already refreshed either way.
                SqlHelper h = new(_connectionString);
                if (h.IsConnection)
                {
                    // The partner name decides which query supplies the partner placements, and
                    // both branches bind the result to the same list.
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        
                        Partnerpl = await h.GetMasterPlacementsAsync();
                        phplacementViewSource.Source = Partnerpl.ToObservableCollection();
                        pplacementsamoList.ItemsSource = phplacementViewSource.View;
                    }
                    else
                    {
                        Partnerpl = await h.GetSamoPlacementsAsync();
                        phplacementViewSource.Source = Partnerpl.ToObservableCollection();
                        pplacementsamoList.ItemsSource = phplacementViewSource.View;
                    }
                }
            }
            catch(Exception ex) 
            {

            }
        }

        /// <summary>
        /// A double-click in the partner placement list pairs it with the selected local placement
        /// by copying the partner's partner_id onto the local row with the same Id, then writes the
        /// whole Placements list back. With nothing selected in either list, nothing is saved.
        /// </summary>
        private async void pplacementList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var hp = (HPlacement)pplacementList.SelectedItem;
                var hph = (HPlacement)placementList.SelectedItem;
                Placements.FirstOrDefault(x => x.Id == hph.Id).partner_id = hp.partner_id;
                // UpdateRange marks every placement as modified because the list is untracked
                // after the last Clear, so all rows are written and not only the changed one.
                _context.HPlacements.UpdateRange(Placements);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                hplacementViewSource.View.Refresh();
            }
            catch
            {

            }
        }

        /// <summary>
        /// In MASTER mode, Export makes sure a local UploadSettings row exists for the partner's
        /// paket and makes it current. In the other mode, it copies the loaded contracts of each
        /// loaded, paired city, hotel and room into the matching partner room in PartnerCityEx,
        /// with an icon showing whether the contract's placement is fully paired.
        /// </summary>
        private async void Export_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {
                SqlHelper helper = new(_connectionString);
                if (helper.IsConnection)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        // The call returns either a list of existing pakets or a value that the
                        // else branch casts to int and uses as a new PaketId, and the type test
                        // picks the branch.
                        var r = await helper.GetMasterPaketsAsync(Convert.ToInt32(_country.master_id));
                        if (r is List<UploadSettings>)
                        {
                            List<UploadSettings> a = (List<UploadSettings>)r;
                            // The paket with the highest PaketId is taken (ids 3, 7 and 5 give 7),
                            // and an existing local row for it is reused.
                            var last = a.OrderBy(x => x.PaketId).LastOrDefault();
                             _uploadSettings = await _context.UploadSettings
                                .Where(x => x.AppSettingsId == _appSettings.id && x.PaketId == last.PaketId)
                                .FirstOrDefaultAsync();
                            if (_uploadSettings == null)
                            {

                                await _context.UploadSettings.AddAsync(new UploadSettings()
                                {
                                    AppSettingsId = _appSettings.id,
                                    PaketId = last.PaketId,
                                    paketLName = last.paketLName,
                                    paketName = last.paketName,
                                    LastTime = DateTime.Now
                                });
                                await _context.SaveChangesAsync();
                                _context.ChangeTracker.Clear();
                                // The row just added is read back as the newest by LastTime for
                                // these settings, so _uploadSettings holds a stored, untracked
                                // entity.
                                _uploadSettings = await _context.UploadSettings.Where(x => x.AppSettingsId == _appSettings.id).OrderBy(c => c.LastTime).LastAsync();
                            }
                        }
                        else
                        {
                            // The int becomes the PaketId, and both names get a generated stamp of
                            // the current day.month.year:hour:minute.
                            await _context.UploadSettings.AddAsync(new UploadSettings()
                            {
                                AppSettingsId = _appSettings.id,
                                PaketId = (int)r,
                                paketLName = "QuaneTia_Auto_Paket_" + DateTime.Now.ToString("dd.MM.yy:HH:mm"),
                                paketName = "QuaneTia (Авто пакет:" + DateTime.Now.ToString("dd.MM.yy:HH:mm") + ")",
                                LastTime = DateTime.Now
                            });
                            await _context.SaveChangesAsync();
                            _context.ChangeTracker.Clear();
                            _uploadSettings = await _context.UploadSettings.Where(x => x.AppSettingsId == _appSettings.id).OrderBy(c => c.LastTime).LastAsync();
                        }
                    }
                    else
                    {

                        try
                        {
                            // Nothing is exported until the partner cities are loaded. A room is
                            // copied only if its city, its hotel and the room itself all have
                            // partner_id > 0 and isLoad set.
                            if (PartnerCityEx != null)
                            {
                                foreach (var c in CityEx)
                                {
                                    if (c.partner_id>0 && c.isLoad)
                                    {
                                        foreach (var h in c.Hotels)
                                        {
                                            if (h.partner_id > 0 && h.isLoad)
                                            {
                                                foreach (var r in h.RoomCategoryEx)
                                                {
                                                    if(r.partner_id>0 && r.isLoad)
                                                    {
                                                        // The partner city and hotel are found by the local
                                                        // partner_ids, and the partner room is matched by
                                                        // the local room's Id, so each local room maps to
                                                        // one partner room entry.
                                                        var rexs = PartnerCityEx.FirstOrDefault(x => x.partner_id == c.partner_id).Hotels
                                                            .FirstOrDefault(p => p.partner_id == h.partner_id).RoomCategoryEx;
                                                        var room = rexs.FirstOrDefault(x => x.Id == r.Id);
                                                        // A missing room is created with the name found in
                                                        // Partnerrooms by partner_id, and an existing one
                                                        // has its id and name refreshed. Partnerrooms is
                                                        // filled by reloadpartnerRooms_Click, and a
                                                        // partner_id not in it ends the export with the
                                                        // error message.
                                                        if (room==null)
                                                        {
                                                            room = new RoomCategoryEx()
                                                            {
                                                                partner_id = r.partner_id,
                                                                roomcategoryname = Partnerrooms.FirstOrDefault(x => x.partner_id == r.partner_id).roomcategoryname,
                                                                Id = r.Id
                                                            };
                                                            rexs.Add(room);
                                                        }
                                                        else
                                                        {
                                                            room.partner_id = r.partner_id;
                                                            room.roomcategoryname = Partnerrooms.FirstOrDefault(x => x.partner_id == r.partner_id).roomcategoryname;
                                                        }
                                                        // The room's contracts are cleared so that each
                                                        // export replaces them with fresh copies instead of
                                                        // adding to them.
                                                        if (room != null&& room.ContractEx!=null)
                                                        {
                                                            if (room.ContractEx.Any()) 
                                                            { room.ContractEx.Clear(); }
                                                        }
                                                            foreach (var con in r.ContractEx)
                                                            {
                                                                if(con.isLoad)
                                                                {

                                                                    // The icon is checkall when the placement exists,
                                                                    // the contract's room has partner_id > 0 and the
                                                                    // placement has both partner_id and partnerh_id
                                                                    // above zero. It is uncheckall when no placement
                                                                    // matches the text, and empty otherwise. The two ids
                                                                    // come from the two pairing double-click handlers.
                                                                    var ic = "";
                                                                    var hpp=Placements.FirstOrDefault(x => x.Placement == con.HPlacement);
                                                                    if (hpp != null)
                                                                    {
                                                                        if(con.RoomCategoryEx!=null)
                                                                        {
                                                                            if (con.RoomCategoryEx.partner_id != null)
                                                                            {
                                                                                if (con.RoomCategoryEx.partner_id > 0)
                                                                                {
                                                                                    if(hpp.partner_id>0 && hpp.partnerh_id>0)
                                                                                    {
                                                                                        ic = "pack://application:,,,/Resources/checkall.png";
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        
                                                                    }
                                                                    else
                                                                    {
                                                                        ic = "pack://application:,,,/Resources/uncheckall.png";
                                                                    }
                                                                    // The copy takes the price, season and meal fields,
                                                                    // and partner_id comes from the matched placement or
                                                                    // is 0 when the placement text is not found.
                                                                    ContractEx rr = new()
                                                                    {
                                                                        adult = con.adult,
                                                                        adult_exb = con.adult_exb,
                                                                        breakfast_adult = con.breakfast_adult,
                                                                        breakfast_child= con.breakfast_child,
                                                                        breakfast_included= con.breakfast_included,
                                                                        child= con.child,
                                                                        child_abf=con.child_abf,
                                                                        child_exb= con.child_exb,
                                                                        dinner_child= con.dinner_child,
                                                                        dinner_adult =con.dinner_adult,
                                                                        exb_adult=con.exb_adult,
                                                                        exb_child= con.exb_child,
                                                                        HPlacement = con.HPlacement,
                                                                        lunch_adult= con.lunch_adult,
                                                                        lunch_child =con.lunch_child,
                                                                        price = con.price,
                                                                        isLoad=con.isLoad,
                                                                        startseason=con.startseason,
                                                                        endseason=con.endseason,
                                                                        partner_id=Placements.FirstOrDefault(x=>x.Placement==con.HPlacement)!=null? Placements.FirstOrDefault(x => x.Placement == con.HPlacement).partner_id:0,
                                                                        isAttach=ic
                                                                    };
                                                                    // The spoExs navigation is loaded explicitly so the
                                                                    // copy at the next step receives it. rr.spoExs
                                                                    // refers to the same object as con.spoExs, not to a
                                                                    // duplicate. A line stored and let go by the tracker
                                                                    // is attached first, as a navigation of an untracked
                                                                    // entity can't be loaded.
                                                                    if (_context.Entry(con).State == EntityState.Detached)
                                                                    {
                                                                        _context.Attach(con);
                                                                    }
                                                                    var collection = _context.Entry(con)
                                                                    .Reference(x => x.spoExs);
                                                                    if (!collection.IsLoaded)
                                                                        await collection.LoadAsync();
                                                                    if (con.spoExs != null)
                                                                    {
                                                                        rr.spoExs = con.spoExs;
                                                                    }
                                                                    room.ContractEx.Add(rr);
                                                                }
                                                            }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                                // The partner view is refreshed so that the changed rooms and
                                // icons show.
                                partnerscityViewSource.View.Refresh();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// In MASTER mode, sends the current paket's settings to the partner database and then
        /// stores them locally. It works on whatever _uploadSettings holds, as set by Export or
        /// addNewPaket_Click.
        /// </summary>
        private async void addPaket_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper h = new(_connectionString);
                if (h.IsConnection)
                {
                   if (_appSettings.PartnerName == "MASTER")
                   { 
                       h.SaveMasterPaket(_uploadSettings);
                        // Update reattaches the untracked entity as modified, so all its columns
                        // are written.
                        _context.UploadSettings.Update(_uploadSettings);
                        await _context.SaveChangesAsync();
                        _context.ChangeTracker.Clear();
                        await h.GetMasterPaketsAsync(Convert.ToInt32(_country.master_id));
                   }
                }
            }
            catch
            {

            }
        }

        private async void paketsCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// Creates a paket on the partner side for the country's master id, stores a local
        /// UploadSettings row under the returned id with generated names, and makes that row
        /// current.
        /// </summary>
        private async void addNewPaket_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper h = new(_connectionString);
                if (h.IsConnection)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        var id = await h.AddMasterPaketAsync(Convert.ToInt32(_country.master_id));
                        await _context.UploadSettings.AddAsync(new UploadSettings()
                        {
                            AppSettingsId = _appSettings.id,
                            PaketId = id,
                            paketLName = "QuaneTia_Auto_Paket_" + DateTime.Now.ToString("dd.MM.yy:HH:mm"),
                            paketName = "QuaneTia (Авто пакет:" + DateTime.Now.ToString("dd.MM.yy:HH:mm") + ")",
                            LastTime = DateTime.Now
                        });
                        await _context.SaveChangesAsync();
                        _context.ChangeTracker.Clear();
                        await h.GetMasterPaketsAsync(Convert.ToInt32(_country.master_id));
                        // The row is read back by settings id and the new PaketId, so
                        // _uploadSettings is the stored, untracked copy.
                        var p = await _context.UploadSettings
                            .Where(x => x.AppSettingsId == _appSettings.id && x.PaketId == id)
                            .FirstOrDefaultAsync();
                         _uploadSettings = p;
                        // The panel edits the new paket from now on.
                        autotb.DataContext = _uploadSettings;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds an offer block from the current paket's settings and, in MASTER mode, stores it
        /// on the partner side and adds one service per paired hotel. Nothing happens without
        /// _uploadSettings, and once _costOffer is set, further clicks do nothing.
        /// </summary>
        private async void fillBlock_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                if (_costOffer == null && _uploadSettings != null) 
                {
                    // The partner key is the linked partner's master id, the paket key is the
                    // current PaketId, and the rate is fixed to "$".
                    _costOffer = new CostOffer()
                    {
                        CO_Code = _uploadSettings.CO_Code,
                        CO_Comment = "QuaneTia_Auto_Upload_block:" + DateTime.Now.ToString("dd.MM.yy:HH:mm"),
                        CO_CreateDate = DateTime.Now,
                        CO_Description = _uploadSettings.CO_Description,
                        CO_Name = _uploadSettings.CO_Name,
                        CO_PartnerKey = Convert.ToInt32(_partner.master_id),
                        CO_PKKey = _uploadSettings.PaketId,
                        CO_Rate = "$",
                        CO_SeasonId = Convert.ToInt32(_uploadSettings.CO_SeasonId),
                        CO_SPOTypeId = Convert.ToInt32(_uploadSettings.CO_SPOTypeId),
                        CO_SVKey = _uploadSettings.serviceId,
                    };
                    SqlHelper h = new(_connectionString);
                    if (h.IsConnection)
                    {
                        if (_appSettings.PartnerName == "MASTER")
                        {
                            // The returned block id is kept on both the offer and the upload
                            // settings, and the upload settings are written back so that the id
                            // persists locally.
                            int id = await h.AddOfferBlockAsync(_costOffer);
                            _costOffer.CO_Id = id;
                            _uploadSettings.CO_Id = id;
                            _context.UploadSettings.Update(_uploadSettings);
                            await _context.SaveChangesAsync();
                            _context.ChangeTracker.Clear();
                        }
                    }
                     // One service is added per hotel with partner_id > 0 and isLoad, across all
                     // cities, once the block above has an id. City flags are not checked here.
                     foreach (var c in CityEx) 
                     {
                        foreach (var h1 in c.Hotels)
                        {
                            if (h1.partner_id > 0 && h1.isLoad && _costOffer.CO_Id > 0)
                            {
                                var cs = new CostOfferService()
                                {
                                    COS_CODE = Convert.ToInt32(h1.partner_id),
                                    COS_SVKEY = _costOffer.CO_SVKey,
                                    COS_COID = _costOffer.CO_Id
                                };
                                
                                // Each service reuses the SqlHelper created for the block, keeps
                                // the id returned by the partner side, and is then added to the
                                // offer's CostServices.
                                cs.COS_Id = await h.AddMasterServiceAsync(cs);
                            _costOffer.CostServices.Add(cs);

                            }
                        }
                     }
                }
               
            }
            catch (Exception ex)
            {
               MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// A double-click in the partner room list copies that room's partnerh_id onto the selected
        /// local placement. Together with the partner_id set by the placement double-click, this
        /// gives the two ids Export needs for the checkall icon. If either list has no selection,
        /// nothing happens.
        /// </summary>
        private async void PartnerhRoomsList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var hplacement = (HPlacement)placementList.SelectedItem;
            var partnerRoom = (RoomCategoryEx)PartnerhRoomsList.SelectedItem;
            if(hplacement!=null && partnerRoom != null)
            {
                hplacement.partnerh_id = Convert.ToInt32(partnerRoom.partnerh_id);
                _context.HPlacements.Update(hplacement);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                hplacementViewSource.View.Refresh();
            }
        }

        /// <summary>
        /// Reloads Partnerrooms from the partner side: first the general room list, then the
        /// typical rooms of each partner hotel appended to it. In MASTER mode the hotels are those
        /// of the linked partner; otherwise GetPartnerHotelsAsync supplies them. Without a
        /// connection, Partnerrooms ends up empty.
        /// </summary>
        private async void reloadpartnerRooms_Click(object sender, RoutedEventArgs e)
        {
            List<RoomCategoryEx?> partnerRooms = new List<RoomCategoryEx?>();
            SqlHelper h = new(_connectionString);
            if (h.IsConnection)
            {
                if (_appSettings.PartnerName == "MASTER")
                {
                    var r = await h.GetMasterRoomsAsync();
                    if(r!=null) 
                    { 
                        // The returned list replaces the empty starting list, so the hotel rooms
                        // below are appended to that same list object.
                        partnerRooms = r; 
                    }
                    // The linked partner's master id is used to fetch that partner's hotels.
                    var hh = await h.GetMasterPartnerHotelsAsync(Convert.ToInt32(_partner.master_id));
                    if (hh != null)
                    {
                        foreach (HotelEx _hotel in hh)
                        {
                            var _r = await h.GetMasterTypicalRoomsAsync(Convert.ToInt32(_hotel.partner_id));
                            if (_r != null)
                            {
                                partnerRooms.AddRange(_r);
                            }
                        }
                    }
                }
                else
                {

                    var r = await h.GetSamoRoomsAsync();
                    if (r != null)
                    {
                        partnerRooms = r;
                    }
                    var hh = await h.GetPartnerHotelsAsync();
                    if (hh != null)
                    {
                        foreach (HotelEx _hotel in hh)
                        {
                            var _r = await h.GetTypicalRoomsAsync(Convert.ToInt32(_hotel.partner_id));
                            if (_r != null)
                            {
                                partnerRooms.AddRange(_r);
                            }
                        }
                    }
                }
            
            }
            // Partnerrooms is cleared and refilled in place, so the same collection object is
            // kept.
            Partnerrooms.Clear();
            foreach (RoomCategoryEx _room in partnerRooms)
            {
                Partnerrooms.Add(_room);
                // Each contract gets a back-reference to its room, and Export reads
                // con.RoomCategoryEx.partner_id through it when it picks the icon.
                foreach (ContractEx _con in _room.ContractEx)
                {
                    _con.RoomCategoryEx = _room;
                }
            }
            // The save writes whatever the context tracks at this point, and the tracker is then
            // cleared as after every other save.
            await _context.SaveChangesAsync();
            _context.ChangeTracker.Clear();
            // View is null until «Загрузить» has set the placements' source.
            hplacementViewSource.View?.Refresh();

        }

        /// <summary>
        /// Brings the local pansion list in line with the master's list: entries new on the master
        /// are added, entries no longer there are deleted, and the list is reloaded sorted by
        /// PN_CODE. For example, master keys 1, 2 and 4 against local keys 1, 2 and 3 add 4 and
        /// delete 3.
        /// </summary>
        private async void reloadPansion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SqlHelper h = new(_connectionString);
                if (h.IsConnection)
                {
                    var pansions = await h.GetMasterPansionsAsync();
                    foreach (var item in pansions)
                    {
                        // Matching is by PN_KEY only, so an existing entry keeps its stored
                        // PN_CODE and PN_NAME even if the master renamed it. A new entry goes into
                        // the context too, so it is stored.
                        if(Pansions.FirstOrDefault(x => x.PN_KEY == item.PN_KEY && x.AppSettingsId == _appSettings.id)==null)
                        {
                            var pansion = new Pansion()
                            {
                                AppSettingsId = _appSettings.id,
                                PN_KEY = item.PN_KEY,
                                PN_CODE = item.PN_CODE,
                                PN_NAME = item.PN_NAME
                            };
                            Pansions.Add(pansion);
                            _context.Pansions.Add(pansion);
                        }
                    }

                    // Deletion compares PN_KEY only, and each local entry whose key the master no
                    // longer returns is removed.
                    var delPansions = new List<Pansion>();

                    foreach (var item in Pansions)
                    {
                        if (pansions.FirstOrDefault(x => x.PN_KEY == item.PN_KEY) == null)
                        {
                            delPansions.Add(item);
                        }
                    }
                    _context.ChangeTracker.DetectChanges();
                    if (delPansions.Any())
                    {
                        _context.Pansions.RemoveRange(delPansions);
                    }
                    await _context.SaveChangesAsync();
                    _context.ChangeTracker.Clear();
                    // Pansions is replaced by a fresh untracked read for these settings, which
                    // savePansion_Click later writes back with UpdateRange.
                    var plh = await _context.Pansions.Where(x => x.AppSettingsId == _appSettings.id).OrderBy(c=>c.PN_CODE).ToListAsync();
                    Pansions = plh;
                    pansionViewSource.Source = Pansions.ToObservableCollection();
                    pansionViewSource.View.Refresh();
                }

            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
        }

        private void pansionFilter_TextChanged(object sender, TextChangedEventArgs e)
        {

            // The filter is set on the list's default view at each text change, and assigning
            // Filter makes the view apply it again to all items.
            var oView = CollectionViewSource.GetDefaultView(pansionList.ItemsSource);
            oView.Filter = PansionFilter;
            pansionList.ItemsSource = oView;
        }

        /// <summary>
        /// Keeps a pansion when the filter box is empty or when its PN_NAME contains the text,
        /// ignoring case; for example, "incl" keeps "All Inclusive".
        /// </summary>
        private bool PansionFilter(object item)
        {

            if (String.IsNullOrEmpty(pansionFilter.Text))
                return true;
            else
                return ((item as Pansion).PN_NAME.IndexOf(pansionFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private async void savePansion_Click(object sender, RoutedEventArgs e)
        {
           

            // The list's entries, edited through the bound grid, are updated in the context (they
            // were loaded untracked, or the tracker was cleared since) and written, then the
            // tracker is cleared as after every other save.
            _context.Pansions.UpdateRange(Pansions);

            await _context.SaveChangesAsync();
            _context.ChangeTracker.Clear();
        }

        private async void PartnerRoomExCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cities=PartnerCityEx;
        }
    }
}
