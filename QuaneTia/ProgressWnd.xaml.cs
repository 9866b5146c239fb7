/*
 * Shows a status message and three progress bars for the city, hotel and room stages. Callers set
 * Message and the three percentage properties, then call Update, which copies them into the
 * controls and refreshes each one.
 */
using QuaneTia.Extentions;
using System.Windows;
using System.Windows.Controls;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для ProgressWnd.xaml
    /// </summary>
    public partial class ProgressWnd : Window
    {
        public string Message { get; set; }
        public double citypr { get; set; }
        public double hotelpr { get; set; }
        public double roompr { get; set; }
        public ProgressWnd()
        {
            InitializeComponent();
            Message = "Начало обновления...";
            hotelpr = roompr = citypr = 0.0;
        }
        public void Update()
        {
            mess.Text = Message;
            city.Value = citypr;
            hotel.Value = hotelpr;
            room.Value = roompr;
            room.Refresh();
            hotel.Refresh();
            city.Refresh();
            mess.Refresh();
        }
    }
}
