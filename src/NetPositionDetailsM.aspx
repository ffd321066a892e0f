<%@ Page Language="C#" AutoEventWireup="true" CodeFile="netpositiondetailsm.aspx.cs" Inherits="NetPositionDetailsM" %>
<%@ Register TagPrefix="uc" TagName="PageMenu" Src="PageMenu.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Net Position Details</title>
    <%= strCSS %>
</head>
<body>
    <form id="form1" runat="server">
        <uc:PageMenu ID="PMUC1" runat="server" />
        <table class="Details">
            <tr id="trExch" runat="server"><td>Exchange</td><td id="tdExch" runat="server"></td></tr>
            <tr id="trInst" runat="server"><td>Instrument</td><td id="tdInst" runat="server"></td></tr>
            <tr id="trSymbl" runat="server"><td>Symbol</td><td id="tdSymbol" runat="server"></td></tr>
            <tr id="trSeries" runat="server"><td>Series</td><td id="tdSeries" runat="server"></td></tr>
            <tr id="trExpDt" runat="server"><td>Expiry Date</td><td id="tdExpDate" runat="server"></td></tr>
            <tr id="trStrikePrice" runat="server"><td>Strike Price</td><td id="tdStrikePrice" runat="server"></td></tr>
            <tr id="trOptnType" runat="server"><td>Option Type</td><td id="tdOptionType" runat="server"></td></tr>
            <tr id="trProductType" runat="server"><td>Product Type</td><td id="tdProductType" runat="server"></td></tr>
            <tr id="trMTM" runat="server"><td>MTM</td><td id="tdMTM" runat="server"></td></tr>
            <tr id="trLTP" runat="server"><td>LTP</td><td id="tdLTP" runat="server"></td></tr>
            <tr id="trNetQty" runat="server"><td>Net Qty</td><td id="tdNetQty" runat="server"></td></tr>
            <tr id="trNetPrice" runat="server"><td>Net Price</td><td id="tdNetPrice" runat="server"></td></tr>
            <tr id="trNetValue" runat="server"><td>Net Value</td><td id="tdNetValue" runat="server"></td></tr>
            <tr id="trBuyQty" runat="server"><td>Buy Qty</td><td id="tdBuyQty" runat="server"></td></tr>
            <tr id="trBuyValue" runat="server"><td>Buy Value</td><td id="tdBuyValue" runat="server"></td></tr>
            <tr id="trBuyAvg" runat="server"><td>Buy Avg</td><td id="tdBuyAvg" runat="server"></td></tr>
            <tr id="trSellQty" runat="server"><td>Sell Qty</td><td id="tdSellQty" runat="server"></td></tr>
            <tr id="trSellAvg" runat="server"><td>Sell Avg</td><td id="tdSellAvg" runat="server"></td></tr>
            <tr id="trSellVal" runat="server"><td>Sell Value</td><td id="tdSellValue" runat="server"></td></tr>
        </table>
        <asp:HyperLink ID="hlOE" runat="server" Visible="false" Text="Square Off" />
    </form>
</body>
</html>
