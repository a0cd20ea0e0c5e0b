/*
 * Maps a config name to its XML type and deserializes App_Data/<name>.cfg with XmlSerializer,
 * opening and reading the file at every call so that edits to it show at once.
 */
namespace Welririx.Core.ConfigurationNew
{
    /// <summary>
    /// Reads the config files of App_Data, afresh at each call
    /// </summary>
    public class ConfigContext
    {
        private static readonly System.Collections.Generic.Dictionary<string, System.Type> m_ConfigTypes =
            new System.Collections.Generic.Dictionary<string, System.Type> {
                { "MyWelririx", typeof(Derived.Dashboard.DashboardConfig) }
            };

        public object GetConfig(string name)
        {
            string path = System.IO.Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, "App_Data", name + ".cfg");
            // An unknown name throws KeyNotFoundException here, since the dictionary holds the
            // single name "MyWelririx".
            var serializer = new System.Xml.Serialization.XmlSerializer(m_ConfigTypes[name]);
            using (System.IO.Stream stream = System.IO.File.OpenRead(path))
                return serializer.Deserialize(stream);
        }
    }
}
