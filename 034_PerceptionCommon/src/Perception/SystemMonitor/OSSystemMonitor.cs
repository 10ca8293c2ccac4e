namespace Perception.SystemMonitor
{
    using System;
    using System.IO;
    using System.Threading;
    using Perception.Common;

    /// <summary>
    /// Watches the machine while the program runs: every minute the free space of the drive that
    /// holds the program's data; below 1 GB the user is warned once (and again after it has
    /// recovered and dropped anew).
    /// </summary>
    public static class OSSystemMonitor
    {
        private const long c_LowDiskBytes = 1024L * 1024 * 1024;
        private const int c_PeriodMilliseconds = 60000;
        private static Timer s_Timer;
        private static bool s_bWarned;

        public static void Start()
        {
            if (s_Timer == null)
            {
                s_Timer = new Timer(state => Check(), null, 0, c_PeriodMilliseconds);
            }
        }

        private static void Check()
        {
            try
            {
                string root = Path.GetPathRoot(Path.GetFullPath(Folders.CommonApplicationData));
                long free = new DriveInfo(root).AvailableFreeSpace;
                if (free >= c_LowDiskBytes)
                {
                    s_bWarned = false;
                    return;
                }
                if (!s_bWarned)
                {
                    s_bWarned = true;
                    string message = string.Format("Only {0} MB are free on drive {1}.", free / (1024 * 1024), root);
                    NotificationManager.NotifyUser(NotificationType.Warning, NotifyType.WarningBalloon, "System", message, message);
                }
            }
            catch (Exception)
            {
                // A drive that cannot be read is not watched.
            }
        }
    }
}
