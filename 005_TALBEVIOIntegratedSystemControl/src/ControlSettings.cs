using System.ComponentModel;
using System.IO;

namespace TALBEVIO.IntegratedSystem.Control
{
    /// <summary>
    /// The tray program's settings. The watchdog choice is kept in WatchdogEnabled.txt in the ProgramData
    /// folder of the running copy, so that the next start (-AUTORUN at login) loads it again. Load raises
    /// PropertyChanged, which is what turns the hardware watchdog on at start.
    /// </summary>
    public class ControlSettings : INotifyPropertyChanged
    {
        private bool m_bWatchdogEnabled;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool WatchdogEnabled
        {
            get { return m_bWatchdogEnabled; }
            set
            {
                if (value == m_bWatchdogEnabled)
                    return;
                m_bWatchdogEnabled = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, value.ToString());
                OnPropertyChanged("WatchdogEnabled");
            }
        }

        /// <summary>Reads the kept choice (off when none is kept) and announces it.</summary>
        public void Load()
        {
            bool bEnabled;
            m_bWatchdogEnabled = File.Exists(FilePath) && bool.TryParse(File.ReadAllText(FilePath).Trim(), out bEnabled) && bEnabled;
            OnPropertyChanged("WatchdogEnabled");
        }

        private static string FilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(RealProcessSupport.RunPath), "WatchdogEnabled.txt"); }
        }

        private void OnPropertyChanged(string strPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
        }
    }
}
