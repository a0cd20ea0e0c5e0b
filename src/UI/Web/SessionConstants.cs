namespace Welririx.UI.Web
{
    public static class SessionConstants
    {
        // Session key of the logged-in Core.AccessControl.IAccessUser
        public static readonly string CurrentUser = "CurrentUser";
    }
}
