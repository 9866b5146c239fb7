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
            // The package path and the install folder are quoted so a path with spaces stays one
            // argument; no shell runs, so %USERPROFILE% is expanded here. MSIINSTALLPERUSER=1
            // requests a per-user install.
            var targetDir = Environment.ExpandEnvironmentVariables("%USERPROFILE%\\Jaldalix");
            proc.StartInfo.Arguments = "/i \"" + CurrentPath + "\" TARGETDIR=\"" + targetDir + "\" MSIINSTALLPERUSER=1";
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
