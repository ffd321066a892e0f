using System;
using System.Linq;
using System.Web;
using FT.Constant;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        // Normal segment id, mapped segment id (one bit each), exchange, and whether it is cash.
        static readonly (int Normal, int Mapped, string Exchange, bool Cash)[] Segments =
        {
            (1, 512, "NSE", true), (2, 1024, "NSE", false), (3, 8192, "BSE", true),
            (4, 16384, "BSE", false), (5, 32, "MCX", false), (7, 128, "NCDEX", false)
        };

        /// <summary>An id outside the table converts to itself.</summary>
        public static int ConvertToMappedSegmentId(string strNormalSegId)
        {
            int iNormal = Convert.ToInt32(strNormalSegId);
            return Segments.Where(s => s.Normal == iNormal).Select(s => s.Mapped).DefaultIfEmpty(iNormal).First();
        }

        public static int ConvertFromMappedSegmentIdToNormal(int iMappedSegId)
        {
            return Segments.Where(s => s.Mapped == iMappedSegId).Select(s => s.Normal).DefaultIfEmpty(iMappedSegId).First();
        }

        public static string GetExchangeName(int iNormalSegId)
        {
            return Segments.Where(s => s.Normal == iNormalSegId).Select(s => s.Exchange).DefaultIfEmpty(string.Empty).First();
        }

        /// <summary>The normal id of the exchange's cash segment for EQUITIES, of its other segment otherwise.</summary>
        public static string GetMarketSegmentID(string strExch, string strInst)
        {
            return Segments.Where(s => s.Exchange == strExch && s.Cash == (strInst == "EQUITIES")).Select(s => s.Normal.ToString()).DefaultIfEmpty(string.Empty).First();
        }

        public static bool IsLoginAllowed(int iLoginAllowed, string strNormalSegId)
        {
            return (iLoginAllowed & ConvertToMappedSegmentId(strNormalSegId)) != 0;
        }

        /// <summary>Delivery off the two cash segments is a carry-forward position; other codes are returned as they are.</summary>
        public static string GetProductTypeText(string strProductType, int iMappedSegId, string strManagerVersion)
        {
            if (strProductType == "D" && iMappedSegId != 512 && iMappedSegId != 8192)
                return Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
            return strProductType;
        }

        /// <summary>The feed's price is in 1/locator units: returns it in rupees.</summary>
        public static string ConvertToRe(string strPrice, int iMappedSegId, string strDecimalLocator)
        {
            return (Convert.ToDouble(strPrice) / Convert.ToDouble(strDecimalLocator)).ToString();
        }

        public static string GetFormattedPrice(string strPrice, int iMappedSegId, string strDecimalLocator, string strFormat)
        {
            double dPrice = Convert.ToDouble(ConvertToRe(strPrice, iMappedSegId, strDecimalLocator));
            return dPrice.ToString(strFormat == string.Empty ? DecimalsFormat(strDecimalLocator) : strFormat);
        }

        /// <summary>Net position values are stored in rupees: formatted only, not divided.</summary>
        public static string GetFormattedPriceMNP(string strValue, int iMappedSegId, string strDecimalLocator)
        {
            return Convert.ToDouble(strValue).ToString(DecimalsFormat(strDecimalLocator));
        }

        // As many decimals as the locator has zeros, with no thousands separators.
        static string DecimalsFormat(string strDecimalLocator)
        {
            return "F" + strDecimalLocator.Count(c => c == '0');
        }

        /// <summary>The order entry page's URL, OrderEntryM.aspx for mode Mobile.</summary>
        public static string GetNavigateUrl(string strSide, string strToken, string strNormalSegId, string strProductType, int iNumber, string strCriteria, int iLoginAllowed, string strMode)
        {
            return (strMode == "Mobile" ? "OrderEntryM.aspx" : "OrderEntry.aspx") + "?Side=" + HttpUtility.UrlEncode(strSide) + "&Tkn=" + HttpUtility.UrlEncode(strToken)
                + "&SId=" + HttpUtility.UrlEncode(strNormalSegId) + "&Prod=" + HttpUtility.UrlEncode(strProductType) + "&Num=" + iNumber + "&Criteria=" + HttpUtility.UrlEncode(strCriteria);
        }
    }
}
