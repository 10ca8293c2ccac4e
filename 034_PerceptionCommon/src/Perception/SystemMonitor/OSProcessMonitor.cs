/*
 * Keeps a snapshot of running processes keyed by process id. Every period a timer takes a fresh
 * snapshot, compares it with the stored one, and logs the ids that appeared and vanished. The
 * fresh snapshot then becomes the next baseline. Start, Stop and the comparison share one lock.
 */
namespace Perception.SystemMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using Perception.Win32;

    /// <summary>
    /// Logs the other programs that start and end on the machine while the program runs (every 30
    /// seconds), so that the log shows what ran beside an acquisition.
    /// </summary>
    public static class OSProcessMonitor
    {
        private const int c_PeriodMilliseconds = 30000;
        private static readonly object s_Lock = new object();
        private static Timer s_Timer;
        private static Dictionary<int, string> s_Known;

        public static void Start()
        {
            lock (s_Lock)
            {
                // Start does nothing if the timer already exists. The first snapshot is taken
                // here, so processes already running are never logged, and the first check follows
                // one full period later.
                if (s_Timer == null)
                {
                    s_Known = Snapshot();
                    s_Timer = new Timer(state => Check(), null, c_PeriodMilliseconds, c_PeriodMilliseconds);
                }
            }
        }

        public static void Stop()
        {
            lock (s_Lock)
            {
                if (s_Timer != null)
                {
                    s_Timer.Dispose();
                    s_Timer = null;
                }
            }
        }

        private static void Check()
        {
            // The slow snapshot is taken outside the lock; the null check then drops a tick that
            // was already running when Stop was called.
            Dictionary<int, string> current = Snapshot();
            lock (s_Lock)
            {
                if (s_Timer == null)
                {
                    return;
                }
                // Processes are matched only by id, so an id reused by another process within one
                // period is logged neither as ended nor as started.
                foreach (KeyValuePair<int, string> process in current.Where(p => !s_Known.ContainsKey(p.Key)))
                {
                    percLib32.PERC_LOG("Process started: " + process.Value + " (" + process.Key + ")", percLib32.PercLogCategory.Information);
                }
                foreach (KeyValuePair<int, string> process in s_Known.Where(p => !current.ContainsKey(p.Key)))
                {
                    percLib32.PERC_LOG("Process ended: " + process.Value + " (" + process.Key + ")", percLib32.PercLogCategory.Information);
                }
                s_Known = current;
            }
        }

        private static Dictionary<int, string> Snapshot()
        {
            Dictionary<int, string> processes = new Dictionary<int, string>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    // The indexer overwrites rather than throws if an id appears twice. Each
                    // Process is disposed whether or not its name could be read.
                    processes[process.Id] = process.ProcessName;
                }
                catch (Exception)
                {
                    // A process that has ended meanwhile is left out.
                }
                finally
                {
                    process.Dispose();
                }
            }
            return processes;
        }
    }
}
