namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// An area of a ClientImageMap: where it lies on the image, its link and its title
    /// </summary>
    public class ClientArea
    {
        public System.Drawing.Rectangle Rectangle { get; private set; }
        public string Href { get; private set; }
        public string Title { get; private set; }
        public string ClientId { get; private set; }

        public static ClientArea CreateRectangle(int x, int y, int w, int h, string href, string title, string clientId)
        {
            return new ClientArea { Rectangle = new System.Drawing.Rectangle(x, y, w, h), Href = href, Title = title, ClientId = clientId };
        }
    }
}
