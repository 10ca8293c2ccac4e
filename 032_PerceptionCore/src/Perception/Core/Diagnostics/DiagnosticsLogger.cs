namespace Perception.Core.Diagnostics
{
    using System.Diagnostics;

    /// <summary>
    /// The product's diagnostics log: assertions that do not hold are written to the trace listeners.
    /// </summary>
    public static class DiagnosticsLogger
    {
        /// <summary>
        /// Writes the message as an error when the condition does not hold.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Trace.TraceError("Assertion failed: " + message);
            }
        }
    }
}
