/*
 * Base of drawable charts: DashboardAdapter sets BackgroundColor, Parameters and DataTables, then
 * calls Draw with a graphics surface, an optional image map and the target rectangle.
 */
namespace Welririx.UI.Web.Controls.Charts
{
    /// <summary>
    /// A chart that draws itself from its parameters and data tables
    /// </summary>
    public abstract class Chart
    {
        public System.Drawing.Color BackgroundColor { get; set; } = ChartColors.Background;
        public System.Collections.Generic.Dictionary<string, string> Parameters { get; set; } = new System.Collections.Generic.Dictionary<string, string>();
        public System.Collections.Generic.List<System.Data.DataTable> DataTables { get; set; } = new System.Collections.Generic.List<System.Data.DataTable>();
        public string ClientId { get; set; }

        public abstract void Draw(System.Drawing.Graphics g, ClientImageMap map, System.Drawing.RectangleF rect);

        /// <summary>
        /// Returns null for an absent name instead of throwing, so charts see a missing parameter
        /// as null.
        /// </summary>
        protected string GetParameter(string name)
        {
            string value;
            Parameters.TryGetValue(name, out value);
            return value;
        }
    }
}
