/*
 * Dialog shown after a successful save. It displays the saved path and offers to open the file's
 * folder in Windows Explorer. The constructor keeps the folder only if it exists, and hides the
 * Explorer button when the path is empty or the folder is missing. The click handler passes the
 * kept folder to OpenFolder, which checks it again before starting explorer.exe. chkDoNotShowAgain
 * is internal so the caller can read it after ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.Properties;

namespace Perception.Scripting
{
    internal class RTFormulasSaveFinishedDialog : PerceptionForm
    {
        #region private data

        private Container components;
        private Label lblResult;
        private Label label2;
        private Label lblSavedFile;
        private Panel panel1;
        private Button btnOK;
        private Button btnShowInExplorer;
        internal CheckBox chkDoNotShowAgain;

        /// <summary>
        /// Stays empty unless the folder existed when the dialog was built; the click handler
        /// returns early while it is empty.
        /// </summary>
        private string m_OutputFileFolder = string.Empty;
        #endregion private data
        #region Construction and Destruction
        internal RTFormulasSaveFinishedDialog(string outputFileName)
        {
            InitializeComponent();

            lblSavedFile.Text = outputFileName;
            if (string.IsNullOrEmpty(outputFileName))
            {
                btnShowInExplorer.Visible = false;
                return;
            }

            // Example: "C:\out\rt.xlsx" gives "C:\out".
            string folder = Path.GetDirectoryName(outputFileName);
            if (Directory.Exists(folder))
            {
                m_OutputFileFolder = folder;
            }
            else
            {
                btnShowInExplorer.Visible = false;
            }
        }
        #endregion
        #region Implementation

        private void OpenFolder(string folderPath)
        {
            // Directory must exist
            bool bDirExists = Directory.Exists(folderPath);
            // Checked again here because the folder can be removed while the dialog is open; in
            // that case a message box names the path instead.
            if (bDirExists)
            {
                ProcessStartInfo info = new ProcessStartInfo();
                // Passing the folder as the only argument makes Explorer open a window on that
                // folder.
                info.Arguments = folderPath;
                info.FileName = "explorer.exe";

                Process.Start(info);
            }
            else
            {
                MessageBox.Show(string.Format(Resources.IDS_RTSave_DirectoryDoesNotExist, folderPath));
            }
        } //OpenFolder

        #endregion
        #region Event Handler

        private void btnShowInÈxplorer_Click(object sender, EventArgs e)
        {
            // Guards against a click when no folder was kept at construction.
            if (string.IsNullOrEmpty(m_OutputFileFolder))
            {
                return;
            }
            OpenFolder(m_OutputFileFolder);
        }
        #endregion
        #region Component Designer generated code		
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RTFormulasSaveFinishedDialog));
            this.lblResult = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSavedFile = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkDoNotShowAgain = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnShowInExplorer = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblResult
            // 
            resources.ApplyResources(this.lblResult, "lblResult");
            this.lblResult.Name = "lblResult";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblSavedFile
            // 
            this.lblSavedFile.AutoEllipsis = true;
            resources.ApplyResources(this.lblSavedFile, "lblSavedFile");
            this.lblSavedFile.Name = "lblSavedFile";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.chkDoNotShowAgain);
            this.panel1.Controls.Add(this.btnOK);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // chkDoNotShowAgain
            // 
            resources.ApplyResources(this.chkDoNotShowAgain, "chkDoNotShowAgain");
            this.chkDoNotShowAgain.Name = "chkDoNotShowAgain";
            this.chkDoNotShowAgain.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnShowInExplorer
            // 
            resources.ApplyResources(this.btnShowInExplorer, "btnShowInExplorer");
            this.btnShowInExplorer.Name = "btnShowInExplorer";
            this.btnShowInExplorer.UseVisualStyleBackColor = true;
            this.btnShowInExplorer.Click += new System.EventHandler(this.btnShowInÈxplorer_Click);
            // 
            // RTFormulasSaveFinishedDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.btnShowInExplorer);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblSavedFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblResult);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RTFormulasSaveFinishedDialog";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
