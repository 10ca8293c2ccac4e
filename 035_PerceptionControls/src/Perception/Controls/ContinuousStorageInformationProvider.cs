namespace Perception.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Perception.Controls.Disk_Performance;
    using Perception.ILO.Engine;

    /// <summary>
    /// Watches whether the continuous recording fits the PC's disk: the data rate of the storing
    /// acquisition against the write speed measured for the drive of the storage location, and
    /// the time until that drive is full. Error: the rate exceeds the write speed, or the drive is
    /// full within a minute; warning: the rate exceeds 70 % of the write speed, or the drive is
    /// full within ten minutes. StorageProviderChanged is raised when the result changes (checked
    /// every two seconds).
    /// </summary>
    public class ContinuousStorageInformationProvider
    {
        private const double c_WarningLoad = 0.7;
        private const double c_ErrorSeconds = 60;
        private const double c_WarningSeconds = 600;

        private static readonly object s_Lock = new object();
        private static ContinuousStorageInformationProvider s_Instance;

        private readonly System.Threading.Timer m_Timer;
        private InformationDetailsForm m_Details;
        private int m_LastLevel = -1;

        public event EventHandler StorageProviderChanged;

        private ContinuousStorageInformationProvider()
        {
            m_Timer = new System.Threading.Timer(s => Poll(), null, 2000, 2000);
        }

        public static ContinuousStorageInformationProvider Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new ContinuousStorageInformationProvider();
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Tells whether the disk keeps up and how long until it is full (seconds; NaN while
        /// nothing is stored). With refresh the provider's listeners are told at once when the
        /// result changed.
        /// </summary>
        public void CheckContinuousDataLevels(out bool isInError, out bool isInWarning, out double secondsUntilFullMin, out double secondsUntilFullMax, bool refresh)
        {
            Measure(out double rate, out double diskSpeed, out double freeBytes);
            Levels(rate, diskSpeed, freeBytes, out isInError, out isInWarning, out secondsUntilFullMin);
            secondsUntilFullMax = secondsUntilFullMin;
            if (refresh && rate > 0)
                Poll();
        }

        private static void Levels(double rate, double diskSpeed, double freeBytes, out bool isInError, out bool isInWarning, out double secondsUntilFull)
        {
            isInError = isInWarning = false;
            secondsUntilFull = double.NaN;
            if (rate <= 0)
                return;
            if (!double.IsNaN(freeBytes))
                secondsUntilFull = freeBytes / rate;
            double load = double.IsNaN(diskSpeed) || diskSpeed <= 0 ? 0 : rate / (diskSpeed * 1024 * 1024);
            isInError = load > 1 || secondsUntilFull < c_ErrorSeconds;
            isInWarning = !isInError && (load > c_WarningLoad || secondsUntilFull < c_WarningSeconds);
        }

        public void ShowOrActivateDetails(Control owner)
        {
            m_Details = InformationDetailsForm.ShowOrActivate(m_Details, "Continuous storage", Details, owner);
        }

        private static void Measure(out double rate, out double diskSpeed, out double freeBytes)
        {
            rate = DataRate.BytesPerSecond(true);
            diskSpeed = freeBytes = double.NaN;
            string location = RecordingManagerFactory.Create().RemoteStorageLocation;
            StorageDevice device = StorageDeviceProvider.Instance.GetStorageDevice(location);
            if (device == null)
                return;
            diskSpeed = device.Performance;
            try
            {
                DriveInfo drive = new DriveInfo(device.RootDirectory);
                if (drive.IsReady)
                    freeBytes = drive.AvailableFreeSpace;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                freeBytes = double.NaN;
            }
        }

        private IList<KeyValuePair<string, string>> Details()
        {
            Measure(out double rate, out double diskSpeed, out double freeBytes);
            Levels(rate, diskSpeed, freeBytes, out bool error, out bool warning, out double seconds);
            CultureInfo culture = CultureInfo.CurrentCulture;
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Storage location", RecordingManagerFactory.Create().RemoteStorageLocation),
                new KeyValuePair<string, string>("Data rate", DataRate.Format(rate)),
                new KeyValuePair<string, string>("Disk write speed", double.IsNaN(diskSpeed) ? "-" : string.Format(culture, "{0:0.0} MB/s", diskSpeed)),
                new KeyValuePair<string, string>("Free space", double.IsNaN(freeBytes) ? "-" : string.Format(culture, "{0:0.0} GB", freeBytes / 1073741824.0)),
                new KeyValuePair<string, string>("Time until full", double.IsNaN(seconds) ? "-" : TimeSpan.FromSeconds(Math.Min(seconds, TimeSpan.MaxValue.TotalSeconds / 2)).ToString(@"d\.hh\:mm\:ss", culture)),
                new KeyValuePair<string, string>("State", error ? "Error" : warning ? "Warning" : "OK"),
            };
        }

        private void Poll()
        {
            CheckContinuousDataLevels(out bool error, out bool warning, out _, out _, false);
            int level = error ? 2 : warning ? 1 : 0;
            if (Interlocked.Exchange(ref m_LastLevel, level) != level)
                StorageProviderChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
