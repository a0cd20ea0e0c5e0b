/*
 * Fills the rectangle with the background colour, outlines it and centres PlaceholderText in it
 * both ways, ignoring parameters, data tables and the image map. Because it derives from Chart in
 * the charts namespace, DashboardAdapter can also create it by the type name "PlaceHolderChart".
 */
namespace Welririx.UI.Web.Controls.Charts
{
    /// <summary>
    /// Stands in for a chart that cannot be drawn, telling why
    /// </summary>
    public class PlaceHolderChart : Chart
    {
        public string PlaceholderText { get; set; }

        public override void Draw(System.Drawing.Graphics g, ClientImageMap map, System.Drawing.RectangleF rect)
        {
            using (var background = new System.Drawing.SolidBrush(BackgroundColor))
            using (var pen = new System.Drawing.Pen(ChartColors.Pen))
            using (var text = new System.Drawing.SolidBrush(ChartColors.Pen))
            using (var font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
            using (var sf = new System.Drawing.StringFormat()) {
                g.FillRectangle(background, rect);
                // Width and height shrink by 1 because DrawRectangle's one-pixel outline reaches
                // one pixel past the given size, which would clip the right and bottom edges.
                g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                sf.Alignment = System.Drawing.StringAlignment.Center;
                sf.LineAlignment = System.Drawing.StringAlignment.Center;
                g.DrawString(PlaceholderText, font, text, rect, sf);
            }
        }
    }
}
