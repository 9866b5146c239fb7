/*
 * Builds a SQL Server connection string from the server, database, user and password boxes and
 * tests it by constructing a SqlHelper and reading IsConnection. When the test passes, it writes
 * the Coder.Encrypt result of that string to connection.settings in the current directory, then
 * opens the logo window and closes itself. Any exception along the way shows a warning box and
 * leaves this window open.
 */
using QuaneTia.Core;
using System;
using System.Windows;

namespace QuaneTia
{
    /// <summary>
    /// Interaction logic for DBLogin.xaml
    /// </summary>
    public partial class DBLogin : System.Windows.Window
    {
        /// <summary>
        /// Assigned before the try block, so it holds the latest attempt even when the connection
        /// fails; being static, it outlives this window.
        /// </summary>
        public static string _dbconnectionString;
        public static string _pwd;

        public DBLogin()
        {
            InitializeComponent();
        }

        private async void OkLogin_Click(object sender, RoutedEventArgs e)
        {
            _dbconnectionString = String.Format(@"Data Source={0};Persist Security Info = False; Initial Catalog={1};Pooling = False; Encrypt = True; TrustServerCertificate=False; User ID={2}; Password={3}; Connection Timeout=120;",
                                                                                    textServer.Text, textDBName.Text, textDBUser.Text, textPwd.Password.ToString());
            try
            {
                var dbConn = new SqlHelper($"{_dbconnectionString}");

                if (dbConn.IsConnection)
                {
                    var exeLoc = Environment.CurrentDirectory;
                    var enc = Coder.Encrypt(_dbconnectionString, "dBconnect");
                    // Passing false overwrites any earlier file, so only the newest string
                    // remains.
                    using (var writer = new System.IO.StreamWriter($"{exeLoc}\\connection.settings", false))
                    {
                        await writer.WriteLineAsync(enc);
                    }

                    MessageBox.Show("Удачное соединение", "Message", MessageBoxButton.OK, MessageBoxImage.Information);
                    new logo().Show();
                    Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка подключения к базе данных", "Message", MessageBoxButton.OK, MessageBoxImage.Warning);

            }
        }
    }
}
