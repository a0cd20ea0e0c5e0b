/*
 * An operation outcome with code, severity, description and optional exception. The + operator
 * concatenates the part lists of both operands into a new Result that reads as its first failed
 * part, else its first part. A single result lists only itself as a part, and enumeration yields
 * the parts in order, so Success + failure + Success enumerates three parts and reports the
 * failure's code.
 */
namespace Welririx.Core
{
    /// <summary>
    /// The outcome of an operation; results combined with + keep all their parts, in order
    /// </summary>
    public class Result : System.Collections.Generic.IEnumerable<Result>
    {
        /// <summary>
        /// Shared instances; combining them never changes them, because + copies part lists into a
        /// new list.
        /// </summary>
        public static readonly Result Success = new Result(0L, ResultSeverity.Success, "Success");
        public static readonly Result NoDataFound = new Result(10L, ResultSeverity.Error, "No data found");

        private readonly long m_Code;
        private readonly ResultSeverity m_Severity;
        private readonly string m_Description;
        private readonly System.Exception m_Exception;
        private readonly System.Collections.Generic.List<Result> m_Parts;

        public Result(long code, ResultSeverity severity, string description)
            : this(code, severity, description, null)
        {
        }

        public Result(long code, ResultSeverity severity, string description, System.Exception exception)
        {
            m_Code = code;
            m_Severity = severity;
            m_Description = description;
            m_Exception = exception;
            // A single result is its own sole part, so + can treat single and combined results
            // alike.
            m_Parts = new System.Collections.Generic.List<Result> { this };
        }

        private Result(System.Collections.Generic.List<Result> parts)
        {
            // The combination reads as its first failed part, else as its first part
            Result lead = parts.Find(part => part.HasFailed) ?? parts[0];
            m_Code = lead.m_Code;
            m_Severity = lead.m_Severity;
            m_Description = lead.m_Description;
            m_Exception = lead.m_Exception;
            m_Parts = parts;
        }

        public long Code { get { return m_Code; } }
        public string Description { get { return m_Description; } }
        public System.Exception Exception { get { return m_Exception; } }
        /// <summary>
        /// Only Error counts as failure; the other severity, Success, never does.
        /// </summary>
        public bool HasFailed { get { return m_Severity == ResultSeverity.Error; } }
        public bool IsSuccess { get { return !HasFailed; } }

        public static Result operator +(Result left, Result right)
        {
            // Copies the left parts so neither operand changes; e.g. A (success) + B (error 20002)
            // + C (error 59001) gives parts A, B, C and reads as B with code 20002.
            var parts = new System.Collections.Generic.List<Result>(left.m_Parts);
            parts.AddRange(right.m_Parts);
            return new Result(parts);
        }

        public System.Collections.Generic.IEnumerator<Result> GetEnumerator()
        {
            return m_Parts.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
