/*
 * Shows a warning dialog about a mainframe and its cards, and reports whether the user ticked the
 * "do not show again" box. The constructor fills the message and caption from resources only for
 * the unsupported action, and hooks a paint handler that draws an etched line along the top of the
 * button panel. Dispose removes that handler again.
 */
namespace Perception.Dialogs
{
    using System.Drawing;
    using System.Windows.Forms;
    using Common;
    using Controls.Help;
    using DXperience;
    using Interfaces.Help;
    using ILO;
    using ILO.Engine;

    /// <summary>
    /// Summary description for EndOfLifeMessageBox.
    /// </summary>
    internal class EndOfLifeMessageBox : PerceptionForm, IPerceptionHelp
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;
        private Perception.Common.UserControls.ContentDoNotShowAgain ccDoNotShow;
        private Label lblText;
        private PictureBox pbImage;
        private Panel pnlBottom;
        private Button btnOK;

        //***************************************************
        public EndOfLifeMessageBox(string mainframeName, MessageBoxAction action, string cards)
        {
            InitializeComponent();

            // The standard warning icon is scaled to 32 by 32 pixels for the picture box.
            pbImage.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaWarning, 32, 32);

            string strDialogMessage = string.Empty;
            string strDialogCaption = string.Empty;

            // Only this action fills the strings. For any other action both stay empty, and the
            // label and caption keep the texts applied in InitializeComponent.
            if (action == MessageBoxAction.ILO_QX_MESSAGEBOXACTION_SHOW_UNSUPPORTED)
            {
                strDialogMessage = Properties.Resources.IDS_ILO_QX_UNSUPPORTED_MESSAGE;
                strDialogCaption = Properties.Resources.IDS_ILO_QX_UNSUPPORTED_CAPTION;
            }

            if (!string.IsNullOrEmpty(strDialogMessage))
            {
                // The message is formatted with mainframeName as argument 0 and cards as argument
                // 1. The caption receives only mainframeName.
                lblText.Text = string.Format(strDialogMessage, mainframeName, cards);
                this.Text = string.Format(strDialogCaption, mainframeName);
            }

            pnlBottom.Paint += new PaintEventHandler(pnlBottom_Paint);
        }

        private void pnlBottom_Paint(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null) return;
            // Draws an etched border on the top side only, which separates the button strip from
            // the content above it.
            ControlPaint.DrawBorder3D(e.Graphics, ctrl.DisplayRectangle, Border3DStyle.Etched, Border3DSide.Top);
        }

        /// <summary>
        /// Reads the checkbox state directly, so callers should read it after the dialog has closed
        /// and before it is disposed.
        /// </summary>
        internal bool DontShowAgain
        {
            get { return ccDoNotShow.DontShowAgain; }
        }

        #region IPerceptionHelp implementation

        //****************************************************
        HelpTopicType IPerceptionHelp.HelpTopic
        {
            get { return HelpTopicType.QXDreamPortBackwardsCompatibility; }
        }

        #endregion

        //***************************************************
        private void Finish()
        {
            // Removes the paint handler added in the constructor. The null check covers disposal
            // before InitializeComponent has created the panel.
            if (pnlBottom != null)
            {
                pnlBottom.Paint -= new PaintEventHandler(pnlBottom_Paint);
            }
        }

        //***************************************************
        private void llCheck_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PerceptionHelp.OpenPerceptionManual(this);
        }

        //***************************************************
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed and the paint handler removed only on the
            // managed path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                Finish();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the layout in code: a white panel holding a table with the icon and text in row 0
        /// and the checkbox across both columns in row 1, plus a bottom panel holding btnOK. With
        /// ControlBox turned off there is no title-bar close button. btnOK is the AcceptButton with
        /// DialogResult.OK, so clicking it or pressing Enter closes the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndOfLifeMessageBox));
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ccDoNotShow = new Perception.Common.UserControls.ContentDoNotShowAgain();
            this.lblText = new System.Windows.Forms.Label();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.ccDoNotShow, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblText, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pbImage, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ccDoNotShow
            // 
            resources.ApplyResources(this.ccDoNotShow, "ccDoNotShow");
            this.tableLayoutPanel1.SetColumnSpan(this.ccDoNotShow, 2);
            this.ccDoNotShow.DontShowAgain = false;
            this.ccDoNotShow.Name = "ccDoNotShow";
            // 
            // lblText
            // 
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.Name = "lblText";
            // 
            // pbImage
            // 
            resources.ApplyResources(this.pbImage, "pbImage");
            this.pbImage.Name = "pbImage";
            this.pbImage.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnOK);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // EndOfLifeMessageBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EndOfLifeMessageBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
