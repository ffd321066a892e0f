/*
 * Theories over single rules of the details page. Each one seeds a net_position row with one or a
 * few columns overridden and checks one cell or element of the returned HTML. They cover the MTM
 * formula per segment, instrument and expiry on cash and auction rows, rows hidden for placeholder
 * values, product type labels, the cases that hide the square-off link, and a lookup that finds
 * nothing.
 */
using Xunit;

/// <summary>The rules, branches and error paths that the page's jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Every data cell id on the page. The empty-lookup test expects each of these to be present
    /// with no text.
    /// </summary>
    static readonly string[] Cells =
    {
        "tdExch", "tdInst", "tdSymbol", "tdSeries", "tdExpDate", "tdStrikePrice", "tdOptionType", "tdProductType", "tdMTM", "tdLTP",
        "tdNetQty", "tdNetPrice", "tdNetValue", "tdBuyQty", "tdBuyValue", "tdBuyAvg", "tdSellQty", "tdSellAvg", "tdSellValue"
    };

    /// <summary>
    /// Each segment is a mapped id paired with its normal id from CommonMethods' table, such as 32
    /// with 5 for MCX. The segmentId value is what goes into the query string.
    /// </summary>
    [Theory]
    [InlineData(32, "5", 60000, 10, 2, 3, 2, 0, 1000, "71000.00")]   // MCX: 0 + 2 * 600 * 10 * (2/1 * 3/1) - 1000
    [InlineData(128, "7", 60000, 1, 1, 3, 2, 0, 1000, "600.00")]     // segment 7: 2 * (600 - 500) * 3/1
    [InlineData(512, "1", 24000, 1, 1, 1, -2, 500, 400, "-380.00")]  // the default, a cash segment: 500 + (-2 * 240) - 400
    [InlineData(1024, "2", 0, 1, 1, 1, 2, 0, 1000, "0.00")]          // no last traded price
    public async Task MtmFormulas(int segment, string segmentId, long ltp, int lot, int genNum, int priceNum,
        int netQty, int sellValue, int buyValue, string mtm)
    {
        var site = await new Site().SignIn();
        site.Insert(("segment_id", segment), ("regular_lot", lot), ("gen_num", genNum), ("price_num", priceNum),
            ("net_qty", netQty), ("sell_value", sellValue), ("buy_value", buyValue));
        // An ltp of 0 inserts no price row, so GetMTMForNetPosition falls back to "0" and the
        // expected MTM is 0.00.
        if (ltp != 0)
            site.InsertLtp(segment, ltp);

        Assert.Equal(mtm, Site.Cell(await site.Open(segmentId: segmentId), "tdMTM"));
    }

    /// <summary>
    /// The two cash segments, mapped 512 and 8192, show EQUITIES in place of the instrument. An
    /// auction code is shown as it is. All three cases show NA for expiry.
    /// </summary>
    [Theory]
    [InlineData(512, "1", "OPTSTK", "EQUITIES", "NSE")]
    [InlineData(8192, "3", "OPTSTK", "EQUITIES", "BSE")]
    [InlineData(1024, "2", "AUCBI", "AUCBI", "NSE")]
    public async Task CashSegmentsAndAuctionsShowNoExpiry(int segment, string segmentId, string instrument, string shown, string exchange)
    {
        var site = await new Site().SignIn();
        site.Insert(("segment_id", segment), ("instrument", instrument));

        var html = await site.Open(segmentId: segmentId);

        Assert.Equal(exchange, Site.Cell(html, "tdExch"));
        Assert.Equal(shown, Site.Cell(html, "tdInst"));
        Assert.Equal("NA", Site.Cell(html, "tdExpDate"));
    }

    [Theory]
    [InlineData("series", "XX", "trSeries")]
    [InlineData("expiry_date", "XX", "trExpDt")]
    [InlineData("strike_price", "XX", "trStrikePrice")]
    [InlineData("strike_price", "0", "trStrikePrice")]
    [InlineData("strike_price", "-1", "trStrikePrice")]
    [InlineData("option_type", "XX", "trOptnType")]
    [InlineData("symbol", "", "trSymbl")]
    public async Task PlaceholderOrEmptyValuesHideTheirRow(string column, string value, string row)
    {
        var site = await new Site().SignIn();
        site.Insert((column, value));

        var html = await site.Open();

        // The net quantity row must still be present, which proves the page rendered the position
        // and hid only the one row.
        Assert.Contains("id=\"trNetQty\"", html);
        Assert.DoesNotContain($"id=\"{row}\"", html);
    }

    /// <summary>
    /// Only D on mapped 512 gets Delivery; on 1024, GetProductTypeText turns it into Carry Forward.
    /// An unlisted code such as CO is shown as it is.
    /// </summary>
    [Theory]
    [InlineData("M", 1024, "2", "Margin")]
    [InlineData("D", 512, "1", "Delivery")]
    [InlineData("D", 1024, "2", "Carry Forward")]
    [InlineData("MF", 1024, "2", "MTF")]
    [InlineData("MP", 1024, "2", "Margin Plus")]
    [InlineData("PT", 1024, "2", "PTST")]
    [InlineData("CO", 1024, "2", "CO")]
    public async Task ProductTypeTexts(string product, int segment, string segmentId, string text)
    {
        var site = await new Site().SignIn();
        // Product D is always looked up as position 1, whatever Pos says.
        site.Insert(("product_type", product), ("segment_id", segment), ("position", product == "D" ? "1" : "0"));

        Assert.Equal(text, Site.Cell(await site.Open(product, segmentId, "0"), "tdProductType"));
    }

    [Theory]
    [InlineData("MP", "MCX", 32, "5", -1, 2)]
    [InlineData("B", "NSE", 1024, "2", -1, 2)]
    [InlineData("M", "MCX", 32, "5", -1, 2, "AUCSO")]
    [InlineData("M", "NSE", 1024, "2", 512, 2)]
    [InlineData("M", "NSE", 1024, "2", -1, 0)]
    public async Task SquareOffLinkHidden(string product, string exchange, int segment, string segmentId, int loginAllowed, int netQty,
        string instrument = "FUTCOM")
    {
        // A value of -1 sets every bit, so the segment check in IsLoginAllowed passes. In the
        // fourth case, 512 & 1024 is 0, so the check fails.
        var site = await new Site().SignIn(loginAllowed);
        site.Insert(("product_type", product), ("segment_id", segment), ("instrument", instrument), ("net_qty", netQty));

        var html = await site.Open(product, segmentId);

        // Checking the exchange proves the row was found, so the link's absence comes from the
        // rule under test.
        Assert.Equal(exchange, Site.Cell(html, "tdExch"));
        Assert.DoesNotContain("id=\"hlOE\"", html);
    }

    [Fact]
    public async Task EmptyLookupLeavesEveryCellEmpty()
    {
        // No row is inserted for this Site's token.
        var site = await new Site().SignIn();

        var html = await site.Open();

        Assert.All(Cells, id => Assert.Equal("", Site.Cell(html, id)));
    }
}
