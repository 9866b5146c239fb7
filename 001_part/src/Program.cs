using System;
using System.Diagnostics;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        if (args == null || args.Length == 0)
        {
            Console.WriteLine("Не указан путь к пакету инсталяции QuaneTia.msi");
            return;
        }
        if (File.Exists(args[0]))
        {
            Process proc = new Process();
            var CurrentPath  = Path.Combine(args[0]);
            proc.StartInfo.FileName = "msiexec.exe";
            // The package path is quoted so a path with spaces stays one argument;
            // MSIINSTALLPERUSER=1 requests a per-user install.
            proc.StartInfo.Arguments = "/i \"" + CurrentPath + "\" TARGETDIR=%USERPROFILE%\\Jaldalix MSIINSTALLPERUSER=1";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = false;
            // Main returns without waiting for msiexec, so installation continues after the tool
            // exits.
            proc.Start();
            return;
        }
        Console.WriteLine("Файл не найден " + args[0]);
    }
}
