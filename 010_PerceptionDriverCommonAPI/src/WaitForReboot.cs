/*
 * Builds, in code, a fixed-size dialog with a message and a marquee progress bar, to stay up while
 * a module restarts. It has no close box and no buttons, so whatever shows it must also close it.
 * The constructor fixes which of two texts is used, and SetMainframeInformation fills it in.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Shown while a module restarts (after new network settings) until it answers again.
    /// </summary>
    public class WaitForReboot : Form
    {
        readonly bool m_bNetworkSettings;
        readonly Label m_Message = new Label { AutoSize = false, Location = new Point(12, 12), Size = new Size(360, 40) };
        readonly ProgressBar m_Progress = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 60), Size = new Size(360, 20) };

        public WaitForReboot(bool networkSettings)
        {
            m_bNetworkSettings = networkSettings;
            Text = "QuantumX";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(384, 92);
            Controls.Add(m_Message);
            Controls.Add(m_Progress);
        }

        /// <summary>
        /// The network-settings text is chosen when the form was built with true. For type "A" and
        /// 30, the other text reads "The A module restarts. Waiting up to 30 s for it to answer."
        /// </summary>
        public void SetMainframeInformation(ConfigurationMonitorBase monitor, string mainframeType, int timeoutInSeconds)
        {
            m_Message.Text = string.Format(m_bNetworkSettings ? "The {0} module restarts with its new network settings. Waiting up to {1} s for it to answer."
                : "The {0} module restarts. Waiting up to {1} s for it to answer.", mainframeType, timeoutInSeconds);
        }
    }
}
