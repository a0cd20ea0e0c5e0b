/*
 * Root type that ConfigContext deserializes the MyWelririx config file into.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public class DashboardConfig
    {
        public DashboardCollectionConfigElement Config { get; set; }
    }
}
