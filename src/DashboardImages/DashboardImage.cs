/*
 * Renders a dashboard as one bitmap plus a client image map. Generate finds the signed-in user,
 * trying auto-login from the session if needed. It then loads the dashboard user config through
 * LoadConfigs, fixes the size and calls DrawPanels, which lays the visible panels side by side and
 * stacks each panel's gauges. DrawGauge builds a DashboardAdapter per gauge, fills it through
 * SetGaugeParameters, loads data for the user and draws it into its cell. m_User, m_UserConfig,
 * m_Width and m_Height are set in Generate and read by the later methods. Failures travel as
 * Core.Result values and DrawErrorImage paints them, over the whole image or one gauge cell.
 */
namespace Welririx.DashboardImages
{
    public class DashboardImage : Welririx.UI.Web.Controls.ImageGenerator
    {
        /// <summary>
        /// Gap in pixels kept on each side of a panel, so neighbouring panels sit 2 * 8 = 16 pixels
        /// apart.
        /// </summary>
        private static readonly int m_Padding = 8;

        // User config parameter in query string
        public static readonly string configNameParamName = "configName";
        /// <summary>
        /// Query string key naming a session entry that holds a dashboard config element; when
        /// present, LoadConfigs uses it instead of configNameParamName.
        /// </summary>
        public static readonly string configLiteralSessionIdParamName = "literalConfigSessionId";

        /// <summary>
        /// Set by LoadConfigs and left null when no config was found, which Generate checks before
        /// reading its size or resetting its expiry.
        /// </summary>
        private Welririx.UI.Web.Controls.DashboardUserConfig m_UserConfig;
        private Welririx.Core.AccessControl.IAccessUser m_User;
        /// <summary>
        /// Drawing size in pixels; m_Height is reduced by 20 before the bitmap is created, so the
        /// panel layout uses the reduced value.
        /// </summary>
        private int m_Height;
        private int m_Width;

        protected override void Generate(out Welririx.UI.Web.Controls.ClientImageMap map, out System.Drawing.Image im)
        {
            // Each step below runs only while r is still a success, so the first failure (no user,
            // no config) skips the rest and ends as a full-image error.
            Welririx.Core.Result r = Core.Result.Success;
            {
                map = new Welririx.UI.Web.Controls.ClientImageMap();
                im = null;

                if (r.IsSuccess) {
                    m_User = Session[UI.Web.SessionConstants.CurrentUser] as Core.AccessControl.IAccessUser;
                    if (m_User == null) {
                        bool autoLoggedIn;
                        // A successful auto-login stores the user in the session, so the session
                        // is read again afterwards.
                        r = UI.Web.PageUtils.AttemptAutoLogin(Session, out autoLoggedIn);
                        m_User = Session[UI.Web.SessionConstants.CurrentUser] as Core.AccessControl.IAccessUser;
                    }
                    // Still null when auto-login did not yield a user; error 34001 is appended to
                    // r.
                    if (m_User == null)
                        r += new Core.Result(34001L, Core.ResultSeverity.Error, "Access Denied: User not logged in");
                }

                if (r.IsSuccess)
                    r += LoadConfigs();

                // Work out size: no maximum dimensions member, so just make it so it will fit on screen
                if (Request.QueryString["w"] != null) {
                    // Width/height have been specified, so don't worry about the configureation
                    int.TryParse(Request.QueryString["w"], out m_Width);
                    // A w value wins over the config even when h is missing; TryParse then leaves
                    // m_Height at 0 and the range check rejects it, e.g. ?w=600 alone becomes 600
                    // x 0 and then 200 x 200.
                    int.TryParse(Request.QueryString["h"], out m_Height);
                }
                else if (r.IsSuccess && m_UserConfig != null) {
                    // Size defined by config when not specified in query string
                    m_Width = m_UserConfig.Width;
                    m_Height = m_UserConfig.Height;
                }
                else {
                    // Fallback when the query gave no size and no config was loaded, e.g. after a
                    // login failure; 100 x 100 becomes a 100 x 80 bitmap after the 20 pixel
                    // reduction.
                    m_Width = 100;
                    m_Height = 100;
                }

                // Height must exceed 20 because 20 pixels are removed next. A rejected size
                // becomes 200 x 200 and r is overwritten rather than appended, so this error is
                // the one drawn even if an earlier step failed.
                if (m_Width <= 0 || m_Height <= 20 || m_Width > m_MaxSize || m_Height > m_MaxSize) {
                    m_Width = 200;
                    m_Height = 200;
                    r = new Core.Result(34004L, Core.ResultSeverity.Error, "Width and height not set or out of range: " + (m_UserConfig != null ? m_UserConfig.ConfigName : null));
                }

                // Example: h=220 gives a 200 pixel high bitmap; the smallest accepted h, 21, gives
                // 1 pixel.
                m_Height -= 20;

                im = new System.Drawing.Bitmap(m_Width, m_Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(im)) {
                    // Keep the user config from expiring
                    if (m_UserConfig != null)
                        m_UserConfig.ResetExpireTime();

                    // The background is painted first so panels and error images draw over it.
                    using (System.Drawing.SolidBrush backgroundBrush = new System.Drawing.SolidBrush(UI.Web.Controls.ChartColors.Background))
                        g.FillRectangle(backgroundBrush, 0, 0, m_Width, m_Height);

                    // DrawPanels paints gauge errors into the gauge cells itself and returns
                    // NoDataFound only for a dashboard with no shown panels; otherwise it returns
                    // Success.
                    if (r.IsSuccess)
                        r = DrawPanels(g, map);

                    // Covers the whole bitmap when login, config, size or panel drawing failed.
                    if (r.HasFailed)
                        DrawErrorImage(g, map, r, 0, 0, m_Width, m_Height);
                }
            }
        }

