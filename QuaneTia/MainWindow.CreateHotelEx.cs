/*
 * Turns a hotel record into an extended hotel entry tied to a given city and to the current
 * application settings, for use elsewhere in the main window.
 */
using System.Windows.Controls;
using System.Windows;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using DocumentFormat.OpenXml.EMMA;
using System.Windows.Data;
using System.Windows.Ink;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Windows.Media.Animation;
using System.Net.Http.Headers;

using Microsoft.EntityFrameworkCore;
using System.Windows.Threading;
using System.Data.SqlClient;
using System.ComponentModel.Design;
using MenuItem = System.Windows.Controls.MenuItem;
using Binding = System.Windows.Data.Binding;
using Microsoft.IdentityModel.Tokens;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copies the hotel's name, identifier, star rating and child age limits unchanged, and
        /// takes the city name and identifier from the caller rather than from the hotel.
        /// </summary>
        private QuaneTia.Models.HotelEx CreateHotelEx(Models.Hotel h, string cityname, int cityId)
        {
            // Every new entry starts with isLoad false and partner_id 0. AppSettingsId is read
            // from _appSettings at the time of the call.
            return new Models.HotelEx
            {
                cityname = cityname,
                city_id = cityId,
                hotelname = h.hotelname,
                child_maxage = h.child_maxage,
                child_minage = h.child_minage,
                hotel_id = h.hotel_id,
                isLoad = false,
                AppSettingsId = _appSettings.id,
                partner_id = 0,
                stars = h.stars,
            };
        }
    }
}
