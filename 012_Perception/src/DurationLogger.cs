using System;
using System.Diagnostics;

namespace Perception
{
    /// <summary>
    /// Measures a step from its creation to its disposal and writes a log line when the step took
    /// longer than the given number of milliseconds.
    /// </summary>
    internal sealed class DurationLogger : IDisposable
    {
        private readonly string m_strName;
        private readonly long m_lThresholdMs;
        private readonly Stopwatch m_Stopwatch = Stopwatch.StartNew();

        public DurationLogger(string name, long thresholdMs)
        {
            m_strName = name;
            m_lThresholdMs = thresholdMs;
        }

        public void Dispose()
        {
            m_Stopwatch.Stop();
            if (m_Stopwatch.ElapsedMilliseconds > m_lThresholdMs)
            {
                Trace.TraceInformation("{0} took {1} ms", m_strName, m_Stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
