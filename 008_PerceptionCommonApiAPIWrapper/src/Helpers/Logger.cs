/*
 * Sends wrapper diagnostics to the host's log and, when switched on from the command line, records
 * every library call in a text file. The static constructor decides once whether call logging is
 * on and picks the file. LogAPICall then writes one line per call under a lock.
 * InitializeCommonAPILogger separately starts the library's own file log when
 * EnableCommonAPILogging finds its switch.
 */
using System;
using Hbm.Api.Logging;
using System.Collections.Generic;
using System.Diagnostics;
using Hbm.Api.Common.Entities.Problems;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    internal static class Logger
    {
        internal static void LogException(Exception ex)
        {
            // Reports the exception as an assertion failure carrying its message and stack trace,
            // rather than as a plain log entry.
            Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("Exception occured with message {0}. Callstack {1}", ex.Message, ex.StackTrace));
        }

        internal static void LogMsg(string msg)
        {
            Perception.Win32.percLib32.PERC_LOG(msg, Perception.Win32.percLib32.PercLogCategory.WrapperMessage);
        }
        static Logger()
        {
            // The match is case-insensitive and covers the whole command line, so any argument
            // containing the word turns call logging on.
            m_bLogAllMessageCalls = Environment.CommandLine.ToLower().Contains("logallcommonapicalls");
            if (m_bLogAllMessageCalls)
            {
                // Picks the first unused name. If CommonAPICalls_0.txt and CommonAPICalls_1.txt
                // already exist in the diagnostics folder, the log goes to CommonAPICalls_2.txt.
                int fileIndex = 0;
                while (true)
                {
                    s_allCommonAPICallLog = System.IO.Path.Combine(Perception.Common.Folders.Diagnostics, String.Format("CommonAPICalls_{0}.txt", fileIndex));
                    if (!System.IO.File.Exists(s_allCommonAPICallLog))
                        break;
                    fileIndex++;
                }
            }
        }

        public static void InitializeCommonAPILogger()
        {
            bool bAllLevels;
            if (EnableCommonAPILogging(out bAllLevels))
            {
                if (bAllLevels)
                    LogManager.Start(Hbm.Api.Logging.Enums.LoggingFramework.FileLog, Hbm.Api.Logging.Enums.LogLevel.All, "");
                else
                    LogManager.Start(Hbm.Api.Logging.Enums.LoggingFramework.FileLog, Hbm.Api.Logging.Enums.LogLevel.Error, "");
            }
        }

        public static void LogProblems(List<Problem> problems)
        {            
            if (problems.Count > 0)
            {
                // Frame 1 is the method that called LogProblems, so each logged line names where
                // the problems came from.
                string strCallerMethodName = (new StackFrame(1, true)).GetMethod().Name; // 1 is the number of frames to skip
                foreach (Problem v in problems)
                {
					// Line breaks in the problem text become '|' so that each problem stays on a
					// single log line.
					Perception.Win32.percLib32.PERC_LOG("CommonAPI Problem reported: [from: " + strCallerMethodName + "] " + v.BuildReadableString().Replace('\r', '|').Replace('\n', '|'), Perception.Win32.percLib32.PercLogCategory.WrapperMessage);
                }
            }
        }

        public static bool	 EnableCommonAPILogging(out bool allLevels)
        {
            string[] args = Environment.GetCommandLineArgs();
            allLevels = false;
            foreach (string arg in args)
            {
                // The first argument containing the switch decides. Only an exact
                // "/enablecommonapilogging:all", in any case, selects all levels; the bare switch
                // or any other suffix gives error level only.
                if (arg.ToLower().Contains("/enablecommonapilogging"))
                {
                    if (String.Compare(arg.ToLower(), "/enablecommonapilogging:all", true) == 0)
                    {
                        allLevels = true;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Static field initializers run before the static constructor body, so the constructor's
        /// values replace these defaults.
        /// </summary>
        static bool m_bLogAllMessageCalls = false;
        static string s_allCommonAPICallLog = String.Empty;
        static Object s_SingleFileAccessLock = new Object();
        public static void LogAPICall(string method, params Object[] args)
        {
            if (!m_bLogAllMessageCalls)
                return;
            if (String.IsNullOrEmpty(s_allCommonAPICallLog))
                return;

            // The lock stops threads from writing to the file at the same time. The file is opened
            // in append mode and closed again on every call.
            lock (s_SingleFileAccessLock)
            {
                // Any failure to open or write the file is discarded, so logging never throws into
                // the wrapped call.
                try
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(s_allCommonAPICallLog, true))
                    {
                        DateTime now = DateTime.Now;
                        writer.Write(String.Format("{0:MM/dd/yyyTHH:mm:ss}.{1} - ", now, now.Millisecond));
                        writer.Write(method);
                        writer.Write(" ");
                        // Each argument is written followed by ';', and a null argument is written
                        // as "null".
                        foreach (object arg in args)
                        {
                            if (arg == null)
                                writer.Write("null");
                            else
                                writer.Write(arg.ToString());
                            writer.Write(";");
                        }
                        writer.WriteLine();
                    }
                }
                catch
                { }
            }
        }
    }
}
