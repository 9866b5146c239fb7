/*
 * Turns Price records into SAMO price rows (tbl_samoprice) and cost rows (tbl_cost) for
 * MainWindow. Each mapper class holds the state a lambda would otherwise capture and exposes one
 * method that takes a Price, so that method can serve wherever a Func<Price, ...> is expected. The
 * mappers reach shared data by walking up a chain of scope objects: room search, contract day,
 * SAMO offer, hotel, and finally the pair scope that holds the MainWindow and its _settings. Three
 * bonus-night mappers pick one entry of pd by position and derive nights and tour-length bounds
 * from it. The offer mapper writes one-night rows switched on whether the offer key contains
 * "Ordinary", and the cost mapper fills a tbl_cost from the window's _costOffer. Every scope field
 * must be set before a mapper runs, since the mappers dereference them without checks.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using QuaneTia.Models;
using QuaneTia.Properties;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;
namespace QuaneTia
{
    public partial class MainWindow : Window
    {
        private sealed partial class BonusLoopState
        {
            /// <summary>
            /// Position, in pd's enumeration order, of the bonus-night tier this mapper writes; it
            /// must lie in 0..pd.Count()-1, because ElementAt throws ArgumentOutOfRangeException
            /// otherwise.
            /// </summary>
            public int Index;
            /// <summary>
            /// Source of the room search, and through it of every scope up to the window settings.
            /// </summary>
            public BonusNightsContext ProgressState;

            /// <summary>
            /// Builds one bonus-night row priced over the contract's own season. Example with pd =
            /// {1: 7, 2: 14} and Index 0: nights and minlentour are 7, maxlentour is 14 - 1 = 13 so
            /// the next tier takes over at 14 paid nights, and rnights is 1. At the last Index
            /// there is no next tier, so the upper bound becomes the whole days from now to the
            /// booking-period end of the offer's first contract.
            /// </summary>
            internal tbl_samoprice CreateSamoPrice(Price x)
            {
                // The scope chain is walked once here so the initializer can read each level by a
                // short local name.
                var search = ProgressState.RoomSearch;
                var pd = ProgressState.pd;
                var day = search.RoomContractScope.ContractDay;
                var cx = day.SamoOffer;
                var scope = cx.Hotel.PairScope;
                var settings = scope.Window._settings;
                // htplace and rhtplace both resolve the Price's HPlacement through hashPlaces, and
                // First throws when no tuple matches. The adult and child fields carry the
                // breakfast prices only when the SPO does not include meals at bonus nights, and
                // in that case both breakfast values must be present; otherwise they are 0.
                // night_till is null unless BOOKINGINADVANCETERM is above 0, and then repeats the
                // maxlentour bound as a short.
                return new tbl_samoprice
                {
                    hotel = scope.Pair.partner_id,
                    htplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    datebeg = x.RoomContract.startseason,
                    dateend = x.RoomContract.endseason,
                    nights = (short)pd.Values.ElementAt(Index),
                    currency = settings.currencyId,
                    meal = x.breakfast_included == 1 ? settings.mealId : scope.Window.bnot,
                    spotype = cx.spotype,
                    spos = cx.sposid,
                    adult = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_adult.Value : 0m,
                    child = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_child.Value : 0m,
                    infant = 0m,
                    nobedchild = 0m,
                    addcontract = true,
                    complete = true,
                    rqdatebeg = DateTime.Now.AddDays(-1),
                    rqdateend = day.c.Spo.BOOKINGPERIODEND,
                    rqdaysfrom = (int)day.c.Spo.rqdaysfrom,
                    rqdaystill = (int)day.c.Spo.rqdaystill,
                    minlentour = pd.Values.ElementAt(Index),
                    maxlentour = Index < pd.Count() - 1
                        ? pd.Values.ElementAt(Index + 1) - 1
                        : (int)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays,
                    night_till = day.c.Spo.BOOKINGINADVANCETERM > 0
                        ? Index < pd.Count() - 1
                            ? (short)(pd.Values.ElementAt(Index + 1) - 1)
                            : (short)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays
                        : null,
                    rnights = pd.Keys.ElementAt(Index),
                    rhtplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    rmeal = settings.mealId,
                    rspotype = cx.spotype,
                    rspos = -2147483647,
                    cure = 1,
                    room = (int)search.samoroomtype.partner_id,
                    rroom = -2147483647,
                    pernight = false,
                    as_checkin = false,
                    net = (decimal)x.price,
                    cnet = (decimal)x.price,
                    partner = settings.jaldalixId,
                    usecontract = false,
                    author = settings.rootId,
                    user = settings.rootId,
                    adate = DateTime.Now,
                    edate = DateTime.Now,
                    bookingcode = day.c.Spo != null ? day.c.Spo.BOOKINGCODE : ""
                };
            }
        }

        /// <summary>
        /// Writes the same bonus-night tier row as BonusLoopState, but dated by a schedule period
        /// instead of the contract season and priced with the period's surcharge added.
        /// </summary>
        private sealed class SchPeriodContext
        {
            /// <summary>
            /// Period that gives datebeg and dateend and whose Price is added to the net.
            /// </summary>
            public SchPair Schedule;
            /// <summary>
            /// Tier position in pd, with the same range rule as BonusLoopState.Index.
            /// </summary>
            public int NightIndex;
            /// <summary>
            /// Supplies pd and the room search that leads up to the settings.
            /// </summary>
            public BonusNightsContext BonusNights;
            /// <summary>
            /// Delegate slot of the Price-to-row shape; CreateSchedulePrice does not read it.
            /// </summary>
            public Func<Price, tbl_samoprice> PriceMapper;

            /// <summary>
            /// Example: x.price 100 and Schedule.Price 20 give net and cnet 120. nights,
            /// minlentour, maxlentour, night_till and rnights follow NightIndex exactly as they
            /// follow Index in CreateSamoPrice.
            /// </summary>
            internal tbl_samoprice CreateSchedulePrice(Price x)
            {
                // Same scope walk as in the other mappers; RoomSearch comes from BonusNights here.
                var search = BonusNights.RoomSearch;
                var pd = BonusNights.pd;
                var day = search.RoomContractScope.ContractDay;
                var cx = day.SamoOffer;
                var scope = cx.Hotel.PairScope;
                var settings = scope.Window._settings;
                return new tbl_samoprice()
                {
                    hotel = scope.Pair.partner_id,
                    htplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    datebeg = Schedule.Start,
                    dateend = Schedule.End,
                    nights = (short)pd.Values.ElementAt(NightIndex),
                    currency = settings.currencyId,
                    meal = x.breakfast_included == 1 ? settings.mealId : scope.Window.bnot,
                    spotype = cx.spotype,
                    spos = cx.sposid,
                    adult = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_adult.Value : 0m,
                    child = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_child.Value : 0m,
                    infant = 0m,
                    nobedchild = 0m,
                    addcontract = true,
                    complete = true,
                    rqdatebeg = DateTime.Now.AddDays(-1),
                    rqdateend = day.c.Spo.BOOKINGPERIODEND,
                    rqdaysfrom = (int)day.c.Spo.rqdaysfrom,
                    rqdaystill = (int)day.c.Spo.rqdaystill,
                    minlentour = pd.Values.ElementAt(NightIndex),
                    maxlentour = NightIndex < pd.Count() - 1
                        ? pd.Values.ElementAt(NightIndex + 1) - 1
                        : (int)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays,
                    night_till = day.c.Spo.BOOKINGINADVANCETERM > 0
                        ? NightIndex < pd.Count() - 1
                            ? (short)(pd.Values.ElementAt(NightIndex + 1) - 1)
                            : (short)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays
                        : null,
                    rnights = pd.Keys.ElementAt(NightIndex),
                    rhtplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    rmeal = settings.mealId,
                    rspotype = cx.spotype,
                    rspos = -2147483647,
                    cure = 1,
                    room = (int)search.samoroomtype.partner_id,
                    rroom = -2147483647,
                    pernight = false,
                    as_checkin = false,
                    net = (decimal)(x.price + Schedule.Price),
                    cnet = (decimal)(x.price + Schedule.Price),
                    partner = settings.jaldalixId,
                    usecontract = false,
                    author = settings.rootId,
                    user = settings.rootId,
                    adate = DateTime.Now,
                    edate = DateTime.Now,
                    bookingcode = day.c.Spo != null ? day.c.Spo.BOOKINGCODE : ""
                };
            }
        }

        /// <summary>
        /// Holds the tier position and request for a row dated by the contract season with no
        /// schedule surcharge.
        /// </summary>
        private sealed class BonusFallbackState
        {
            /// <summary>
            /// Tier position in pd; must be below pd.Count() for ElementAt to succeed.
            /// </summary>
            public int NightIndex;
            /// <summary>
            /// Supplies pd and the room search that leads up to the settings.
            /// </summary>
            public BonusNightsContext Request;

            /// <summary>
            /// Produces the same values CreateSamoPrice does. Example with pd = {1: 7, 2: 14} and
            /// NightIndex 1: nights and minlentour are 14, rnights is 2, and maxlentour falls back
            /// to the days left until the first contract's BOOKINGPERIODEND, cut to whole days by
            /// the int cast, so 40.6 days left gives 40.
            /// </summary>
            internal tbl_samoprice CreateContractPrice(Price x)
            {
                var search = Request.RoomSearch;
                var pd = Request.pd;
                var day = search.RoomContractScope.ContractDay;
                var cx = day.SamoOffer;
                var scope = cx.Hotel.PairScope;
                var settings = scope.Window._settings;
                return new tbl_samoprice
                {
                    hotel = scope.Pair.partner_id,
                    htplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    datebeg = x.RoomContract.startseason,
                    dateend = x.RoomContract.endseason,
                    nights = (short)pd.Values.ElementAt(NightIndex),
                    currency = settings.currencyId,
                    meal = x.breakfast_included == 1 ? settings.mealId : scope.Window.bnot,
                    spotype = cx.spotype,
                    spos = cx.sposid,
                    adult = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_adult.Value : 0m,
                    child = day.c.Spo.IS_MEAL_INCLUDED_ATBONUSNIGHTS == 0 ? (decimal)x.breakfast_child.Value : 0m,
                    infant = 0m,
                    nobedchild = 0m,
                    addcontract = true,
                    complete = true,
                    rqdatebeg = DateTime.Now.AddDays(-1),
                    rqdateend = day.c.Spo.BOOKINGPERIODEND,
                    rqdaysfrom = (int)day.c.Spo.rqdaysfrom,
                    rqdaystill = (int)day.c.Spo.rqdaystill,
                    minlentour = pd.Values.ElementAt(NightIndex),
                    maxlentour = NightIndex < pd.Count() - 1
                        ? pd.Values.ElementAt(NightIndex + 1) - 1
                        : (int)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays,
                    night_till = day.c.Spo.BOOKINGINADVANCETERM > 0
                        ? NightIndex < pd.Count() - 1
                            ? (short)(pd.Values.ElementAt(NightIndex + 1) - 1)
                            : (short)(cx.offer.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - DateTime.Now).TotalDays
                        : null,
                    rnights = pd.Keys.ElementAt(NightIndex),
                    rhtplace = search.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    rmeal = settings.mealId,
                    rspotype = cx.spotype,
                    rspos = -2147483647,
                    cure = 1,
                    room = (int)search.samoroomtype.partner_id,
                    rroom = -2147483647,
                    pernight = false,
                    as_checkin = false,
                    net = (decimal)x.price,
                    cnet = (decimal)x.price,
                    partner = settings.jaldalixId,
                    usecontract = false,
                    author = settings.rootId,
                    user = settings.rootId,
                    adate = DateTime.Now,
                    edate = DateTime.Now,
                    bookingcode = day.c.Spo != null ? day.c.Spo.BOOKINGCODE : ""
                };
            }
        }

        /// <summary>
        /// Writes one-night offer rows over a schedule period, with no bonus-night tiers.
        /// </summary>
        private sealed class OfferPriceMapper
        {
            /// <summary>
            /// Period that gives the row dates and the surcharge added to the net.
            /// </summary>
            public SchPair Schedule;
            /// <summary>
            /// Room search that starts the scope walk and resolves placements and the room type.
            /// </summary>
            public RoomSearchState RoomSearch;

            /// <summary>
            /// When the offer key contains "Ordinary" (a case-sensitive match), the row relies on
            /// the contract: usecontract is true, addcontract false, the sale ends at the season
            /// end, and the SPO limits are null. Otherwise the SPO supplies them, and maxlentour is
            /// the season length minus MINSTAYNIGHT, so 1 Jun to 31 Aug (91 days) with MINSTAYNIGHT
            /// 3 gives 88. The four supplement fields are null rather than 0, and rnights is 0.
            /// </summary>
            internal tbl_samoprice CreateOfferPrice(Price x)
            {
                var day = RoomSearch.RoomContractScope.ContractDay;
                var cx = day.SamoOffer;
                // Only the Key of this key-and-contracts pair is read here, for the "Ordinary"
                // test.
                var offer = cx.offer;
                var scope = cx.Hotel.PairScope;
                var settings = scope.Window._settings;
                return new tbl_samoprice()
                {
                    hotel = scope.Pair.partner_id,
                    htplace = RoomSearch.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    datebeg = Schedule.Start,
                    dateend = Schedule.End,
                    nights = 1,
                    adult = null,
                    child = null,
                    infant = null,
                    nobedchild = null,
                    currency = settings.currencyId,
                    meal = x.breakfast_included == 1 ? settings.mealId : scope.Window.bnot,
                    spotype = cx.spotype,
                    spos = cx.sposid,
                    addcontract = !offer.Key.Contains("Ordinary"),
                    complete = true,
                    rqdatebeg = DateTime.Now.AddDays(-1),
                    rqdateend = offer.Key.Contains("Ordinary") ? x.RoomContract.endseason : day.c.Spo.BOOKINGPERIODEND,
                    rqdaysfrom = offer.Key.Contains("Ordinary") ? null : (int)day.c.Spo.rqdaysfrom,
                    rqdaystill = offer.Key.Contains("Ordinary") ? null : (int)day.c.Spo.rqdaystill,
                    minlentour = offer.Key.Contains("Ordinary") ? null : day.c.Spo.MINSTAYNIGHT,
                    maxlentour = offer.Key.Contains("Ordinary") ? null : (int)(x.RoomContract.endseason - x.RoomContract.startseason).TotalDays - day.c.Spo.MINSTAYNIGHT,
                    night_till = offer.Key.Contains("Ordinary") ? null : day.c.Spo.BOOKINGINADVANCETERM > 0 ? (short)((x.RoomContract.endseason - x.RoomContract.startseason).TotalDays - day.c.Spo.MINSTAYNIGHT) : null,
                    rnights = 0,
                    rhtplace = RoomSearch.hashPlaces.First(z => z.Item1 == x.HPlacement).Item2,
                    rmeal = settings.mealId,
                    rspotype = cx.spotype,
                    rspos = -2147483647,
                    cure = 1,
                    room = (int)RoomSearch.samoroomtype.partner_id,
                    rroom = -2147483647,
                    pernight = false,
                    as_checkin = false,
                    net = (decimal)(x.price + Schedule.Price),
                    cnet = (decimal)(x.price + Schedule.Price),
                    partner = settings.jaldalixId,
                    usecontract = offer.Key.Contains("Ordinary") ? true : false,
                    author = settings.rootId,
                    user = settings.rootId,
                    adate = DateTime.Now,
                    edate = DateTime.Now,
                    bookingcode = day.c.Spo != null ? day.c.Spo.BOOKINGCODE : ""
                };
            }
        }

        /// <summary>
        /// Maps a Price to a tbl_cost row for one contract within a hotel scope.
        /// </summary>
        private sealed class ContractOfferContext
        {
            /// <summary>
            /// Contract whose Spo, when present, supplies the sale dates, length and minimum stay.
            /// </summary>
            public Contract offer;
            public HotelScope Service;
            /// <summary>
            /// Delegate slot of the Price-to-cost shape; CreateCostRecord does not read it.
            /// </summary>
            public Func<Price, tbl_cost> CostMapper;

            /// <summary>
            /// The service, offer, partner and package keys come from the window's _costOffer.
            /// CS_SUBCODE2 takes the first pansion whose adult and child breakfast flags both equal
            /// x.GetBreakfast() and that has no lunch or dinner. The price is rounded to two places
            /// before it becomes a float, so 99.999 is stored as 100. Without an Spo, the sale
            /// dates are null, CS_LONG is 365 and CS_LONGMIN is 1. With one, CS_LONG is the booking
            /// period in days, so 1 to 31 March gives 30, and Convert.ToInt16 throws
            /// OverflowException above 32767.
            /// </summary>
            internal tbl_cost CreateCostRecord(Price x)
            {
                // Window and pair are read through the hotel scope's pair scope.
                var window = Service.PairScope.Window;
                var hotel = Service.PairScope.Pair;
                return new tbl_cost
                {
                    CS_UPDDATE = DateTime.Now,
                    CS_SVKEY = window._costOffer.CO_SVKey,
                    CS_COID = window._costOffer.CO_Id,
                    CS_CODE = hotel.partner_id,
                    CS_SUBCODE1 = window.GetSubCode1(x, hotel),
                    CS_SUBCODE2 = window.Pansions.FirstOrDefault(c =>
                        c.isbreakfast_adult == x.GetBreakfast() && c.isbreakfast_child == x.GetBreakfast() && c.islunch_adult == false && c.islunch_child == false && c.isdinner_adult == false && c.isdinner_child == false).PN_KEY,
                    CS_PRKEY = window._costOffer.CO_PartnerKey,
                    CS_PKKEY = window._costOffer.CO_PKKey,
                    CS_DATE = x.RoomContract.startseason,
                    CS_DATEEND = x.RoomContract.endseason,
                    cs_DateSellBeg = offer.Spo != null
                        ? Convert.ToDateTime(offer.Spo.BOOKINGPERIODSTART)
                        : null,
                    cs_DateSellEnd = offer.Spo != null
                        ? Convert.ToDateTime(offer.Spo.BOOKINGPERIODEND)
                        : null,
                    CS_COSTNETTO = Convert.ToSingle(Math.Round((double)x.price, 2)),
                    CS_COST = Convert.ToSingle(Math.Round((double)x.price, 2)),
                    CS_LONG = offer.Spo == null ? (short)365 : Convert.ToInt16((offer.Spo.BOOKINGPERIODEND - offer.Spo.BOOKINGPERIODSTART).TotalDays),
                    CS_LONGMIN = offer.Spo == null ? (short)1 : (short)offer.Spo.MINSTAYNIGHT,
                    CS_TYPE = (short)1,
                    CS_BYDAY = 1,
                    CS_RATE = "$",
                    CS_UPDUSER = "QuaneTia",
                    CS_AgeMin = null,
                    CS_AgeMax = null,
                    CS_DISCOUNT = (short)1,
                    CS_CREATOR = 0
                };
            }
        }

        // The scopes the mappers above read, one per level of the upload loop in
        // worker_LoadContracts, each holding the level above it.
        private sealed class PairScope
        {
            /// <summary>
            /// Window whose _settings, bnot, _costOffer, Pansions and GetSubCode1 the mappers use.
            /// </summary>
            public MainWindow Window;
            /// <summary>
            /// Partner pair; its partner_id becomes the hotel in price rows and CS_CODE in cost
            /// rows.
            /// </summary>
            public Pair Pair;
        }

        private sealed class HotelScope
        {
            /// <summary>
            /// Link to the pair scope above.
            /// </summary>
            public PairScope PairScope;
        }

        private sealed class SamoOfferScope
        {
            /// <summary>
            /// Link to the hotel scope above.
            /// </summary>
            public HotelScope Hotel;
            /// <summary>
            /// Offer key and its contracts: the key feeds the "Ordinary" test, and the first
            /// contract's Spo gives the fallback booking-period end for the last bonus tier.
            /// </summary>
            public KeyValuePair<string, List<Contract>> offer;
            /// <summary>
            /// Written to spos in every price row.
            /// </summary>
            public int sposid;
            /// <summary>
            /// Written to both spotype and rspotype.
            /// </summary>
            public int spotype;
        }

        private sealed class ContractDayScope
        {
            /// <summary>
            /// Link to the SAMO offer scope above.
            /// </summary>
            public SamoOfferScope SamoOffer;
            /// <summary>
            /// Contract whose Spo supplies the booking terms, the bonus-night meal rule and the
            /// booking code.
            /// </summary>
            public Contract c;
        }

        private sealed class RoomContractScope
        {
            /// <summary>
            /// Link to the contract day scope above.
            /// </summary>
            public ContractDayScope ContractDay;
        }

        private sealed class RoomSearchState
        {
            /// <summary>
            /// Entry point of the scope walk that every price mapper starts from.
            /// </summary>
            public RoomContractScope RoomContractScope;
            /// <summary>
            /// Placement text and its SAMO htplace.
            /// </summary>
            public List<(string, int)> hashPlaces;
            /// <summary>
            /// Its partner_id, cast to int, becomes the room in each price row.
            /// </summary>
            public RoomCategoryEx samoroomtype;
        }

        private sealed class BonusNightsContext
        {
            /// <summary>
            /// Room search the bonus-night mappers start their scope walk from.
            /// </summary>
            public RoomSearchState RoomSearch;
            /// <summary>
            /// Bonus nights (Keys) and the paid nights that earn them (Values).
            /// </summary>
            public Dictionary<int, int> pd;
        }
    }
}
