/*
 * Holds a user's name and default database provider, both fixed by the constructor;
 * DashboardAdapter.LoadData reads the provider through IAccessUser to run dashboard queries.
 */
namespace Welririx.Core.AccessControl
{
    public class AccessUser : IAccessUser
    {
        private readonly string m_Name;
        private readonly Data.CDBProvider m_UsersDefaultProvider;

        public AccessUser(string name, Data.CDBProvider usersDefaultProvider)
        {
            m_Name = name;
            m_UsersDefaultProvider = usersDefaultProvider;
        }

        public string Name { get { return m_Name; } }
        public Data.CDBProvider UsersDefaultProvider { get { return m_UsersDefaultProvider; } }
    }
}
