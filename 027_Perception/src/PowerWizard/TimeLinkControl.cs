using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Shows, with a link icon, the name of the time display a meter panel is linked to.
    /// </summary>
    internal class TimeLinkControl : UserControl
    {
        private readonly PictureBox pbLink;
        private readonly Label lblLinkedDisplay;
        private string _linkedDisplayName = string.Empty;

        public TimeLinkControl()
        {
            pbLink = new PictureBox
            {
                Dock = DockStyle.Left,
                Image = Properties.Resources.LinkSmall_16x16,
                Name = "pbLink",
                Size = new Size(20, 20),
                SizeMode = PictureBoxSizeMode.CenterImage
            };
            lblLinkedDisplay = new Label
            {
                AutoEllipsis = true,
                Dock = DockStyle.Fill,
                Name = "lblLinkedDisplay",
                TextAlign = ContentAlignment.MiddleLeft
            };

            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.Transparent;
            Controls.Add(lblLinkedDisplay);
            Controls.Add(pbLink);
            Size = new Size(200, 20);
            ResumeLayout(false);
        }

        /// <summary>
        /// The linked display's name; the text reads "Linked to" and the name.
        /// </summary>
        internal string LinkedDisplayName
        {
            get { return _linkedDisplayName; }
            set
            {
                _linkedDisplayName = value ?? string.Empty;
                lblLinkedDisplay.Text = Properties.Resources.IDS_LINKED_TO + " " + _linkedDisplayName;
            }
        }
    }
}
