namespace FT
{
    /// <summary>The site's base page.</summary>
    public class BasePage : System.Web.UI.Page
    {
    }

    /// <summary>The signed-in user, kept in the session.</summary>
    public class User
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        /// <summary>A mask of the mapped segment ids that the user may trade.</summary>
        public int LoginAllowed { get; set; }
        public string ManagerVersion { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public class UserInfo
    {
        public string OMConString { get; set; }
        public string OFConString { get; set; }
    }
}
