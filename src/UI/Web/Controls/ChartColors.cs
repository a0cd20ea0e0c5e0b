/*
 * Shared drawing colours: a white background and dim gray for axes, borders and text, used by
 * LineChart, PlaceHolderChart and Chart's default background.
 */
namespace Welririx.UI.Web.Controls
{
    public static class ChartColors
    {
        public static readonly System.Drawing.Color Background = System.Drawing.Color.White;
        public static readonly System.Drawing.Color Pen = System.Drawing.Color.DimGray;
        public static readonly System.Drawing.Color TitleError = System.Drawing.Color.DarkRed;
        public static readonly System.Drawing.Color TextError = System.Drawing.Color.Black;
    }
}
