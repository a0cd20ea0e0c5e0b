/*
 * Tests the dashboard template image page and the adapter it draws panels with. A template named
 * by unique-id is drawn from the provider given in the query. An unknown provider leaves the image
 * white with a pink error panel. A panel's control parameter reaches the drawn chart's image map.
 */
namespace Welririx.Tests
{
    public class DashboardTemplateImageTests
    {
        [Xunit.Fact]
        public void DrawsEveryPanelOfTheTemplateFromTheNamedProvider()
        {
            System.Drawing.Bitmap image = PageHost.Run<DashboardImages.DashboardTemplateImage>("unique-id=sales&provider=Welririx&w=600&h=300");

            // The series color is required in both the left and the right 300-column halves.
            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, 300) > 100);
            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 300, 600) > 50);
        }

        [Xunit.Fact]
        public void UnknownProviderGivesTheErrorImage()
        {
            System.Drawing.Bitmap image = PageHost.Run<DashboardImages.DashboardTemplateImage>("unique-id=sales&provider=Nowhere&w=600&h=300");

            // The provider's own error is drawn in the panel, not an unexpected error over the whole image
            Xunit.Assert.Equal(System.Drawing.Color.White.ToArgb(), image.GetPixel(0, 0).ToArgb());
            // The pink pixel lies eight pixels in from the corner, inside the panel rather than on
            // the image's edge.
            Xunit.Assert.Equal(System.Drawing.Color.Pink.ToArgb(), image.GetPixel(8, 8).ToArgb());
            Xunit.Assert.Equal(0, PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, 600));
        }

        [Xunit.Fact]
        public void ControlsCustomParameterReachesTheChart()
        {
            var panel = new Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement { Control = new Core.ConfigurationNew.Derived.Dashboard.ControlConfigElement() };
            panel.Control.Parameters.Add(new Core.ConfigurationNew.Derived.Dashboard.ParameterConfigElement { Name = "explanation", Value = "custom" });
            var gauge = new UI.Web.Controls.Charts.DashboardAdapter("LineChart", "chart1");
            var map = new UI.Web.Controls.ClientImageMap();

            // Parameters are set before LoadData and CreateImage are called. The "explanation"
            // value then shows up as the title of the first area written to the image map.
            gauge.SetCustomTemplateParameters(panel);
            Xunit.Assert.True(gauge.LoadData("Welririx").IsSuccess);
            using (var image = new System.Drawing.Bitmap(200, 100))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
                gauge.CreateImage(g, map, 0, 0, 200, 100);

            Xunit.Assert.Equal("custom", map.Areas[0].Title);
        }
    }
}
