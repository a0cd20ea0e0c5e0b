/*
 * Counts panels whose Show flag is set, recounting at each read.
 */
namespace Welririx.UI.Web.Controls
{
    public class DashboardPanelUserConfigCollection : System.Collections.Generic.List<DashboardPanelUserConfig>
    {
        public int ShowingCount { get { return FindAll(panel => panel.Show).Count; } }
    }
}
