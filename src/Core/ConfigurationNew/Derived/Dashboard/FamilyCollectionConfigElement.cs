/*
 * Lists every Family element; MyWelririxItemUserConfigCollection.Get walks them to reach all
 * dashboards.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class FamilyCollectionConfigElement
    {
        [System.Xml.Serialization.XmlElement("Family")]
        public System.Collections.Generic.List<FamilyConfigElement> Families { get; set; } = new System.Collections.Generic.List<FamilyConfigElement>();
    }
}