        /// <summary>
        /// Render a panel with its gauges (in the thesis, this would be a traffic light) and whatnot into a panel
        /// </summary>
        /// <param name="g"></param>
        /// <param name="map"></param>
        /// <returns></returns>
        private Core.Result DrawPanels(System.Drawing.Graphics g, UI.Web.Controls.ClientImageMap map)
        {
            // ShowingCount counts panels with Show set; hidden panels take no width because the
            // loop below skips them too.
            int visibleNum = this.m_UserConfig.UserPanelConfigs.ShowingCount;
            if (visibleNum == 0)
                return Core.Result.NoDataFound;

            // Work out the dimensions for each panel container
            int panel_width = m_Width / visibleNum - 2 * m_Padding;
            // Example: width 600, height 200 and 3 visible panels give panel_width 600 / 3 - 16 =
            // 184 and panel_height 200 - 16 = 184, with panel lefts at 8, 208 and 408.
            int panel_height = m_Height - 2 * m_Padding;
            int panel_left = m_Padding;
            int panel_top = m_Padding;

            // Draw a border between the panels
            bool drawBorder = false;
            // One pen serves every border and is disposed after the loop.
            System.Drawing.Pen panelPen = new System.Drawing.Pen(UI.Web.Controls.ChartColors.Pen);
            foreach (UI.Web.Controls.DashboardPanelUserConfig userPanelConfig in this.m_UserConfig.UserPanelConfigs) {
                if (userPanelConfig.Show) {
                    // Skipped for the first shown panel, so borders appear only between panels.
                    // Each runs the full height at panel_left - 8, the middle of the 16 pixel gap,
                    // e.g. x = 200 and 400 in the example above.
                    if (drawBorder) {
                        // Draw a border between panels...
                        g.DrawLine(panelPen, panel_left - m_Padding, m_Height, panel_left - m_Padding, 0);
                    }
                    else
                        drawBorder = true;

                    int gauge_width = panel_width;
                    // Gauges share the panel height equally; integer division drops the remainder,
                    // so a 184 pixel panel with 2 gauges gives 92 pixel cells at tops 8 and 100.
                    int gauge_height = panel_height / userPanelConfig.UserGaugeConfigs.Count;
                    int gauge_left = panel_left;
                    int gauge_top = panel_top;

                    foreach (UI.Web.Controls.DashboardGaugeUserConfig userGaugeConfig in userPanelConfig.UserGaugeConfigs) {
                        // The returned result is not checked, because a failed gauge has already
                        // painted its own error into its cell.
                        DrawGauge(g, map, gauge_left, gauge_top, gauge_width, gauge_height, userPanelConfig, userGaugeConfig);
                        gauge_top += gauge_height;
                    }

                    // Moves on by one panel width plus both paddings, so each panel starts 8
                    // pixels after the previous gap.
                    panel_left += 2 * m_Padding + panel_width;
                }
            }
            panelPen.Dispose();

            return Core.Result.Success;
        }

