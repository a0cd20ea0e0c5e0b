/*
 * The dashboard kind of user item config: a size copied from the dashboard element and one panel
 * config per Panel element, in file order.
 */
namespace Welririx.UI.Web.Controls
{
    public class DashboardUserConfig : MyWelririxItemUserConfig
    {
        private readonly DashboardPanelUserConfigCollection m_UserPanelConfigs = new DashboardPanelUserConfigCollection();

        public int Width { get; set; }
        public int Height { get; set; }
        public DashboardPanelUserConfigCollection UserPanelConfigs { get { return m_UserPanelConfigs; } }
    }
}
