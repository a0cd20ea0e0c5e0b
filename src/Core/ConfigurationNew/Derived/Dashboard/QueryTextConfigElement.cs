namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class QueryTextConfigElement
    {
        /// <summary>
        /// Invariant name of the database provider, none for SQL that any provider takes
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Vendor { get; set; }

        [System.Xml.Serialization.XmlText]
        public string Text { get; set; }
    }
}
