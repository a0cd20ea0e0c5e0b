/*
 * Builds one chart for a dashboard gauge and drives it in order: the constructor picks the Chart
 * subclass by type name, callers add queries and parameters, LoadData runs each query into a
 * DataTable named after it, and CreateImage hands the gathered settings to the chart and draws it.
 * Data tables build up across LoadData calls, since m_DataTables is only ever added to.
 */
namespace Welririx.UI.Web.Controls.Charts
{
    /// <summary>
    /// Makes the chart of a dashboard gauge by its type name, loads its queries' data and draws it
    /// </summary>
    public class DashboardAdapter
    {
        private readonly string m_Type;
        private readonly Chart m_Chart;
        private readonly System.Collections.Generic.Dictionary<string, string> m_Parameters = new System.Collections.Generic.Dictionary<string, string>();
        private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> m_Queries =
            new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        private readonly System.Collections.Generic.List<System.Data.DataTable> m_DataTables = new System.Collections.Generic.List<System.Data.DataTable>();

        public DashboardAdapter(string type, string clientId)
        {
            m_Type = type;
            // The name is looked up only in Chart's own assembly and namespace, e.g. "LineChart"
            // becomes Welririx.UI.Web.Controls.Charts.LineChart; any other name, or a type not
            // derived from Chart, leaves m_Chart null.
            System.Type chartType = typeof(Chart).Assembly.GetType(typeof(Chart).Namespace + "." + type);
            if (chartType != null && chartType.IsSubclassOf(typeof(Chart))) {
                // CreateInstance needs a public parameterless constructor on the chart type.
                m_Chart = (Chart)System.Activator.CreateInstance(chartType);
                m_Chart.ClientId = clientId;
            }
        }

        public System.Drawing.Color BackgroundColor { get; set; }
        public int MaxRec { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Parameters { get { return m_Parameters; } }

        /// <summary>
        /// Queries run in the order added; the description becomes the name of the resulting table.
        /// </summary>
        public void AddQuery(string description, string query)
        {
            m_Queries.Add(new System.Collections.Generic.KeyValuePair<string, string>(description, query));
        }

        /// <summary>
        /// Reads the Parameter elements of the control config the gauge wraps.
        /// </summary>
        public void SetCustomParameters(DashboardGaugeUserConfig userGaugeConfig)
        {
            AddCustomParameters(userGaugeConfig.DashboardGaugeGlobalConfig);
        }

        public void SetCustomTemplateParameters(Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement panel)
        {
            AddCustomParameters(panel.Control);
        }

        private void AddCustomParameters(Core.ConfigurationNew.Derived.Dashboard.ControlConfigElement control)
        {
            foreach (Core.ConfigurationNew.Derived.Dashboard.ParameterConfigElement parameter in control.Parameters)
                m_Parameters[parameter.Name] = parameter.Value;
        }

        public Core.Result LoadData(Core.AccessControl.IAccessUser user)
        {
            return LoadData(user.UsersDefaultProvider);
        }

        /// <summary>
        /// An unknown or null provider name returns code 20001 and runs no query; otherwise the
        /// result is Success plus every query outcome.
        /// </summary>
        public Core.Result LoadData(string providerName)
        {
            Core.Data.CDBProvider provider = null;
            Core.Result r = Core.ServerApplication.GetProvider(providerName, ref provider);
            if (r.IsSuccess)
                r += LoadData(provider);
            return r;
        }

        /// <summary>
        /// Checks the chart type before touching the database, returning code 59001 without running
        /// any query when the type name matched nothing.
        /// </summary>
        private Core.Result LoadData(Core.Data.CDBProvider provider)
        {
            if (m_Chart == null)
                return new Core.Result(59001L, Core.ResultSeverity.Error, "Unknown chart type \"" + m_Type + "\"");

            Core.Result r = Core.Result.Success;
            foreach (System.Collections.Generic.KeyValuePair<string, string> query in m_Queries) {
                System.Data.DataTable table;
                // A failing query still stores its table, keeping one table per query in m_Queries
                // order, and its error is appended to r rather than stopping the loop.
                r += provider.GetDataTable(query.Value, MaxRec, out table);
                table.TableName = query.Key;
                m_DataTables.Add(table);
            }
            return r;
        }

        public void CreateImage(System.Drawing.Graphics g, ClientImageMap map, int left, int top, int width, int height)
        {
            // Precondition: the type name resolved to a chart; with m_Chart null this first
            // assignment throws NullReferenceException.
            m_Chart.BackgroundColor = BackgroundColor;
            // The chart receives the adapter's own dictionary and list, not copies, so later
            // changes through Parameters reach the chart.
            m_Chart.Parameters = m_Parameters;
            m_Chart.DataTables = m_DataTables;
            m_Chart.Draw(g, map, new System.Drawing.RectangleF(left, top, width, height));
        }
    }
}
