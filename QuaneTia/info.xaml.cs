/*
 * Progress window whose UpdateData sets the bar to percent and replaces the status text only when
 * status is non-empty, otherwise keeping the earlier message.
 */
using System.Windows;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for info.xaml
    /// </summary>
    public partial class info : Window
    {
        public info()
        {
            InitializeComponent();
        }

        public void UpdateData(int percent, string? status = null)
        {
            if (!string.IsNullOrEmpty(status))
            {
                infotxt.Text = status;
            }
            modalpr.Value = percent;
        }
    }
}
