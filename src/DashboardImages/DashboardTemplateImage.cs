/*
 * Renders a dashboard template preview. The dashboard is found by the unique-id query value in the
 * "MyWelririx" configuration rather than in a user's saved config, and data comes from the
 * provider named in the provider query value. Generate sets the size, paints a white background
 * and calls DrawPanels, which gives each panel one full-height gauge. DrawGauge fills an adapter
 * through SetGaugeParameters, loads data by provider name and draws it. No login is checked.
 * Errors use the inherited DrawErrorImage, per gauge or, for size problems and exceptions, over
 * the whole image.
 */
namespace Welririx.DashboardImages {
    public class DashboardTemplateImage : DashboardImage {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Separate from DashboardImage's private size fields; Generate here fills these, and only
        /// this class's methods read them.
        /// </summary>
        private int m_Height;
        private int m_Width;
        /// <summary>
        /// Provider name from the query string, used both to load data and to pick each query's
        /// text by platform vendor; stays null when no provider value is given.
        /// </summary>
        private string m_TemplateProviderName;
        private static readonly int m_Padding = 8;
        public new static readonly string configNameParamName = "configName";
        public new static readonly string configLiteralSessionIdParamName = "literalConfigSessionId";

        protected override void Generate(out Welririx.UI.Web.Controls.ClientImageMap map, out System.Drawing.Image im) {
        Core.Result r = Core.Result.Success;
        map = new Welririx.UI.Web.Controls.ClientImageMap();
        im = null;

                // Work out size: no maximum dimensions member, so just make it so it will fit on screen
                if (Request.QueryString["w"] != null) {
                    // Width/height have been specified, so don't worry about the configureation
                    int.TryParse(Request.QueryString["w"], out m_Width);
                    // As in the base class, a present w wins; a missing h leaves m_Height at 0,
                    // which fails the range check.
                    int.TryParse(Request.QueryString["h"], out m_Height);
                }
                else {
                    // Fallback when no size is in the query; no strip is removed here, so the
                    // bitmap stays 100 x 100.
                    m_Width = 100;
                    m_Height = 100;
                }

                if (Request.QueryString["provider"] != null) {
                    m_TemplateProviderName = Request.QueryString["provider"];
                }

                // No 20 pixel strip is removed here, so any positive height up to the maximum is
                // accepted; a rejected size becomes 200 x 200 with error 34004.
                if (m_Width <= 0 || m_Height <= 0 || m_Width > m_MaxSize || m_Height > m_MaxSize) {
                    m_Width = 200;
                    m_Height = 200;
                    r = new Core.Result(34004L, Core.ResultSeverity.Error, "Width and height not set or out of range.");
                }

                im = new System.Drawing.Bitmap(m_Width, m_Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(im)) {
                    // The same colour fills the background and is passed to every gauge as its
                    // background.
                    System.Drawing.Color color = System.Drawing.Color.White;

                    using (System.Drawing.SolidBrush backgroundBrush = new System.Drawing.SolidBrush(color))
                        g.FillRectangle(backgroundBrush, 0, 0, m_Width, m_Height);

                    if (r.IsSuccess) {

                        // Any exception from the lookup, layout or drawing becomes error 34008 and
                        // is drawn over the whole image.
                        try {
                            r = DrawPanels(g, map, color);
                        } catch (System.Exception e) {
                            r = new Core.Result(34008L, Core.ResultSeverity.Error, "An unexpected error occurred creating the dashboard image", e);
                        }
                    }

                    if (r.HasFailed)
                        DrawErrorImage(g, map, r, 0, 0, m_Width, m_Height);
                }
        }

