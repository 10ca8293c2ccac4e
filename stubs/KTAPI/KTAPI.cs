// Stand-in for the board library KTAPI: the board's hardware watchdog, simulated in memory. The timer counts
// down from the count set by SetWatchDogTimer in the unit set by SetWDTimerInterval; each SetWatchDogTimer
// reloads it (the kick). While enabled, a count that runs out is an expiry: the board would reset the
// computer. Here the expiry is kept (Expired), reported through Trace and on the standard error, and appended
// to SystemActions.log in the folder that PERCEPTION_WIN32_RECORDS names (else <local application
// data>/Perception.Win32); nothing resets.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace TALBEVIO.IntegratedSystem.KTApi
{
    public static class KTAPI
    {
        public enum WatchDogTimerInterval
        {
            Seconds = 0
        }

        private static readonly object s_lock = new object();
        private static readonly Stopwatch s_sinceReload = new Stopwatch();
        private static Timer s_expiryTimer;
        private static bool s_enabled;
        private static byte s_count;
        private static WatchDogTimerInterval s_interval = WatchDogTimerInterval.Seconds;
        private static bool s_expired;

        public static bool Enabled { get { lock (s_lock) return s_enabled; } }

        public static byte TimerCount { get { lock (s_lock) return s_count; } }

        public static WatchDogTimerInterval Interval { get { lock (s_lock) return s_interval; } }

        /// <summary>True once an enabled timer has run out; cleared by the next reload or enable.</summary>
        public static bool Expired { get { lock (s_lock) return s_expired; } }

        /// <summary>The time left before the timer runs out while enabled; the whole period while disabled.</summary>
        public static TimeSpan Remaining
        {
            get
            {
                lock (s_lock)
                {
                    if (!s_enabled)
                        return Period;
                    TimeSpan left = Period - s_sinceReload.Elapsed;
                    return left > TimeSpan.Zero ? left : TimeSpan.Zero;
                }
            }
        }

        private static TimeSpan Period
        {
            get { return TimeSpan.FromSeconds(s_count); }
        }

        public static void EnableWatchDog()
        {
            lock (s_lock)
            {
                s_enabled = true;
                Reload();
            }
        }

        public static void DisableWatchDog()
        {
            lock (s_lock)
            {
                s_enabled = false;
                s_sinceReload.Reset();
                s_expiryTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>Sets the count and reloads the timer with it.</summary>
        public static void SetWatchDogTimer(byte count)
        {
            lock (s_lock)
            {
                s_count = count;
                Reload();
            }
        }

        public static void SetWDTimerInterval(WatchDogTimerInterval interval)
        {
            lock (s_lock)
            {
                s_interval = interval;
                Reload();
            }
        }

        private static void Reload()
        {
            s_expired = false;
            s_sinceReload.Restart();
            if (s_expiryTimer == null)
                s_expiryTimer = new Timer(OnExpiry);
            s_expiryTimer.Change(s_enabled ? (long)Period.TotalMilliseconds : Timeout.Infinite, Timeout.Infinite);
        }

        private static void OnExpiry(object state)
        {
            lock (s_lock)
            {
                if (!s_enabled || s_expired || s_sinceReload.Elapsed < Period)
                    return;
                s_expired = true;
            }
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} pid {1}: KTAPI watchdog expired after {2} s: the board resets the computer (recorded, not done on this machine)",
                DateTime.Now, Process.GetCurrentProcess().Id, TimerCount);
            Trace.TraceWarning(line);
            Console.Error.WriteLine(line);
            string folder = Environment.GetEnvironmentVariable("PERCEPTION_WIN32_RECORDS");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Perception.Win32");
            try
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "SystemActions.log"), line + Environment.NewLine);
            }
            catch (IOException)
            {
                // Reported through Trace above; a timer thread must not end the program.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
