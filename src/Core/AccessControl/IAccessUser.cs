/*
 * Exposes the database provider against which a user's dashboard queries run.
 */
namespace Welririx.Core.AccessControl
{
    public interface IAccessUser
    {
        Data.CDBProvider UsersDefaultProvider { get; }
    }
}
