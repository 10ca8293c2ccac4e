/*
 * Start takes a snapshot of mainframe names and arms a thread-pool timer. Its callback, Check,
 * compares a fresh snapshot with the stored set, logs the differences and then replaces the set.
 * Stop disposes the timer. s_Lock guards the timer and the set, which all three share, while Found
 * runs outside it.
 */
namespace Perception.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Perception.ILO.Engine;
    using Perception.Win32;

    /// <summary>
    /// Checks every ten seconds while the program runs which mainframes the acquisition system finds
    /// (its configuration) and logs each that has appeared or gone away.
    /// </summary>
    public static class MainframeChecker
    {
        private const int c_PeriodMilliseconds = 10000;
        private static readonly object s_Lock = new object();
        private static Timer s_Timer;
        private static HashSet<string> s_Found = new HashSet<string>();

        public static void Start()
        {
            lock (s_Lock)
            {
                if (s_Timer == null)
                {
                    // The first snapshot is taken before the timer starts, so mainframes present
                    // at Start are never logged as found; the first check follows one period
                    // later.
                    s_Found = Found();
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
            // Queried outside the lock, so a slow query doesn't hold up Start or Stop.
            HashSet<string> found = Found();
            lock (s_Lock)
            {
                // A callback already running when Stop ran logs nothing.
                if (s_Timer == null)
                {
                    return;
                }
                foreach (string name in found.Where(name => !s_Found.Contains(name)))
                {
                    percLib32.PERC_LOG("Mainframe found: " + name, percLib32.PercLogCategory.Connection);
                }
                foreach (string name in s_Found.Where(name => !found.Contains(name)))
                {
                    percLib32.PERC_LOG("Mainframe gone: " + name, percLib32.PercLogCategory.Connection);
                }
                s_Found = found;
            }
        }

        private static HashSet<string> Found()
        {
            HashSet<string> names = new HashSet<string>();
            try
            {
                // Every check creates its own acquisition system; duplicate names collapse in the
                // set.
                foreach (CfgMainFrame mainframe in CtrlAcquisitionSystemFactory.Create().Configuration)
                {
                    names.Add(mainframe.Name);
                }
            }
            catch (Exception)
            {
                // No engine: nothing found.
            }
            // Any exception yields an empty set, so every known mainframe is logged as gone, and
            // found again once the query works.
            return names;
        }
    }
}
