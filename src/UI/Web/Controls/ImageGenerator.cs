namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// Base of the pages that answer with a generated PNG image in place of their markup
    /// </summary>
    public abstract class ImageGenerator : System.Web.UI.Page
    {
        // Largest width or height of an image, so that a request can't exhaust the memory
        protected static readonly int m_MaxSize = 4096;

        protected abstract void Generate(out ClientImageMap map, out System.Drawing.Image im);

        public string ChartClientId { get { return Request.QueryString["clientId"]; } }

        public Core.AccessControl.IAccessUser CurrentUser
        {
            get { return Session[SessionConstants.CurrentUser] as Core.AccessControl.IAccessUser; }
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            ClientImageMap map;
            System.Drawing.Image im;
            Generate(out map, out im);

            // Keep the map for the page that shows the image
            if (map != null && ChartClientId != null)
                Session[ChartClientId] = map;

            using (im)
            using (var stream = new System.IO.MemoryStream()) {
                im.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                Response.ContentType = "image/png";
                Response.BinaryWrite(stream.ToArray());
            }
        }
    }
}
