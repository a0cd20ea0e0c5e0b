/*
 * Base of a user's item settings, each with a five-second lifetime: CreateUserConfig builds a
 * DashboardUserConfig from a dashboard element and starts its clock, and the session collection
 * remakes the item once HasExpired turns true.
 */
namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// A user's settings of an item of the dashboard config file; made anew from the file once expired
    /// </summary>
    public class MyWelririxItemUserConfig
    {
        /// <summary>
        /// After five seconds an item counts as expired, so the next Get of the collection rebuilds
        /// it from the current file.
        /// </summary>
        private static readonly System.TimeSpan m_ExpireSpan = System.TimeSpan.FromSeconds(5);
        /// <summary>
        /// Starts at DateTime.MinValue, so an instance never reset counts as expired at once.
        /// </summary>
        private System.DateTime m_ExpireTime;

        public string ConfigName { get; set; }
        public bool Show { get; set; }
        public bool IsWelririx8HomePageItem { get; set; }
        public bool HasExpired { get { return System.DateTime.UtcNow > m_ExpireTime; } }

        public void ResetExpireTime()
        {
            m_ExpireTime = System.DateTime.UtcNow + m_ExpireSpan;
        }

        public static MyWelririxItemUserConfig CreateUserConfig(Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement dashboard)
        {
            // Returns the dashboard subclass through the base type; reaching its panels or size
            // needs a cast to DashboardUserConfig.
            var userConfig = new DashboardUserConfig {
                ConfigName = dashboard.UniqueId,
                Show = true,
                Width = dashboard.Width,
                Height = dashboard.Height
            };
            foreach (Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement panel in dashboard.Panels)
                userConfig.UserPanelConfigs.Add(new DashboardPanelUserConfig(panel));
            userConfig.ResetExpireTime();
            return userConfig;
        }
    }
}
