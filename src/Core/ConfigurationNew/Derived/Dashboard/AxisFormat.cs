/*
 * Axis value kinds; DashboardGaugeUserConfig lowercases them into LineChart's format parameters.
 */
namespace Welririx.Core.ConfigurationNew.Derived.Dashboard
{
    public enum AxisFormat
    {
        Number,
        Date
    }
}
