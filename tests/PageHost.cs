// libgdiplus draws text through Pango, which is not safe to call from two threads at once
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Tests
{
    /// <summary>
    /// Runs a page in-process as the web host does, on an app folder with the test's config file and SQLite database
    /// </summary>
    internal static class PageHost
    {
        /// <summary>
        /// The "Welririx" connection string read from the copied web.config. The static constructor
        /// fills its SQLite database, and tests hand it straight to CDBProvider.
        /// </summary>
        public static readonly System.Configuration.ConnectionStringSettings Database;

        static PageHost()
        {
            // Each test run gets a fresh folder named with a new Guid, so runs do not share config
            // or database files. The .cfg file goes into App_Data and web.config goes to the
            // folder root.
            string appPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "welririx-tests-" + System.Guid.NewGuid());
            string dataPath = System.IO.Path.Combine(appPath, "App_Data");
            System.IO.Directory.CreateDirectory(dataPath);
            System.IO.File.Copy(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MyWelririx.cfg"), System.IO.Path.Combine(dataPath, "MyWelririx.cfg"));
            System.IO.File.Copy(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "web.config"), System.IO.Path.Combine(appPath, "web.config"));

            System.AppDomain domain = System.AppDomain.CurrentDomain;
            // System.Web reads these AppDomain values as the application's virtual path, physical
            // folder and id, so they must be set before any web configuration is opened.
            // DataDirectory makes |DataDirectory| in a connection string resolve to App_Data.
            domain.SetData(".appVPath", "/");
            domain.SetData(".appPath", appPath);
            domain.SetData(".appId", "welririx-tests");
            domain.SetData(".hostingVirtualPath", "/");
            domain.SetData(".hostingInstallDir", appPath);
            domain.SetData("DataDirectory", dataPath);
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes"); // Mono's web config system reads the app's web.config only then
            // This runs only after the values above are set, because it opens the web.config in
            // appPath.
            Database = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("/").ConnectionStrings.ConnectionStrings["Welririx"];

            System.Data.Common.DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory("Mono.Data.Sqlite");
            using (System.Data.Common.DbConnection connection = factory.CreateConnection()) {
                connection.ConnectionString = Database.ConnectionString;
                connection.Open();
                System.Data.Common.DbCommand command = connection.CreateCommand();
                // Six rows on consecutive days with amount i*i, giving 0, 1, 4, 9, 16 and 25. The
                // row count of 6 is what the row-limit test expects.
                command.CommandText = "CREATE TABLE sales (day TEXT, amount REAL)";
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO sales (day, amount) VALUES (@day, @amount)";
                for (int i = 0; i < 6; i++) {
                    // The same command is reused for every insert, so its parameters are cleared
                    // before each row is bound.
                    command.Parameters.Clear();
                    AddParameter(command, "@day", new System.DateTime(2026, 1, 1).AddDays(i).ToString("yyyy-MM-dd"));
                    AddParameter(command, "@amount", (double)(i * i));
                    command.ExecuteNonQuery();
                }
            }
        }

        private static void AddParameter(System.Data.Common.DbCommand command, string name, object value)
        {
            System.Data.Common.DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Processes one request for TPage with the given query string and session items, and
        /// returns the PNG it wrote, decoded as a bitmap. Without items, the session starts empty.
        /// </summary>
        public static System.Drawing.Bitmap Run<TPage>(string query, System.Web.SessionState.SessionStateItemCollection items = null)
            where TPage : System.Web.IHttpHandler, new()
        {
            var page = new TPage();
            var request = new CapturingRequest(query);
            var context = new System.Web.HttpContext(request);
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(context, new System.Web.SessionState.HttpSessionStateContainer("test",
                items ?? new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            // Set so that code reading the ambient HttpContext sees this request and its session.
            System.Web.HttpContext.Current = context;
            page.ProcessRequest(context);
            // Flushing pushes buffered output through CapturingRequest into Body. The page must
            // have set image/png, or the test fails here.
            context.Response.Flush();
            Xunit.Assert.Equal("image/png", context.Response.ContentType);
            return new System.Drawing.Bitmap(new System.IO.MemoryStream(request.Body.ToArray()));
        }

        /// <summary>
        /// Counts pixels matching color's exact ARGB over the full height, in columns from left up
        /// to but excluding right. For example, 0 and 300 cover columns 0 to 299.
        /// </summary>
        public static int CountPixels(System.Drawing.Bitmap image, System.Drawing.Color color, int left, int right)
        {
            int count = 0;
            for (int x = left; x < right; x++)
                for (int y = 0; y < image.Height; y++)
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                        count++;
            return count;
        }

        /// <summary>
        /// Keeps every response byte the runtime hands to the worker request in Body, so Run can
        /// decode the image. The page path is fixed and the text writer discards output.
        /// </summary>
        private class CapturingRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            public readonly System.IO.MemoryStream Body = new System.IO.MemoryStream();

            public CapturingRequest(string query) : base("page.aspx", query, System.IO.TextWriter.Null)
            {
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }

            public override void SendResponseFromMemory(System.IntPtr data, int length)
            {
                byte[] bytes = new byte[length];
                // Bytes behind a native pointer are copied into a managed array before being
                // written.
                System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, length);
                Body.Write(bytes, 0, length);
            }
        }
    }
}
