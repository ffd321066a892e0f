/*
 * Shows the details of one net position on a mobile report page and, where the user may trade, a
 * link to square it off. Page_Load reads position, product, segment and token from the query
 * string and passes them to GetNetPositionDetails. That method fetches rows from
 * Reports.GetNetPosition into a table shaped by GetNPTable, fills the detail cells from the first
 * row, and hides each row whose cell matches Constants.C_S_EMPTY. Along the way it stores
 * quantities, values, lot and price ratios in instance fields. It then calls GETMTM, which reads
 * those fields, and lastly ShowSquareOffLink, which sets the order-entry hyperlink.
 */
#region NameSpaces

using System;
using FT;
using FT.GenericBL;
using FT.TradingBL;
using FT.TradingBL.LMS;
using System.Web;
using System.Data;
using System.Web.UI;
using FT.Constant;
using System.Web.UI.WebControls;

#endregion

public partial class NetPositionDetailsM : BasePage
{
    #region Variable Declaration
    /// <summary>
    /// The four selection fields are copied from the query string in Page_Load before being passed
    /// on to GetNetPositionDetails.
    /// </summary>
    string strSelPosition = string.Empty;
    string strSelProdType = string.Empty;
    string strSelToken = string.Empty;
    string strSelMktSegId = string.Empty;
    /// <summary>
    /// Holds the report result. Only its first row is displayed.
    /// </summary>
    DataTable dtNetPosition;
    User objUser = null;
    protected string strCSS = string.Empty;
    /// <summary>
    /// GetNetPositionDetails fills these fields and GETMTM reads them, so GETMTM gives a meaningful
    /// result only after those assignments have run. ASP.NET creates a new page instance per
    /// request, so each field starts at 0.
    /// </summary>
    double dSellValue = 0, dNetQty = 0, dRegularLot = 0, dGenNum = 0, dGenDen = 0, dPriceNum = 0, dPriceDen = 0, dBuyValue = 0, dNetPrice = 0, dLtp = 0;
    #endregion

