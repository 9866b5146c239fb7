/*
 * Login dialog that hands its entries back through DialogResult and the model property. The
 * default constructor shows the email and password fields. The two-argument constructor prefills
 * the email, hides the password field and the OK button, and shows the verify button instead.
 */
using QuaneTia.Core;
using QuaneTia.Models;
using System.Windows;
using System.Windows.Controls;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for login.xaml
    /// </summary>
    public partial class LoginUser : Window
    {
        public LoginUser()
        {
            InitializeComponent();
        }

        public LoginUser(bool isVerify, string email)
        {
            InitializeComponent();

            textEmail.Text = email;
            textPwd.Password = "";
            textPwd.Visibility = Visibility.Hidden;
            ltextPwd.Visibility = Visibility.Hidden;
            OkLogin.Visibility = Visibility.Hidden;
            SendVerify.Visibility = Visibility.Visible;
        }

        private void pwdChangedEventHandler(object sender, RoutedEventArgs e)
        {
            // For example, a six-character password with a filled email enables OK, while five
            // characters or an empty email disables it.
            if (textPwd.Password.Length > 5)
            {
                if (textEmail.Text != null && textEmail.Text != "")
                {
                    OkLogin.IsEnabled = true;
                    return;
                }
            }
            OkLogin.IsEnabled = false;
        }

        private void OkPwd_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public LoginViewModel model
        {
            get
            {
                var mod = new LoginViewModel();
                mod.Password = textPwd.Password;
                mod.Email = textEmail.Text;
                // pwdHash is the Coder.Encrypt result of an "email:…;password:…;" string, with the
                // email text as the second argument; each read builds a new model from the current
                // control values.
                mod.pwdHash = Coder.Encrypt($"email:{textEmail.Text};password:{textPwd.Password};", textEmail.Text);
                return mod;
            }
        }

        private void SendVerify_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelPwd_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
