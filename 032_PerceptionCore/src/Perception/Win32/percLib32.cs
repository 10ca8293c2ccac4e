namespace Perception.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Perception.Core.FileSystem;
    using Perception.Core.TechnicalUnits;

    /// <summary>
    /// The product's logging and assert library. Every entry goes, one line each, into the log
    /// file of the diagnostics folder (Folders.Diagnostics\PercLog.txt) with the time, the name
    /// the calling thread registered and the category or severity. An assert whose condition
    /// does not hold is reported as well: it is written to the trace listeners as an error or a
    /// warning (the program's own log listens there), and a debug run with a debugger attached
    /// stops at it.
    /// </summary>
    public static class percLib32
    {
        /// <summary>
        /// Category of a PERC_LOG entry.
        /// </summary>
        public enum PercLogCategory
        {
            Information,
            PERC_CATEGORY_WARNING,
            Error,
            PERC_CATEGORY_DEBUG,
            LOG_ALWAYS,
            user,
            user2,
            Connection,
            PercLogCategory_Discovery,
            Vwb,
            Testing,
            WrapperMessage,
            ePerfDiag,
        }

        /// <summary>
        /// Severity of a failed PERC_ASSERT, from the least to the most severe.
        /// </summary>
        public enum PercSeverity
        {
            percInformational,
            Expected,
            Check,
            Warning,
            PERC_SEVERITY_ERROR,
            PERC_SEVERITY_INTERNAL,
            ASSERT_ALWAYS,
            PERC_SEVERITY_CRITICAL,
        }

        public const string LogFileName = "PercLog.txt";

        private static readonly object s_lock = new object();
        private static readonly Dictionary<int, string> s_threadNames = new Dictionary<int, string>();
        private static readonly Dictionary<string, string> s_metaData = new Dictionary<string, string>();
        private static readonly Dictionary<string, int> s_engineeringFlags = new Dictionary<string, int>(StringComparer.Ordinal);

        /// <summary>
        /// Full name of the log file in the diagnostics folder.
        /// </summary>
        public static string LogFile
        {
            get { return Path.Combine(Folders.Diagnostics, LogFileName); }
        }

        #region Logging

        public static void PERC_LOG(string message, PercLogCategory category)
        {
            Write(category.ToString(), message);
        }

        public static void PERC_LOG(string title, string message, PercLogCategory category)
        {
            Write(category.ToString(), title + ": " + message);
        }

        /// <summary>
        /// Adds a key and value to the metadata of this run's diagnostics; the whole set is kept
        /// in DiagnosticsMetaData.txt of the diagnostics folder.
        /// </summary>
        public static void DiagnosticsAddMetaData(string key, string value)
        {
            lock (s_lock)
            {
                s_metaData[key] = value;
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in s_metaData)
                {
                    text.Append(pair.Key).Append('=').Append(pair.Value).AppendLine();
                }
                TryWrite(() => File.WriteAllText(Path.Combine(CreateDiagnosticsFolder(), "DiagnosticsMetaData.txt"), text.ToString()));
            }
            Write("MetaData", key + "=" + value);
        }

        #endregion

        #region Thread names

        /// <summary>
        /// Names the calling thread in the log; without a name the thread's own name is taken.
        /// </summary>
        public static void PERCRegisterThreadName(string name = null)
        {
            Thread thread = Thread.CurrentThread;
            if (string.IsNullOrEmpty(name))
            {
                name = string.IsNullOrEmpty(thread.Name) ? "Thread " + thread.ManagedThreadId : thread.Name;
            }
            lock (s_lock)
            {
                s_threadNames[thread.ManagedThreadId] = name;
            }
        }

        public static void PERCUnregisterThreadName()
        {
            lock (s_lock)
            {
                s_threadNames.Remove(Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// The name the calling thread registered, else its own name, else its id.
        /// </summary>
        public static string CurrentThreadName
        {
            get
            {
                Thread thread = Thread.CurrentThread;
                lock (s_lock)
                {
                    string name;
                    if (s_threadNames.TryGetValue(thread.ManagedThreadId, out name))
                    {
                        return name;
                    }
                }
                return string.IsNullOrEmpty(thread.Name) ? thread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) : thread.Name;
            }
        }

        #endregion

        #region Asserts

        public static void PERC_ASSERT(bool condition, string message, PercSeverity severity)
        {
            if (!condition)
            {
                Report(severity, message, 2);
            }
        }

        /// <summary>
        /// An error assert; skipFrames tells how many calls lie between the code that asserts and
        /// this method, so that the entry names that code (a forwarding logger passes its depth).
        /// </summary>
        public static void PERC_ASSERT_ERROR(bool condition, string message, int skipFrames = 0)
        {
            if (!condition)
            {
                Report(PercSeverity.PERC_SEVERITY_ERROR, message, 2 + System.Math.Max(0, skipFrames));
            }
        }

        public static void PERC_ASSERT_WARNING(bool condition, string message)
        {
            if (!condition)
            {
                Report(PercSeverity.Warning, message, 2);
            }
        }

        public static void PERC_ASSERT_INFO(bool condition, string message)
        {
            if (!condition)
            {
                Report(PercSeverity.percInformational, message, 2);
            }
        }

        public static void PERC_ASSERT_FAILURE()
        {
            Report(PercSeverity.PERC_SEVERITY_ERROR, "Assertion failed", 2);
        }

        public static void PERC_ASSERT_FAILURE_MSG(string message)
        {
            Report(PercSeverity.PERC_SEVERITY_ERROR, message, 2);
        }

        /// <summary>
        /// Reports an exception that was caught: its type, message and stack trace, and those of
        /// its inner exceptions.
        /// </summary>
        public static void PERC_ASSERT_FAILURE_EXCEPTION(Exception exception)
        {
            Report(PercSeverity.PERC_SEVERITY_ERROR, exception == null ? "Exception (null)" : exception.ToString(), 2);
        }

        #endregion

        #region Unit strings

        /// <summary>
        /// Sets which engineering prefixes numbers in the given units may take: flag bit 1 allows
        /// the small ones (m, u, n, ...), bit 2 the large ones (k, M, G, ...), 0 none. Units never
        /// set here allow both.
        /// </summary>
        public static void torterioConvertDisallowEngineeringFormatW(string units, int flag)
        {
            lock (s_lock)
            {
                s_engineeringFlags[units ?? string.Empty] = flag;
            }
        }

        /// <summary>
        /// The prefixes allowed for the units, as set by torterioConvertDisallowEngineeringFormatW.
        /// </summary>
        public static int EngineeringFormatFlags(string units)
        {
            lock (s_lock)
            {
                int flags;
                return s_engineeringFlags.TryGetValue(units ?? string.Empty, out flags) ? flags : (int)AllowEngineeringUnits.BOTH;
            }
        }

        #endregion

        #region Writing

        private static void Report(PercSeverity severity, string message, int skipFrames)
        {
            string caller = string.Empty;
            try
            {
                var method = new StackFrame(skipFrames, false).GetMethod();
                if (method != null)
                {
                    caller = " (" + (method.DeclaringType != null ? method.DeclaringType.FullName + "." : string.Empty) + method.Name + ")";
                }
            }
            catch (Exception)
            {
                // The caller's name is only an aid.
            }

            string text = "ASSERT " + severity + ": " + message + caller;
            Write(severity.ToString(), text);

            if (severity >= PercSeverity.PERC_SEVERITY_ERROR)
            {
                Trace.TraceError(text);
            }
            else if (severity >= PercSeverity.Check)
            {
                Trace.TraceWarning(text);
            }
            else
            {
                Trace.TraceInformation(text);
            }

            if (Debugger.IsAttached && severity >= PercSeverity.PERC_SEVERITY_ERROR)
            {
                Debugger.Break();
            }
        }

        private static void Write(string category, string message)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}",
                DateTime.Now, CurrentThreadName, category, message, Environment.NewLine);
            lock (s_lock)
            {
                TryWrite(() => File.AppendAllText(Path.Combine(CreateDiagnosticsFolder(), LogFileName), line));
            }
        }

        private static string CreateDiagnosticsFolder()
        {
            string folder = Folders.Diagnostics;
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void TryWrite(Action write)
        {
            try
            {
                write();
            }
            catch (IOException)
            {
                // Logging never stops the program; an entry that cannot be written is lost.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        #endregion
    }
}
