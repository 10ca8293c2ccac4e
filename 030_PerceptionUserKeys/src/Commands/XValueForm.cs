using System.Windows.Forms;
using Perception.DXperience;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys.Commands
{
    /// <summary>
    /// Asks for the X position to move the active cursor to (a number with units, or a data-source name), and whether
    /// the display is centred on the cursor.
    /// </summary>
    internal class XValueForm : PerceptionForm
    {
        private readonly TextBox m_tbXValue = new TextBox { Dock = DockStyle.Fill };
        private readonly CheckBox m_chkCenter = new CheckBox { Text = "Center display on cursor", AutoSize = true };

        public XValueForm()
        {
            Text = Resources.IDS_ACTION_GOTO_X_POSITION_Title_X_Entry;
            DialogLayout.Build(this, new Control[] { new Label { Text = "X position:" }, m_tbXValue, new Label(), m_chkCenter });
        }

        public string cXValue
        {
            get { return m_tbXValue.Text; }
            set { m_tbXValue.Text = value; }
        }

        public bool CenterDisplayOnCursor
        {
            get { return m_chkCenter.Checked; }
            set { m_chkCenter.Checked = value; }
        }
    }
}
