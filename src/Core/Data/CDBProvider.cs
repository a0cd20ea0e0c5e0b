/*
 * Runs SQL through the ADO.NET factory named by a connection string setting's ProviderName,
 * filling a fresh DataTable on each call and turning database errors into a Result rather than an
 * exception.
 */
namespace Welririx.Core.Data
{
    /// <summary>
    /// A database reached through the ADO.NET provider that its connection string setting names
    /// </summary>
    public class CDBProvider
    {
        private readonly System.Configuration.ConnectionStringSettings m_Settings;

        public CDBProvider(System.Configuration.ConnectionStringSettings settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// The provider's invariant name, the kind of value QueryTextConfigElement.Vendor holds.
        /// </summary>
        public string PlatformVendor { get { return m_Settings.ProviderName; } }

        /// <summary>
        /// Run a query, keeping at most maxRec rows (all when 0)
        /// </summary>
        public Result GetDataTable(string query, int maxRec, out System.Data.DataTable table)
        {
            // The table is created before anything can fail, so on a DbException the caller still
            // receives a table; DashboardAdapter relies on this when it names and stores it.
            table = new System.Data.DataTable();
            System.Data.Common.DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(m_Settings.ProviderName);
            using (System.Data.Common.DbConnection connection = factory.CreateConnection())
            using (System.Data.Common.DbDataAdapter adapter = factory.CreateDataAdapter()) {
                connection.ConnectionString = m_Settings.ConnectionString;
                adapter.SelectCommand = connection.CreateCommand();
                adapter.SelectCommand.CommandText = query;
                try {
                    // Fill(start 0, maxRecords, table): maxRec 0 fetches every row, maxRec 50
                    // keeps the first 50; Fill opens and closes the connection itself.
                    adapter.Fill(0, maxRec, table);
                }
                catch (System.Data.Common.DbException e) {
                    // Only DbException is turned into a result with code 20002; other exceptions,
                    // such as an unknown provider name raised by GetFactory, propagate to the
                    // caller.
                    return new Result(20002L, ResultSeverity.Error, "The database rejected the query.", e);
                }
            }
            return Result.Success;
        }
    }
}
