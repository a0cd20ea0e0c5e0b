/*
 * Wraps a panel's control config and derives a lowercase-keyed parameter table from it: the
 * explanation always, and the axis titles and formats only for the LineChart type.
 */
namespace Welririx.UI.Web.Controls
{
    public class DashboardGaugeUserConfig
    {
        private readonly Core.ConfigurationNew.Derived.Dashboard.ControlConfigElement m_DashboardGaugeGlobalConfig;
        private readonly System.Collections.Hashtable m_Parameters = new System.Collections.Hashtable();

        public DashboardGaugeUserConfig(Core.ConfigurationNew.Derived.Dashboard.ControlConfigElement control)
        {
            m_DashboardGaugeGlobalConfig = control;
            m_Parameters["explanation"] = control.Explanation;
            // The comparison is exact and case-sensitive, so any other type name gets only the
            // explanation.
            if (control.Type == "LineChart") {
                m_Parameters["xaxistitle"] = control.XAxisName;
                m_Parameters["yaxistitle"] = control.YAxisName;
                // Formats are lowercased to match LineChart's check, e.g. AxisFormat.Date becomes
                // "date".
                m_Parameters["xaxisformat"] = control.XAxisFormat.ToString().ToLower();
                m_Parameters["yaxisformat"] = control.YAxisFormat.ToString().ToLower();
            }
        }

        public Core.ConfigurationNew.Derived.Dashboard.ControlConfigElement DashboardGaugeGlobalConfig { get { return m_DashboardGaugeGlobalConfig; } }
        public System.Collections.Hashtable Parameters { get { return m_Parameters; } }
    }
}
