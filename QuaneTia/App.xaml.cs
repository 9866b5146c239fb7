/*
 * Lets only one copy of the application run, then reads the encrypted connection string from
 * connection.settings in the current working directory and tries to open the database with it. A
 * working connection leads to the logo window. A missing settings file, or an exception while
 * connecting, leads to the DBLogin window instead.
 */
using QuaneTia.Core;
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace QuaneTia;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public sealed partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    public static App Current => (App)Application.Current;

    public IServiceCollection Services { get; }
    private async void Application_Startup(object sender, StartupEventArgs e)
    {
        Process proc = Process.GetCurrentProcess();
        // The running process matches its own name too, so a count above one means another
        // instance with the same process name is already running.
        if (Process.GetProcesses().Where(p => p.ProcessName == proc.ProcessName).Count() > 1)
        {
            MessageBox.Show("Приложение уже запущено");
            App.Current.Shutdown();
            return;
        }

        var currentDir = Environment.CurrentDirectory;
        if (File.Exists(currentDir + "\\connection.settings"))
        {
            using (StreamReader sr = new StreamReader(currentDir + "\\connection.settings"))
            {
                // The file and the key are the same ones AppDbContext decrypts, so the startup
                // check and the data context use one connection string.
                var cString = Coder.Decrypt(await sr.ReadToEndAsync(), "dBconnect");
                try
                {
                    SqlHelper sh = new SqlHelper(cString);
                    // If IsConnection is false and nothing throws, neither window is opened on
                    // this path.
                    if (sh.IsConnection)
                    {
                        new logo().Show();
                    }
                }
                catch
                {
                    new DBLogin().Show();
                }
            }


        }
        else
        {
            new DBLogin().Show();
            return;
        }



    }
}
