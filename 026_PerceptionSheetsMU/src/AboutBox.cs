/*
 * Shows a fixed-size About dialog with the logo, the sheet title, the assembly version and the
 * description. The constructor fills the labels after InitializeComponent has created them.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// The About dialog of the MU Estimation sheet: title, version and description.
    /// </summary>
    internal class AboutBox : Form
    {
        private PictureBox picLogo;
        private Label lblTitle;
        private Label lblVersion;
        private Label lblDescription;
        private Button btnOK;

        internal AboutBox()
        {
            InitializeComponent();
            lblTitle.Text = MUVersionInfo.Instance.VersionAsTitle;
            // The version is read from the executing assembly, which is the assembly this class is
            // compiled into.
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            lblDescription.Text = Resources.IDS_SHEET_DESCRIPTION;
        }

        /// <summary>
        /// OK is both the accept and the cancel button, so Enter and Escape both close the dialog
        /// with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.picLogo = new PictureBox();
            this.lblTitle = new Label();
            this.lblVersion = new Label();
            this.lblDescription = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.picLogo.Image = Resources.LogoHBMCSI;
            this.picLogo.Location = new Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new Size(64, 64);
            this.picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.lblTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.lblTitle.Location = new Point(90, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(280, 20);
            this.lblVersion.Location = new Point(90, 36);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(280, 20);
            this.lblDescription.Location = new Point(90, 60);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(280, 40);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(295, 110);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(384, 145);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
