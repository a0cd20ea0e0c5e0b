/*
 * Serves a chart image stored in the database session under the key query value. Generate loads
 * the chart through LoadImage, takes the size from the w and h values and draws the chart into a
 * new bitmap. On any failure the bitmap is replaced by a placeholder chart showing the error text.
 * The image map returned is always null.
 */
namespace Welririx.UI.Web.Controls.ChartImages {
    /// <summary>
    /// Base page for ImageGenerator pages
    /// </summary>
    public class ChartImagesGeneratorPage : ImageGenerator
    {
        /// <summary>
        /// Set by LoadImage and never null after it runs, since a missing chart is replaced by a
        /// placeholder.
        /// </summary>
        private Welririx.UI.Web.Controls.Charts.Chart _ChartImage;
        private int m_Width;
        private int m_Height;

        protected override void Generate(out ClientImageMap map, out System.Drawing.Image im)
        {
            var r = this.LoadImage();

            if (Request.QueryString["w"] != null) {
                // Width/height have been specified, so don't worry about the configureation
                int.TryParse(Request.QueryString["w"], out this.m_Width);
                int.TryParse(Request.QueryString["h"], out this.m_Height);
            }
            
            // Without a w value the sizes stay 0 and fail here, so both w and h are needed. A
            // rejected size becomes 500 x 200 and r is overwritten with error 59003, replacing any
            // key error from LoadImage.
            if (this.m_Width <= 0 || this.m_Height <= 0 || this.m_Width > m_MaxSize || this.m_Height > m_MaxSize) {
                this.m_Width = 500;
                this.m_Height = 200;
                r = new Welririx.Core.Result(59003L, Core.ResultSeverity.Error, "Width and height parameters missing or out of range");
            }

            im = new System.Drawing.Bitmap(this.m_Width, this.m_Height);
            map = new ClientImageMap();

            var g = System.Drawing.Graphics.FromImage(im);
            if (r.IsSuccess) {
                try {
                    if (_ChartImage != null)
                        _ChartImage.Draw(g, map, new System.Drawing.RectangleF(0, 0, this.m_Width, this.m_Height));
                }
                catch (System.Exception ex)
                {
                    r = new Welririx.Core.Result(59004L, Core.ResultSeverity.Error, "An exception occurred when creating the image.  ", ex);
                }
            }

            if (g != null)
                g.Dispose();

            if (r.HasFailed) {
                // Create an error image
                try {
                    // The partly drawn bitmap is disposed and a new bitmap and map are created, so
                    // the error image starts blank.
                    im.Dispose();
                    im = new System.Drawing.Bitmap(this.m_Width, this.m_Height);
                    map = new ClientImageMap();
                    g = System.Drawing.Graphics.FromImage(im);
                    
                    var phChart = new Welririx.UI.Web.Controls.Charts.PlaceHolderChart();
                    // The full exception text, including its stack trace, is shown instead of the
                    // description.
                    if (r.Exception != null)
                        phChart.PlaceholderText = r.Exception.ToString();
                    else
                        phChart.PlaceholderText = r.Description;
                    phChart.Draw(g, map, new System.Drawing.RectangleF(0, 0, this.m_Width, this.m_Height));
                }
                finally {
                    if (g != null)
                        g.Dispose();
                }
            }

            // Chart image probably doesn't have anchors - don't do anything for now
            map = null;
        }

        private Core.Result LoadImage()
        {
            var r = Core.Result.Success;

            var key = Request.QueryString["key"];
            if (key == null)
                r += new Welririx.Core.Result(59005L, Core.ResultSeverity.Error, "The image key parameter is missing");

            // Loaded even when the key is missing; the missing-key error stays in r.
            _ChartImage = SessionUtils.GetDatabaseSessionValue<Welririx.UI.Web.Controls.Charts.Chart>(Session, this.CurrentUser, key);
            
            if (_ChartImage == null) {
                // A chart missing from the session is drawn as a placeholder naming the key and is
                // not recorded as an error in r.
                _ChartImage = new Welririx.UI.Web.Controls.Charts.PlaceHolderChart();
                ((Welririx.UI.Web.Controls.Charts.PlaceHolderChart)this._ChartImage).PlaceholderText = string.Format("Chart '{0}' was missing", key);
            }

            return r;
        }
    }
}
