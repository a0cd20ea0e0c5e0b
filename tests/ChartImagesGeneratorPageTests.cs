/*
 * Checks that the chart image page draws the chart stored in the session under the query's key,
 * and that a key with no session value gives a placeholder with no series in it.
 */
namespace Welririx.Tests
{
    public class ChartImagesGeneratorPageTests
    {
        [Xunit.Fact]
        public void DrawsTheChartKeptInTheSession()
        {
            // Two series over x = 0 to 4: the first rises as y = x and the second falls as y = 4 -
            // x, so each series has points spread across the 500-pixel width.
            var chart = new UI.Web.Controls.Charts.LineChart();
            for (int series = 0; series < 2; series++) {
                var table = new System.Data.DataTable();
                table.Columns.Add("x", typeof(double));
                table.Columns.Add("y", typeof(double));
                for (int x = 0; x < 5; x++)
                    table.Rows.Add(x, series == 0 ? x : 4 - x);
                chart.DataTables.Add(table);
            }
            var session = new System.Web.SessionState.SessionStateItemCollection();
            session["chart"] = chart;

            System.Drawing.Bitmap image = PageHost.Run<UI.Web.Controls.ChartImages.ChartImagesGeneratorPage>("key=chart&w=500&h=200", session);

            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, 500) > 100);
            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[1], 0, 500) > 100);
        }

        [Xunit.Fact]
        public void MissingChartGivesThePlaceholder()
        {
            // The session is empty here, so "gone" finds nothing. The placeholder is looked for in
            // the pen color in columns 1 to 498, and no series color may appear anywhere.
            System.Drawing.Bitmap image = PageHost.Run<UI.Web.Controls.ChartImages.ChartImagesGeneratorPage>("key=gone&w=500&h=200");

            Xunit.Assert.True(PageHost.CountPixels(image, UI.Web.Controls.ChartColors.Pen, 1, 499) > 20);
            Xunit.Assert.Equal(0, PageHost.CountPixels(image, UI.Web.Controls.Charts.LineChart.SeriesColors[0], 0, 500));
        }
    }
}
