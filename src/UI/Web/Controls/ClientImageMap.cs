/*
 * Collects the clickable areas that charts add while drawing; ImageGenerator keeps it in the
 * session under the chart's client id.
 */
namespace Welririx.UI.Web.Controls
{
    public class ClientImageMap
    {
        private readonly System.Collections.Generic.List<ClientArea> m_Areas = new System.Collections.Generic.List<ClientArea>();

        public System.Collections.Generic.List<ClientArea> Areas { get { return m_Areas; } }
    }
}
