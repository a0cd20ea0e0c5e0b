/*
 * One dashboard panel: its id, a row limit read as DashboardPanelUserConfig.MaxRec, a single
 * Control element and repeated Query elements.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class PanelConfigElement
    {
        [System.Xml.Serialization.XmlAttribute]
        public string UniqueId { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int MaximumRecords { get; set; }

        public ControlConfigElement Control { get; set; }

        [System.Xml.Serialization.XmlElement("Query")]
        public System.Collections.Generic.List<DatabaseQueryConfigElement> Queries { get; set; } = new System.Collections.Generic.List<DatabaseQueryConfigElement>();

        /// <summary>
        /// Returns the panel's own list, not a copy, so changes to it change the panel.
        /// </summary>
        public System.Collections.Generic.List<DatabaseQueryConfigElement> GetDashboardQueries()
        {
            return Queries;
        }
    }
}
