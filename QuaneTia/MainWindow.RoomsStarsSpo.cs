/*
 * Links local reference data to partner entries and keeps the window's views in step with the tree
 * selection. Double-click handlers copy a partner key onto the selected local room category, hotel
 * category or SPO type, save it through the window's shared _context, clear its tracker, refresh
 * the local view and record an AttachHistory entry. Reload handlers first add any missing local
 * categories, built from distinct values already in the database, then fill the partner lists
 * through SqlHelper, using MASTER queries or the Samo ones. Text-changed handlers put
 * case-insensitive substring predicates on the lists' default collection views.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using QuaneTia.Extentions;
using QuaneTia.Models;
using Newtonsoft.Json.Serialization;
using System.Windows.Interop;
using ClosedXML.Excel;
using System.Windows.Data;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Documents;
using System.Data;
using Microsoft.IdentityModel.Tokens;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Moves the current item of the city, hotel and room category views to the selected tree
        /// node and to its parents, from the city down. A missing parent navigation is loaded
        /// through _context before it is used. For example, selecting a room category whose HotelEx
        /// is not loaded loads the hotel, then the hotel's city, and then moves all three views.
        /// Any exception is swallowed, so the views a failed step had not yet reached stay where
        /// they were.
        /// </summary>
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (e.NewValue is CityEx cityEx)
                {
                    // A city node only moves the city view, and the hotel and room views keep
                    // their current items.
                    cityExViewSource.View.MoveCurrentTo(e.NewValue);
                }
                if (e.NewValue is HotelEx hotelEx)
                {
                    if (hotelEx.CityEx == null)
                    {
                        //grab its parent if null
                        var cityRef = _context.Entry(hotelEx).Reference(x => x.CityEx);
                        if (!cityRef.IsLoaded)
                            cityRef.Load();
                    }

                    // This is checked again because loading can still leave the navigation null,
                    // and then the city view is not moved.
                    if (hotelEx.CityEx != null)
                    {
                        cityExViewSource.View.MoveCurrentTo(hotelEx.CityEx);
                    }
                    // The hotel view is moved even when no city could be found for it.
                    hotelExViewSource.View.MoveCurrentTo(e.NewValue);
                }

                if (e.NewValue is RoomCategoryEx rEx)
                {
                    if (rEx.HotelEx == null)
                    {
                        //grab its parent if null
                        var hotelRef = _context.Entry(rEx).Reference(x => x.HotelEx);
                        if (!hotelRef.IsLoaded)
                            hotelRef.Load();
                    }

                    // The city is resolved through the hotel, so a room category with no hotel
                    // leaves both the city and hotel views unmoved.
                    if (rEx.HotelEx != null)
                    {
                        if (rEx.HotelEx.CityEx == null)
                        {
                            //grab its parent if null
                            var cityRef = _context.Entry(rEx.HotelEx).Reference(x => x.CityEx);
                            if (!cityRef.IsLoaded)
                                cityRef.Load();
                        }

                        if (rEx.HotelEx.CityEx != null)
                        {
                            cityExViewSource.View.MoveCurrentTo(rEx.HotelEx.CityEx);
                        }
                    }
                 
                    if (rEx.HotelEx != null)
                    {
                        hotelExViewSource.View.MoveCurrentTo(rEx.HotelEx);
                    }
                    // The room category view moves last, after its parents have been positioned.
                    roomsExViewSource.View.MoveCurrentTo(e.NewValue);
                }
            }
            catch (Exception)
            {
            }
          
        }

        private async void PartnerRoomsList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no selected row in either list, the handler ends without saving.
                RoomCategoryEx ptha = PartnerRoomsList.SelectedItem as RoomCategoryEx;
                RoomCategoryEx ltha = RoomsList.SelectedItem as RoomCategoryEx;
                if (ptha == null || ltha == null)
                    return;

                // The room selected in RoomsList takes the partner room's back-office key.
                ltha.partner_id = ptha.partner_id;
                // Update attaches ltha for modification in _context, so the new partner_id is
                // written by the following save.
                _context.RoomCategoryEx.Update(ltha);
                await _context.SaveChangesAsync();
                // The tracker is then cleared, so the window context's later queries build new
                // instances instead of returning cached ones.
                _context.ChangeTracker.Clear();

                // Refreshing the view lets the list show the room's new partner key.
                roomsExViewSource.View.Refresh();

                // The history entry keeps the local room category id as BaseId and the partner
                // room id as OriginalId.
                HistoryBag.Add(new AttachHistory() { Date = DateTime.Now, Desc = "Привязка номерного фонда " + ltha.roomcategoryname + " к " + ptha.roomcategoryname, BaseId = ltha.rc_id, OriginalId = Convert.ToInt32(ptha.partner_id) });
                // If Convert.ToInt32 throws on partner_id, the save has already happened and the
                // catch drops only the history entry.
                updateAttachHistory();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each keystroke assigns the predicate to the partner rooms' default view again, and
        /// setting Filter makes the view test every item afresh.
        /// </summary>
        private void roomFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(PartnerRoomsList.ItemsSource);
            view.Filter = CustomerFilter;
            PartnerRoomsList.ItemsSource = view;
        }

        /// <summary>
        /// Matches case-insensitively anywhere in the name, so "dbl" keeps "Standard DBL". Empty
        /// text keeps every item. Each item is expected to be a RoomCategoryEx with a non-null
        /// name.
        /// </summary>
        private bool CustomerFilter(object item)
        {
            if (String.IsNullOrEmpty(roomFilter.Text))
                return true;
            else
                return ((item as RoomCategoryEx).roomcategoryname.IndexOf(roomFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private async void save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Update marks each city, and every keyed entity reachable from it, as modified.
                // One click therefore writes the whole loaded graph together with the upload
                // settings, which only MASTER has.
                _context.CitiesEx.UpdateRange(CityEx);
                if (_uploadSettings != null)
                    _context.UploadSettings.Update(_uploadSettings);
                await _context.SaveChangesAsync();
                // Clearing after a successful save keeps later Update calls from colliding with
                // instances of the same key that are still tracked.
                _context.ChangeTracker.Clear();
            }
            catch (Exception ex)
            {
                // On failure the tracker is not cleared, so the entities remain marked as modified
                // in _context.
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
                  
        }

        /// <summary>
        /// Space flips isLoad on the selected ContractEx in priceList. Other keys, or a selection
        /// that is not a ContractEx, change nothing, and nothing is saved here.
        /// </summary>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                    if (priceList.SelectedItem is ContractEx item)
                    item.isLoad = !item.isLoad;
            }
        }

        /// <summary>
        /// Uses its own AppDbContext rather than _context. Every distinct stars value among this
        /// settings' hotels becomes a HotelCategory unless one with that name already exists for
        /// the settings. For example, hotels rated "3*", "4*" and "4*" give two groups, and if "4*"
        /// exists only "3*" is added. The list is then reloaded sorted by name, and the partner
        /// list is filled. Errors are swallowed.
        /// </summary>
        private async void reloadStars_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (AppDbContext _db = new AppDbContext())
                {
                    var stars = await _db.HotelExs.Where(x => x.AppSettingsId == _appSettings.id).GroupBy(c => c.stars).Select(z => new HotelCategory { AppSettingsId = _appSettings.id, Name = z.Key, partner_id = 0 }).ToListAsync();
                    // Categories of every settings id are loaded here, and the match on
                    // AppSettingsId is made in memory below.
                    var istars = await _db.HotelCategories.ToListAsync();

                    foreach (var item in stars)
                    {
                        if(istars.FirstOrDefault(x=>x.AppSettingsId == _appSettings.id && x.Name == item.Name) == null)
                        {
                            await _db.HotelCategories.AddAsync(item);
                        }
                    }
                    // All new categories are written in one save, before the reload reads them
                    // back.
                    _db.SaveChanges();
                    _db.ChangeTracker.Clear();

                    HotelCategories = await _db.HotelCategories.Where(z=>z.AppSettingsId == _appSettings.id).OrderBy(x=>x.Name).ToListAsync();
                    starsViewSource.Source = HotelCategories.ToObservableCollection();

                    var helper = new SqlHelper(_connectionString);
                    // Without a connection the partner list keeps whatever source it had before.
                    if (helper.IsConnection)
                    {
                        // The comparison is exact and case-sensitive, and any other partner name
                        // takes the Samo query.
                        if (_appSettings.PartnerName == "MASTER")
                        {
                            //get partner hotel categories
                            var res4 = await helper.GetMasterStarsAsync();
                            partnerstarsViewSource.Source = res4.ToObservableCollection();
                        }
                        else
                        {                          
                            var res7 = await helper.GetSamoStarsAsync();
                            partnerstarsViewSource.Source = res7.ToObservableCollection();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The partner key goes onto the instance in HotelCategories with the selected Id, not onto
        /// the selected list item itself. No exception is caught in this handler.
        /// </summary>
        private async void partnerstarsList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            HotelCategory ptha = partnerstarsList.SelectedItem as HotelCategory;
            HotelCategory ltha = starsList.SelectedItem as HotelCategory;
            if (ptha == null || ltha == null)
                return;
            var thaToUpdate = HotelCategories.FirstOrDefault(x => x.Id == ltha.Id);
            if (thaToUpdate != null)
            {
                thaToUpdate.partner_id = ptha.partner_id;
                _context.HotelCategories.Update(thaToUpdate);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                starsViewSource.View.Refresh();
            }
            // The history entry is added whether or not a category with that Id was found and
            // saved.
            HistoryBag.Add(new AttachHistory() { Date = DateTime.Now, Desc = "Привязка класса отеля " + ltha.Name + " к " + ptha.Name, BaseId = ltha.Id, OriginalId = ptha.partner_id });
            updateAttachHistory();
        }
        /// <summary>
        /// Adds a spoType for each distinct SPO_KIND in ContractSpos that is missing by name for
        /// this settings id, saving and clearing the tracker after each add. It then makes sure
        /// "Ordinary" exists and loads the settings' types into spoTypes unsorted. Returns false if
        /// anything throws, after any saves already made, and true otherwise.
        /// </summary>
        private bool ReloadSpoTypesForWorker()
        {
            try
            {
                // Kinds are taken from all ContractSpos rows, not only this settings' rows, and
                // grouping yields each name once.
                List<spoType> spoSpos = _context.ContractSpos.GroupBy(c => c.SPO_KIND).Select(z => new spoType { AppSettingsId = _appSettings.id, Name = z.Key, partner_id = 0 }).ToList();
                List<spoType> ispoSpos = _context.spoTypes.Include(x => x.AppSettings).Where(c => c.AppSettingsId == _appSettings.id).ToList();

                foreach (spoType item in spoSpos)
                {
                    if (ispoSpos.FirstOrDefault(x => x.Name == item.Name) == null)
                    {
                        _context.spoTypes.Add(item);
                        _context.SaveChanges();
                        _context.ChangeTracker.Clear();
                    }
                }
                // This looks in the database, not in ispoSpos, so an "Ordinary" kind saved by the
                // loop above is found and not added again.
                if (_context.spoTypes.FirstOrDefault(c => c.AppSettingsId == _appSettings.id && c.Name == "Ordinary") == null)
                {
                    _context.spoTypes.Add(new spoType { AppSettingsId = _appSettings.id, Name = "Ordinary", partner_id = 0 });
                    _context.SaveChanges();
                    _context.ChangeTracker.Clear();
                }
                //load actual
                spoTypes = _context.spoTypes.Include(x => x.AppSettings).Where(c => c.AppSettingsId == _appSettings.id).ToList();
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Asynchronous form of the same sync on a fresh AppDbContext. It leaves spoTypes alone, so
        /// the caller must reload them. Errors are swallowed.
        /// </summary>
        private async Task ReloadSpoTypes()
        {
            try
            {
                using (AppDbContext db = new AppDbContext())
                {
                    // The distinct kinds are read synchronously even though the rest of the method
                    // awaits.
                    List<spoType> spo = db.ContractSpos.GroupBy(c => c.SPO_KIND).Select(z => new spoType { AppSettingsId = _appSettings.id, Name = z.Key, partner_id = 0 }).ToList();
                    List<spoType> ispo = await db.spoTypes.Include(x => x.AppSettings).Where(c => c.AppSettingsId == _appSettings.id).ToListAsync();

                    foreach (spoType item in spo)
                    {
                        if (ispo.FirstOrDefault(x => x.Name == item.Name) == null)
                        {
                            db.spoTypes.Add(item);
                            await db.SaveChangesAsync();
                            db.ChangeTracker.Clear();
                        }
                    }
                    if (await db.spoTypes.FirstOrDefaultAsync(c => c.AppSettingsId == _appSettings.id && c.Name == "Ordinary") == null)
                    {
                        db.spoTypes.Add(new spoType { AppSettingsId = _appSettings.id, Name = "Ordinary", partner_id = 0 });
                        await db.SaveChangesAsync();
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Syncs the local SPO types, then reads them sorted by name through _context and binds
        /// them. The partner lists are then filled. MASTER gets one list of packets for the
        /// country's master_id, and other partners get two lists, one for each linking handler
        /// below.
        /// </summary>
        private async void reloadSPO_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await ReloadSpoTypes();
                //load actual
                spoTypes = _context.spoTypes.Include(x => x.AppSettings).Where(c => c.AppSettingsId == _appSettings.id).OrderBy(x => x.Name).ToList();
                spoViewSource.Source = spoTypes.ToObservableCollection();

                //get partner spos
                var helper = new SqlHelper(_connectionString);
                if (helper.IsConnection)
                {
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        // Convert.ToInt32 throws for a master_id that is not numeric, and the
                        // catch then leaves the partner list unchanged.
                        var res2 = await helper.GetMasterTHAPaketsAsync(Convert.ToInt32(_country.master_id));
                        partnerspoViewSource.Source = res2.ToObservableCollection();
                    }
                    else
                    {
                        var res7 = await helper.GetSamoSpoAsync();
                        partnerspoViewSource.Source = res7.ToObservableCollection();
                        var res8 = await helper.GetSamoSposAsync();
                        partnersposViewSource.Source = res8.ToObservableCollection();
                    }
                }
            }
            catch
            {

            }
          
        }

        /// <summary>
        /// Writes partner_id, the first of the two keys a local SPO type can carry. The history
        /// entry is added even if no matching type was found.
        /// </summary>
        private async void partnerspoList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            spoType ptha = partnerspoList.SelectedItem as spoType;
            spoType ltha = spoList.SelectedItem as spoType;
            if (ptha == null || ltha == null)
                return;
            var thaToUpdate = spoTypes.FirstOrDefault(x => x.Id == ltha.Id);
            if (thaToUpdate != null)
            {
                thaToUpdate.partner_id = ptha.partner_id;
                _context.spoTypes.Update(thaToUpdate);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                spoViewSource.View.Refresh();
            }
            HistoryBag.Add(new AttachHistory() { Date = DateTime.Now, Desc = "Привязка типа СПО " + ltha.Name + " к партнерскому типу " + ptha.Name, BaseId = ltha.Id, OriginalId = ptha.partner_id });
            updateAttachHistory();
        }

        /// <summary>
        /// Uses the same local selection as the handler above but writes partnerh_id, so one type
        /// can be linked to an entry in each partner list. Here the history entry is added only
        /// after a save.
        /// </summary>
        private async void partnersposList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            spoType ptha = partnersposList.SelectedItem as spoType;
            spoType ltha = spoList.SelectedItem as spoType;
            if (ptha == null || ltha == null)
                return;
            var thaToUpdate = spoTypes.FirstOrDefault(x => x.Id == ltha.Id);
            if (thaToUpdate != null)
            {
                thaToUpdate.partnerh_id = ptha.partner_id;
                _context.spoTypes.Update(thaToUpdate);
                await _context.SaveChangesAsync();
                _context.ChangeTracker.Clear();
                spoViewSource.View.Refresh();

                HistoryBag.Add(new AttachHistory() { Date = DateTime.Now, Desc = "Привязка типа СПО " + thaToUpdate.Name + " к партнерскому пользовательскому типу " + ptha.Name, BaseId = thaToUpdate.Id, OriginalId = ptha.partner_id });
                updateAttachHistory();
            }
        }

        /// <summary>
        /// Same rule as CustomerFilter, on HPlacement.Placement and the placeFilter text.
        /// </summary>
        private bool PlaceFilter(object item)
        {
            if (String.IsNullOrEmpty(placeFilter.Text))
                return true;
            else
                return ((item as HPlacement).Placement.IndexOf(placeFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        private bool PlaceSamoFilter(object item)
        {
            if (String.IsNullOrEmpty(placesamoFilter.Text))
                return true;
            else
                return ((item as HPlacement).Placement.IndexOf(placesamoFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        /// <summary>
        /// Both placement lists are given this one view, so after typing here the Samo list shows
        /// placementList's items under this filter.
        /// </summary>
        private void placeFilter_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            var view1 = CollectionViewSource.GetDefaultView(placementList.ItemsSource);
            view1.Filter = PlaceFilter;
 
            placementList.ItemsSource = view1;
            placementsamoList.ItemsSource = view1;
        }

        /// <summary>
        /// A view holds one Filter, so if both lists share a view, whichever predicate was set last
        /// applies to both.
        /// </summary>
        private void placeFilter_TextChanged_2(object sender, TextChangedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(placementsamoList.ItemsSource);
            view.Filter = PlaceSamoFilter;
            placementsamoList.ItemsSource = view;
        }
        /// <summary>
        /// Filters pplacementList items by the pplaceFilter text. Empty text keeps every item.
        /// </summary>
        private bool PPlaceFilter(object item)
        {
            if (String.IsNullOrEmpty(pplaceFilter.Text))
                return true;
            else
                return ((item as HPlacement).Placement.IndexOf(pplaceFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        /// <summary>
        /// The same rule for the Samo list of the second placement pair, on its own filter box.
        /// </summary>
        private bool PPlaceSamoFilter(object item)
        {
            if (String.IsNullOrEmpty(pplacesamoFilter.Text))
                return true;
            else
                return ((item as HPlacement).Placement.IndexOf(pplacesamoFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        /// <summary>
        /// Unlike the first pair, this handler sets only pplacementList's source.
        /// </summary>
        private void pplaceFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            var view1 = CollectionViewSource.GetDefaultView(pplacementList.ItemsSource);
            view1.Filter = PPlaceFilter;
            pplacementList.ItemsSource = view1;
        }

        /// <summary>
        /// Filters the second pair's Samo list through its own default view.
        /// </summary>
        private void pplaceFilter_TextChanged_2(object sender, TextChangedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(pplacementsamoList.ItemsSource);
            view.Filter = PPlaceSamoFilter;
            pplacementsamoList.ItemsSource = view;
        }
    }
}
