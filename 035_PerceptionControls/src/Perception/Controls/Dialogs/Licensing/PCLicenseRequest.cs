/*
 * A form that builds an XML licence request on each StartGeneratingRequest call, shows its text
 * read-only, and lets Save write that same document to a file. CreateRequest collects the hardware
 * addresses of non-loopback adapters and drops empty and all-zero ones. It removes duplicates,
 * sorts the rest ordinally, then hashes the computer name together with the addresses using
 * SHA-256 into a hex fingerprint. Because the list is deduplicated and sorted, the fingerprint
 * does not depend on the order in which adapters are listed.
 */
namespace Perception.Controls.Dialogs.Licensing
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Linq;

    /// <summary>
    /// The licence request of this PC (the /REQUESTLICENSE start): a file that identifies the
    /// machine (computer name, operating system, network adapters' hardware addresses and a
    /// fingerprint over them) for the user to send in when asking for a licence. It grants
    /// nothing; the licence itself stays with the key.
    /// </summary>
    public class PCLicenseRequest : Form
    {
        private readonly TextBox m_Request = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        /// <summary>
        /// Set by StartGeneratingRequest. Save writes exactly this document without rebuilding it,
        /// so its Created time stays as shown.
        /// </summary>
        private XDocument m_Document;

        public PCLicenseRequest()
        {
            Text = "Licence request";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 300);
            Button save = new Button { Text = "Save...", Dock = DockStyle.Right };
            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            save.Click += Save_Click;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(save);
            buttons.Controls.Add(close);
            CancelButton = close;
            Controls.Add(m_Request);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Builds the request and shows it, with Save to write it to a file.
        /// </summary>
        public void StartGeneratingRequest(IWin32Window owner, Icon icon)
        {
            if (icon != null)
                Icon = icon;
            m_Document = CreateRequest();
            m_Request.Text = m_Document.ToString();
            ShowDialog(owner);
        }

        private static XDocument CreateRequest()
        {
            // An address made only of '0' characters trims to nothing and is dropped, as is an
            // adapter that reports no address.
            string[] addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Length > 0 && a.Trim('0').Length > 0)
                .Distinct()
                .OrderBy(a => a, StringComparer.Ordinal)
                .ToArray();
            // For example, computer "LAB1" with sorted addresses A and B gives "LAB1|A,B".
            string identity = Environment.MachineName + "|" + string.Join(",", addresses);
            string fingerprint;
            using (SHA256 sha = SHA256.Create())
                fingerprint = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(identity))).Replace("-", string.Empty);

            return new XDocument(new XElement("LicenseRequest",
                new XAttribute("Created", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
                new XElement("Computer", Environment.MachineName),
                new XElement("OperatingSystem", Environment.OSVersion.VersionString),
                new XElement("Is64Bit", Environment.Is64BitOperatingSystem),
                new XElement("NetworkAdapters", addresses.Select(a => new XElement("Address", a))),
                new XElement("Fingerprint", fingerprint)));
        }

        private void Save_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Licence request (*.xml)|*.xml";
                dialog.FileName = Environment.MachineName + "_LicenseRequest.xml";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Only IO and access errors are shown in a message box; any other exception passes
                // on to the caller.
                try
                {
                    m_Document.Save(dialog.FileName);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
