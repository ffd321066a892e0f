/*
 * Shared string constants for an exchange name, auction instrument codes, net position placeholder
 * texts and product type labels, plus a request enum whose only member is NONE.
 */
namespace FT.Constant
{
    public static class Constants
    {
        public const string C_S_EXCHANGE_MCX = "MCX";
        public const string C_S_AUCBI = "AUCBI";
        public const string C_S_AUCSO = "AUCSO";
        public const string C_S_AUCTBI = "AUCTBI";
        public const string C_S_AUCTSO = "AUCTSO";
        public const string C_S_EMPTY = "";
        public const string C_S_NETPOSITION_XX_TEXT = "XX";
        public const string C_S_NETPOSITION_ZERO_TEXT = "0";
        public const string C_S_PRODUCTTYPE_MARGIN_TEXT = "Margin";
        public const string C_S_PRODUCTTYPE_DELIVERY_TEXT = "Delivery";
        public const string C_S_PRODUCTTYPE_MTF_TEXT = "MTF";
        public const string C_S_PRODUCTTYPE_MP_TEXT = "Margin Plus";
        public const string C_S_PRODUCTTYPE_PTST_TEXT = "PTST";
        /// <summary>
        /// CommonMethods.GetProductTypeText returns this for product D on any mapped segment other
        /// than 512 and 8192, the two cash segments.
        /// </summary>
        public const string C_S_PRODUCTTYPE_CARRYFORWARD_TEXT = "Carry Forward";

        public enum RequestProduct { NONE }
    }
}
