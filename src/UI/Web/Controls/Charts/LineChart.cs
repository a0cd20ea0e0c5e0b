/*
 * Draws one line per data table, scaling x and y into a plot area inside the given rectangle after
 * a first pass over every row finds the value ranges. The format parameters decide whether a
 * column is read as a number or as a date turned into OLE automation days, so dates scale like
 * numbers, and how the end labels print. The whole rectangle becomes one image-map area titled
 * with the explanation parameter.
 */
namespace Welririx.UI.Web.Controls.Charts
{
    /// <summary>
    /// One line for each data table (first column x, second y) over axes with titles and labels
    /// </summary>
    public class LineChart : Chart
    {
        /// <summary>
        /// Series colours cycle: the fifth table reuses the first colour (index 4 % 4 = 0).
        /// </summary>
        public static readonly System.Drawing.Color[] SeriesColors = {
            System.Drawing.Color.RoyalBlue, System.Drawing.Color.Crimson, System.Drawing.Color.SeaGreen, System.Drawing.Color.DarkOrange
        };

        public override void Draw(System.Drawing.Graphics g, ClientImageMap map, System.Drawing.RectangleF rect)
        {
            // Only the exact value "date" switches to date handling; anything else, null included,
            // reads numbers.
            string xFormat = GetParameter("xaxisformat");
            string yFormat = GetParameter("yaxisformat");

            // Range of the values on each axis
            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            // Every table needs at least two columns: column 0 is x and column 1 is y, and values
            // that don't convert throw.
            foreach (System.Data.DataTable table in DataTables) {
                foreach (System.Data.DataRow row in table.Rows) {
                    double x = ToValue(row[0], xFormat), y = ToValue(row[1], yFormat);
                    minX = System.Math.Min(minX, x);
                    maxX = System.Math.Max(maxX, x);
                    minY = System.Math.Min(minY, y);
                    maxY = System.Math.Max(maxY, y);
                }
            }
            // minX > maxX holds only when no row was seen; both axes then default to 0..1.
            if (minX > maxX) {
                minX = minY = 0;
                maxX = maxY = 1;
            }
            // A single distinct value would make the scaling divide by zero; widening the span to
            // 1 puts e.g. x = 5 at the left edge of 5..6.
            if (maxX == minX)
                maxX = minX + 1;
            if (maxY == minY)
                maxY = minY + 1;

            // Leaves 64 px left for y labels and title, 8 on top, 16 right and 36 below for x
            // labels and title; e.g. a 400x300 rect gives a 320x256 plot offset (64, 8) from its
            // corner.
            var plot = new System.Drawing.RectangleF(rect.Left + 64, rect.Top + 8, rect.Width - 80, rect.Height - 44);

            using (var background = new System.Drawing.SolidBrush(BackgroundColor))
            using (var axisPen = new System.Drawing.Pen(ChartColors.Pen))
            using (var text = new System.Drawing.SolidBrush(ChartColors.Pen))
            using (var font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
            using (var right = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Far })
            using (var center = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center }) {
                g.FillRectangle(background, rect);

                // Axes, with their lowest and highest values and their titles
                g.DrawLine(axisPen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axisPen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                // Only the ends of each axis are labelled: the minimum at the origin and the
                // maximum right-aligned so it ends at the plot's right edge.
                g.DrawString(ToLabel(minX, xFormat), font, text, plot.Left, plot.Bottom + 2);
                g.DrawString(ToLabel(maxX, xFormat), font, text, plot.Right, plot.Bottom + 2, right);
                // y labels end 2 px left of the axis; the minimum sits 12 px above the bottom so
                // it clears the x labels.
                g.DrawString(ToLabel(minY, yFormat), font, text, plot.Left - 2, plot.Bottom - 12, right);
                g.DrawString(ToLabel(maxY, yFormat), font, text, plot.Left - 2, plot.Top, right);
                g.DrawString(GetParameter("xaxistitle"), font, text, plot.Left + plot.Width / 2, rect.Bottom - 16, center);
                // Save and Restore confine the translation and -90° rotation to the y title, which
                // is centred on the axis midpoint and reads bottom to top.
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.TranslateTransform(rect.Left + 2, plot.Top + plot.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(GetParameter("yaxistitle"), font, text, 0, 0, center);
                g.Restore(state);

                for (int i = 0; i < DataTables.Count; i++) {
                    System.Data.DataRowCollection rows = DataTables[i].Rows;
                    var points = new System.Drawing.PointF[rows.Count];
                    for (int j = 0; j < points.Length; j++) {
                        // Maps each value linearly, e.g. an x range 0..10 on a 320 px plot puts x
                        // = 5 at plot.Left + 160; y is subtracted from Bottom because screen y
                        // grows downward.
                        points[j] = new System.Drawing.PointF(
                            plot.Left + (float)((ToValue(rows[j][0], xFormat) - minX) / (maxX - minX) * plot.Width),
                            plot.Bottom - (float)((ToValue(rows[j][1], yFormat) - minY) / (maxY - minY) * plot.Height));
                    }
                    // A table with fewer than two rows draws no line.
                    if (points.Length > 1) {
                        using (var linePen = new System.Drawing.Pen(SeriesColors[i % SeriesColors.Length], 2))
                            g.DrawLines(linePen, points);
                    }
                }
            }

            // The map is optional; the area covers the whole chart with no link, carrying the
            // explanation as its title and the chart's client id.
            if (map != null)
                map.Areas.Add(ClientArea.CreateRectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height, null, GetParameter("explanation"), ClientId));
        }

        private static double ToValue(object value, string format)
        {
            // Dates become OLE automation days, so consecutive days lie 1.0 apart on the axis.
            if (format == "date")
                return System.Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture).ToOADate();
            return System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Inverse of ToValue for labels: dates print as yyyy-MM-dd, numbers with up to six
        /// significant digits, e.g. 1234567 as 1.23457E+06.
        /// </summary>
        private static string ToLabel(double value, string format)
        {
            if (format == "date")
                return System.DateTime.FromOADate(value).ToString("yyyy-MM-dd");
            return value.ToString("G6", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
