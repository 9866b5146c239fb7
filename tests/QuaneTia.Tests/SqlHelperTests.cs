/*
 * Tests the results SqlHelper computes without a server: the bonus-night special XML from
 * CreateSnSH, the progress reports of SendSamoCostsAsync, and the room type codes and placement
 * names that ContractEx gives.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using Xunit;

namespace QuaneTia.Tests;

// SqlHelper's SQL needs a back-office server; these are the rules it computes without one.
public class SqlHelperTests
{
    [Fact]
    public void BonusNightSpecialSplitsTheNoteIntoContiguousNightRanges()
    {
        var cn = new Contract
        {
            Spo = new ContractSpo { BonusNote = "[7,1]\n[14,2]\n[10,1]", BOOKINGPERIODSTART = new DateTime(2025, 1, 1), BOOKINGPERIODEND = new DateTime(2025, 2, 1) },
            RoomContracts = { new RoomContract { startseason = new DateTime(2025, 3, 1), endseason = new DateTime(2025, 4, 1) } }
        };
        // The packet, partner and cost-offer keys 5, 9 and 42 appear as plain XML, while the night
        // ranges sit inside as escaped text, hence the &gt; and &lt; in the asserts.
        var xml = new SqlHelper("").CreateSnSH(cn, new CostOffer { CO_PKKey = 5, CO_PartnerKey = 9 }, 42);

        Assert.Contains("<PacketKey>5</PacketKey><PartnerKey>9</PartnerKey><CostOfferKeys><int>42</int>", xml);
        // pay 1 night of up to 7 (the smallest first number of group 1), then 2 of 8..14
        Assert.Contains("NightsFrom&gt;1&lt;/NightsFrom&gt;&lt;NightsTo&gt;7&lt;/NightsTo&gt;&lt;NightValue&gt;1&lt;", xml);
        // The ranges are contiguous: this one starts at 8, the night after the first range's
        // NightsTo of 7, and ends at 14 from the line [14,2].
        Assert.Contains("NightsFrom&gt;8&lt;/NightsFrom&gt;&lt;NightsTo&gt;14&lt;/NightsTo&gt;&lt;NightValue&gt;2&lt;", xml);
    }

    [Fact]
    public async Task SamoExportReportsEachRoomWithCityHotelAndRoomPercentages()
    {
        var city = new CityEx { cityname = "Phuket", Hotels =
        {
            new HotelEx { hotelname = "A", RoomCategoryEx = { new RoomCategoryEx { roomcategoryname = "Std" }, new RoomCategoryEx { roomcategoryname = "Dlx" } } },
            new HotelEx { hotelname = "B", RoomCategoryEx = { new RoomCategoryEx { roomcategoryname = "Std" } } },
        } };
        var helper = new SqlHelper("");
        var reports = new List<(string, double, double, double)>();
        // Each report gives a label and the percentage done of cities, of hotels within the city
        // and of rooms within the hotel.
        helper.Update += (msg, c, h, r) => reports.Add((msg, c, h, r));

        // The first argument is null and the settings and lists are empty, yet the call is
        // expected to return true and still report every room.
        Assert.True(await helper.SendSamoCostsAsync(null!, new List<CityEx> { city }, new SSettings(), new List<HPlacement>(), new List<spoType>()));
        // There is one city, so its share is always 100. Hotel A is 1 of 2 hotels, giving 50, and
        // B gives 100. A's two rooms give 50 and then 100, and B's single room gives 100.
        Assert.Equal(new[] { ("Phuket / A / Std", 100d, 50d, 50d), ("Phuket / A / Dlx", 100d, 50d, 100d), ("Phuket / B / Std", 100d, 100d, 100d) }, reports);
    }

    [Theory]
    [InlineData(1, 0, "SGL")]
    [InlineData(1, 1, "DBL")]
    [InlineData(3, 0, "TRPL")]
    [InlineData(4, 0, "QDRPL")]
    [InlineData(4, 1, "5Adult")]
    public void RoomTypeCodeCountsAdultsOnExtraBeds(int adult, int adultExb, string code)
    {
        // From the cases, the code follows adult plus adult_exb: 1 gives SGL, 2 DBL, 3 TRPL, 4
        // QDRPL, and 4+1 gives "5Adult".
        var contract = new ContractEx { adult = adult, adult_exb = adultExb, child = 0, child_abf = 0, child_exb = 0 };
        Assert.Equal(code, contract.GetRoomType().roomcategoryname);
    }

    [Theory]
    [InlineData(2, 0, 0, 0, 0, "2ad")]
    [InlineData(2, 1, 1, 1, 0, "3ad with 1ex.bed+2chd(2-12) with 1ex.bed and 1w/o bed")]
    [InlineData(2, 0, 0, 1, 0, "2ad+1chd(2-12) with 1w/o bed")]
    public void PlacementNameSplitsChildrenOnExtraBedsAndWithoutBed(int adult, int adultExb, int child, int childAbf, int childExb, string name)
    {
        var contract = new ContractEx { adult = adult, adult_exb = adultExb, child = child, child_abf = childAbf, child_exb = childExb };
        // The arguments 2 and 12 become "chd(2-12)". From the cases, child counts children on
        // extra beds and child_abf those without a bed, so 1 and 1 give "2chd(2-12) with 1ex.bed
        // and 1w/o bed".
        Assert.Equal(name, contract.GetRoomPlacement(2, 12));
    }
}