        private Core.Result DrawGauge(System.Drawing.Graphics g,
            Welririx.UI.Web.Controls.ClientImageMap map,
            int gaugeLeft,
            int gaugeTop,
            int gaugeWidth,
            int gaugeHeight,
            Welririx.UI.Web.Controls.DashboardPanelUserConfig userPanelConfig,
            Welririx.UI.Web.Controls.DashboardGaugeUserConfig userGaugeConfig)
        {
            // The steps run in order (type, parameters, data, image), each gated on r, so the
            // first failure stops the chain and is shown in this gauge's cell only.
            Core.Result r = Core.Result.Success;

            // This should never really be null...
            UI.Web.Controls.Charts.DashboardAdapter gauge = null;

            // type specifier of image is used to find the dynamic type
            string type = userGaugeConfig.DashboardGaugeGlobalConfig.Type;
            // The type comes from the gauge's global config and selects the chart the adapter
            // builds.
            if (type == null) {
                r += new Core.Result(34004L, Core.ResultSeverity.Error, "<CTRL> missing \"type\" attribute.");
            }
            else {
                gauge = new Welririx.UI.Web.Controls.Charts.DashboardAdapter(type, ChartClientId);
            }

            // Work out the query to run at this point
            if (r.IsSuccess) {
                r = SetGaugeParameters(gauge, userPanelConfig, userGaugeConfig);
            }

            // Get data
            if (r.IsSuccess) {
                // Data is loaded for the user found in Generate.
                r += gauge.LoadData(this.m_User);
            }

            // Get image
            if (r.IsSuccess) {
                try {
                    // A drawing exception becomes error 34006 with the exception attached, so
                    // DrawErrorImage can show its message and stack trace.
                    gauge.CreateImage(g, map, gaugeLeft, gaugeTop, gaugeWidth, gaugeHeight);
                }
                catch (System.Exception e) {
                    r = new Core.Result(34006L, Core.ResultSeverity.Error, "There was an error drawing the gauge.", e);
                }
            }

            // Show error image
            if (r.HasFailed) {
                this.DrawErrorImage(g, map, r, gaugeLeft, gaugeTop, gaugeWidth, gaugeHeight);
            }

            return r;
        }

        /// <summary>
        /// A session id in literalConfigSessionId takes priority over configName. The config found
        /// is left in m_UserConfig and any failure is returned.
        /// </summary>
        private Core.Result LoadConfigs()
        {
            // Note: This doesn't update (dirty) 
            var r = Core.Result.Success;

            var configName = Request.QueryString[configNameParamName];
            // HACK: for quickly testing preview of welririx8 nugets
            var configLiteralSessionId = Request.QueryString[configLiteralSessionIdParamName];


            // 1. Load config
            if (configLiteralSessionId == null) {
                // Classic dashboard (Note: tempconfig page can still be open)

                if (configName == null)
                    r += new Core.Result(34007L, Core.ResultSeverity.Error, "No config parameter supplied");

                if (r.IsSuccess) {
                    // Looks the name up in the user's item config collection and keeps the entry
                    // only if it is a dashboard config; any other item ends as null and so as
                    // error 34009.
                    m_UserConfig = UI.Web.Controls.MyWelririxItemUserConfigCollection.Get(this.m_User, Session)[configName] as UI.Web.Controls.DashboardUserConfig;
                }
            }
            else {
                // Set up chart from '_ConfigContext' where this has been hackishly stored in the session in the MyWelririxDetails page
                // (there is no facility to create a UserConfig again using another global config - this proceduces can be called to dynamically 
                // create a user config from a global config again, but this will immediately update after 5s)

                var configContext = Session[configLiteralSessionId] as Core.ConfigurationNew.Derived.Dashboard.DashboardConfigElement;

                // Might still want to load user options for this dashboard, by it seems incredibly unlikely this will ever be the case
                if (configContext != null) {
                    // A new user config is built from the stored element on each request and
                    // forced visible; a missing session entry leaves m_UserConfig null.
                    m_UserConfig = UI.Web.Controls.MyWelririxItemUserConfig.CreateUserConfig(configContext) as UI.Web.Controls.DashboardUserConfig;
                    m_UserConfig.Show = true;
                    m_UserConfig.IsWelririx8HomePageItem = false;
                }
            }

            // The message names the session id when one was given, otherwise the config name.
            if (r.IsSuccess && m_UserConfig == null)
                r += new Core.Result(34009L, Core.ResultSeverity.Error, "Dashboard config not found: " + (configLiteralSessionId ?? configName));

            return r;
        }

