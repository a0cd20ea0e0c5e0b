/*
 * One dashboard: its UniqueId keys the user's config in the session collection, Width and Height
 * size it, and each Panel element becomes a DashboardPanelUserConfig.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class DashboardConfigElement
    {
        [System.Xml.Serialization.XmlAttribute]
        public string UniqueId { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Width { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Height { get; set; }

        [System.Xml.Serialization.XmlElement("Panel")]
        public System.Collections.Generic.List<PanelConfigElement> Panels { get; set; } = new System.Collections.Generic.List<PanelConfigElement>();
    }
}
