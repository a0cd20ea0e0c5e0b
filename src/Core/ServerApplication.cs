/*
 * Holds the process-wide ConfigContext and resolves connection string names from the application
 * configuration into CDBProvider instances.
 */
namespace Welririx.Core
{
    public static class ServerApplication
    {
        private static readonly ConfigurationNew.ConfigContext m_ConfigContext = new ConfigurationNew.ConfigContext();

        public static ConfigurationNew.ConfigContext ConfigContext { get { return m_ConfigContext; } }

        /// <summary>
        /// Get the database provider of the connection string of that name
        /// </summary>
        public static Result GetProvider(string name, ref Data.CDBProvider provider)
        {
            // A null name is treated as not found without querying ConnectionStrings.
            System.Configuration.ConnectionStringSettings settings = name == null ? null : System.Configuration.ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                return new Result(20001L, ResultSeverity.Error, "Database provider not found: \"" + name + "\"");

            // provider is left as it was on failure, so callers must check the Result before using
            // it.
            provider = new Data.CDBProvider(settings);
            return Result.Success;
        }
    }
}
