using System.Windows.Forms;

namespace Perception.Controls.Engine.Helpers
{
    /// <summary>
    /// Addresses of the settings pages. Being consts, their values are compiled into every assembly
    /// that references them.
    /// </summary>
    public class SettingsLinks
    {
        public const string CANAcqCtrl = "settings://CANAcquisitionControl";
        public const string ChannelTrigger = "settings://ChannelTrigger";
        public const string RTFDB = "settings://RTFDB";
        public const string OpenMainframeFolder = "settings://OpenMainframeFolder";
        public const string MainframeProperties = "settings://MainframeProperties";
    }
}
