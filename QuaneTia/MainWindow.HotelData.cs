/*
 * Downloads hotel contract data over HTTP with a bearer token and merges it into the local
 * database and into the window's hotels. The all-hotels worker walks Cities hotel by hotel and
 * fetches each hotel's contract rows. It merges contracts, special offers and surcharges into a
 * dictionary that is seeded from the database and shared across the pass, builds room contracts
 * for contracts first seen at that hotel, and saves after each hotel. UpdateHotel runs a narrower
 * update for a single hotel and appends room contracts only for contracts listed in _updContracts.
 * GetHotelDataOld merges one hotel's response in memory, with no database write. Both workers
 * report progress as "city:hotel:percent:0" strings through the BackgroundWorker passed as sender,
 * and each finished hotel feeds a running average that the _averageHotelTime setter shows on the
 * timer label through the Dispatcher.
 */
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static System.Net.Mime.MediaTypeNames;
using Timer = System.Timers.Timer;

namespace QuaneTia;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// DoWork of the all-hotels pass, with the BackgroundWorker passed as sender. Hotels are
    /// handled one after another, in the order of Cities and of each city's Hotels. Parallel work
    /// happens only inside one hotel's contract merge. Each hotel gets its own request, merge,
    /// room-contract build and save, so a failure on one hotel shows a message and the loop goes on
    /// with the next.
    /// </summary>
    void worker_DoBackUpdateHotels(object? sender, object? e)
    {
        // Runs only once _ts is positive; UpdateAllHotels sets it when the pass starts. The value
        // is read once into ts, so every hotel in this pass records the same LastTimeStamp even if
        // _ts changes during the run.
        if(_ts > 0 )
        {
            long ts = _ts;
            // One client serves every request of the pass and is disposed when the pass ends. Send
            // is the synchronous call, so it blocks this worker thread and not the UI.
            using (var client = new HttpClient())
            {
                // Caps the merge loops at ten concurrent iterations. The nested loops that queue
                // surcharges for removal use the same cap.
                var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 10 };

                // This dictionary is shared by all hotels in the pass. It starts with the contracts
                // already stored, with their offers and surcharges. A contract id already stored or
                // added for an earlier hotel goes down the update path and never counts as new.
                ConcurrentDictionary<int, Contract> concurrentContract;
                using (var db = new AppDbContext())
                    concurrentContract = new ConcurrentDictionary<int, Contract>(db.Contracts.AsNoTracking().Include(x => x.Spo).Include(x => x.Surcharges).ToDictionary(x => x.contract_id));
                // Surcharges to delete and contracts to update. They are filled by one hotel's
                // merge and emptied after that hotel's save.
                var concurrentRemovSch = new ConcurrentBag<Surcharg>();
                var concurrentUpdContract = new ConcurrentBag<Contract>();
                foreach (var city in Cities)
                {
                    foreach (var h in city.Hotels)
                    {
                        // A hotel is skipped only while its LastUpdated lies ahead of the current
                        // time. The stamp written at the end of an update is already in the past
                        // on a later pass, so it doesn't by itself stop the hotel from being
                        // updated again.
                        if (h.LastUpdated < DateTime.Now)
                        {
                            try
                            {
                                var url = $"https://integrationsapi.touroperator.example/Partner/GetHotelContracts";
                                // Marks the hotel with the color value that SelectedCity looks for
                                // when a city is chosen. Nothing in this method sets it back.
                                h.color = "#FF6212FD";
                                // Start time of this hotel for the running average below. The
                                // measured time covers the request, merge, room-contract build and
                                // save.
                                DateTime t1 = DateTime.Now;
                                // The contracts endpoint is queried with the hotel id. Each
                                // returned row carries its contract, room category and sub-hotel,
                                // and the steps below sort these out.
                                var requestUri = new Uri($"{url}?Id={h.hotel_id}");

                                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);

                                // ResponseHeadersRead returns once the headers arrive, so the body
                                // is deserialized straight from the network stream instead of
                                // being buffered first.
                                using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
                                {
                                    response.EnsureSuccessStatusCode();
                                    // EnsureSuccessStatusCode throws on any non-2xx status, and
                                    // that lands in the catch below. A 2xx status other than 200
                                    // skips the parse, but the hotel is still stamped as updated
                                    // after this block.
                                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        using (var content = response.Content.ReadAsStream())
                                        {
                                            // A JSON null body makes Deserialize return null, and
                                            // the next line then throws into the catch below.
                                            var responseData = JsonSerializer.Deserialize<List<RoomContract>>(content, coptions);
                                            // Many rows share one contract, and DistinctBy keeps
                                            // the first Contract per id. For example, 12 rows
                                            // spread over 3 contracts give 3 objects. Because of
                                            // this, each contract is handled by one parallel
                                            // iteration per hotel, and only one thread changes its
                                            // surcharge list.
                                            var cs = responseData.Select(x => new Contract(x.Contract)).DistinctBy(x => x.contract_id).ToList();
                                            // Ids that TryAdd accepts for this hotel. The bag is
                                            // declared per hotel, so it holds only contracts first
                                            // seen in this response. It decides which contracts
                                            // are inserted and which rows become room contracts.
                                            var concurrentContractId = new ConcurrentBag<int>();


                                            Parallel.ForEach(cs, parallelOptions,c =>
                                            {
                                                // TryAdd is atomic, so each id is inserted once
                                                // across threads and across hotels. The incoming
                                                // object itself becomes the stored contract, and it
                                                // is the one inserted at save time.
                                                if(concurrentContract.TryAdd(c.contract_id, c))
                                                { 
                                                    concurrentContractId.Add(c.contract_id); 
                                                    return; //new contract
                                                } //new contract

                                                //update old contract, if hasnt
                                                if(concurrentContract.TryGetValue(c.contract_id, out var oldcontract))
                                                {

                                                    // SPO fields are copied only when both sides carry
                                                    // an SPO, and the contract is queued as changed.
                                                    // Booking period dates are stored in UTC.
                                                    if(oldcontract.Spo != null && c.Spo != null)
                                                    {
                                                        // Every SPO field is overwritten with the incoming
                                                        // value even when it is unchanged, so the contract
                                                        // is queued for update whenever both sides have an
                                                        // SPO.
                                                        oldcontract.Spo.MINSTAYNIGHT = c.Spo.MINSTAYNIGHT;
                                                        oldcontract.Spo.NONREFUNDABLE = c.Spo.NONREFUNDABLE;
                                                        oldcontract.Spo.SPONO = c.Spo.SPONO;
                                                        // The offer is tied to the incoming contract id,
                                                        // which equals the stored one because the lookup
                                                        // matched on it.
                                                        oldcontract.Spo.contract_id = c.contract_id;
                                                        oldcontract.Spo.SPO_ID = c.Spo.SPO_ID;
                                                        oldcontract.Spo.IS_EXB_FOC = c.Spo.IS_EXB_FOC;
                                                        oldcontract.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS = c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS;
                                                        oldcontract.Spo.BonusNote = c.Spo.BonusNote;
                                                        oldcontract.Spo.STRICTDATES = c.Spo.STRICTDATES;
                                                        oldcontract.Spo.BOOKINGINADVANCETERM = c.Spo.BOOKINGINADVANCETERM;
                                                        oldcontract.Spo.BOOKINGPERIODSTART = c.Spo.BOOKINGPERIODSTART.ToUniversalTime();
                                                        oldcontract.Spo.BOOKINGPERIODEND = c.Spo.BOOKINGPERIODEND.ToUniversalTime();
                                                        oldcontract.Spo.SPO_KIND = c.Spo.SPO_KIND;
                                                        oldcontract.Spo.MAXBONUSNIGHT = c.Spo.MAXBONUSNIGHT;
                                                        oldcontract.Spo.BOOKINGCODE = c.Spo.BOOKINGCODE;
                                                        concurrentUpdContract.Add(oldcontract);
                                                    }
                                               
                                                    // Old surcharges but none incoming: every old
                                                    // surcharge is queued for removal and leaves the
                                                    // contract's list, so a later hotel with the same
                                                    // contract doesn't queue it again.
                                                    if (oldcontract.Surcharges.Any() && !c.Surcharges.Any())
                                                    {
                                                        //нужно очистить 
                                                        Parallel.ForEach(oldcontract.Surcharges, parallelOptions, sc => concurrentRemovSch.Add(sc));
                                                        // Clear runs after the nested loop has finished, so
                                                        // the removal bag already holds every surcharge. The
                                                        // contract isn't queued for update here; the rows
                                                        // are deleted through RemoveRange alone.
                                                        oldcontract.Surcharges.Clear();

                                                        return; //have old surcharges, but not new, need clean up
                                                    }
                                                    // Only incoming surcharges exist. Copies are
                                                    // appended and the contract is queued, so
                                                    // UpdateRange stores the new rows with it.
                                                    if (!oldcontract.Surcharges.Any() && c.Surcharges.Any())
                                                    {
                                                        // The copies carry only contract_id, dates, price
                                                        // and name; the incoming objects themselves are not
                                                        // attached to the stored contract.
                                                        oldcontract.Surcharges.AddRange(c.Surcharges.Select(x => new Surcharg { contract_id = x.contract_id, enddate = x.enddate, startdate = x.startdate, price = x.price, name = x.name }).ToList());

                                                        concurrentUpdContract.Add(oldcontract);
                                                        return;//have new surcharges and dont have old (record changes)
                                                    }
                                                    // Both sides have surcharges. The old ones whose name
                                                    // is missing from the incoming set are queued for
                                                    // removal and leave the contract's list, then the
                                                    // incoming set is merged by name.
                                                    if (oldcontract.Surcharges.Any() && c.Surcharges.Any())
                                                    {
                                                        //проверить все ли совпадает и удалить/добавить
                                                        //check old shs and remove absent
                                                        var absent = oldcontract.Surcharges.Where(x => !c.Surcharges.Select(b => b.name).Contains(x.name)).ToList();
                                                        if (absent.Any())
                                                        {
                                                            Parallel.ForEach(absent, parallelOptions, sc => concurrentRemovSch.Add(sc));
                                                            // The same objects leave the list, so the name
                                                            // lookup below can't match a surcharge that is about
                                                            // to be deleted.
                                                            oldcontract.Surcharges.RemoveAll(absent.Contains);
                                                        }

                                                        //save new and update old
                                                        foreach (var s in c.Surcharges)
                                                        {
                                                            // Matching is by name only. If two old surcharges
                                                            // share a name, only the first one is updated.
                                                            var oldS = oldcontract.Surcharges.FirstOrDefault(x => x.name == s.name);
                                                            if (oldS == null)
                                                            {
                                                                oldcontract.Surcharges.Add(new Surcharg { contract_id = s.contract_id, enddate = s.enddate, startdate = s.startdate, price = s.price, name = s.name });
                                                                // A contract can land in the update bag several
                                                                // times, once for each new or repriced surcharge.
                                                                concurrentUpdContract.Add(oldcontract);
                                                                continue;
                                                            }
                                                            // Only the price is compared and copied. A surcharge
                                                            // whose dates change while its price stays the same
                                                            // doesn't queue the contract.
                                                            if (s.price != oldS.price)
                                                            {
                                                                oldS.price = s.price;
                                                                concurrentUpdContract.Add(oldcontract);
                                                            }
                                                        }
                                                    }

                                                }

                                            });

                                            // The room contract rows are rebuilt per room category
                                            // of each sub-hotel from the same response. The hotel's
                                            // sub-hotels and room categories are read here: the
                                            // window's hotel may hold sub-hotels without them.
                                            List<SubHotel> subHotels;
                                            using (var db = new AppDbContext())
                                                subHotels = db.SubHotels.AsNoTracking().Include(s => s.RoomCategories).Where(s => s.hotel_id == h.hotel_id).ToList();
                                            // The window's hotel object isn't touched here. The
                                            // room contracts go onto these freshly loaded
                                            // categories, and the save below reads them from
                                            // there.
                                            foreach (var s in subHotels)
                                            {
                                                // bn counts categories for the progress percentage,
                                                // using integer division. With 3 categories this
                                                // reports 33, 66 and 99: only the report after the
                                                // hotel's last sub-hotel gives 100, which counts it
                                                // as done.
                                                int bn = 0;
                                                // After each category, a progress string
                                                // city:hotel:percent:0 goes to the worker. A
                                                // category with no matching rows still reports.
                                                foreach (var r in s.RoomCategories)
                                                {
                                                    bn++;
                                                    
                                                    // Rows are picked by category and sub-hotel, then
                                                    // grouped by contract id plus start day formatted
                                                    // dd.MM.yy. For example, two rows of one contract
                                                    // starting the same day and one starting another day
                                                    // give two room contracts, each built from the first
                                                    // row of its group. Only contracts new at this hotel
                                                    // are kept.
                                                    var rc = responseData.Where(x => x.RoomCategory.rc_id == r.rc_id && x.RoomCategory.SubHotel.subhotel_id == s.subhotel_id).GroupBy(x => (x.contract_id, x.startseason.ToString("dd.MM.yy"))).Select(x => new RoomContract
                                                    {
                                                        endseason = x.FirstOrDefault().endseason,
                                                        season_id = x.FirstOrDefault().season_id,
                                                        startseason = x.FirstOrDefault().startseason,
                                                        contract_id = x.Key.contract_id,
                                                        RoomCategoryId = r.Id,
                                                        TimeStamp = x.FirstOrDefault().TimeStamp,
                                                        Prices = x.FirstOrDefault().Prices.Select(c => new Price(c)).ToList()
                                                    }).Where(x => concurrentContractId.Contains(x.contract_id)).ToList();
                                                    // These new rows carry Id 0, and the save below
                                                    // picks them up by that value.
                                                    r.RoomContracts.AddRange(rc);

                                                    (sender as BackgroundWorker).ReportProgress(0, $"{city.city_id}:{h.hotel_id}:{bn * 99 / s.RoomCategories.Count()}:{0}");
                                                    
                                                }
                                            }

                                            // What this hotel's merge produced is stored: its new
                                            // contracts with their offer and surcharges, the changed
                                            // contracts, the dropped surcharges and its new room
                                            // contracts with their prices. The queues are emptied
                                            // even when the save fails, so the next hotel doesn't
                                            // repeat this one's changes.
                                            try
                                            {
                                                using (var db = new AppDbContext())
                                                {
                                                    // Only contracts that TryAdd accepted for this hotel
                                                    // are inserted, together with their attached SPO and
                                                    // surcharges. Contracts first seen at earlier hotels
                                                    // were inserted with those hotels.
                                                    db.Contracts.AddRange(concurrentContractId.Select(id => concurrentContract[id]));
                                                    // UpdateRange attaches each queued contract, with
                                                    // its offer and surcharges, to this new context for
                                                    // the save.
                                                    db.Contracts.UpdateRange(concurrentUpdContract);
                                                    // The queued surcharges came from the untracked
                                                    // load, so RemoveRange attaches them to this context
                                                    // and marks them deleted.
                                                    db.Surcharges.RemoveRange(concurrentRemovSch);
                                                    // A room contract with Id 0 hasn't been stored yet.
                                                    // Here all of them are new rows built above.
                                                    db.RoomContracts.AddRange(subHotels.SelectMany(s => s.RoomCategories).SelectMany(r => r.RoomContracts).Where(x => x.Id == 0));
                                                    db.SaveChanges();
                                                    db.ChangeTracker.Clear();
                                                }
                                            }
                                            finally
                                            {
                                                concurrentUpdContract.Clear();
                                                concurrentRemovSch.Clear();
                                            }
                                        }
                                    }
                                    // These stamps are written only when nothing above threw.
                                    // After an exception, the hotel keeps its previous stamps and
                                    // its 100 percent report is skipped.
                                    h.LastUpdated = DateTime.Now;
                                    h.IsBaseLoad = true;
                                    h.LastTimeStamp = ts;
                                    // Zero means no sample yet. After that, each hotel's duration
                                    // is averaged with the running value, so the newest hotel
                                    // weighs half. For example, 2 min gives 2; then 4 min gives 3;
                                    // then 1 min gives 2. The property shows it on the timer label.
                                    _averageHotelTime = _averageHotelTime == 0 ? (DateTime.Now - t1).TotalMinutes : ((DateTime.Now - t1).TotalMinutes + _averageHotelTime) / 2;
                                }
                                (sender as BackgroundWorker).ReportProgress(0, $"{city.city_id}:{h.hotel_id}:100:{0}");
                            }
                            catch(Exception  cat) 
                            {
                                // The message box blocks this worker thread until it is dismissed.
                                // The loop then continues with the next hotel.
                                MessageBox.Show(cat.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                }
            }
        }           
    }

    /// <summary>
    /// Fetches one hotel's contracts and merges them in memory. It then appends room contracts to
    /// the window's hotel with that id and stamps the hotel. It writes nothing to the database and
    /// reports no progress.
    /// </summary>
    void GetHotelDataOld(int hotelId, List<int> cids, List<int> oldcontracts)
    {
        using (var client = new HttpClient())
        {
            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 10 };

            // Starts empty on every call, so the first row of each contract id counts as new, and
            // later rows with that id take the update path against that first object.
            var concurrentContract = new ConcurrentBag<Contract>();
            var concurrentRemovSch = new ConcurrentBag<Surcharg>();
            var concurrentUpdContract = new ConcurrentBag<Contract>();

            var url = $"https://integrationsapi.touroperator.example/Partner/GetHotelContracts";

            DateTime t1 = DateTime.Now;
            var requestUri = new Uri($"{url}?Id={hotelId}");

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);

            using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {

                    using (var content = response.Content.ReadAsStream())
                    {
                        var responseData = JsonSerializer.Deserialize<List<RoomContract>>(content, coptions);
                        var concurrentContractId = new ConcurrentBag<int>();
                        // Runs over every response row rather than over distinct contracts, with
                        // the default degree of parallelism.
                        Parallel.ForEach(responseData.Select(x => new Contract(x.Contract)), c =>
                        {
                            var x = concurrentContract.FirstOrDefault(x => x.contract_id == c.contract_id);
                            if (x == null) 
                            {
                                concurrentContract.Add(c);
                                concurrentContractId.Add(c.contract_id);
                                return; 
                            }

                            if (x.Spo != null && c.Spo != null)
                            {
                                x.Spo.MINSTAYNIGHT = c.Spo.MINSTAYNIGHT;
                                x.Spo.NONREFUNDABLE = c.Spo.NONREFUNDABLE;
                                x.Spo.SPONO = c.Spo.SPONO;
                                x.Spo.contract_id = c.contract_id;
                                x.Spo.SPO_ID = c.Spo.SPO_ID;
                                x.Spo.IS_EXB_FOC = c.Spo.IS_EXB_FOC;
                                x.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS = c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS;
                                x.Spo.BonusNote = c.Spo.BonusNote;
                                x.Spo.STRICTDATES = c.Spo.STRICTDATES;
                                x.Spo.BOOKINGINADVANCETERM = c.Spo.BOOKINGINADVANCETERM;
                                x.Spo.BOOKINGPERIODSTART = c.Spo.BOOKINGPERIODSTART.ToUniversalTime();
                                x.Spo.BOOKINGPERIODEND = c.Spo.BOOKINGPERIODEND.ToUniversalTime();
                                x.Spo.SPO_KIND = c.Spo.SPO_KIND;
                                x.Spo.MAXBONUSNIGHT = c.Spo.MAXBONUSNIGHT;
                                x.Spo.BOOKINGCODE = c.Spo.BOOKINGCODE;
                            }

                            // The lock serializes the surcharge merge of one stored contract
                            // across rows with the same id. The SPO copy above runs outside the
                            // lock.
                            lock (x)
                            {
                                if (x.Surcharges.Any() && !c.Surcharges.Any())
                                {
                                    //нужно очистить 
                                    Parallel.ForEach(x.Surcharges, parallelOptions, sc => concurrentRemovSch.Add(sc));

                                    // The old surcharges are queued for removal but stay in the
                                    // contract's list.
                                    return;
                                }
                                if (!x.Surcharges.Any() && c.Surcharges.Any())
                                {
                                    x.Surcharges.AddRange(c.Surcharges.Select(x => new Surcharg { contract_id = x.contract_id, enddate = x.enddate, startdate = x.startdate, price = x.price, name = x.name }).ToList());
                                
                                    concurrentUpdContract.Add(x);
                                    return;//have new surcharges and dont have old (record changes)
                                }
                                if (x.Surcharges.Any() && c.Surcharges.Any())
                                {
                                    //проверить все ли совпадает и удалить/добавить
                                    //check old shs and remove ansent
                                    if (x.Surcharges.Where(x => !c.Surcharges.Select(b => b.name).Contains(x.name)).ToList().Any())
                                    {
                                        // When any old name is missing, the whole old list is
                                        // queued rather than just the missing names, and the list
                                        // itself is left as it is.
                                        Parallel.ForEach(x.Surcharges, parallelOptions, sc => concurrentRemovSch.Add(sc));
                                    }

                                    //save new and update old
                                    foreach (var s in c.Surcharges)
                                    {
                                        var oldS = x.Surcharges.FirstOrDefault(x => x.name == s.name);
                                        if (oldS == null) 
                                        { 
                                            x.Surcharges.Add(new Surcharg { contract_id = s.contract_id, enddate = s.enddate, startdate = s.startdate, price = s.price, name = s.name });
                                            concurrentUpdContract.Add(x); 
                                            continue; 
                                        }
                                        if (s.price != oldS.price)
                                        {
                                            oldS.price = s.price;
                                            concurrentUpdContract.Add(x);
                                        }

                                    }
                                }
                            }
                        });


                        // The hotel is looked up among the window's cities. If no hotel has this
                        // id, h is null and the next line throws to the caller.
                        var h = Cities.SelectMany(x => x.Hotels).FirstOrDefault(x => x.hotel_id == hotelId);
                        // The room contracts go onto the window's own sub-hotels and categories,
                        // so they stay in memory only.
                        foreach (var s in h.SubHotels)
                        {
                            foreach (var r in s.RoomCategories)
                            {

                                var rc = responseData.Where(x => x.RoomCategory.rc_id == r.rc_id && x.RoomCategory.SubHotel.subhotel_id == s.subhotel_id).GroupBy(x => (x.contract_id, x.startseason.ToString("dd.MM.yy"))).Select(x => new RoomContract
                                {
                                    endseason = x.FirstOrDefault().endseason,
                                    season_id = x.FirstOrDefault().season_id,
                                    startseason = x.FirstOrDefault().startseason,
                                    contract_id = x.Key.contract_id,
                                    RoomCategoryId = r.Id,
                                    TimeStamp = x.FirstOrDefault().TimeStamp,
                                    Prices = x.FirstOrDefault().Prices.Select(c => new Price(c)).ToList()
                                
                                }).Where(x=>concurrentContractId.Contains(x.contract_id)).ToList();
                                //избавиться от ненужных контрактов

                                r.RoomContracts.AddRange(rc);
                            }
                        }

                        // Only the update time and the base-load flag are set here; LastTimeStamp
                        // is left unchanged.
                        h.LastUpdated = DateTime.Now;
                        h.IsBaseLoad = true;

                        // Same halving average as the full pass, so the newest hotel weighs half.
                        _averageHotelTime = _averageHotelTime == 0 ? (DateTime.Now - t1).TotalMinutes : ((DateTime.Now - t1).TotalMinutes + _averageHotelTime) / 2;
                    }
                    
                }
            }
        }
    }



    // DoWork of the single-hotel update: the hotel is the one held in _currHotel.
    private void worker_DoBackUpdateHotel(object? sender, DoWorkEventArgs e) => UpdateHotel(sender, _currHotel);

    /// <summary>
    /// Updates one hotel: it checks the rates endpoint, then fetches contracts once per room
    /// category and appends room contracts for the contracts in _updContracts that the category
    /// lacks. It saves the new rows and reports progress. A null hotel, or one whose LastUpdated
    /// lies ahead of now, leaves the method with no request and no report.
    /// </summary>
    void UpdateHotel(object? sender, Hotel h)
    {
        if (h != null)
        {
            if (h.LastUpdated < DateTime.Now)
            {
                var hotelId = h.hotel_id;
                var url = $"https://integrationsapi.touroperator.example/Partner/GetHotelRates";

                var url2 = $"https://integrationsapi.touroperator.example/Partner/GetHotelContracts";
                using (HttpClient client = new HttpClient())
                {
                    var requestUri = new Uri($"{url}?Id={hotelId}");

                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);

                    using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        // Only the status of this first response is used. A non-success status
                        // throws before any contracts request is sent.
                        response.EnsureSuccessStatusCode();

                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            foreach (var s in h.SubHotels)
                            {
                                foreach (var r in s.RoomCategories)
                                {
                                    // One contracts request per room category. The query value
                                    // is the hotel id, as in the full pass, and the rows of this
                                    // category are picked out below.
                                    var requestUriT = new Uri($"{url2}?Id={hotelId}");
                                    HttpRequestMessage request2 = new HttpRequestMessage(HttpMethod.Get, requestUriT);
                                    request2.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                                    // Only the body stream of this response is kept and read.
                                    using (var contents = client.Send(request2, HttpCompletionOption.ResponseHeadersRead).Content.ReadAsStream())
                                    {
                                        var responseData = JsonSerializer.Deserialize<List<RoomContract>>(contents, coptions);
                                        // An empty list appends nothing, and this category sends
                                        // no progress report.
                                        if (responseData.Any())
                                        {
                                            // Only contracts listed in _updContracts are appended,
                                            // and only where this room category doesn't hold them
                                            // yet. Rows are grouped by contract_id alone, and the
                                            // first row's season and prices are used.
                                            _updContracts.Where(c => !r.RoomContracts.Any(x => x.contract_id == c.contract_id)).ToList().ForEach(updContract =>
                                            {
                                                // Grouping is by contract id alone, so for a
                                                // contract with three seasons in this category only
                                                // the first row's season and prices are kept. The
                                                // percent after this block uses the category's
                                                // position, so the 2nd of 4 categories gives 2 * 99
                                                // / 4 = 49.
                                                responseData.Where(x => x.Contract.contract_id == updContract.contract_id && x.RoomCategory.rc_id == r.rc_id && x.RoomCategory.SubHotel.subhotel_id == s.subhotel_id).GroupBy(x => (x.contract_id)).Select(x => new RoomContract
                                                {
                                                    endseason = x.First().endseason,
                                                    season_id = x.First().season_id,
                                                    startseason = x.First().startseason,
                                                    contract_id = x.Key,
                                                    RoomCategoryId = r.Id,
                                                    TimeStamp = x.First().TimeStamp,
                                                    Prices = x.First().Prices.Select(c => new Price(c)).ToList()
                                                }).ToList().ForEach(x => r.RoomContracts.Add(x));
                                            });


                                            (sender as BackgroundWorker).ReportProgress(0, $"{h.city_id}:{hotelId}:{(s.RoomCategories.IndexOf(r) + 1) * 99 / s.RoomCategories.Count()}:{0}");
                                        }

                                        

                                    }

                                }
                            }

                            // The appended room contracts with their prices are stored, as the
                            // full pass stores its own.
                            using (var db = new AppDbContext())
                            {
                                // Only rows still at Id 0 are inserted. Room contracts that
                                // already hold a stored key are skipped, so a rerun doesn't insert
                                // them again.
                                db.RoomContracts.AddRange(h.SubHotels.SelectMany(s => s.RoomCategories).SelectMany(r => r.RoomContracts).Where(x => x.Id == 0));
                                db.SaveChanges();
                            }
                        }
                    }
                }
                // An exception anywhere above leaves the method before these lines. As a DoWork
                // handler, that exception ends the BackgroundWorker run, and the hotel keeps its
                // earlier stamps.
                h.LastUpdated = DateTime.Now;
                h.IsBaseLoad = true;
                (sender as BackgroundWorker).ReportProgress(0, $"{h.city_id}:{hotelId}:100:{0}");

            }
            
        }

    }
    Models.City? _selectedCity;
    // The stamp of the current hotel update pass, stored in each updated Hotel's LastTimeStamp.
    private long _ts;
    // Contracts whose room contracts UpdateHotel appends.
    private List<Contract> _updContracts = new List<Contract>();

    /// <summary>
    /// Static, so the value is shared by every instance of the window. Through the property, a
    /// later pass starts from the average left by an earlier one.
    /// </summary>
    public static double averageHotelTime;
    /// <summary>
    /// Stores the value, then updates the timer label on the UI thread. The setter is called from
    /// worker threads, where WPF controls can't be touched directly.
    /// </summary>
    private double _averageHotelTime
    {
        get => averageHotelTime; 
        set
        {
            averageHotelTime = value;
            // Invoke is synchronous, so the worker waits until the label has been updated.
            Dispatcher.Invoke(() =>
            {
                // Zero or a negative value leaves the label as it is, and this setter never hides
                // it.
                if (averageHotelTime > 0)
                {
                    TimerBorder.Visibility = Visibility.Visible;
                    // Formats the minutes as mm:ss, for example 2.5 gives "~02:30". The mm part is
                    // the minute component only, so 75 minutes shows as "~15:00".
                    timerText.Text = $"~{TimeSpan.FromMinutes(averageHotelTime).ToString(@"mm\:ss")}";
                }
            });
            
        }
    }
    /// <summary>
    /// The setter acts only when the city actually changes. It then calls the close handler if any
    /// hotel of the new city carries the in-progress color.
    /// </summary>
    public Models.City? SelectedCity
    { 
        get => _selectedCity;
        set
        {
            if(_selectedCity != value)
            {
                _selectedCity = value;
                // A null city calls nothing; the color test is an exact string comparison.
                if(value!=null && value.Hotels.Any(x=>x.color== "#FF6212FD")) HotelBorderClose(null,null);
            }
        }

    }

    // Click handler of the hotel panel's close button; that panel is not part of this window.
    private void HotelBorderClose(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Opaque brushes created for each window instance. They are not frozen, so they belong to the
    /// UI thread that created them.
    /// </summary>
    public Brush greybrush = new SolidColorBrush(Color.FromArgb(255, 126, 126, 126));
    public Brush greybgbrush = new SolidColorBrush(Color.FromArgb(255, 231, 235, 255));

    public List<Models.Hotel> selectedHotels = new();

    public Brush blackbrush = new SolidColorBrush(Color.FromArgb(255, 35, 36, 35));
    public Brush blackbgbrush = new SolidColorBrush(Colors.White);

    /// <summary>
    /// Thin left, top and right edges, with a thicker bottom edge of 1.
    /// </summary>
    public Thickness selectedBorderW = new Thickness(0.3, 0.3, 0.3, 1);
}
