namespace Perception.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// Receives the mainframe firmware-upgrade service's requests for the program and shows them over
    /// the main window (SetParent). The upgrade service, which commands the mainframes, is not part of
    /// this machine's simulated system: no request arrives, so this stand-in only keeps the window
    /// from Initialize to Dispose.
    /// </summary>
    public sealed class MainframeUpgraderConsumer
    {
        private static MainframeUpgraderConsumer s_Instance;

        private MainframeUpgraderConsumer()
        {
        }

        /// <summary>
        /// The consumer between Initialize and Dispose; a fresh one before Initialize.
        /// </summary>
        public static MainframeUpgraderConsumer Instance
        {
            get { return s_Instance ?? (s_Instance = new MainframeUpgraderConsumer()); }
        }

        /// <summary>
        /// The window the upgrade messages would be shown over; null when there is none.
        /// </summary>
        public Form Parent { get; private set; }

        public static void Initialize()
        {
            s_Instance = new MainframeUpgraderConsumer();
        }

        public static void Dispose()
        {
            s_Instance = null;
        }

        public void SetParent(Form parent)
        {
            Parent = parent;
        }
    }
}
