// Stand-in for the Hbm.Api device library (simulated QuantumX system): the library's own file log.
using System;
using System.IO;
using Hbm.Api.Logging.Enums;

namespace Hbm.Api.Logging
{
    /// <summary>
    /// Once started, the simulated library writes its scans, connections, acquisition steps and
    /// problems to one text file. An empty target means Hbm.Api.log in the temp folder.
    /// </summary>
    public static class LogManager
    {
        static readonly object s_lock = new object();
        static string s_file;
        static LogLevel s_level;

        public static void Start(LoggingFramework framework, LogLevel level, string target)
        {
            lock (s_lock)
            {
                s_file = string.IsNullOrEmpty(target) ? Path.Combine(Path.GetTempPath(), "Hbm.Api.log") : target;
                s_level = level;
            }
            Write(false, "Log started (" + framework + ", " + level + ")");
        }

        internal static void Write(bool isError, string message)
        {
            lock (s_lock)
            {
                if (s_file == null || (s_level == LogLevel.Error && !isError))
                    return;
                try
                {
                    File.AppendAllText(s_file, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}",
                        DateTime.Now, isError ? "ERROR" : "INFO ", message, Environment.NewLine));
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
