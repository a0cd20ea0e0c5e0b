/*
 * Groups Dashboard elements; the group carries no data beyond the dashboards it holds.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class FamilyConfigElement
    {
        [System.Xml.Serialization.XmlElement("Dashboard")]
        public System.Collections.Generic.List<DashboardConfigElement> Dashboards { get; set; } = new System.Collections.Generic.List<DashboardConfigElement>();
    }
}
