/*
 * Checks that adding Results builds one combined Result that enumerates its parts in order and
 * reports the code and description of its first failure.
 */
namespace Welririx.Tests
{
    public class ResultTests
    {
        [Xunit.Fact]
        public void CombinedResultKeepsPartsInOrderAndReadsAsItsFirstFailure()
        {
            var first = new Core.Result(1L, Core.ResultSeverity.Error, "first");
            var second = new Core.Result(2L, Core.ResultSeverity.Error, "second");

            Core.Result r = Core.Result.Success + first + second;

            Xunit.Assert.True(System.Linq.Enumerable.SequenceEqual(new[] { Core.Result.Success, first, second }, r));
            Xunit.Assert.True(r.HasFailed);
            Xunit.Assert.Equal(1L, r.Code);
            Xunit.Assert.Equal("first", r.Description);
            // Two successes combined stay a success.
            Xunit.Assert.True((Core.Result.Success + Core.Result.Success).IsSuccess);
        }
    }
}
