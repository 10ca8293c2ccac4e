namespace Perception.Controls.Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Watches whether the network between mainframes and PC carries the acquisition: the data
    /// rate of the acquiring recorders against the speed of the fastest network interface that
    /// is up (loopback aside). Error above 100 % of the link, warning above 70 %.
    /// NetworkLoadChanged follows the result (checked every two seconds),
    /// NetworkInformationChanged the interfaces and their addresses.
    /// </summary>
    public class NetworkInformationProvider
    {
        private const double c_WarningLoad = 0.7;

        private static readonly object s_Lock = new object();
        private static NetworkInformationProvider s_Instance;

        private readonly System.Threading.Timer m_Timer;
        private InformationDetailsForm m_Details;
        private int m_LastLevel = -1;

        public event EventHandler NetworkLoadChanged;
        public event EventHandler NetworkInformationChanged;

        private NetworkInformationProvider()
        {
            NetworkChange.NetworkAddressChanged += (s, e) => NetworkInformationChanged?.Invoke(this, EventArgs.Empty);
            NetworkChange.NetworkAvailabilityChanged += (s, e) => NetworkInformationChanged?.Invoke(this, EventArgs.Empty);
            m_Timer = new System.Threading.Timer(s => Poll(), null, 2000, 2000);
        }

        public static NetworkInformationProvider Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new NetworkInformationProvider();
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Sets the flags when the load is too high (they are only ever set, so several checks
        /// can be combined) and lowers the two percentages to what is left of the link's bandwidth
        /// (percent; the same share stands for the time left).
        /// </summary>
        public void CheckNetworkDataLevels(ref bool hasErrors, ref bool hasWarnings, ref double minPercentAvailableMB, ref double minPercentRemainingTime)
        {
            double load = Load(out _, out _);
            if (double.IsNaN(load))
                return;
            double available = Math.Max(0, 100 * (1 - load));
            minPercentAvailableMB = double.IsNaN(minPercentAvailableMB) ? available : Math.Min(minPercentAvailableMB, available);
            minPercentRemainingTime = double.IsNaN(minPercentRemainingTime) ? available : Math.Min(minPercentRemainingTime, available);
            if (load > 1)
                hasErrors = true;
            else if (load > c_WarningLoad)
                hasWarnings = true;
        }

        public void ShowOrActivateDetails(Control owner)
        {
            m_Details = InformationDetailsForm.ShowOrActivate(m_Details, "Network", Details, owner);
        }

        /// <summary>
        /// The share of the link the acquisition uses (NaN without an interface that is up).
        /// </summary>
        private static double Load(out double rate, out NetworkInterface link)
        {
            rate = DataRate.BytesPerSecond(false);
            link = null;
            try
            {
                link = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.Speed > 0)
                    .OrderByDescending(n => n.Speed)
                    .FirstOrDefault();
            }
            catch (NetworkInformationException)
            {
                link = null;
            }
            if (link == null)
                return rate > 0 ? double.PositiveInfinity : double.NaN;
            return rate * 8 / link.Speed;
        }

        private IList<KeyValuePair<string, string>> Details()
        {
            double load = Load(out double rate, out NetworkInterface link);
            CultureInfo culture = CultureInfo.CurrentCulture;
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Network interface", link == null ? "-" : link.Name),
                new KeyValuePair<string, string>("Link speed", link == null ? "-" : string.Format(culture, "{0:0} Mbit/s", link.Speed / 1e6)),
                new KeyValuePair<string, string>("Data rate", DataRate.Format(rate)),
                new KeyValuePair<string, string>("Load", double.IsNaN(load) || double.IsInfinity(load) ? "-" : string.Format(culture, "{0:0.0} %", 100 * load)),
            };
        }

        private void Poll()
        {
            bool error = false, warning = false;
            double available = double.NaN, remaining = double.NaN;
            CheckNetworkDataLevels(ref error, ref warning, ref available, ref remaining);
            int level = error ? 2 : warning ? 1 : 0;
            if (Interlocked.Exchange(ref m_LastLevel, level) != level)
                NetworkLoadChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
