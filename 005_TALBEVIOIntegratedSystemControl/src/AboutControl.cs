using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using TALBEVIO.IntegratedSystem.Control.Properties;

namespace TALBEVIO.IntegratedSystem.Control
{
    /// <summary>
    /// The About tab: the program's name and the file version that the ProgramData copy is compared by.
    /// </summary>
    public class AboutControl : UserControl
    {
        public AboutControl()
        {
            var label = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(8),
                Text = Resources.IDS_Title + "\r\nVersion " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion
            };
            Controls.Add(label);
        }
    }
}
