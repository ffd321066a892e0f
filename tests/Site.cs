using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;

/// <summary>
/// One browser session on the site that start.sh runs, with a token of its own: writes its rows into the
/// site's database, signs in through stubs/Login.aspx and opens the details page.
/// </summary>
class Site
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    static readonly string ConString = XDocument.Load(Path.Combine(Root, "Web.config")).Descendants("add")
        .First(a => (string)a.Attribute("name") == "OM").Attribute("connectionString").Value;
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/")
    };
    public readonly string Token = Guid.NewGuid().ToString("N");

    /// <summary>A long option on NSE derivatives (mapped 1024), every field filled; values override columns.</summary>
    public void Insert(params (string Column, object Value)[] values)
    {
        var row = new Dictionary<string, object>
        {
            ["user_id"] = "U1", ["group_id"] = "G1", ["position"] = "0", ["product_type"] = "M", ["segment_id"] = 1024,
            ["token"] = Token, ["instrument"] = "OPTSTK", ["symbol"] = "ACME", ["series"] = "S1", ["expiry_date"] = "30DEC2026",
            ["strike_price"] = "600", ["option_type"] = "CE", ["buy_qty"] = 2, ["buy_value"] = 1000, ["buy_avg"] = 500,
            ["sell_qty"] = 0, ["sell_value"] = 0, ["sell_avg"] = 0, ["net_qty"] = 2, ["net_price"] = 500, ["net_value"] = -1000,
            ["regular_lot"] = 1, ["price_num"] = 1, ["price_den"] = 1, ["gen_num"] = 1, ["gen_den"] = 1, ["decimal_locator"] = 100
        };
        foreach (var (column, value) in values)
            row[column] = value ?? DBNull.Value;
        Execute($"INSERT INTO net_position ({string.Join(", ", row.Keys)}) VALUES ({string.Join(", ", row.Keys.Select(k => "@" + k))})", row);
    }

    /// <summary>The last traded price, in paise, of this token on a mapped segment.</summary>
    public void InsertLtp(int segmentId, long ltp) =>
        Execute("INSERT INTO last_traded_price VALUES (@segment, @token, @ltp)",
            new Dictionary<string, object> { ["segment"] = segmentId, ["token"] = Token, ["ltp"] = ltp });

    static void Execute(string sql, Dictionary<string, object> parameters)
    {
        using var connection = new NpgsqlConnection(ConString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        command.ExecuteNonQuery();
    }

    public Task<string> Get(string path) => client.GetStringAsync(path);

    public async Task<Site> SignIn(int loginAllowed = -1)
    {
        await Get($"stubs/Login.aspx?UserId=U1&GroupId=G1&LoginAllowed={loginAllowed}&ManagerVersion=1");
        return this;
    }

    public Task<string> Open(string product = "M", string segmentId = "2", string position = "0") =>
        Get($"src/NetPositionDetailsM.aspx?Pos={position}&Prod={product}&SId={segmentId}&Tkn={Token}");

    /// <summary>The text of the element with that id, null when it is not shown.</summary>
    public static string Cell(string html, string id)
    {
        var match = Regex.Match(html, $"id=\"{id}\"[^>]*>([^<]*)<");
        return match.Success ? match.Groups[1].Value : null;
    }

    public static string SquareOffLink(string html) =>
        WebUtility.HtmlDecode(Regex.Match(html, "id=\"hlOE\" href=\"([^\"]*)\"").Groups[1].Value);
}
