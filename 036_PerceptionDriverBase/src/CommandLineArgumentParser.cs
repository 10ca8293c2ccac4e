using System;
using System.Linq;

namespace Perception.Driver.Base
{
    /// <summary>
    /// The program's command-line switches that drivers read.
    /// </summary>
    public static class CommandLineArgumentParser
    {
        /// <summary>
        /// "/QxUseTraceLog" (any case) turns the QuantumX device library's trace log on.
        /// </summary>
        public static bool QxUseTraceLog
        {
            get { return Environment.GetCommandLineArgs().Any(a => string.Equals(a, "/QxUseTraceLog", StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
