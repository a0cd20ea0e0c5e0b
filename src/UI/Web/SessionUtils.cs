namespace Welririx.UI.Web
{
    public static class SessionUtils
    {
        /// <summary>
        /// The session's value under key when it is a T, else default(T)
        /// </summary>
        public static T GetDatabaseSessionValue<T>(System.Web.SessionState.HttpSessionState session, Core.AccessControl.IAccessUser user, string key)
        {
            object value = key == null ? null : session[key];
            return value is T ? (T)value : default(T);
        }
    }
}
