/*
 * Keeps one collection per session, created on the first Get, mapping each dashboard's UniqueId to
 * its user config. Each Get rereads the MyWelririx file through ConfigContext and rebuilds any
 * config that is missing or has expired. A rebuilt config replaces the old one, so changes made to
 * it, such as a panel's Show flag, do not survive a rebuild.
 */
namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// The user configs of the dashboard config file's items, kept in the session
    /// </summary>
    public class MyWelririxItemUserConfigCollection
    {
        private static readonly string m_SessionKey = "MyWelririxItemUserConfigs";
        private readonly System.Collections.Generic.Dictionary<string, MyWelririxItemUserConfig> m_Items =
            new System.Collections.Generic.Dictionary<string, MyWelririxItemUserConfig>();

        /// <summary>
        /// Returns null for an unknown name instead of throwing, which Get uses to spot new
        /// dashboards.
        /// </summary>
        public MyWelririxItemUserConfig this[string configName]
        {
            get {
                MyWelririxItemUserConfig userConfig;
                m_Items.TryGetValue(configName, out userConfig);
                return userConfig;
            }
        }

        public static MyWelririxItemUserConfigCollection Get(Core.AccessControl.IAccessUser user, System.Web.SessionState.HttpSessionState session)
        {
            var collection = session[m_SessionKey] as MyWelririxItemUserConfigCollection;
            if (collection == null) {
                collection = new MyWelririxItemUserConfigCollection();
                session[m_SessionKey] = collection;
            }

            // (Re)make the user config of each dashboard that is new or has expired
            var dashboardCollectionConfig = (Core.ConfigurationNew.Derived.Dashboard.DashboardConfig)Core.ServerApplication.ConfigContext.GetConfig("MyWelririx");
            foreach (Core.ConfigurationNew.Derived.Dashboard.FamilyConfigElement family in dashboardCollectionConfig.Config.Families.Families) {
                foreach (Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement dashboard in family.Dashboards) {
                    // Dashboards sharing a UniqueId share one entry: the first in file order is
                    // built, and later ones find it fresh and unexpired and are skipped.
                    MyWelririxItemUserConfig userConfig = collection[dashboard.UniqueId];
                    if (userConfig == null || userConfig.HasExpired)
                        collection.m_Items[dashboard.UniqueId] = MyWelririxItemUserConfig.CreateUserConfig(dashboard);
                }
            }
            // Entries for dashboards no longer in the file stay in the collection.
            return collection;
        }
    }
}
