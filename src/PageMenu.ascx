<%@ Control Language="C#" ClassName="PageMenu" %>
<script runat="server">
    /// <summary>Shows the menu that the page creates the control for.</summary>
    public void CreatePageMenu(string strMenu)
    {
        lblMenu.Text = strMenu;
    }
</script>
<div class="PageMenu"><asp:Label ID="lblMenu" runat="server" /></div>
