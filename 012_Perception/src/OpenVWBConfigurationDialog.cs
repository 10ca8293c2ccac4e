/*
 * Modal dialog for choosing a VWB file path: the text box holds the value, VWBFileName reads and
 * writes it, and the browse button fills it from an OpenFileDialog. OK and Cancel close the form
 * with the matching DialogResult, which the caller checks before reading VWBFileName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Perception.Common.Helpers;

namespace Perception
{
    /// <summary>
    /// Allows the user to select the VWB file that the script action opens.
    /// </summary>
    public class OpenVWBConfigurationDialog : Form
    {
        #region Constructors & Destructors
        /// <summary>
        /// Create a OpenVWBConfigurationDialog specifying the action name. This string is used
        /// in the title bar of the form.
        /// </summary>
        /// <param name="actionName">Name of the script action whose data is being configured.</param>
        public OpenVWBConfigurationDialog(string actionName)
        {
            // Must run first, as it creates the label styled below; these colours replace the
            // black border that the designer code sets.
            InitializeComponent();
            lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            Text = string.Format(Perception.Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }


        #endregion

        #region Destructor

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Gets or Sets the VWB file that is set.
        /// </summary>
        public string VWBFileName
        {
            // No validation: any text, including an empty string, is returned as typed.
            set { txtVWBFile.Text = value; }
            get { return txtVWBFile.Text; }
        }

        #endregion
        #endregion

        #region Event Handlers

        /// <summary>
        /// Shows the file selection dialog box, and if it is confirmed
        /// then the txtVWBFile text is updated
        /// </summary>
        /// <param name="sender">The control sending the event.</param>
        /// <param name="e">The base event parameter.</param>
        private void btnFileDialog_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog file = new OpenFileDialog())
            {
                file.Title = Perception.Properties.Resources.IDS_OPENWORKBENCH_TITLE;
                // Starts from the current text. CheckFileExists applies only to files picked here,
                // not to text typed into the box; Cancel leaves the text unchanged.
                file.FileName = txtVWBFile.Text;
                file.Filter = Perception.Properties.Resources.IDS_WORKBENCH_FILTER_LOAD;
                file.RestoreDirectory = true;
                file.Multiselect = false;
                file.CheckFileExists = true;
                if (file.ShowDialog(this) == DialogResult.OK)
                {
                    txtVWBFile.Text = file.FileName;
                }
            }
        }

        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnFileDialog;
        private System.Windows.Forms.TextBox txtVWBFile;
        private Controls.Extended_Controls.BorderedLabel lblActionDescription;

        /// <summary>
        /// Layout and text come from the form's resources; AcceptButton and CancelButton map Enter
        /// and Escape to the OK and Cancel buttons, whose DialogResult values close the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenVWBConfigurationDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnFileDialog = new System.Windows.Forms.Button();
            this.txtVWBFile = new System.Windows.Forms.TextBox();
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnFileDialog
            // 
            resources.ApplyResources(this.btnFileDialog, "btnFileDialog");
            this.btnFileDialog.Name = "btnFileDialog";
            this.btnFileDialog.UseVisualStyleBackColor = true;
            this.btnFileDialog.Click += new System.EventHandler(this.btnFileDialog_Click);
            // 
            // txtVWBFile
            // 
            resources.ApplyResources(this.txtVWBFile, "txtVWBFile");
            this.txtVWBFile.Name = "txtVWBFile";
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // OpenVWBConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.txtVWBFile);
            this.Controls.Add(this.btnFileDialog);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenVWBConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
