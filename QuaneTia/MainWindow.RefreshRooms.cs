/*
 * Synchronizes the room categories of the hotels marked for loading with the database, then
 * mirrors linked room categories into the partner-side collections. RefreshRooms gathers the
 * selected hotels from CityEx and loads their RoomCategoryEx rows. It then reads the current
 * categories from RoomCategory, adds the missing rows and renames the changed ones for the current
 * _appSettings.id, and saves. SettingsPartnerdb walks CityEx down to room categories with a
 * positive partner_id and copies each into the matching PartnerCityEx hotel, taking its name from
 * Partnerrooms. Both methods report progress through infownd and refresh their bound view sources.
 */
using ClosedXML.Excel;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private async Task RefreshRooms(bool isAuto)
        {
            var item1 = treeView1.SelectedItem;
            // The ticker is stopped and MakeTemplate re-enabled in the finally block, so this also
            // happens on an early return or an exception.
            progressTicker.Start();
            MakeTemplate.IsEnabled = false;
            if (infownd.IsVisible) infownd.infotxt.Text = "Загрузка категорий...";
            try
            {
                // A hotel may be reached through several cities. Grouping by hotel_id keeps one
                // instance per id, so two HotelEx objects with hotel_id 7 yield a single entry.
                var hotelsQuery = CityEx
                    .SelectMany(city => city.Hotels)
                    .Where(x => x.isLoad);
                var hotelsGrouped = hotelsQuery
                    .GroupBy(x => x.hotel_id);

                List<HotelEx> allSelectedHotels = hotelsGrouped
                    .Select(g => g.First())
                    .ToList();

                // When nothing is selected the window is hidden before returning. The finally
                // block then skips its "Готово" text because infownd is no longer visible.
                if (!allSelectedHotels.Any())
                {
                    if (infownd.IsVisible) infownd.infotxt.Text = "Отели не выбраны...";
                    infownd.Hide();
                    return;
                }

                foreach (var hotel in allSelectedHotels)
                {
                    // Detached hotels are attached first so the context tracks them before their
                    // RoomCategoryEx collection is loaded from the database.
                    if (_context.Entry(hotel).State == EntityState.Detached)
                    {
                        _context.Attach(hotel);
                    }
                    await _context.Entry(hotel)
                        .Collection(x => x.RoomCategoryEx)
                        .LoadAsync();
                }
                // The id set is used in the Contains filter below, which EF Core translates into
                // an IN list in SQL.
                var hotelIdsSet = allSelectedHotels
                    .Select(x => x.hotel_id)
                    .ToHashSet(); if (infownd.IsVisible) infownd.infotxt.Text = $"Загрузка категорий для {allSelectedHotels.Count} отелей...";
                // This is a no-tracking read that projects only the category id, the owning hotel
                // id reached through SubHotel.Hotel, and the dictionary name from RDict.
                var roomsFromDb = await _context.RoomCategory
                    .AsNoTracking()
                    .Where(x => hotelIdsSet.Contains(x.SubHotel.Hotel.hotel_id))
                    .Select(x => new
                    {
                        x.rc_id,
                        hotel_id = x.SubHotel.Hotel.hotel_id,
                        categoryName = x.RDict.CATEGORYNAME
                    })
                    .ToListAsync();
                // Hotels with no rows get no key. DistinctBy keeps the first row per rc_id, so a
                // category returned twice is processed once.
                var roomsByHotel = roomsFromDb
                    .GroupBy(x => x.hotel_id)
                    .ToDictionary(
                        g => g.Key,
                        g => g.DistinctBy(x => x.rc_id)
                        .ToList()
                    );
                // Only rows belonging to the current _appSettings.id count as existing, so a
                // category stored under another settings id gets a new row here. The outer
                // ToDictionary cannot hit a duplicate key because allSelectedHotels is already
                // unique by hotel_id.
                var existingCategoriesByHotel = allSelectedHotels.ToDictionary(
                    h => h.hotel_id,
                    h => h.RoomCategoryEx
                        .Where(x => x.AppSettingsId == _appSettings.id)
                        .GroupBy(x => x.rc_id)
                        .Select(g => g.First())
                        .ToDictionary(x => x.rc_id)
                );
                var categoriesToUpdate = new List<RoomCategoryEx>();
                var categoriesToAdd = new List<RoomCategoryEx>();
                // i counts every hotel, including those skipped below, so progress stays relative
                // to the full selection.
                int i = 0, totalHotels = allSelectedHotels.Count;
                foreach (var hotel in allSelectedHotels)
                {
                    i++;
                    // Hotels with no categories in the database are skipped. Their existing
                    // RoomCategoryEx rows are neither changed nor removed.
                    if (!roomsByHotel.TryGetValue(hotel.hotel_id, out var hotelRooms))
                        continue;
                    // The text updates only on every tenth hotel (10, 20, …). A skipped tenth
                    // hotel therefore produces no message for that step.
                    if (infownd.IsVisible && i % 10 == 0)
                        infownd.infotxt.Text = $"Обработано {i}/{totalHotels}: {hotel.hotelname}...";
                    var existingRooms = existingCategoriesByHotel[hotel.hotel_id];
                    foreach (var room in hotelRooms)
                    {
                        // Matching is by rc_id. An existing row is queued for update only when its
                        // stored name differs from the database name.
                        if (existingRooms.TryGetValue(room.rc_id, out var existingCategory))
                        {
                            if (existingCategory.roomcategoryname != room.categoryName)
                            {
                                existingCategory.roomcategoryname = room.categoryName;
                                categoriesToUpdate.Add(existingCategory);
                            }
                        }
                        else
                        {
                            // New rows start with isLoad false and partner_id 0. They are linked
                            // both by hotel_id and by the hotel's own Id through HotelExId.
                            var newCategory = new RoomCategoryEx
                            {
                                AppSettingsId = _appSettings.id,
                                hotel_id = hotel.hotel_id,
                                HotelExId = hotel.Id,
                                isLoad = false,
                                partner_id = 0,
                                rc_id = room.rc_id,
                                roomcategoryname = room.categoryName
                            };
                            categoriesToAdd.Add(newCategory);
                            // Adding the row to the hotel's collection keeps the in-memory tree in
                            // step with what is saved. Registering it in existingRooms stops a
                            // repeated rc_id from creating a second row.
                            hotel.RoomCategoryEx.Add(newCategory);
                            existingRooms[room.rc_id] = newCategory;
                        }
                    }
                }
                if (categoriesToAdd.Any() || categoriesToUpdate.Any())
                {
                    if (infownd.IsVisible)
                        infownd.infotxt.Text = $"Сохранение изменений: +{categoriesToAdd.Count} новых, ~{categoriesToUpdate.Count} обновлено...";
                    if (categoriesToAdd.Any())
                    {
                        await _context.RoomCategoryEx.AddRangeAsync(categoriesToAdd);
                    }
                    if (categoriesToUpdate.Any())
                    {
                        // UpdateRange marks the renamed entities as modified before the single
                        // SaveChangesAsync call writes both inserts and updates.
                        _context.RoomCategoryEx.UpdateRange(categoriesToUpdate);
                    }
                    await _context.SaveChangesAsync();
                    // Clearing the tracker detaches every entity, so the next refresh attaches the
                    // hotels again through the Detached check above.
                    _context.ChangeTracker.Clear();
                    if (infownd.IsVisible)
                        infownd.infotxt.Text = $"Готово! Добавлено: {categoriesToAdd.Count}, Обновлено: {categoriesToUpdate.Count}";
                }
                else
                {
                    if (infownd.IsVisible)
                        infownd.infotxt.Text = "Изменений не обнаружено";
                }
                // The room toolbar is shown and the city view refreshed so the grids pick up the
                // added and renamed categories.
                roomsToolBar.Visibility = Visibility.Visible;
                cityExViewSource.View.Refresh();
            }
            catch (Exception ex)
            {
                // Any failure, including one during the save, is reported in a message box rather
                // than propagated to the caller.
                System.Windows.MessageBox.Show($"Ошибка при обновлении категорий: {ex.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                MakeTemplate.IsEnabled = true;
                tickerpr = 100;
                progressTicker.Stop();
                if (infownd.IsVisible) infownd.infotxt.Text = "Готово";
            }
        }
        private async void SettingsPartnerdb()
        {
            // Nothing happens until both the partner city list and the upload settings exist.
            if (PartnerCityEx != null && _uploadSettings != null)
            {
                try
                {
                    foreach (var c in CityEx)
                    {
                        // Only cities, hotels and categories with a positive partner_id are
                        // mirrored. A zero at any level skips everything beneath it.
                        if (c.partner_id > 0)
                        {
                            foreach (var h in c.Hotels)
                            {
                                if (h.partner_id > 0)
                                {
                                    foreach (var r in h.RoomCategoryEx)
                                    {
                                        if (r.partner_id > 0)
                                        {
                                            // The partner city is found by the city's partner_id
                                            // and the partner hotel by the hotel's partner_id. If
                                            // either is absent, the chain throws, and the catch
                                            // below reports it.
                                            var rts = PartnerCityEx
                                            .FirstOrDefault(x => x.partner_id == c.partner_id)
                                                .Hotels.FirstOrDefault(cn => cn.partner_id == h.partner_id)
                                                .RoomCategoryEx;
                                            // Partner entries are matched to local categories by
                                            // Id, not by partner_id.
                                            RoomCategoryEx hl = rts.FirstOrDefault(x => x.Id == r.Id);
                                            // A missing entry is created with the local Id and
                                            // partner_id, named after the Partnerrooms item that
                                            // has the same partner_id.
                                            if (hl == null)
                                                rts.Add(new RoomCategoryEx { partner_id = r.partner_id, roomcategoryname = Partnerrooms.FirstOrDefault(x => x.partner_id == r.partner_id).roomcategoryname, Id = r.Id });
                                            else
                                            {
                                                // An existing entry is relinked and renamed in
                                                // place, so a changed partner_id also changes its
                                                // name.
                                                hl.partner_id = r.partner_id;
                                                hl.roomcategoryname = Partnerrooms.FirstOrDefault(x => x.partner_id == r.partner_id).roomcategoryname;
                                            }    
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // All three partner views are refreshed after the loop, so bound grids show
                    // the added and changed entries.
                    partnerscityViewSource.View.Refresh();
                    partnershotelViewSource.View.Refresh();
                    partnerroomEXViewSource.View.Refresh();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
