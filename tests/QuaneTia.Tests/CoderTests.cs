/*
 * Checks that Coder.Encrypt with a key changes a connection string, Cyrillic text included, and
 * that Decrypt with the same key restores it exactly.
 */
using QuaneTia.Core;
using Xunit;

namespace QuaneTia.Tests;

public class CoderTests
{
    [Fact]
    public void ConnectionStringSurvivesEncryptThenDecrypt()
    {
        var cs = "Data Source=srv;Initial Catalog=Ил;User ID=sa;Password=p@ss;Connection Timeout=120";
        var stored = Coder.Encrypt(cs, "dBconnect");
        Assert.NotEqual(cs, stored);
        Assert.Equal(cs, Coder.Decrypt(stored, "dBconnect"));
    }
}
