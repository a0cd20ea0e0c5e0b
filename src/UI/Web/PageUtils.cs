namespace Welririx.UI.Web
{
    public static class PageUtils
    {
        /// <summary>
        /// Log in the user named by appSetting AutoLoginUser (none when it is empty) on the provider named by DefaultProvider
        /// </summary>
        public static Core.Result AttemptAutoLogin(System.Web.SessionState.HttpSessionState session, out bool autoLoggedIn)
        {
            autoLoggedIn = false;
            string userName = System.Configuration.ConfigurationManager.AppSettings["AutoLoginUser"];
            if (string.IsNullOrEmpty(userName))
                return Core.Result.Success;

            Core.Data.CDBProvider provider = null;
            Core.Result r = Core.ServerApplication.GetProvider(System.Configuration.ConfigurationManager.AppSettings["DefaultProvider"], ref provider);
            if (r.IsSuccess) {
                session[SessionConstants.CurrentUser] = new Core.AccessControl.AccessUser(userName, provider);
                autoLoggedIn = true;
            }
            return r;
        }
    }
}
