<%-- Sign-in stand-in: the real sign-in service is not rebuilt. It keeps the User that the query string names in the session. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="FT" %>
<%@ Import Namespace="FT.GenericBL" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        User objUser = new User
        {
            UserId = Request.QueryString["UserId"],
            GroupId = Request.QueryString["GroupId"],
            LoginAllowed = Convert.ToInt32(Request.QueryString["LoginAllowed"]),
            ManagerVersion = Request.QueryString["ManagerVersion"],
            UserInfo = new UserInfo
            {
                OMConString = ConfigurationManager.ConnectionStrings["OM"].ConnectionString,
                OFConString = ConfigurationManager.ConnectionStrings["OF"].ConnectionString
            }
        };
        Session[SessionManager.C_S_LOGGEDIN_USER] = objUser;
        Response.Write("Signed in as " + HttpUtility.HtmlEncode(objUser.UserId));
    }
</script>
