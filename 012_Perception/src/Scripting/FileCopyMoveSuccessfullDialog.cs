/*
 * Success dialog shown after a copy or move that was waited on. Its caption and two labels are
 * filled by using their designer text as format strings, and it shows the origin and destination
 * folders. Each open button starts disabled when its folder is missing, and its handler checks
 * again before opening the folder in Explorer. The caller fills the internal file list.
 */
using Perception.DXperience;
using System;
using System.IO;
using System.Windows.Forms;
using Perception.Properties;

namespace Perception.Scripting
{
    internal partial class FileCopyMoveSuccessfullDialog : PerceptionForm
    {
        internal FileCopyMoveSuccessfullDialog(string caption, bool isCopyAction, string origin, string destination)
        {
            InitializeComponent();
            // The caption set in the designer is a format string that receives the action's text.
            this.Text = string.Format(this.Text, caption);

            if (isCopyAction)
            {
                // Copy and move each supply a lowercase word for the info label and a capitalised
                // one for the files label.
                lblInfo.Text = string.Format(lblInfo.Text, Resources.Userkey_filecopy_Copied_lowercase);
                lblFiles.Text = string.Format(lblFiles.Text, Resources.Userkey_filecopy_Copied);
            }
            else
            {
                lblInfo.Text = string.Format(lblInfo.Text, Resources.Userkey_filecopy_Moved_lowercase);
                lblFiles.Text = string.Format(lblFiles.Text, Resources.Userkey_filecopy_Moved);
            }
            txtOrigin.Text = origin;
            txtDestination.Text = destination;


            if (!Directory.Exists(txtOrigin.Text))
            {
                btnOpenFromLocation.Enabled = false;
            }
            if (!Directory.Exists(txtDestination.Text))
            {
                btnOpenDestinationFolder.Enabled = false;
            }
            // Focus goes to OK, which is also the dialog's accept button.
            btnOK.Select();
        }

        private void btnOpenDestinationFolder_Click(object sender, EventArgs e)
        {
            // Checked again at click time, because the folder can disappear after the dialog
            // opens.
            if (Directory.Exists(txtDestination.Text))
            {
                FileCopyMoveBaseScriptAction.OpenFolder(txtDestination.Text);
            }
        }

        private void btnOpenFromLocation_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(txtOrigin.Text))
            {
                FileCopyMoveBaseScriptAction.OpenFolder(txtOrigin.Text);
            }
        }
    }
}
