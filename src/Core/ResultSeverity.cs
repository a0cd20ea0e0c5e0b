/*
 * Two severities; only Error makes Result.HasFailed true.
 */
namespace Welririx.Core
{
    public enum ResultSeverity
    {
        Success,
        Error
    }
}
