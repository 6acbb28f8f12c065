/*
 * Holds the current login session's state in static fields. Each has a getter and a separate
 * setter method, with no loading or validation and with only empty strings, false and null as
 * defaults. clsClientCache reads xLoginUserID from here when it loads, so xSetUserID must run
 * before the cache is first used. This user ID is stored apart from clsClientInfo.xLoginUserID,
 * and the two are not synchronised.
 */
namespace Pelrira.Util
{
    class clsClientSession
    {

        /// <summary>
        /// Changed only through xSetIsLogin and false until then.
        /// </summary>
        private static bool myIsLogin_ = false;

        internal static bool xIsLogin
        {
            get
            {
                return myIsLogin_;
            }
        }

        internal static void xSetIsLogin(bool IsLogin)
        {
            myIsLogin_ = IsLogin;
        }


        private static string myLoginUserID_ = "";

        internal static string xLoginUserID
        {
            get
            {
                return myLoginUserID_;
            }
        }

        internal static void xSetUserID(string UserID)
        {
            myLoginUserID_ = UserID;
        }



        /// <summary>
        /// Null until xSetUserGroupID is called. The array reference is stored as given, so later
        /// changes to the caller's array show through here.
        /// </summary>
        private static string[] myLoginUserGroupID_ = null;

        internal static string[] xLoginUserGroupID
        {
            get
            {
                return myLoginUserGroupID_;
            }
        }

        internal static void xSetUserGroupID(string[] UserGroupID)
        {
            myLoginUserGroupID_ = UserGroupID;
        }

        private static string myLoginPassword = "";

        internal static string xLoginPassword
        {
            get { return myLoginPassword; }
        }

        internal static void xSetLoginPassword(string Password)
        {
            myLoginPassword = Password;
        }


        private static string mySessionID_ = "";

        internal static string xSessionID
        {
            get
            {
                return mySessionID_;
            }
        }

        internal static void xSetSessionID(string SessionID)
        {
            mySessionID_ = SessionID;
        }


        private static string myServerName_ = "";

        internal static string xServerName
        {
            get
            {
                return myServerName_;
            }
        }

        internal static void xSetServerName(string ServerName)
        {
            myServerName_ = ServerName;
        }


        private static string myServerUrl_ = "";

        internal static string xServerUrl
        {
            get
            {
                return myServerUrl_;
            }
        }

        internal static void xSetServerUrl(string ServerUrl)
        {
            myServerUrl_ = ServerUrl;
        }
    }
}
