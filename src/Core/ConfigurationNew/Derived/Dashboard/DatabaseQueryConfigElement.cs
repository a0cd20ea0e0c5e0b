namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class DatabaseQueryConfigElement
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElement("Sql")]
        public System.Collections.Generic.List<QueryTextConfigElement> QueryTexts { get; set; } = new System.Collections.Generic.List<QueryTextConfigElement>();

        /// <summary>
        /// The SQL text for that vendor, else the SQL text that names no vendor
        /// </summary>
        public string GetQueryString(string vendor)
        {
            QueryTextConfigElement text = QueryTexts.Find(t => t.Vendor == vendor) ?? QueryTexts.Find(t => t.Vendor == null);
            return text == null ? null : text.Text;
        }
    }
}