        /// <summary>
        /// Add parameters to a DashboardAdapter
        /// </summary>
        /// <param name="gauge"></param>
        /// <param name="userPanelConfig"></param>
        /// <param name="userGaugeConfig"></param>
        /// <returns></returns>
        private Core.Result SetGaugeParameters(Welririx.UI.Web.Controls.Charts.DashboardAdapter gauge,
            Welririx.UI.Web.Controls.DashboardPanelUserConfig userPanelConfig, Welririx.UI.Web.Controls.DashboardGaugeUserConfig userGaugeConfig)
        {
            Core.Result r = Core.Result.Success;

            // Gauges take the same background colour that Generate paints behind the panels.
            gauge.BackgroundColor = UI.Web.Controls.ChartColors.Background;
            gauge.MaxRec = userPanelConfig.MaxRec;

            // Bless the chart with queries
            bool hasQueries = false;
            // Queries come from the panel's global config, so every gauge in a panel runs the same
            // queries; each query text is chosen for the platform vendor of the current user's
            // default provider.
            foreach (Welririx.Core.ConfigurationNew.Derived.Dashboard.DatabaseQueryConfigElement queryConfig in userPanelConfig.DashboardPanelGlobalConfig.GetDashboardQueries()) {
                hasQueries = true;
                gauge.AddQuery(queryConfig.Description, queryConfig.GetQueryString(CurrentUser.UsersDefaultProvider.PlatformVendor));
            }
            // A panel without queries gives error 34004 naming its PanelId.
            if (r.IsSuccess && !hasQueries)
                r += new Core.Result(34004L, Core.ResultSeverity.Error, "No queries specified for panel\"" + userPanelConfig.PanelId + "\"");

            // Fixed user config parameters
            foreach (System.Collections.DictionaryEntry customConfigEntry in userGaugeConfig.Parameters) {
                // User parameters are copied only while r is a success, so a panel without queries
                // gets none; keys or values that are not strings are added as null.
                if (r.IsSuccess)
                    gauge.Parameters.Add(customConfigEntry.Key as string, customConfigEntry.Value as string);
            }

            // Additional ones specified in config
            gauge.SetCustomParameters(userGaugeConfig);

            return r;
        }

        
        /// <summary>
        /// Paints an error panel into the rectangle x, y, w, h: a gradient background, an "Image
        /// Error" title, then the code and message. When an exception is attached, it also adds the
        /// stack trace and a map area holding it. Used for whole images and single gauge cells, and
        /// virtual so subclasses can change it.
        /// </summary>
        protected virtual void DrawErrorImage(System.Drawing.Graphics g, UI.Web.Controls.ClientImageMap map, Welririx.Core.Result r, int x, int y, int w, int h)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Find parent failure
            foreach (Core.Result failure in r)
                if (failure.HasFailed) {
                    // r becomes the first failed entry found by enumerating it, so the code and
                    // text shown belong to that entry; r stays as passed when no enumerated entry
                    // has failed.
                    r = failure;
                    break;
                }

