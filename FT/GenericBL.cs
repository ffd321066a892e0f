/*
 * Gives pages the session's signed-in user, a stylesheet link, a config flag and an error log
 * appended under App_Data; only the log holds state, a lock shared by all its writers.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public static class SessionManager
    {
        public const string C_S_LOGGEDIN_USER = "LoggedinUser";

        /// <summary>The User kept in the session, null when nobody is signed in.</summary>
        public static User GetLoggedinUser
        {
            // The as cast yields null for a missing key or a non-User value instead of throwing.
            get { return HttpContext.Current.Session[C_S_LOGGEDIN_USER] as User; }
        }
    }

    public static class Utility
    {
        /// <summary>A link to CSS/name.css, rooted at the application.</summary>
        public static string IncludeCSS(string strName)
        {
            return "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + VirtualPathUtility.ToAbsolute("~/CSS/" + strName + ".css") + "\" />";
        }
    }

    public static class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            // A missing key reads as null, which Convert.ToBoolean turns into false; text other
            // than true or false throws.
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }

    public static class ErrorLog
    {
        static readonly object objLock = new object();

        /// <summary>Appends the exception to App_Data/ErrorLog.txt, with its stack trace when bStackTrace is set.</summary>
        public static void WriteLog(string strPage, string strMethod, bool bStackTrace, Exception ex)
        {
            string strFolder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            // Does nothing when the folder exists, and lets the first write succeed when it does
            // not.
            Directory.CreateDirectory(strFolder);
            string strEntry = DateTime.Now + " " + strPage + " " + strMethod + ": " + ex.Message + Environment.NewLine;
            if (bStackTrace)
                strEntry += ex.StackTrace + Environment.NewLine;
            // Serializes appends so concurrent requests don't collide on the file.
            lock (objLock)
                File.AppendAllText(Path.Combine(strFolder, "ErrorLog.txt"), strEntry);
        }
    }
}
