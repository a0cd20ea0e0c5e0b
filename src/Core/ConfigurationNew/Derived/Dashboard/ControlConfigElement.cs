/*
 * XML shape of a panel's chart: a type name that picks the Chart subclass, an explanation, axis
 * titles and formats as attributes, and repeated Parameter elements of custom settings.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class ControlConfigElement
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Explanation { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string XAxisName { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string YAxisName { get; set; }

        /// <summary>
        /// An XAxisFormat or YAxisFormat attribute absent from the XML leaves Number, the enum's
        /// zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public AxisFormat XAxisFormat { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public AxisFormat YAxisFormat { get; set; }

        /// <summary>
        /// Custom name/value parameters handed on to the chart
        /// </summary>
        [System.Xml.Serialization.XmlElement("Parameter")]
        public System.Collections.Generic.List<ParameterConfigElement> Parameters { get; set; } = new System.Collections.Generic.List<ParameterConfigElement>();
    }
}
