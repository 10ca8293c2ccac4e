// Stand-in for the Hbm.Api device library (simulated QuantumX system): a problem reported by a call.
using System.Collections.Generic;
using Hbm.Api.Logging;

namespace Hbm.Api.Common.Entities.Problems
{
    public class Problem
    {
        readonly string m_source;

        internal Problem(string source, string message)
        {
            m_source = source;
            Message = message;
            LogManager.Write(true, BuildReadableString());
        }

        public string Message { get; private set; }

        public string BuildReadableString()
        {
            return Message + "\r\nSource: " + m_source;
        }

        /// <summary>
        /// Adds a problem to the list when the condition fails; returns the condition.
        /// </summary>
        internal static bool Check(bool condition, List<Problem> problems, string source, string message)
        {
            if (!condition)
                problems.Add(new Problem(source, message));
            return condition;
        }
    }
}