    /// <summary>
    /// Loads data only on the first, non-postback request of a logged-in user; a postback leaves
    /// the page without refreshed details.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (SessionManager.GetLoggedinUser != null && !Page.IsPostBack)
            {
                objUser = SessionManager.GetLoggedinUser;
                strCSS = Utility.IncludeCSS("Details");
                PMUC1.CreatePageMenu("Reports");
                // All four parameters Pos, Prod, SId and Tkn must be present. If any is missing,
                // no position is fetched and the cells keep their markup defaults.
                if (!IsPostBack && Request.QueryString["Pos"] != null && Request.QueryString["Prod"] != null && Request.QueryString["SId"] != null && Request.QueryString["Tkn"] != null)
                {
                    strSelPosition = Request.QueryString["Pos"];
                    strSelProdType = Request.QueryString["Prod"];
                    strSelMktSegId = Request.QueryString["SId"];
                    strSelToken = Request.QueryString["Tkn"];
                    GetNetPositionDetails(strSelPosition, strSelProdType, strSelMktSegId, strSelToken);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading is logged and swallowed, so the page still renders with
            // whatever cells were already filled.
            ErrorLog.WriteLog("NetPositionDetails.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Decides whether hlOE, the square-off hyperlink, is shown and where it points. The link
    /// offers the opposite side of the current net quantity.
    /// </summary>
    public void ShowSquareOffLink(string strNetQty, string strSelProdType, string strToken, string strExch, string strInst)
    {
        try
        {
            string strProductType = string.Empty;
            string strCriteria = String.Empty;

            // Turns the exchange name and instrument back into a segment id for the permission
            // check and the link URL.
            string strSegmentId = CommonMethods.GetMarketSegmentID(strExch, strInst);

            // The criteria string is a pipe-separated list of key=value pairs. For example, net
            // qty "-50" and product "M" give "12=-50|368=M|".
            strCriteria = strCriteria + 12 + "=" + strNetQty + "|";

            strCriteria = strCriteria + 368 + "=" + strSelProdType + "|";

            // Without login permission for this segment the link is hidden, whatever the quantity.
            bool bLoginAllowed = CommonMethods.IsLoginAllowed(SessionManager.GetLoggedinUser.LoginAllowed, strSegmentId);
            if (bLoginAllowed)
            {
                // Products "MP" and "B" never get a square-off link.
                if (strSelProdType == "MP" || strSelProdType == "B")
                    hlOE.Visible = false;
                else
                {
                    // MCX auction instruments (the four AUC constants) also get no link.
                    if (strExch == Constants.C_S_EXCHANGE_MCX && (strInst == Constants.C_S_AUCBI || strInst == Constants.C_S_AUCSO || strInst == Constants.C_S_AUCTBI || strInst == Constants.C_S_AUCTSO))
                    {
                        hlOE.Visible = false;
                    }
                    else if (Convert.ToDouble(strNetQty) > 0)
                    {
                        // A long position (qty > 0) is closed by selling. strProductType is still
                        // empty here and is passed as is.
                        hlOE.NavigateUrl = CommonMethods.GetNavigateUrl("Sell", strToken, strSegmentId, strProductType, 5, strCriteria, SessionManager.GetLoggedinUser.LoginAllowed, "Mobile");
                        hlOE.Visible = true;
                    }
                    else if (Convert.ToDouble(strNetQty) < 0)
                    {
                        // A short position (qty < 0) is closed by buying. A zero quantity matches
                        // neither branch, so hlOE keeps its current visibility.
                        hlOE.NavigateUrl = CommonMethods.GetNavigateUrl("Buy", strToken, strSegmentId, strProductType, 5, strCriteria, SessionManager.GetLoggedinUser.LoginAllowed, "Mobile");
                        hlOE.Visible = true;
                    }
                }
            }
            else
                hlOE.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("NetPositionM.aspx", "ShowSquareOffLink", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }

    /// <summary>
    /// Builds an empty, all-string table whose column names are the keys GetNetPositionDetails
    /// later reads from the row, such as "999", "997" and "SegmentId". The table is passed to
    /// Reports.GetNetPosition as its schema.
    /// </summary>
    private static DataTable GetNPTable()
    {
        string[] strColumnsName = "1|2|31|32|33|34|35|368|43|5|8|900900|991|992|993|994|995|996|997|998|999|Token|SegmentId|Regular Lot|nPriceNum|nPriceDen|nGenNum|nGenDen|nDecimalLocator|PriceTick".Split('|');
        DataTable dtNPTable = new DataTable();
        for (int i = 0; i < strColumnsName.Length; i++)
        {
            dtNPTable.Columns.Add(strColumnsName[i]);
        }
        return dtNPTable;
    }

    /// <summary>
    /// Fetches the selected position and fills the detail rows, then computes MTM and the
    /// square-off link. Cells filled before any exception stay filled.
    /// </summary>
    public void GetNetPositionDetails(string strSelPosition, string strSelProdType, string strSelMktSegId, string strSelToken)
    {
        try
        {
            // Falls back to the session user when called without Page_Load having set objUser.
            if (objUser == null)
                objUser = SessionManager.GetLoggedinUser;

            DataTable dtNPTable = GetNPTable();

            // For delivery product "D" the position argument is forced to "1", whatever the query
            // string held.
            if (strSelProdType == "D")
                strSelPosition = "1";

            // The segment id from the query is converted to its mapped form before the call.
            // Later, the row's segment is converted back to normal form for display and MTM.
            dtNetPosition = Reports.GetNetPosition(objUser.UserInfo.OMConString, strSelPosition, strSelProdType, objUser.UserId, objUser.GroupId,
                                    true, CommonMethods.ConvertToMappedSegmentId(strSelMktSegId), strSelToken, dtNPTable, false, false, 
                                    Constants.RequestProduct.NONE, -1, string.Empty, string.Empty, string.Empty);

            if (dtNetPosition != null)
            {
                // An empty result clears the cells instead of leaving stale or markup text.
                if (dtNetPosition.Rows.Count == 0)
                {
                    tdExch.InnerText = string.Empty;
                    tdInst.InnerText = string.Empty;
                    tdSymbol.InnerText = string.Empty;
                    tdSeries.InnerText = string.Empty;
                    tdExpDate.InnerText = string.Empty;
                    tdStrikePrice.InnerText = string.Empty;
                    tdOptionType.InnerText = string.Empty;
                    tdProductType.InnerText = string.Empty;
                    tdMTM.InnerText = string.Empty;
                    tdLTP.InnerText = string.Empty;
                    tdNetQty.InnerText = string.Empty;
                    tdNetPrice.InnerText = string.Empty;
                    tdNetValue.InnerText = string.Empty;
                    tdBuyQty.InnerText = string.Empty;
                    tdBuyValue.InnerText = string.Empty;
                    tdSellQty.InnerText = string.Empty;
                    tdSellAvg.InnerText = string.Empty;
                    tdSellValue.InnerText = string.Empty;
                }
                else
                {
                    DataRow dr = dtNetPosition.Rows[0];

                    string strqty = dr["999"].ToString().Trim();

                    string strRowMktSegId = dr["1"].ToString().Trim();

                    int iSegmentId = Convert.ToInt32(dr["SegmentId"].ToString());

                    // Segments 512 and 8192 are labelled "EQUITIES" and given expiry "NA". Other
                    // segments take the instrument from column "43" and the expiry from column
                    // "33".
                    string strInstrument = ((iSegmentId == 512) || (iSegmentId == 8192)) ? "EQUITIES" : dr["43"].ToString().Trim();

                    string strDecimalLocator = Convert.ToString(dr["nDecimalLocator"]).Trim();

                    string strSeries = dr["32"].ToString().Trim();

                    string strExpiryDate = ((iSegmentId == 512) || (iSegmentId == 8192)) ? "NA" : dr["33"].ToString().Trim();

                    string strStrikePrice = dr["34"].ToString().Trim();

                    string strOptionType = dr["35"].ToString().Trim();

                    string strProductType = CommonMethods.GetProductTypeText(dr["368"].ToString().Trim(), iSegmentId, objUser.ManagerVersion);

                    // The report returns the last traded price; the profit or loss shown in the MTM
                    // row is computed later by GETMTM.
                    string strLTP = Reports.GetMTMForNetPosition(dtNetPosition, objUser.UserInfo.OFConString, strSelToken, iSegmentId, strDecimalLocator);

                    // dLtp is the LTP converted by ConvertToRe for calculation, while strLTP is
                    // then reformatted for display. GETMTM uses the numeric copy.
                    dLtp = Convert.ToDouble(CommonMethods.ConvertToRe(strLTP, iSegmentId, strDecimalLocator));

                    strLTP = CommonMethods.GetFormattedPrice(strLTP, iSegmentId, strDecimalLocator, string.Empty);

                    // Column "1" holds the mapped segment id, which is converted to normal form to
                    // look up the exchange name.
                    string strExch = CommonMethods.GetExchangeName(CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(strRowMktSegId)));

                    tdExch.InnerText = strExch;

                    if (tdExch.InnerText == Constants.C_S_EMPTY)
                    {
                        trExch.Visible = false;
                    }

                    tdInst.InnerText = strInstrument;
                    if (tdInst.InnerText == Constants.C_S_EMPTY)
                    {
                        trInst.Visible = false;
                    }

                    tdSymbol.InnerText = dr["31"].ToString().Trim();
                    if (tdSymbol.InnerText == Constants.C_S_EMPTY)
                    {
                        trSymbl.Visible = false;
                    }

                    // The C_S_NETPOSITION_XX_TEXT marker is replaced with an empty string before
                    // display; expiry, strike and option type get the same treatment.
                    if (strSeries == Constants.C_S_NETPOSITION_XX_TEXT)
                        strSeries = string.Empty;

                    tdSeries.InnerText = strSeries;

                    if (tdSeries.InnerText == Constants.C_S_EMPTY)
                    {
                        trSeries.Visible = false;
                    }

                    if (strExpiryDate == Constants.C_S_NETPOSITION_XX_TEXT)
                        strExpiryDate = string.Empty;

                    // Auction instruments show "NA" as expiry instead of the row's value.
                    if (strInstrument == Constants.C_S_AUCBI || strInstrument == Constants.C_S_AUCSO || strInstrument == Constants.C_S_AUCTBI || strInstrument == Constants.C_S_AUCTSO)
                        tdExpDate.InnerText = "NA";
                    else
                        tdExpDate.InnerText = strExpiryDate;
                    if (tdExpDate.InnerText == Constants.C_S_EMPTY)
                    {
                        trExpDt.Visible = false;
                    }

                    // Strikes equal to the XX or ZERO marker are blanked, and a strike of "-1"
                    // also hides the row.
                    if (strStrikePrice == Constants.C_S_NETPOSITION_XX_TEXT || strStrikePrice == Constants.C_S_NETPOSITION_ZERO_TEXT)
                        strStrikePrice = string.Empty;

                    tdStrikePrice.InnerText = strStrikePrice;

                    if ((tdStrikePrice.InnerText == Constants.C_S_EMPTY) || (tdStrikePrice.InnerText == "-1"))
                    {
                        trStrikePrice.Visible = false;
                    }

                    if (strOptionType == Constants.C_S_NETPOSITION_XX_TEXT)
                        strOptionType = string.Empty;

                    tdOptionType.InnerText = strOptionType;

                    if (tdOptionType.InnerText == Constants.C_S_EMPTY)
                    {
                        trOptnType.Visible = false;
                    }

                    // Maps short product codes to display text. Any other value from
                    // GetProductTypeText is shown unchanged.
                    if (strProductType == "M")
                        strProductType = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                    else if (strProductType == "D")
                        strProductType = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                    else if (strProductType == "MF")
                        strProductType = Constants.C_S_PRODUCTTYPE_MTF_TEXT;
                    else if (strProductType == "MP")
                        strProductType = Constants.C_S_PRODUCTTYPE_MP_TEXT;
                    else if (strProductType == "PT")
                        strProductType = Constants.C_S_PRODUCTTYPE_PTST_TEXT;


                    tdProductType.InnerText = strProductType;
                    if (tdProductType.InnerText == Constants.C_S_EMPTY)
                    {
                        trProductType.Visible = false;
                    }

                    tdLTP.InnerText = strLTP;
                    if (tdLTP.InnerText == Constants.C_S_EMPTY)
                    {
                        trLTP.Visible = false;
                    }

                    tdNetQty.InnerText = strqty;
                    if (tdNetQty.InnerText == Constants.C_S_EMPTY)
                    {
                        trNetQty.Visible = false;
                    }
                    // Net quantity comes from column "999". A non-numeric value throws here, which
                    // skips MTM and the link.
                    dNetQty = Convert.ToDouble(strqty);

                    tdNetPrice.InnerText = CommonMethods.GetFormattedPriceMNP(dr["997"].ToString().Trim(), iSegmentId, strDecimalLocator);
                    if (tdNetPrice.InnerText == Constants.C_S_EMPTY)
                    {
                        trNetPrice.Visible = false;
                    }
                    // The raw, unformatted net price from column "997" is used only by GETMTM's
                    // segment 7 branch.
                    dNetPrice = Convert.ToDouble(dr["997"].ToString().Trim());


                    // Net value comes from column "998", formatted by segment and decimal locator,
                    // then shown rounded to two decimals.
                    string strTemp = CommonMethods.GetFormattedPriceMNP(dr["998"].ToString().Trim(), iSegmentId, strDecimalLocator);


                    tdNetValue.InnerText = Convert.ToDouble(strTemp).ToString("0.00");
                    if (tdNetValue.InnerText == Constants.C_S_EMPTY)
                    {
                        trNetValue.Visible = false;
                    }


                    tdBuyQty.InnerText = dr["2"].ToString().Trim();
                    if (tdBuyQty.InnerText == Constants.C_S_EMPTY)
                    {
                        trBuyQty.Visible = false;
                    }

                    tdBuyValue.InnerText = Convert.ToDouble(CommonMethods.GetFormattedPriceMNP(dr["993"].ToString().Trim(), iSegmentId, strDecimalLocator)).ToString("0.00");
                    if (tdBuyValue.InnerText == Constants.C_S_EMPTY)
                    {
                        trBuyValue.Visible = false;
                    }

                    // dBuyValue keeps the full formatted value, while the cell shows it rounded to
                    // two decimals.
                    dBuyValue = Convert.ToDouble(CommonMethods.GetFormattedPriceMNP(dr["993"].ToString().Trim(), iSegmentId, strDecimalLocator));

                    tdBuyAvg.InnerText = CommonMethods.GetFormattedPriceMNP(dr["994"].ToString().Trim(), iSegmentId, strDecimalLocator);
                    if (tdBuyAvg.InnerText == Constants.C_S_EMPTY)
                    {
                        trBuyAvg.Visible = false;
                    }

                    tdSellQty.InnerText = dr["5"].ToString().Trim();
                    if (tdSellQty.InnerText == Constants.C_S_EMPTY)
                    {
                        trSellQty.Visible = false;
                    }

                    tdSellAvg.InnerText = CommonMethods.GetFormattedPriceMNP(dr["996"].ToString().Trim(), iSegmentId, strDecimalLocator);
                    if (tdSellAvg.InnerText == Constants.C_S_EMPTY)
                    {
                        trSellAvg.Visible = false;
                    }

                    strTemp = CommonMethods.GetFormattedPriceMNP(dr["995"].ToString().Trim(), iSegmentId, strDecimalLocator);
                    tdSellValue.InnerText = Convert.ToDouble(strTemp).ToString("0.00");
                    
                    if (tdSellValue.InnerText == Constants.C_S_EMPTY)
                    {
                        trSellVal.Visible = false;
                    }
                    // dSellValue likewise keeps the unrounded formatted value from column "995".
                    dSellValue = Convert.ToDouble(strTemp);

                    // The lot size and the general and price numerator/denominator pairs feed the
                    // multiplier in GETMTM.
                    dRegularLot = Convert.ToDouble(dr["Regular Lot"].ToString().Trim());

                    dGenNum = Convert.ToDouble(dr["nGenNum"].ToString().Trim());
                    dGenDen = Convert.ToDouble(dr["nGenDen"].ToString().Trim());
                    dPriceNum = Convert.ToDouble(dr["nPriceNum"].ToString().Trim());
                    dPriceDen = Convert.ToDouble(dr["nPriceDen"].ToString().Trim());

                    // MTM receives the segment id in normal form, which is what GETMTM's segment
                    // checks compare against.
                    tdMTM.InnerText = GETMTM(dLtp, CommonMethods.ConvertFromMappedSegmentIdToNormal(iSegmentId)).ToString("0.00");

                    if (tdMTM.InnerText == Constants.C_S_EMPTY)
                    {
                        trMTM.Visible = false;
                    }

                    // Passes the product code from the query string, not the display text, along
                    // with the instrument resolved above.
                    ShowSquareOffLink(strqty, strSelProdType, strSelToken, strExch, strInstrument);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("NetPositionM.aspx", "GetNetPositionDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Computes mark-to-market profit or loss from the instance fields set in
    /// GetNetPositionDetails, choosing a formula by segment id.
    /// </summary>
    public double GETMTM(double dLTP, int iMktSegID)
    {
        double dLMTM = 0;
        try
        {
            // MTM is 0 when either the dLtp field or the dLTP argument is 0. From
            // GetNetPositionDetails both hold the same value.
            if ((dLtp == 0) || (dLTP == 0))
            {
                dLMTM = 0;
            }
            else if ((iMktSegID == 5) || (iMktSegID == 21)
                || (iMktSegID == 19) || (iMktSegID == 25)
                || (iMktSegID == 9) || (iMktSegID == 11))
            {
                // Realised and open value scaled by lot size and both ratios. Example: sell 0, qty
                // 2, LTP 55, lot 100, gen 1/1, price 1/100 gives 0 + 2*55*100*0.01 - 100 = 10 when
                // buy value is 100.
                dLMTM = dSellValue + dNetQty * dLtp * dRegularLot * (dGenNum / dGenDen * dPriceNum / dPriceDen) - dBuyValue;
            }
            else if ((iMktSegID == 2) || (iMktSegID == 4))
            {
                // Plain value difference. Example: buy value 10000, sell value 5000, qty 10, LTP
                // 510 gives 5000 + 5100 - 10000 = 100.
                dLMTM = dSellValue + dNetQty * dLtp - dBuyValue;
            }
            else if (iMktSegID == 7)
            {
                // Uses only the open quantity against the net price. Example: qty 4, LTP 12, net
                // price 10, price 1000/1 gives 4*2*1000 = 8000.
                dLMTM = dNetQty * (dLtp - dNetPrice) * dPriceNum / dPriceDen;
            }
            else
            {
                // All other segments use the same plain formula as segments 2 and 4.
                dLMTM = dSellValue + dNetQty * dLtp - dBuyValue;
            }
            return dLMTM;
        }
        catch (Exception)
        { }
        // A zero denominator in double arithmetic yields Infinity or NaN rather than an exception.
        // Any exception that does occur is swallowed, and the value computed so far is returned.
        return dLMTM;
    }
}
