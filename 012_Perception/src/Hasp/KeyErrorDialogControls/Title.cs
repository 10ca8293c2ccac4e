/*
 * Builds the dialog title for a key error and shows the security key's serial number in a
 * read-only, borderless text box that takes the panel's background color.
 */
using System;

namespace Perception.Hasp.KeyErrorDialogControls
{
    partial class Title : System.Windows.Forms.UserControl
    {
        public Title(KeyError Error)
        {
            InitializeComponent();
            // Falls back to the Id value when KeyID gives null. If both are null, the serial box
            // keeps its designer text.
            object id = SecurityKeyHelperWinforms.Instance.GetData(KeyInfo.KeyID);
            if (id == null)
            {
                id = SecurityKeyHelperWinforms.Instance.GetData(KeyInfo.Id);
            }
            if (id != null)
            {
                txtSerial.Text = id.ToString();
            }
            switch (Error)
            {
                case KeyError.Status:
                    lblTitle.Text = SecurityKeyHelperResources.IDS_KEYERROR_STATUS;
                    break;
                case KeyError.Expired:
                    lblTitle.Text = SecurityKeyHelperResources.IDS_KEYERROR_EXPIRED;
                    break;
                case KeyError.NoError:
                    break;
            }
            // Puts the serial box to the right of its label, separated by its horizontal margin
            // and aligned with the label's top.
            txtSerial.Location = new System.Drawing.Point(lblSerial.Right + txtSerial.Margin.Horizontal, lblSerial.Top);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            txtSerial.BackColor = BackColor;
        }
    }
}
