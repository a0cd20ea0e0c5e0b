/*
 * Wraps the family collection under the dashboard config's root element.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class DashboardCollectionConfigElement
    {
        public FamilyCollectionConfigElement Families { get; set; }
    }
}