            #region Background

            using (System.Drawing.Drawing2D.LinearGradientBrush errorBrush =
                new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(x, y), new System.Drawing.PointF(x + w, y + h), System.Drawing.Color.Pink, System.Drawing.Color.FromArgb(255, 254, 246))) {
                // Pink at the top-left corner fades to off-white by the halfway point, then stays
                // off-white to the bottom-right.
                System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(3);
                blend.Colors = new System.Drawing.Color[] { System.Drawing.Color.Pink, System.Drawing.Color.FromArgb(255, 254, 246), System.Drawing.Color.FromArgb(255, 254, 246) };
                blend.Positions = new float[] { 0, 0.5f, 1 };
                errorBrush.InterpolationColors = blend;

                // Background
                g.FillRectangle(errorBrush, x, y, w, h);
            }

            #endregion


            #region Error message text

            // This rectangle shrinks after each block of text, so the next block starts below the
            // measured height of the one before.
            var errorRectangle = new System.Drawing.RectangleF(x, y, w, h);

            #region -- Error type

            string errorText = "Image Error";
            System.Drawing.Font errorFont = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.LineLimit);
            sf.Alignment = System.Drawing.StringAlignment.Center;
            // Measured with the same size and format as the draw call, so the height matches the
            // wrapped text.
            System.Drawing.SizeF size = g.MeasureString(errorText, errorFont, errorRectangle.Size, sf);
            g.DrawString(errorText, errorFont, new System.Drawing.SolidBrush(UI.Web.Controls.ChartColors.TitleError), errorRectangle, sf);

            // Substract the error type title height from the rectangle
            errorRectangle = new System.Drawing.RectangleF(errorRectangle.Left, errorRectangle.Top + size.Height, errorRectangle.Width, errorRectangle.Height - size.Height);

            #endregion

            #region -- Descriptions

            // The description is smaller and cut at a word boundary with an ellipsis when it does
            // not fit.
            errorFont = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.LineLimit);
            sf.Trimming = System.Drawing.StringTrimming.EllipsisWord;

            // An attached exception's message replaces the description, e.g. "Error code: 34006"
            // followed by the exception message for a failed gauge draw.
            errorText = string.Format("Error code: {0}", r.Code) + "\r\n" + (r.Exception == null ? r.Description : r.Exception.Message);
            size = g.MeasureString(errorText, errorFont, errorRectangle.Size, sf);
            g.DrawString(errorText, errorFont, new System.Drawing.SolidBrush(UI.Web.Controls.ChartColors.TextError), errorRectangle, sf);

            // Substract the error type title height from the rectangle
            errorRectangle = new System.Drawing.RectangleF(errorRectangle.Left, errorRectangle.Top + size.Height + 5, errorRectangle.Width, errorRectangle.Height - size.Height - 5);

            #endregion

            #region -- Stack Trace - if exists

            // The separator line and the 7 pixel stack trace appear only for results carrying an
            // exception.
            if (r.Exception != null) {
                g.DrawLine(System.Drawing.Pens.Black, errorRectangle.Left, errorRectangle.Top, errorRectangle.Right, errorRectangle.Top);

                errorFont = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                errorText = r.Exception.StackTrace;
                size = g.MeasureString(errorText, errorFont, errorRectangle.Size, sf);
                g.DrawString(errorText, errorFont, new System.Drawing.SolidBrush(UI.Web.Controls.ChartColors.TextError), errorRectangle, sf);

                // Substract the error type title height from the rectangle
                errorRectangle = new System.Drawing.RectangleF(errorRectangle.Left, errorRectangle.Top + size.Height, errorRectangle.Width, errorRectangle.Height - size.Height);

                // The area spans the whole error rectangle, not just the trace text, and holds the
                // stack trace in the client image map.
                UI.Web.Controls.ClientArea errorArea = UI.Web.Controls.ClientArea.CreateRectangle(x, y, w, h, null, r.Exception.StackTrace, ChartClientId);
                map.Areas.Add(errorArea);
            }

            #endregion

            #endregion
        }
    }
}
