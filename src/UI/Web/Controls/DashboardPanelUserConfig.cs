/*
 * A user's view of one panel: it exposes the panel config's id and row limit, starts shown, and
 * holds one gauge config made from the panel's Control.
 */
namespace Welririx.UI.Web.Controls
{
    public class DashboardPanelUserConfig
    {
        private readonly Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement m_DashboardPanelGlobalConfig;
        private readonly System.Collections.Generic.List<DashboardGaugeUserConfig> m_UserGaugeConfigs;

        public DashboardPanelUserConfig(Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement panel)
        {
            m_DashboardPanelGlobalConfig = panel;
            // Requires the panel to have a Control element; with none, the
            // DashboardGaugeUserConfig constructor throws NullReferenceException reading its
            // Explanation.
            m_UserGaugeConfigs = new System.Collections.Generic.List<DashboardGaugeUserConfig> { new DashboardGaugeUserConfig(panel.Control) };
            Show = true;
        }

        public string PanelId { get { return m_DashboardPanelGlobalConfig.UniqueId; } }
        public bool Show { get; set; }
        public int MaxRec { get { return m_DashboardPanelGlobalConfig.MaximumRecords; } }
        public Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement DashboardPanelGlobalConfig { get { return m_DashboardPanelGlobalConfig; } }
        public System.Collections.Generic.List<DashboardGaugeUserConfig> UserGaugeConfigs { get { return m_UserGaugeConfigs; } }
    }
}
