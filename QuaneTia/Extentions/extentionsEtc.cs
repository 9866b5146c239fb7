/*
 * Extension helpers and one value converter for the WPF client. Most of the code turns the counts
 * on a Price or ContractEx (adults, children, extra beds, children without bed) into text labels
 * or a RoomType record. Two of the labels come in an uppercase form and a lowercase form, and the
 * lowercase form is built the same way for both source types. The rest covers list conversion, day
 * boundaries, forcing a UI repaint, and mapping a bool to a grid row height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using QuaneTia.Models;

namespace QuaneTia.Extentions
{
    public static class extentionsEtc
    {
        /// <summary>
        /// Copies the items in their original order. A null list throws NullReferenceException when
        /// the foreach starts.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this List<T> list)
        {
            var _ObservableCollection = new ObservableCollection<T>();
            foreach (T _Item in list)
            {
                _ObservableCollection.Add(_Item);
            }
            return _ObservableCollection;
        }

        public static DateTime StartDay(this DateTime date)
        {
            // The result has Kind Unspecified whatever the input's Kind was, and its time of day
            // is cleared to midnight.
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
        }

        public static DateTime EndDay(this DateTime date)
        {
            // Seconds precision only: a time such as 23:59:59.500 on the same day falls after this
            // value.
            return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
        }

        public static string GetSamoPlacement(this Price price, int? min, int? max)
        {
            // With no children the label depends only on the adult count: 2 adults gives "DBL",
            // and 5 adults gives "5AD".
            if (price.ChildCount() == 0)
            {
                return price.AdultCount() switch
                {
                    1 => $"SGL",
                    2 => $"DBL",
                    3 => $"TRPL",
                    4 => $"QDRPL",
                    _ => $"{price.AdultCount()}AD",
                };
            }
            else
            {
                // Example: 2 adults, 1 adult extra bed, 2 children, 1 child without bed, min 2,
                // max 12 gives "2AD WITH 1EX.BED+2CHD(2-12) WITH 1EX.BED AND 1W/O BED". A null min
                // or max prints as empty, giving "CHD(-)".
                string s = $"{price.AdultCount()}AD";
                if (price.adult_exb > 0)
                    s = $"{s} WITH {price.adult_exb}EX.BED";
                if (price.ChildCount() > 0)
                {
                    if ((price.ChildCount() - price.child_abf) > 0)
                        s = $"{s}+{price.ChildCount()}CHD({min}-{max}) WITH" +
                            $" {price.ChildCount() - price.child_abf}EX.BED";
                    else
                    {
                        // Reached when child_abf is at least the child count. The label then lists
                        // only children without bed and returns early, so the "AND" clause below
                        // is skipped.
                        s = $"{s}+{price.ChildCount()}CHD({min}-{max}) WITH" +
                            $" {price.child_abf}W/O BED";
                        return s;
                    }
                    if (price.child_abf > 0)
                        s = $"{s} AND {price.child_abf}W/O BED";
                }
                return s;
            }
        }

        /// <summary>
        /// Uses the same rules as the children branch of GetSamoPlacement, but in lowercase and
        /// even when there are no children, so 2 adults and nothing else gives "2ad".
        /// </summary>
        public static string GetRoomPlacement(this Price contract, int? min, int? max)
        {
            string s = $"{contract.AdultCount()}ad";
            if (contract.adult_exb > 0)
                s = $"{s} with {contract.adult_exb}ex.bed";
            if (contract.ChildCount() > 0)
            {
                if ((contract.ChildCount() - contract.child_abf) > 0)
                    s = $"{s}+{contract.ChildCount()}chd({min}-{max}) with" +
                        $" {contract.ChildCount() - contract.child_abf}ex.bed";
                else
                {
                    s = $"{s}+{contract.ChildCount()}chd({min}-{max}) with" +
                        $" {contract.child_abf}w/o bed";
                    return s;
                }
                if (contract.child_abf > 0)
                    s = $"{s} and {contract.child_abf}w/o bed";
            }
            return s;
        }

        /// <summary>
        /// Identical logic to the Price overload, applied to a ContractEx.
        /// </summary>
        public static string GetRoomPlacement(this ContractEx contract, int? min, int? max)
        {
            string s = $"{contract.AdultCount()}ad";
            if (contract.adult_exb > 0)
                s = $"{s} with {contract.adult_exb}ex.bed";
            if (contract.ChildCount() > 0)
            {
                if ((contract.ChildCount() - contract.child_abf) > 0)
                    s = $"{s}+{contract.ChildCount()}chd({min}-{max}) with" +
                        $" {contract.ChildCount() - contract.child_abf}ex.bed";
                else
                {
                    s = $"{s}+{contract.ChildCount()}chd({min}-{max}) with" +
                        $" {contract.child_abf}w/o bed";
                    return s;
                }
                if (contract.child_abf > 0)
                    s = $"{s} and {contract.child_abf}w/o bed";
            }
            return s;
        }

        public static RoomType GetRoomType(this Price contract)
        {
            // Both ids start at 0; the record is built here from the counts, not looked up.
            RoomType _RoomType = new()
            {
                adult = contract.AdultCount(),
                master_id = 0,
                samo_id = 0,
            };
            switch (contract.AdultCount())
            {
                case 1:
                    _RoomType.roomcategoryname = "SGL";
                    _RoomType.name_lat = "Single";
                    _RoomType.name_origin = "Single";
                    break;
                case 2:
                    _RoomType.roomcategoryname = "DBL";
                    _RoomType.name_lat = "Double";
                    _RoomType.name_origin = "Double";
                    break;
                case 3:
                    _RoomType.roomcategoryname = "TRPL";
                    _RoomType.name_lat = "Triple";
                    _RoomType.name_origin = "Triple";
                    break;
                case 4:
                    _RoomType.roomcategoryname = "QDRPL";
                    _RoomType.name_lat = "Quadriple";
                    _RoomType.name_origin = "Quadriple";
                    break;
                // Adult counts outside 1 to 4, including 0 or negative values, fall through to
                // labels such as "5Adult".
                default:
                    _RoomType.roomcategoryname = $"{contract.AdultCount()}Adult";
                    _RoomType.name_lat = $"{contract.AdultCount()}Adult";
                    _RoomType.name_origin = $"{contract.AdultCount()}Adult";
                    break;
            }
            return _RoomType;
        }

        public static RoomType GetRoomType(this ContractEx contract)
        {
            // Identical mapping to the Price overload, reading AdultCount from a ContractEx.
            RoomType _RoomType = new()
            {
                adult = contract.AdultCount(),
                master_id = 0,
                samo_id = 0,
            };
            switch (contract.AdultCount())
            {
                case 1:
                    _RoomType.roomcategoryname = "SGL";
                    _RoomType.name_lat = "Single";
                    _RoomType.name_origin = "Single";
                    break;
                case 2:
                    _RoomType.roomcategoryname = "DBL";
                    _RoomType.name_lat = "Double";
                    _RoomType.name_origin = "Double";
                    break;
                case 3:
                    _RoomType.roomcategoryname = "TRPL";
                    _RoomType.name_lat = "Triple";
                    _RoomType.name_origin = "Triple";
                    break;
                case 4:
                    _RoomType.roomcategoryname = "QDRPL";
                    _RoomType.name_lat = "Quadriple";
                    _RoomType.name_origin = "Quadriple";
                    break;
                default:
                    _RoomType.roomcategoryname = $"{contract.AdultCount()}Adult";
                    _RoomType.name_lat = $"{contract.AdultCount()}Adult";
                    _RoomType.name_origin = $"{contract.AdultCount()}Adult";
                    break;
            }
            return _RoomType;
        }

        private static Action EmptyDelegate = delegate () { };

        public static void Refresh(this UIElement uiElement)
        {
            // Synchronously invoking a no-op at Render priority makes the dispatcher first run
            // queued work of equal or higher priority, so pending layout and rendering finish
            // before this returns.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        public class BoolToHeightConverter : IValueConverter
        {
            public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
            {
                // Only an actual false gives Auto height. True, null or any non-bool value gives
                // one share of Star height.
                if ((value as bool?) == false)
                {
                    return new GridLength(1, GridUnitType.Auto);
                }
                else
                {
                    return new GridLength(1, GridUnitType.Star);
                }
            }

            public object ConvertBack(object value, Type targetType,
                object parameter, CultureInfo culture)
            {
                // One-way converter: binding back from the height is not supported.
                throw new NotSupportedException();
            }
        }
    }
}
