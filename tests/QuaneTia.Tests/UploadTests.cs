/*
 * Checks SchPair.getSchPeriods: a surcharge of 15 over 10–20 Jan cuts a 1–31 Jan season into
 * pieces priced 0, 15 and 0. Shortening the season to 1–5 Jan, which the surcharge does not touch,
 * gives no pieces.
 */
using QuaneTia.Models;
using Xunit;

namespace QuaneTia.Tests;

public class UploadTests
{
    [Fact]
    public void SurchargesCutTheSeasonIntoPricedPeriods()
    {
        var contract = new Contract();
        contract.Surcharges.Add(new Surcharg { startdate = new DateTime(2024, 1, 10), enddate = new DateTime(2024, 1, 20), price = 15 });
        var room = new RoomContract { Contract = contract, startseason = new DateTime(2024, 1, 1), endseason = new DateTime(2024, 1, 31) };

        var periods = SchPair.getSchPeriods(room).Select(p => (p.Start.Day, p.End.Day, p.Price)).ToList();
        Assert.Equal(new[] { (1, 9, 0f), (10, 20, 15f), (21, 31, 0f) }, periods);

        room.endseason = new DateTime(2024, 1, 5);
        Assert.Empty(SchPair.getSchPeriods(room));
    }
}
