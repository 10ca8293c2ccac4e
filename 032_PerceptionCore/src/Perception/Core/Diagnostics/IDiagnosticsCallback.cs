namespace Perception.Core.Diagnostics
{
    using System;

    /// <summary>
    /// Receives what DiagnosticsLogger is told, once registered with DiagnosticsLogger.Register.
    /// </summary>
    public interface IDiagnosticsCallback
    {
        void Assert(string message);

        void AssertWarning(string message);

        void LogInfo(string message);

        void LogWarning(string message);

        void ReportException(Exception ex);
    }
}
