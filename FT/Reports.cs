/*
 * Reads net position data from two PostgreSQL databases through Npgsql. GetNetPosition queries the
 * OM database and fills the caller's DataTable, naming each column by the key the page reads.
 * GetMTMForNetPosition reads one last traded price from the OF database. Both match segment_id
 * against the mapped segment id, such as 1024 for NSE derivatives, so a normal id like 2 has to go
 * through ConvertToMappedSegmentId first. Each call opens and disposes its own connection.
 */
using System.Data;
using FT.Constant;
using Npgsql;

namespace FT.TradingBL.LMS
{
    public static class Reports
    {
        /// <summary>
        /// Fills dtNPTable, whose columns are the page's keys, with the OM database's rows for the user, group,
        /// position, product type, mapped segment id and token, and returns it.
        /// </summary>
        public static DataTable GetNetPosition(string strConString, string strPosition, string strProductType, string strUserId, string strGroupId,
            bool bFlag1, int iMappedSegId, string strToken, DataTable dtNPTable, bool bFlag2, bool bFlag3,
            Constants.RequestProduct requestProduct, int iNumber, string str1, string str2, string str3)
        {
            // segment_id is selected twice, as "1" and as "SegmentId". Every input is bound as a
            // parameter and is never spliced into this text.
            const string strSql = @"SELECT segment_id AS ""1"", buy_qty AS ""2"", symbol AS ""31"", series AS ""32"", expiry_date AS ""33"",
                strike_price AS ""34"", option_type AS ""35"", product_type AS ""368"", instrument AS ""43"", sell_qty AS ""5"",
                buy_value AS ""993"", buy_avg AS ""994"", sell_value AS ""995"", sell_avg AS ""996"", net_price AS ""997"",
                net_value AS ""998"", net_qty AS ""999"", token AS ""Token"", segment_id AS ""SegmentId"", regular_lot AS ""Regular Lot"",
                price_num AS ""nPriceNum"", price_den AS ""nPriceDen"", gen_num AS ""nGenNum"", gen_den AS ""nGenDen"",
                decimal_locator AS ""nDecimalLocator""
                FROM net_position WHERE user_id = @user AND group_id = @group AND position = @position
                AND product_type = @product AND segment_id = @segment AND token = @token";
            // No Open call is needed here, because NpgsqlDataAdapter.Fill opens a closed
            // connection and closes it again.
            using (NpgsqlConnection con = new NpgsqlConnection(strConString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(strSql, con))
            {
                cmd.Parameters.AddWithValue("user", strUserId);
                cmd.Parameters.AddWithValue("group", strGroupId);
                cmd.Parameters.AddWithValue("position", strPosition);
                cmd.Parameters.AddWithValue("product", strProductType);
                cmd.Parameters.AddWithValue("segment", iMappedSegId);
                cmd.Parameters.AddWithValue("token", strToken);
                // Fill appends the matching rows to the table passed in and adds any alias columns
                // the table lacks. When nothing matches, the table comes back with no new rows.
                new NpgsqlDataAdapter(cmd).Fill(dtNPTable);
            }
            return dtNPTable;
        }

        /// <summary>The last traded price, in the feed's units, that the OF database holds; "0" when it holds none.</summary>
        public static string GetMTMForNetPosition(DataTable dtNetPosition, string strOFConString, string strToken, int iMappedSegId, string strDecimalLocator)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(strOFConString))
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT ltp FROM last_traded_price WHERE segment_id = @segment AND token = @token", con))
            {
                cmd.Parameters.AddWithValue("segment", iMappedSegId);
                cmd.Parameters.AddWithValue("token", strToken);
                // ExecuteScalar, unlike Fill, needs the connection to be open.
                con.Open();
                // ExecuteScalar gives null when no row matches, and that becomes "0". A row whose
                // ltp is NULL gives DBNull instead, whose text is empty.
                return (cmd.ExecuteScalar() ?? "0").ToString();
            }
        }
    }
}