        /// <summary>
        /// Scans every dashboard of every family in the "MyWelririx" configuration for a UniqueId
        /// equal to the unique-id query value, returning null when none matches. The break leaves
        /// only the inner loop, so scanning goes on in later families and a later match replaces an
        /// earlier one.
        /// </summary>
        private Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement GetDashboardConfigElement() {

            Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement foundDashboardConfigElement = null;
            string uniqueId = "";
            if (Request.QueryString["unique-id"] != null) {
                uniqueId = Request.QueryString["unique-id"];
            }


            // 1 Get original configs from the dashboard collection cfg file        
            Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfig dashboardCollectionConfig = (Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfig)(Core.ServerApplication.ConfigContext.GetConfig("MyWelririx"));
            
            foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.FamilyConfigElement familyConfigElement in dashboardCollectionConfig.Config.Families.Families) {
                foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement dashboardConfigElement in familyConfigElement.Dashboards) {
                    if (dashboardConfigElement.UniqueId == uniqueId) {
                        foundDashboardConfigElement = dashboardConfigElement;
                        break;
                    }
                }
            }
            return foundDashboardConfigElement;
        }

        /// <summary>
        /// Render a panel with its gauges (in the thesis, this would be a traffic light) and whatnot into a panel
        /// </summary>
        /// <param name="g"></param>
        /// <param name="map"></param>
        /// <returns></returns>
        private Core.Result DrawPanels(System.Drawing.Graphics g, UI.Web.Controls.ClientImageMap map, System.Drawing.Color backColor)
        {

            Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement dashboardConfigElement = this.GetDashboardConfigElement();


            // Every panel is counted, and every panel is drawn below.
            int visibleNum = this.GetPanelCount(dashboardConfigElement);
            if (visibleNum == 0)
                return Core.Result.NoDataFound;

            // Work out the dimensions for each panel container
            int panel_width = m_Width / visibleNum - 2 * m_Padding;
            // Example: width 600, height 200 and 2 panels give panel_width 600 / 2 - 16 = 284 and
            // panel_height 184, with lefts 8 and 308.
            int panel_height = m_Height - 2 * m_Padding;
            int panel_left = m_Padding;
            int panel_top = m_Padding;

            bool drawBorder = false;

            foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement panelConfigElement  in dashboardConfigElement.Panels) {

                // From the second panel on, two full-height lines at panel_left - 9 and panel_left
                // - 7 frame the middle of the gap; for the second panel above they are x = 299 and
                // x = 301.
                if (drawBorder) {
                    // Draw a border between panels...
                    System.Drawing.Pen panelPen = System.Drawing.Pens.Black;
                    g.DrawLine(panelPen, panel_left - 9, m_Height, panel_left - m_Padding - 1, 0);
                    g.DrawLine(panelPen, panel_left - 7, m_Height, panel_left - m_Padding + 1, 0);
                }
                else
                    drawBorder = true;

                int gauge_width = panel_width;
                // Each panel holds one gauge that fills the whole panel area.
                int gauge_height = panel_height;
                int gauge_left = panel_left;
                int gauge_top = panel_top;

                    // The result is ignored here; a failure has already been painted into the
                    // gauge's cell.
                    DrawGauge(g, map, gauge_left, gauge_top, gauge_width, gauge_height, panelConfigElement, backColor);
                    gauge_top += gauge_height;

                panel_left += 2 * m_Padding + panel_width;
            }


            return Core.Result.Success;
        }

        /// <summary>
        /// Same staged flow as the base class: type check, parameters, data, image, each gated on
        /// r, with any failure painted into this cell.
        /// </summary>
        private Core.Result DrawGauge(System.Drawing.Graphics g,
            Welririx.UI.Web.Controls.ClientImageMap map,
            int gaugeLeft,
            int gaugeTop,
            int gaugeWidth,
            int gaugeHeight,
            Welririx.Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement Panel,
            System.Drawing.Color backColor) {
            
            
            Core.Result r = Core.Result.Success;

            // This should never really be null...
            UI.Web.Controls.Charts.DashboardAdapter gauge = null;

            // type specifier of image is used to find the dynamic type
            string type = Panel.Control.Type;

            if (type == null) {
                r += new Core.Result(34004L, Core.ResultSeverity.Error, "<CTRL> missing \"type\" attribute.");
            } else {
                gauge = new Welririx.UI.Web.Controls.Charts.DashboardAdapter(type, ChartClientId);
            }

            // Work out the query to run at this point
            if (r.IsSuccess) {
                r = SetGaugeParameters(gauge, Panel, backColor);
            }

            // Get data
            if (r.IsSuccess) {
                // Data is loaded by provider name rather than for a signed-in user.
                r += gauge.LoadData(this.m_TemplateProviderName);
            }

            // Get image
            if (r.IsSuccess) {
                try {
                    // A null map is passed, so the gauge adds no map areas; only DrawErrorImage
                    // can add one.
                    gauge.CreateImage(g, null, gaugeLeft, gaugeTop, gaugeWidth, gaugeHeight);
                } catch (System.Exception e) {
                    r = new Core.Result(34006L, Core.ResultSeverity.Error, "There was an error drawing the gauge.", e);
                }
            }

            // Show error image
            if (r.HasFailed) {
                this.DrawErrorImage(g, map, r, gaugeLeft, gaugeTop, gaugeWidth, gaugeHeight);
            }

            return r;
        }

        private Core.Result LoadConfigs() {
            Core.Result r = Core.Result.Success;
            return r;
        }


        /// <summary>
        /// Counts by enumerating the same collection DrawPanels iterates, so the widths match the
        /// panels drawn.
        /// </summary>
        private int GetPanelCount(Welririx.Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement Dashboard) {
            int count = 0;
            foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement panelConfigElement in Dashboard.Panels) {
                count += 1;
            }
            return count;
        }

        /// <summary>
        /// Add parameters to a DashboardAdapter
        /// </summary>
        /// <param name="gauge"></param>
        /// <param name="Panel"></param>
        /// <param name="backColor"></param>
        /// <returns></returns>
        private Core.Result SetGaugeParameters(Welririx.UI.Web.Controls.Charts.DashboardAdapter gauge,
            Welririx.Core.ConfigurationNew.Derived.Dashboard.PanelConfigElement Panel, System.Drawing.Color backColor) {
            Core.Result r = Core.Result.Success;

            gauge.BackgroundColor = backColor;
            // The record limit comes from the panel's MaximumRecords.
            gauge.MaxRec = Panel.MaximumRecords;

            // Bless the chart with queries
            bool hasQueries = false;
            Core.Data.CDBProvider thisProvider = null;
            foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.DatabaseQueryConfigElement queryConfig in Panel.GetDashboardQueries()) {
                hasQueries = true;

                // The provider is looked up by name for each query. A failed lookup stops the loop
                // and leaves r failed, so DrawGauge skips loading and drawing and shows that
                // error.
                r = Core.ServerApplication.GetProvider(this.m_TemplateProviderName, ref thisProvider);
                if (r.HasFailed)
                    break;

                gauge.AddQuery(queryConfig.Description, queryConfig.GetQueryString(thisProvider.PlatformVendor));
            }
            // hasQueries is set before the lookup, so a provider failure is not also reported as a
            // missing-query error.
            if (r.IsSuccess && !hasQueries)
                r += new Core.Result(34004L, Core.ResultSeverity.Error, "No queries specified for panel\"" + Panel.UniqueId + "\"");

            // These parameters are added even when r has failed; the explanation goes to every
            // control type.
            gauge.Parameters.Add("explanation", Panel.Control.Explanation);

            // Line charts also get axis titles and axis formats, the formats as lower-case enum
            // names.
            if (Panel.Control.Type == "LineChart") {
                gauge.Parameters.Add("xaxistitle", Panel.Control.XAxisName);
                gauge.Parameters.Add("yaxistitle", Panel.Control.YAxisName);
                gauge.Parameters.Add("xaxisformat", Panel.Control.XAxisFormat.ToString().ToLower());
                gauge.Parameters.Add("yaxisformat", Panel.Control.YAxisFormat.ToString().ToLower());
            }

            // Additional ones specified in config
            gauge.SetCustomTemplateParameters(Panel);
            return r;
        }
    }
}
