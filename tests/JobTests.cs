/*
 * End-to-end tests that sign in through Site, seed net_position and last_traded_price rows under a
 * fresh token, fetch the mobile net position details page and check its HTML. Each test covers one
 * job: the shown fields, the MTM figure, the square-off link, the page frame, no lookup without a
 * user or token, and error logging.
 */
using Xunit;

/// <summary>One test a job of the page, through the running site.</summary>
public class JobTests
{
    [Fact]
    public async Task PositionDetailsShowEveryField()
    {
        var site = await new Site().SignIn();
        site.Insert();
        // With decimal locator 100, an LTP of 60000 is shown as 600.00.
        site.InsertLtp(1024, 60000);

        var html = await site.Open();

        // Amounts carry two decimals because locator 100 has two zeros, and product M shows as
        // Margin.
        var expected = new Dictionary<string, string>
        {
            ["tdExch"] = "NSE", ["tdInst"] = "OPTSTK", ["tdSymbol"] = "ACME", ["tdSeries"] = "S1", ["tdExpDate"] = "30DEC2026",
            ["tdStrikePrice"] = "600", ["tdOptionType"] = "CE", ["tdProductType"] = "Margin", ["tdLTP"] = "600.00",
            ["tdNetQty"] = "2", ["tdNetPrice"] = "500.00", ["tdNetValue"] = "-1000.00", ["tdBuyQty"] = "2",
            ["tdBuyValue"] = "1000.00", ["tdBuyAvg"] = "500.00", ["tdSellQty"] = "0", ["tdSellAvg"] = "0.00", ["tdSellValue"] = "0.00"
        };
        foreach (var (id, text) in expected)
            Assert.Equal(text, Site.Cell(html, id));
    }

    [Fact]
    public async Task MtmIsProfitFromLastTradedPrice()
    {
        var site = await new Site().SignIn();
        site.Insert(("sell_value", 300), ("net_qty", 1));
        site.InsertLtp(1024, 65050);

        // Derivatives: sell value + net qty * LTP - buy value = 300 + 650.50 - 1000.
        Assert.Equal("-49.50", Site.Cell(await site.Open(), "tdMTM"));
    }

    [Fact]
    public async Task SquareOffLinkTakesTheOppositeSide()
    {
        // Each Site has its own token, so the long row and the short row are separate positions
        // under the same user.
        var longSite = await new Site().SignIn();
        longSite.Insert();
        var shortSite = await new Site().SignIn();
        shortSite.Insert(("net_qty", -3));

        // The side is the opposite of the net quantity's sign: 2 gives Sell and -3 gives Buy.
        // Criteria is the URL-encoded "12=2|368=M|", with %3d for '=' and %7c for '|'.
        Assert.Equal($"OrderEntryM.aspx?Side=Sell&Tkn={longSite.Token}&SId=2&Prod=&Num=5&Criteria=12%3d2%7c368%3dM%7c",
            Site.SquareOffLink(await longSite.Open()));
        Assert.Equal($"OrderEntryM.aspx?Side=Buy&Tkn={shortSite.Token}&SId=2&Prod=&Num=5&Criteria=12%3d-3%7c368%3dM%7c",
            Site.SquareOffLink(await shortSite.Open()));
    }

    [Fact]
    public async Task PageFrameHasMenuAndStylesheet()
    {
        var site = await new Site().SignIn();

        var html = await site.Open();

        Assert.Equal("Reports", Site.Cell(html, "PMUC1_lblMenu"));
        Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" href=\"/CSS/Details.css\" />", html);
        Assert.Contains(".Details", await site.Get("CSS/Details.css"));
    }

    [Fact]
    public async Task NothingIsLookedUpWithoutUserOrQueryValue()
    {
        // This Site has not signed in yet, so its first Open runs with no user in the session.
        var site = new Site();
        site.Insert();

        var anonymous = await site.Open();
        await site.SignIn();
        var withoutToken = await site.Get("src/NetPositionDetailsM.aspx?Pos=0&Prod=M&SId=2");

        // Cell returns null for an absent element, so "" means the element was rendered with no
        // text.
        Assert.Equal("", Site.Cell(anonymous, "tdSymbol"));
        Assert.Equal("", Site.Cell(anonymous, "PMUC1_lblMenu"));
        Assert.Equal("", Site.Cell(withoutToken, "tdSymbol"));
    }

    [Fact]
    public async Task ErrorIsLoggedWithStackTrace()
    {
        var site = await new Site().SignIn();
        // A null value stores DBNull in net_qty, and the test expects the page to log an error for
        // it.
        site.Insert(("net_qty", null));
        var log = Path.Combine(Site.Root, "App_Data", "ErrorLog.txt");
        // Only text appended after this length is read, so entries from earlier runs cannot
        // satisfy the asserts.
        var before = File.Exists(log) ? new FileInfo(log).Length : 0;

        await site.Open();

        using var reader = new StreamReader(log);
        reader.BaseStream.Seek(before, SeekOrigin.Begin);
        var added = reader.ReadToEnd();
        Assert.Contains("NetPositionM.aspx GetNetPositionDetails: ", added);
        Assert.Contains("at NetPositionDetailsM.GetNetPositionDetails", added);
    }
}
