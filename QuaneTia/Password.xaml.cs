/*
 * A dialog that asks for a new password twice. OK is enabled only while both boxes match and the
 * text passes isRegular. Clicking OK sets DialogResult to true, so the caller can then read pwd.
 */
using System.Windows;

namespace QuaneTia
{
    /// <summary>
    /// Логика взаимодействия для Password.xaml
    /// </summary>
    public partial class Password : Window
    {
        public Password()
        {
            InitializeComponent();
        }
        private void pwdChangedEventHandler(object sender, RoutedEventArgs e)
        {
            if (textPwd.Password != "" && textPwd.Password == textConfirmPwd.Password && isRegular(textPwd.Password))
                OkPwd.IsEnabled = true;
            else OkPwd.IsEnabled = false;
        }
        public string pwd => textPwd.Password;
        private bool isRegular(string str)
        {
            // The text needs a lower-case letter, an upper-case letter, a digit and one other
            // character, within 1 to 16 non-space characters, so at least 4 in practice: "Ab1!"
            // passes and "Ab1" fails.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.*[^a-zA-Z0-9])\\S{1,16}$");
            if (!regex.IsMatch(str))
                return false;
            return true;
        }

        private void OkPwd_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
