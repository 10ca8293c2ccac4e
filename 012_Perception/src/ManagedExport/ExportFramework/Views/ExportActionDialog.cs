using System.Windows.Forms;
using Perception.ManagedExport.ExportFramework.Interfaces;

namespace Perception.ManagedExport.ExportFramework.Views
{
    /// <summary>
    /// The export dialog of the export script action: the export dialog plus the choice whether
    /// the finishing message is shown after the export.
    /// </summary>
    public class ExportActionDialog : ExportDialog
    {
        private readonly CheckBox m_HideFinishing = new CheckBox { Text = "Do not show the message when the export has finished", Dock = DockStyle.Top };

        public ExportActionDialog(bool isConfigurationDialog)
        {
            Controls.Add(m_HideFinishing);
            m_HideFinishing.BringToFront();
            m_HideFinishing.Visible = isConfigurationDialog;
        }

        public bool HideFinishingDialog { get { return m_HideFinishing.Checked; } set { m_HideFinishing.Checked = value; } }
    }
}
