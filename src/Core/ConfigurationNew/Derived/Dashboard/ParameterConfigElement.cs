/*
 * One Name/Value pair; DashboardAdapter copies these into chart parameters, a later duplicate name
 * overwriting an earlier one.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class ParameterConfigElement
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Value { get; set; }
    }
}
