/*
 * Settings dialog whose close button copies the IsAutoUpdate checkbox into AutoUpdate and sets
 * DialogResult to true, so callers read AutoUpdate after ShowDialog returns.
 */
using System.Windows;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for JaldalixSettings.xaml
    /// </summary>
    public partial class JaldalixSettings : Window
    {
        public bool AutoUpdate { get; set; }

        public JaldalixSettings()
        {
            InitializeComponent();
        }

        private void closesett_Click(object sender, RoutedEventArgs e)
        {
            AutoUpdate = IsAutoUpdate.IsChecked!.Value;
            DialogResult = true;
        }
    }
}
