/*
 * Runs the built updater.dll through dotnet with its output captured, the stubs folder first on
 * PATH and, optionally, USERPROFILE replaced. It then checks what is printed: a message when no
 * path is given, another when the file is missing, and the msiexec arguments otherwise.
 */
using System.Diagnostics;
using Xunit;

namespace QuaneTia.Tests;

// Runs the built updater as a user would, with stubs/ (the msiexec.exe stand-in) first on PATH.
public class UpdaterTests
{
    static string Run(params string[] args) => RunWithProfile(null, args);

    static string RunWithProfile(string? profile, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "updater.dll"));
        foreach (var a in args) start.ArgumentList.Add(a);
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent!;
        start.Environment["PATH"] = Path.Combine(dir.FullName, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
        if (profile != null) start.Environment["USERPROFILE"] = profile;
        using var proc = Process.Start(start)!;
        // Output is read to the end before WaitForExit, so a full pipe cannot block the child
        // process.
        var output = proc.StandardOutput.ReadToEnd();
        proc.WaitForExit();
        return output;
    }

    [Fact]
    public void NoArgumentAsksForThePackagePath() =>
        Assert.Equal("Не указан путь к пакету инсталяции QuaneTia.msi", Run().Trim());

    [Fact]
    public void MissingPackageIsReported()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msi");
        Assert.Equal("Файл не найден " + path, Run(path).Trim());
    }

    [Fact]
    public void ExistingPackageStartsMsiexecWithThePathAndTheExpandedInstallFolderEachAsOneArgument()
    {
        // The folder names contain spaces, so finding each path on a line of its own shows it was
        // passed as one argument.
        var dir = Directory.CreateTempSubdirectory("up date ").FullName;
        var path = Path.Combine(dir, "QuaneTia.msi");
        File.WriteAllText(path, "");
        var profile = Directory.CreateTempSubdirectory("user profile ").FullName;
        var lines = RunWithProfile(profile, path).Trim().Split('\n');
        // The msiexec on PATH prints "msiexec" with the argument count 4, then one argument per
        // line. The install folder is the replaced profile plus \Jaldalix.
        Assert.Equal(new[] { "msiexec 4", "/i", path, "TARGETDIR=" + profile + "\\Jaldalix", "MSIINSTALLPERUSER=1" }, lines);
    }
}
