namespace Perception.Core.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using Perception.Win32;

    /// <summary>
    /// The diagnostics log of the libraries. What it is told goes to the callbacks that the
    /// program registered (Register); while none is registered it goes straight to percLib32,
    /// which writes it into the diagnostics folder. Asserts report only when their condition
    /// does not hold.
    /// </summary>
    public static class DiagnosticsLogger
    {
        private static readonly List<IDiagnosticsCallback> s_callbacks = new List<IDiagnosticsCallback>();

        public static void Register(IDiagnosticsCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            lock (s_callbacks)
            {
                if (!s_callbacks.Contains(callback))
                {
                    s_callbacks.Add(callback);
                }
            }
        }

        public static void Unregister(IDiagnosticsCallback callback)
        {
            lock (s_callbacks)
            {
                s_callbacks.Remove(callback);
            }
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition && !Forward(c => c.Assert(message)))
            {
                // One call (this one) lies between the asserting code and percLib32.
                percLib32.PERC_ASSERT_ERROR(false, message, 1);
            }
        }

        public static void AssertWarning(bool condition, string message)
        {
            if (!condition && !Forward(c => c.AssertWarning(message)))
            {
                percLib32.PERC_ASSERT_WARNING(false, message);
            }
        }

        public static void ReportException(Exception exception)
        {
            if (!Forward(c => c.ReportException(exception)))
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
        }

        public static void LogInfo(string message)
        {
            if (!Forward(c => c.LogInfo(message)))
            {
                percLib32.PERC_LOG(message, percLib32.PercLogCategory.Information);
            }
        }

        public static void LogWarning(string message)
        {
            if (!Forward(c => c.LogWarning(message)))
            {
                percLib32.PERC_LOG(message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
        }

        /// <summary>
        /// Hands the entry to every registered callback; false when there is none.
        /// </summary>
        private static bool Forward(Action<IDiagnosticsCallback> action)
        {
            IDiagnosticsCallback[] callbacks;
            lock (s_callbacks)
            {
                callbacks = s_callbacks.ToArray();
            }
            foreach (IDiagnosticsCallback callback in callbacks)
            {
                action(callback);
            }
            return callbacks.Length > 0;
        }
    }
}
