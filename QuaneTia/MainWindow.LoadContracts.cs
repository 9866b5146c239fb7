/*
 * Loads hotel contract prices from the local database and sends them as cost rows to a back
 * office, as the DoWork handler of a BackgroundWorker. It first fills the cached lookup lists that
 * are still empty, then picks the hotels to process and walks them one at a time, reporting
 * progress after each. For the MASTER partner each contract becomes tbl_cost rows built by
 * ContractOfferContext; for any other partner, contracts are grouped into offers, each offer's SPO
 * id and type are resolved, and tbl_samoprice rows are built through chained scope and mapper
 * objects. Every status line, result and error goes out through ReportProgress as a MessageInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaneTia.Extentions;
using QuaneTia.Models;
using static QuaneTia.SchPair;
using Microsoft.EntityFrameworkCore;
using Xceed.Wpf.Toolkit;
using Newtonsoft.Json;
using System.Windows.Markup;
using ClosedXML.Excel;
using Microsoft.Win32;
using System.Net.Mail;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs on the worker thread and reports only through ReportProgress on sender.
        /// Cancellation, however, is read from MasterAutoLoadWorker, not from sender. Each
        /// ReportProgress call passes 0 as the percentage; the real percentage travels in
        /// MessageInfo.pr.
        /// </summary>
        private void worker_LoadContracts(object sender, DoWorkEventArgs e)
        {
            // Any exception not caught per offer lands in the outer catch, such as a failed lookup
            // query or a contract-id query. It produces one error message, and the final
            // end-of-upload message is then not sent.
            try
            {
                // This context serves only the per-hotel contract and category queries. The lookup
                // lists below read through the shared _context field instead.
                using (var context = new AppDbContext())
                {


                    (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                    {
                        inContract = false,
                        pr = 0,
                        message = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: {"Проверка вариантов размещений..."}",
                        showWaiting = true,
                    }); ;


                    (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                    {
                        inContract = false,
                        pr = 0,
                        message = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: {"Проверка вспомогательных данных..."}",
                        showWaiting = true,
                    }); ;


                    // Each cache is loaded only when it is empty, so a non-empty list from an
                    // earlier run is reused. Rows changed in these tables after the first load are
                    // not seen until the list is emptied.
                    if (!CityEx.Any())
                    {
                        // Hotels are included because hotel selection below reads
                        // CityEx.SelectMany(Hotels) with no further query.
                        CityEx = _context.CitiesEx.Include(x => x.Hotels).Where(c => c.AppSettingsId == _appSettings.id).AsNoTracking().ToList();
                    }

                    if (!Pansions.Any())
                    {
                        Pansions = _context.Pansions.AsNoTracking().Where(x => x.AppSettingsId == _appSettings.id).ToList();
                    }

                    if (!Placements.Any())
                    {
                        // Placements feeds both GetSamoHRPlaces and GetSubCode1, which match
                        // prices to it by placement text.
                        Placements = _context.HPlacements.Where(h => h.AppSettingsId == _appSettings.id).ToList();
                    }

                    // GetSamoSpoType searches spoTypes by name. With an empty list it would return
                    // 0 for every offer, and each offer would then fail with the wrong-type
                    // exception.
                    if (!spoTypes.Any())
                    {
                        ReloadSpoTypesForWorker();
                    }

                    if (!roomtypes.Any())
                    {
                        // Unlike the lists above, room types are read for all settings, not only
                        // for _appSettings.id.
                        roomtypes = _context.RoomTypes.ToList();
                    }

                    // HotelRooms is loaded only for MASTER, the only branch that builds tbl_cost
                    // rows.
                    if (_appSettings.PartnerName == "MASTER")
                    {
                        if (!HotelRooms.Any())
                        {
                            HotelRooms = _context.HotelRooms.ToList();
                        }
                    }

                    // When IsConnection is false the whole hotel loop is skipped, and only the
                    // end-of-upload message is reported.
                    var SQLHelper = new SqlHelper(_connectionString);
                    if (SQLHelper.IsConnection)
                    {
                        var hotels = new List<Pair>();
                        // Only hotels with a partner_id above 0, that is hotels mapped on the
                        // partner side, are considered.
                        var availableHotelsQuery = CityEx
                            .SelectMany(x => x.Hotels)
                            .Where(x => x.partner_id > 0);

                        // When LoadAllHotels is off, the list is further limited to hotels flagged
                        // isLoad.
                        if (!LoadAllHotels)
                        {
                            availableHotelsQuery = availableHotelsQuery.Where(x => x.isLoad);
                        }
                        // Each Pair carries the hotel id, name, partner id and child min and max
                        // ages. GetSubCode1 reads hotel.min and hotel.max, and the row mappers
                        // reach the Pair through hotelScope.
                        hotels = availableHotelsQuery
       .Select(x => new Pair { key = x.hotel_id, name = x.hotelname, partner_id = x.partner_id.Value, min = x.child_minage, max = x.child_maxage })
       .ToList();
                        // countHotels is the divisor for progress. With no hotels the loop never
                        // runs, so the division is never made.
                        var countHotels = hotels.Count();

                        // On the non-MASTER side, GeWithoutMeal is run and stored in bnot, and
                        // UpdateStopList is called, once per run and before any hotel. .Result
                        // blocks this worker thread until the query finishes.
                        if (_appSettings.PartnerName != "MASTER")
                        {

                            bnot = SQLHelper.GeWithoutMeal().Result;
                            UpdateStopList();

                        }



                        // step is 1-based, so the last hotel reports 100. Example: hotel 3 of 8
                        // gives 3*100/8 = 37 by integer division.
                        var step = 0;
                        foreach (var h in hotels)
                        {
                            // The increment comes before the progress report, so the first hotel
                            // already reports a non-zero share.
                            step += 1;
                            // The hotel and this window as the row mappers read them.
                            var hotelScope = new HotelScope { PairScope = new PairScope { Window = this, Pair = h } };


                            (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                            {
                                inContract = false,
                                pr = step * 100 / countHotels,
                                message = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: Загрузка данных по отелю: {h.name}...",
                                showWaiting = false,
                            });

                            // Holds the ids of this hotel's room categories that have no partner
                            // room (partner_id null or 0) under the current settings. Contracts
                            // reached only through those categories are left out below.
                            var notPartnerRoomsHash = new HashSet<int>(context.RoomCategoryEx.AsNoTracking().Where(x => x.hotel_id == h.key && (x.partner_id == null || x.partner_id == 0)
    && x.AppSettingsId == _appSettings.id).Select(x => x.rc_id).ToList());


                            // Only the distinct contract ids are read here; the full contract
                            // graphs are loaded in the next query.
                            var contractIds = context.RoomCategory
                                .AsNoTracking()
                                .Include(c => c.SubHotel)
                                .Include(c => c.RoomContracts)
                                .ThenInclude(rc => rc.Prices)
                                .Where(x => x.SubHotel.hotel_id == h.key && !notPartnerRoomsHash.Contains(x.rc_id))
                                .SelectMany(x => x.RoomContracts.Select(rc => rc.contract_id))
                                .Distinct().ToList();

                            // The ids go into a HashSet so that the Contains in the next query can
                            // be translated into a single id list.
                            var contractIdsHash = new HashSet<int>(contractIds);

                            // Loads each contract with its surcharges, SPO and room contracts,
                            // down to the category, sub-hotel, hotel and prices. The row mappers,
                            // getSchPeriods and UpdateContractsDays read these navigations. The
                            // entities are not tracked by context.
                            var offers = context.Contracts.AsNoTracking()
                                .Include(c => c.Surcharges)
                                .Include(c => c.Spo)
                                .Include(c => c.RoomContracts)
                                .ThenInclude(rc => rc.RoomCategory)
                                .ThenInclude(cat => cat.SubHotel)
                                .ThenInclude(sh => sh.Hotel)
                                .Include(c => c.RoomContracts)
                                .ThenInclude(rc => rc.Prices)
                                .Where(x => contractIdsHash.Contains(x.contract_id))
                                .ToList();

                            // Groups contracts into offers. All contracts with an SPO of the same
                            // kind and booking code share the key "#{kind}_{code}", while each
                            // contract without an SPO gets its own "Ordinary_{id}" key.
                            var download_offers_before = offers
    .GroupBy(c => c.Spo != null
        ? $"#{c.Spo.SPO_KIND}_{c.Spo.BOOKINGCODE}"
        : $"Ordinary_{c.contract_id}")
    .SelectMany(g =>
    {
        // An ordinary contract always forms a one-contract group and is never split by minimum
        // stay.
        if (g.Key.StartsWith("Ordinary_"))
        {
            return new[] { new { Key = g.Key, Group = g.ToList() } };
        }

        // The SPO group is split by Spo.MINSTAYNIGHT, and contracts whose MINSTAYNIGHT is null are
        // left out of the subgroups.
        var subGroups = g.GroupBy(c => c.Spo?.MINSTAYNIGHT)
                         .Where(subGroup => subGroup.Key.HasValue)
                         .ToList();

        // Zero or one distinct minimum stay keeps the whole group under the base key, including
        // any contracts whose MINSTAYNIGHT is null.
        if (subGroups.Count <= 1)
        {
            return new[] { new { Key = g.Key, Group = g.ToList() } };
        }

        // Two or more distinct minimum stays split the group. Example: minimum stays 3 and 7 under
        // "#K_12" give "#K_12_Days_3" and "#K_12_Days_7". Contracts with a null minimum stay then
        // drop out entirely.
        return subGroups.Select(subGroup => new
        {
            Key = $"{g.Key}_Days_{subGroup.Key.Value}",
            Group = subGroup.ToList()
        });
    })
    .ToDictionary(x => x.Key, x => x.Group);



                            // The MASTER branch walks contracts one by one rather than the grouped
                            // offers.
                            if (_appSettings.PartnerName == "MASTER")
                            {

                                foreach (var offer in offers)
                                {
                                    // Only contracts for which CreateAutoCostoffer returns true
                                    // are processed, and cancellation is checked only for those
                                    // contracts.
                                    if (CreateAutoCostoffer(h, offer))
                                    {
                                        // On cancel, e.Cancel is set and the method returns at
                                        // once. The remaining offers and hotels and the
                                        // end-of-upload message are skipped, and the using block
                                        // disposes context.
                                        if (MasterAutoLoadWorker.CancellationPending)
                                        {
                                            e.Cancel = true;
                                            (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                            {
                                                inContract = false,
                                                pr = step * 100 / countHotels,
                                                message = $"Остановлено пользователем",
                                                showWaiting = false,
                                            });
                                            return;
                                        }

                                        // An exception for one contract is swallowed with no
                                        // message, and the loop moves on to the next contract.
                                        try
                                        {
                                            var costs = new List<tbl_cost>();

                                            // Rows are built by ContractOfferContext. A price with no
                                            // matching meal plan fails the whole offer.
                                            var offerContext = new ContractOfferContext { offer = offer, Service = hotelScope };
                                            foreach (var roomcontract in offer.RoomContracts)
                                            {
                                                // Keeps prices within the configured occupancy:
                                                // adult plus adult_exb must not exceed
                                                // _appSettings.adult, and child plus child_exb plus
                                                // child_abf must not exceed _appSettings.child.
                                                // Example: with limits of 2 and 1, a price with 2
                                                // adults and 1 child plus 1 child_abf is dropped.
                                                var prices = roomcontract.Prices.Where(x => x.adult + x.adult_exb <= _appSettings.adult
                                                    && x.child + x.child_exb + x.child_abf <= _appSettings.child).ToList();

                                                costs.AddRange(prices.Select(offerContext.CreateCostRecord));
                                            }




                                            // Only rows with a hotel-room key (GetSubCode1 gives 0
                                            // when none is found or added) and a CS_SUBCODE2 value
                                            // are sent. The call runs once per offer, even
                                            // when the list is empty.
                                            SQLHelper.SendMasterCostsOptimized(costs.Where(x => x.CS_SUBCODE1 > 0 && x.CS_SUBCODE2 is not null).ToList());

                                            // The report names the hotel and the contract id, plus
                                            // either the SPO kind or a base-contract note.
                                            var currentContract = $"{h.name}=>{offer.contract_id}";
                                            if (offer.Spo != null)
                                            {
                                                currentContract += $" (СПО: {offer.Spo.SPO_KIND})";
                                            }
                                            else
                                            {
                                                currentContract += " (Базовый контракт.)";
                                            }

                                            (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                            {
                                                inContract = true,
                                                pr = step * 100 / countHotels,
                                                message = "",
                                                isattach = false,
                                                cmessage = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: {currentContract}",
                                                showWaiting = false,
                                            }); ;

                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // CheckSamoOffers receives every offer group of the hotel
                                // together, before any of them is processed.
                                SQLHelper.CheckSamoOffers(download_offers_before, _settings, h.partner_id);

                                foreach (var offer in download_offers_before)
                                {
                                    // Cancellation is checked before each offer group. Rows
                                    // already sent for earlier groups stay sent.
                                    if (MasterAutoLoadWorker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                        {
                                            inContract = false,
                                            pr = step * 100 / countHotels,
                                            message = $"Остановлено пользователем",
                                            showWaiting = false,
                                        });
                                        return;
                                    }

                                    // An exception for one offer group is reported with its
                                    // message, and the loop continues with the next group.
                                    try
                                    {

                                        // The SPO id is resolved for the whole group once, not for
                                        // each contract.
                                        var sposid = SQLHelper.GetSamoSposId(offer, _settings, h.partner_id);
                                        // The type comes from the group's first contract. SPO
                                        // groups share one kind by their key, and GroupBy never
                                        // yields an empty group, so this is never null.
                                        var spotype = GetSamoSpoType(offer.Value.FirstOrDefault());
                                        // A type of 0 means no spoTypes entry matches the kind.
                                        // The throw sends the group to the catch below, so no rows
                                        // are sent for it.
                                        if (spotype == 0)
                                        {
                                            throw new Exception("Тип СПО неверный.");
                                        }
                                        // The scope chain runs from hotel to offer to contract day
                                        // to room search. The row mappers read the hotel, offer,
                                        // SPO id and type through it.
                                        var samoOffer = new SamoOfferScope { Hotel = hotelScope, offer = offer, sposid = sposid, spotype = spotype };
                                        var costs = new List<tbl_samoprice>();
                                        var countPrices = 0;
                                        // UpdateContractsDays sets booking days on the SPO
                                        // contracts first, then returns every contract of the
                                        // group, ordinary ones unchanged.
                                        foreach (var c in UpdateContractsDays(offer.Value))
                                        {
                                            var contractDay = new ContractDayScope { SamoOffer = samoOffer, c = c };
                                            foreach (var roomcontract in c.RoomContracts)
                                            {
                                                // Runs one query per room contract and matches the
                                                // category under the current settings only. A
                                                // category with no RoomCategoryEx row gives no rows.
                                                var samoroomtype = context.RoomCategoryEx.FirstOrDefault(c => c.rc_id == roomcontract.RoomCategory.rc_id && c.AppSettingsId == _appSettings.id);

                                                if (samoroomtype is not null)
                                                {
                                                    // Categories without a partner room (null or 0) give
                                                    // no rows. Unmapped categories can still
                                                    // reach this point because a contract found through
                                                    // one mapped category may cover other categories
                                                    // too.
                                                    if (samoroomtype.partner_id > 0)
                                                    {
                                                        var prices = roomcontract.Prices.Where(x => x.adult + x.adult_exb <= _appSettings.adult
                                                    && x.child + x.child_exb + x.child_abf <= _appSettings.child).ToList();
                                                        // countPrices is counted before the placement filter
                                                        // below, so the report can show rows sent against
                                                        // all prices in the occupancy range.
                                                        countPrices += prices.Count();



                                                        // hashPlaces maps each placement text of these
                                                        // prices to its partner htplace, and only mapped
                                                        // placements appear in it.
                                                        var hashPlaces = GetSamoHRPlaces(prices.Select(x => x.HPlacement).Distinct().ToList(), h);

                                                        // Keeps only prices whose placement has a partner
                                                        // mapping. Because of this, the hashPlaces
                                                        // lookups of the row mappers cannot throw.
                                                        prices = prices.Where(x => hashPlaces.ContainsKey(x.HPlacement)).ToList();
                                                        // The room search keeps the placement map as a list
                                                        // of (placement, htplace) tuples, alongside the
                                                        // matched room category.
                                                        var roomSearch = new RoomSearchState { RoomContractScope = new RoomContractScope { ContractDay = contractDay }, hashPlaces = hashPlaces.Select(x => (x.Key, x.Value)).ToList(), samoroomtype = samoroomtype };

                                                        // The check is on the group key, which carries
                                                        // SPO_KIND, so bonus-night handling applies to every
                                                        // contract in the group.
                                                        if (offer.Key.Contains("Bonusnights"))
                                                        {
                                                            // Parses BonusNote into night pairs. Splitting on
                                                            // line breaks and brackets turns "[7,1][14,2]" into
                                                            // "7,1" and "14,2", which gives {7:1, 14:2}.
                                                            // Grouping by the second number and keeping the
                                                            // smallest first number gives {1:7, 2:14}. A
                                                            // repeated first number or a part without a comma
                                                            // throws and fails the group.
                                                            var nightpairs = offer.Value.FirstOrDefault().Spo.BonusNote.Split(new string[] { "\r\n", "\r", "\n", "[", "]" }, StringSplitOptions.None)
           .Where(x => !string.IsNullOrEmpty(x))
           .ToDictionary(item => Convert.ToInt32(item.Split(",", StringSplitOptions.None)[0]), item => Convert.ToInt32(item.Split(",", StringSplitOptions.None)[1]))
           .GroupBy(x => x.Value)
           .ToDictionary(x => x.Key, x => x.Min(b => b.Key));
                                                            // The same parsed pairs are shared by every mapper
                                                            // built for this room contract.
                                                            var bonusNights = new BonusNightsContext { RoomSearch = roomSearch, pd = nightpairs };


                                                            // Если в контракте есть наценки, то проверяем их и разбиваем на периоды контрактные
                                                            if (roomcontract.Contract.Surcharges.Any())
                                                            {
                                                                // Surcharges split the season into schedule periods,
                                                                // and each period gets its own rows.
                                                                List<SchPair> mySchPeriods = getSchPeriods(roomcontract);


                                                                if (!mySchPeriods.Any())
                                                                {
                                                                    // Each price gives one row per pair, dated by the
                                                                    // season: nights and minlentour are the pair's a,
                                                                    // rnights its b, and maxlentour ends one night before
                                                                    // the next pair's a (BonusFallbackState).
                                                                    for (int i = 0; i < nightpairs.Count(); i++)
                                                                    {
                                                                        costs.AddRange(prices.Select(new BonusFallbackState { NightIndex = i, Request = bonusNights }.CreateContractPrice));



                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Produces one row per period, per night pair, per
                                                                    // price. Example: 2 periods, 2 pairs and 5 prices
                                                                    // give 20 rows.
                                                                    foreach (var p in mySchPeriods)
                                                                    {
                                                                        for (int i = 0; i < nightpairs.Count(); i++)
                                                                        {
                                                                            costs.AddRange(prices.Select(new SchPeriodContext { Schedule = p, NightIndex = i, BonusNights = bonusNights }.CreateSchedulePrice));
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // Without surcharges, each night pair gives one row
                                                                // per price through BonusLoopState.
                                                                for (int i = 0; i < nightpairs.Count(); i++)
                                                                {
                                                                    costs.AddRange(prices.Select(new BonusLoopState { Index = i, ProgressState = bonusNights }.CreateSamoPrice));
                                                                }
                                                            }

                                                        }
                                                        // Если это обычный контракт
                                                        else
                                                        {
                                                            // Contracts that are not bonus-night offers take the
                                                            // same surcharge split, but with a single row per
                                                            // price per period.
                                                            if (roomcontract.Contract.Surcharges.Any())
                                                            {

                                                                List<SchPair> mySchPeriods = getSchPeriods(roomcontract);

                                                                if (!mySchPeriods.Any())
                                                                {
                                                                    // With surcharges present but no periods returned,
                                                                    // the whole season is used, as when there are no
                                                                    // surcharges.
                                                                    costs.AddRange(prices.Select(new OfferPriceMapper { Schedule = new SchPair { Start = roomcontract.startseason, End = roomcontract.endseason }, RoomSearch = roomSearch }.CreateOfferPrice));

                                                                }
                                                                else
                                                                {
                                                                    foreach (var p in mySchPeriods)
                                                                    {
                                                                        // Each schedule period gives one row per price for
                                                                        // the same room search.
                                                                        costs.AddRange(prices.Select(new OfferPriceMapper { Schedule = p, RoomSearch = roomSearch }.CreateOfferPrice));
                                                                    }
                                                                }
                                                            }
                                                            //иначе просто записываем
                                                            else
                                                            {
                                                                // Non-bonus rows cover the whole season, one night
                                                                // each, with no bonus nights.
                                                                costs.AddRange(prices.Select(new OfferPriceMapper { Schedule = new SchPair { Start = roomcontract.startseason, End = roomcontract.endseason }, RoomSearch = roomSearch }.CreateOfferPrice));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Only rows with a positive htplace and room are sent.
                                        // When none qualify, nothing is sent, but the summary
                                        // below still reports 0.
                                        if (costs.Where(x => x.htplace > 0 && x.room > 0).Any())
                                        {
                                            // Each message returned by the send is reported
                                            // separately, with null replaced by an empty string.
                                            var result_mes = SQLHelper.SendSamoCostsOptimized(costs.Where(x => x.htplace > 0 && x.room > 0).ToList());
                                            if (result_mes.Any())
                                            {
                                                foreach (var m in result_mes)
                                                {
                                                    (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                                    {
                                                        inContract = true,
                                                        pr = step * 100 / countHotels,
                                                        message = m ?? "",
                                                        isattach = false,
                                                        cmessage = m ?? "",
                                                        showWaiting = false,
                                                    }); ;
                                                }
                                            }
                                        }

                                        // The offer key identifies the group in the report.
                                        var currentContract = $"{h.name}=>{offer.Key}";
                                        // Reports rows sent against prices counted, for example
                                        // "20 of 25", with the offer key repeated as the SPO
                                        // label.
                                        currentContract = $"{currentContract}-Записей:{costs.Where(x => x.htplace > 0 && x.room > 0).Count()} из {countPrices} (СПО: {offer.Key})";

                                        (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                        {
                                            inContract = true,
                                            pr = step * 100 / countHotels,
                                            message = "",
                                            isattach = true,
                                            cmessage = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: {currentContract}",
                                            showWaiting = false,
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                                        {
                                            inContract = true,
                                            isattach = false,
                                            pr = step * 100 / countHotels,
                                            message = ex.Message,
                                            showWaiting = false,
                                            cmessage = ex.Message,
                                        });

                                    }
                                }


                            }
                        }
                    }
                    (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                    {
                        inContract = false,
                        message = $"{DateTime.Now.ToString("dd.MM.yy HH:mm:ss")}: Выгрузка окончена.",
                        showWaiting = false,
                    });

                }
            }
            catch (Exception ex)
            {
                (sender as BackgroundWorker).ReportProgress(0, new MessageInfo()
                {
                    inContract = false,
                    showWaiting = false,
                    message = $"Ошибка выполнения: {ex.Message}"
                });
            }


        }

        /// <summary>
        /// The SAMO sale type mapped to the contract's offer kind ("Ordinary" without an offer), 0
        /// when none is mapped.
        /// </summary>
        private int GetSamoSpoType(Contract contract)
        {
            // Looks up the kind name, using "Ordinary" for a contract without an SPO. The first
            // match wins, and no match or a null partner_id gives 0, which fails the offer group.
            return spoTypes.FirstOrDefault(x => x.Name == (contract.Spo != null ? contract.Spo.SPO_KIND : "Ordinary"))?.partner_id ?? 0;
        }

        /// <summary>
        /// The given placements that are mapped to a SAMO htplace, with that htplace. The placement
        /// text already holds the hotel's child ages.
        /// </summary>
        private Dictionary<string, int> GetSamoHRPlaces(List<string> places, Pair hotel)
        {
            // Only placements with a partner_id above 0 are kept. Two such Placements rows with
            // the same text would make ToDictionary throw.
            return Placements.Where(x => places.Contains(x.Placement) && x.partner_id > 0).ToDictionary(x => x.Placement, x => x.partner_id);
        }

        /// <summary>
        /// The contracts of an offer group whose rows are built, each offer with its booking days
        /// (rqdaysfrom, rqdaystill) for this run, by the days-before-check-in rule that
        /// CreateAutoCostoffer applies to the same offer on the MASTER side.
        /// </summary>
        private IEnumerable<Contract> UpdateContractsDays(List<Contract> contracts)
        {
            // Only SPO contracts with at least one room contract get booking days. The entities
            // are changed in place, and the same list is returned, so the caller also iterates the
            // unchanged contracts.
            foreach (var c in contracts.Where(c => c.Spo != null && c.RoomContracts.Any()))
            {
                // The From and To values of DaysBeforeCheckIn are cast to short without a range
                // check; in an unchecked context, values beyond the short range wrap.
                var days = DaysBeforeCheckIn(c);
                c.Spo.rqdaysfrom = (short)days.From;
                c.Spo.rqdaystill = (short)days.To;
            }
            return contracts;
        }

        /// <summary>
        /// The Master HotelRooms key of a price: its room type (Rooms, found or added by code), the
        /// mapped room category and placement and the hotel's child ages. 0 when any is missing.
        /// </summary>
        private int GetSubCode1(Price x, Pair hotel)
        {
            // Each call opens its own AppDbContext and runs one query per price.
            RoomCategoryEx? room;
            using (var db = new AppDbContext())
                room = db.RoomCategoryEx.AsNoTracking().FirstOrDefault(r => r.rc_id == x.RoomContract.RoomCategory.rc_id && r.AppSettingsId == _appSettings.id);
            // The placement is matched by exact text against the cached Placements list.
            var plc = Placements.FirstOrDefault(p => p.Placement == x.HPlacement);
            // An unmapped room category or placement has no HotelRooms row: none is created for
            // it, and the back office isn't asked.
            if (!(room?.partner_id > 0) || !(plc?.partner_id > 0))
                return 0;
            // The SqlHelper is created only after both mappings are found, so unmapped prices
            // never open a connection.
            var sql = new SqlHelper(_connectionString);
            try
            {
                // The inserts of InstRoomType need the connection open.
                sql._connection.Open();
                // GetRoomType builds the room type of this price, whose master_id the first
                // InstRoomType call fills.
                var rtype = x.GetRoomType();
                rtype.master_id = sql.InstRoomType(rtype).Result;
                // Nor has a room type without a key.
                if (!(rtype.master_id > 0))
                    return 0;
                // The second call combines the room type with the hotel's child ages, the room
                // category and the placement to get the HotelRooms key. .Result blocks until it
                // completes.
                return sql.InstRoomType(rtype, hotel.min, hotel.max, room, plc).Result;
            }
            finally
            {
                // The connection is closed on every exit after opening, including the early return
                // of 0 and any exception.
                sql._connection.Close();
            }
        }
    }
}
