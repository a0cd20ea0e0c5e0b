/*
 * Tests the dashboard image page against the fixture database. A known config draws its lines, and
 * missing or bad input gives a pink error image. Two pieces the page relies on are also checked
 * directly: picking a query text by vendor, and limiting the number of rows.
 */
namespace Welririx.Tests
{
    public class DashboardImageTests
    {
        [Xunit.Fact]
        public void DrawsTheDashboardsLinesFromTheUsersDatabase()
        {
            System.Drawing.Bitmap image = PageHost.Run<DashboardImages.DashboardImage>("configName=sales&w=600&h=300");

            // The series color must appear in both halves of the 600-pixel width, that is columns
            // 0 to 299 and columns 300 to 599.
            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, 300) > 100);
            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 300, 600) > 50);
        }

        /// <summary>
        /// Each case fails a different way: no configName at all, an unknown configName, and a
        /// height of only 10 pixels. Each must still give the error image, pink at its corner, with
        /// no series drawn.
        /// </summary>
        [Xunit.Theory]
        [Xunit.InlineData("w=300&h=200")]
        [Xunit.InlineData("configName=nope&w=300&h=200")]
        [Xunit.InlineData("configName=sales&w=300&h=10")]
        public void MissingConfigOrBadSizeGivesTheErrorImage(string query)
        {
            System.Drawing.Bitmap image = PageHost.Run<DashboardImages.DashboardImage>(query);

            Xunit.Assert.Equal(System.Drawing.Color.Pink.ToArgb(), image.GetPixel(0, 0).ToArgb());
            Xunit.Assert.Equal(0, PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, image.Width));
        }

        [Xunit.Fact]
        public void QueryTextIsTheVendorsOwnElseTheOneNamingNoVendor()
        {
            var query = new Core.ConfigurationNew.Derived.Dashboard.DatabaseQueryConfigElement();
            query.QueryTexts.Add(new Core.ConfigurationNew.Derived.Dashboard.QueryTextConfigElement { Text = "any" });
            query.QueryTexts.Add(new Core.ConfigurationNew.Derived.Dashboard.QueryTextConfigElement { Vendor = "Mono.Data.Sqlite", Text = "sqlite" });

            // A text naming the requested vendor wins. A vendor with no text of its own falls back
            // to the text that names no vendor.
            Xunit.Assert.Equal("sqlite", query.GetQueryString("Mono.Data.Sqlite"));
            Xunit.Assert.Equal("any", query.GetQueryString("Npgsql"));
        }

        [Xunit.Fact]
        public void MaxRecLimitsTheRowsAndZeroKeepsThemAll()
        {
            System.Data.DataTable table;
            var provider = new Core.Data.CDBProvider(PageHost.Database);

            // The fixture's sales table holds six rows, so a limit of 3 cuts the result to 3 rows
            // while 0 returns all 6.
            Xunit.Assert.True(provider.GetDataTable("SELECT day, amount FROM sales", 3, out table).IsSuccess);
            Xunit.Assert.Equal(3, table.Rows.Count);
            Xunit.Assert.True(provider.GetDataTable("SELECT day, amount FROM sales", 0, out table).IsSuccess);
            Xunit.Assert.Equal(6, table.Rows.Count);
        }
    }
}
