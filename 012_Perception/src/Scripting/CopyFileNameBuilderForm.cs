/*
 * Dialog that edits a CopyFileNameBuilder in place. The constructor splits the builder's full
 * pattern into a folder box, a file-name box and an extension combo. Each change handler writes
 * its value straight back into the builder and refreshes the read-only preview from
 * builder.Preview. The two checkboxes insert or remove the tokens at the text cursor. In move mode
 * the title changes and the recording-name checkbox is hidden. The FormattedFullFileName property
 * rebuilds the pattern from the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.Controls;
using Perception.Properties;

namespace Perception.Scripting {
    internal class CopyFileNameBuilderForm : PerceptionForm {
        private CopyFileNameBuilder m_Builder;
        /// <summary>
        /// Guards the preview refresh. It is set while the constructor fills the controls and while
        /// the preview text is written, so UpdateUI does nothing during those times.
        /// </summary>
        private bool m_bBusy;
        private bool m_bIsCopyAction = true;

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.CheckBox chkAddRecordingPath;
        private System.Windows.Forms.Button btnFileSelection;
        private System.Windows.Forms.CheckBox chkRecordingName;
        internal System.Windows.Forms.TextBox txtSourceFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFullPathExample;
        private System.Windows.Forms.GroupBox grpFolder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grpFile;
        private System.Windows.Forms.ComboBox cbxExtension;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        internal System.Windows.Forms.TextBox txtSourceFileName;

        /// <summary>
        /// The builder is edited live by every handler. The caller must pass a clone if Cancel
        /// should leave the original pattern untouched.
        /// </summary>
        public CopyFileNameBuilderForm(CopyFileNameBuilder builder, bool isCopyAction) {
            m_bIsCopyAction = isCopyAction;
            m_Builder = builder;
            InitializeComponent();
            cbxExtension.Items.Clear();
            cbxExtension.Items.Add(".pnrf");
            cbxExtension.Items.Add(Properties.Resources.userkey_filecopy_AllFileTypes);
            // Filling the boxes still raises TextChanged, which writes each value into the
            // builder; only the preview refresh is skipped.
            m_bBusy = true;
            string foldername, filename, extension;
            CopyFileNameBuilder.SetNamesFromFullName(builder.FormattedFullFileName, out foldername, out filename, out extension);
            txtSourceFolder.Text = foldername;
            txtSourceFileName.Text = filename;
            SetExtensionCbxText(extension);
            // Setting Checked raises CheckedChanged. The builder's flag already has this value, so
            // the Set... call returns without inserting a token.
            chkRecordingName.Checked = builder.AddBaseRecNameToFile;
            chkAddRecordingPath.Checked = builder.AddRecordingPathToFile;
            m_bBusy = false;

            UpdateUI();
            if(!m_bIsCopyAction) {
                this.Text = Properties.Resources.userkey_filecopy_BuildFilenamesToBeMoved;
                chkRecordingName.Visible = false;
            }
        }
        public string FormattedFullFileName {
            get {
                // Built from the control texts rather than the builder, so it reflects exactly
                // what the dialog shows.
                return CopyFileNameBuilder.GetFullName(txtSourceFolder.Text, txtSourceFileName.Text, GetExtensionCbxText());
            }
        }

        private string GetExtensionCbxText() {
            // The localized "all file types" entry stands for the ".*" extension.
            if(cbxExtension.Text == Properties.Resources.userkey_filecopy_AllFileTypes) {
                return ".*";
            } else {
                return cbxExtension.Text;
            }
        }

        private void SetExtensionCbxText(string strTxt) {
            if(strTxt == ".*") {
                cbxExtension.Text = Properties.Resources.userkey_filecopy_AllFileTypes;
                // Index 1 is the "all file types" item added second in the constructor.
                cbxExtension.SelectedIndex = 1;
            } else {
                cbxExtension.Text = strTxt;
            }
        }
        private void chkRecordingName_CheckedChanged(object sender, EventArgs e) {
            // The caret position is the insertion point. SelectionStart equal to the text length
            // makes the builder append the token.
            int nPos = txtSourceFileName.SelectionStart;
            m_Builder.SetBaseRecNameToFile(chkRecordingName.Checked, nPos);
            // Writing the text raises TextChanged, which stores it in the builder again and
            // rescans the flag.
            txtSourceFileName.Text = m_Builder.FormattedFileName;
            UpdateUI();
        }
        private void chkAddRecordingPath_CheckedChanged(object sender, EventArgs e) {
            // The folder box text always mirrors the builder's folder pattern, so the caret index
            // stays within range for Insert.
            int nPos = txtSourceFolder.SelectionStart;
            m_Builder.SetAddRecordingPathToFile(chkAddRecordingPath.Checked, nPos);
            txtSourceFolder.Text = m_Builder.FormattedFolderName;
            UpdateUI();
        }

        private void UpdateUI() {
            if(m_bBusy) return;
            try {
                m_bBusy = true;
                txtFullPathExample.Text = m_Builder.Preview;
            } finally {
                m_bBusy = false;
            }
        }

        private void txtSourceFolder_TextChanged(object sender, EventArgs e) {
            m_Builder.FormattedFolderName = txtSourceFolder.Text;
            UpdateUI();
        }

        private void txtSourceFileName_TextChanged(object sender, EventArgs e) {
            m_Builder.FormattedFileName = txtSourceFileName.Text;
            UpdateUI();
        }

        private void cbxExtension_SelectedIndexChanged(object sender, EventArgs e) {
            m_Builder.Extension = GetExtensionCbxText();
            UpdateUI();
        }

        /// <summary>
        /// Typing raises only TextChanged, while picking an item raises SelectedIndexChanged, so
        /// both handlers update the builder.
        /// </summary>
        private void cbxExtension_TextChanged(object sender, EventArgs e) {
            m_Builder.Extension = GetExtensionCbxText();
            UpdateUI();
        }

        private void btnFileSelection_Click(object sender, EventArgs e) {

            using(FolderBrowserDialog fbd = new FolderBrowserDialog()) {                

                // Any exception from an unusable starting path is ignored, and the dialog opens at
                // its default location.
                try {
                    fbd.SelectedPath = txtSourceFolder.Text;
                } catch {
                }

                DialogResult ret = fbd.ShowDialog(this);
                if(ret == DialogResult.OK) {
                    // The new path replaces the whole folder text, including any %recstore% token.
                    // TextChanged then clears the builder's path flag.
                    txtSourceFolder.Text = fbd.SelectedPath;
                }
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyFileNameBuilderForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.chkAddRecordingPath = new System.Windows.Forms.CheckBox();
            this.btnFileSelection = new System.Windows.Forms.Button();
            this.chkRecordingName = new System.Windows.Forms.CheckBox();
            this.txtSourceFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFullPathExample = new System.Windows.Forms.TextBox();
            this.grpFolder = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grpFile = new System.Windows.Forms.GroupBox();
            this.cbxExtension = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSourceFileName = new System.Windows.Forms.TextBox();
            this.grpFolder.SuspendLayout();
            this.grpFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // chkAddRecordingPath
            // 
            resources.ApplyResources(this.chkAddRecordingPath, "chkAddRecordingPath");
            this.chkAddRecordingPath.Name = "chkAddRecordingPath";
            this.chkAddRecordingPath.CheckedChanged += new System.EventHandler(this.chkAddRecordingPath_CheckedChanged);
            // 
            // btnFileSelection
            // 
            resources.ApplyResources(this.btnFileSelection, "btnFileSelection");
            this.btnFileSelection.Name = "btnFileSelection";
            this.btnFileSelection.Click += new System.EventHandler(this.btnFileSelection_Click);
            // 
            // chkRecordingName
            // 
            resources.ApplyResources(this.chkRecordingName, "chkRecordingName");
            this.chkRecordingName.Name = "chkRecordingName";
            this.chkRecordingName.CheckedChanged += new System.EventHandler(this.chkRecordingName_CheckedChanged);
            // 
            // txtSourceFolder
            // 
            resources.ApplyResources(this.txtSourceFolder, "txtSourceFolder");
            this.txtSourceFolder.Name = "txtSourceFolder";
            this.txtSourceFolder.TextChanged += new System.EventHandler(this.txtSourceFolder_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFullPathExample
            // 
            resources.ApplyResources(this.txtFullPathExample, "txtFullPathExample");
            this.txtFullPathExample.Name = "txtFullPathExample";
            this.txtFullPathExample.ReadOnly = true;
            // 
            // grpFolder
            // 
            this.grpFolder.Controls.Add(this.label2);
            this.grpFolder.Controls.Add(this.txtSourceFolder);
            this.grpFolder.Controls.Add(this.btnFileSelection);
            this.grpFolder.Controls.Add(this.chkAddRecordingPath);
            resources.ApplyResources(this.grpFolder, "grpFolder");
            this.grpFolder.Name = "grpFolder";
            this.grpFolder.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // grpFile
            // 
            this.grpFile.Controls.Add(this.cbxExtension);
            this.grpFile.Controls.Add(this.label4);
            this.grpFile.Controls.Add(this.label3);
            this.grpFile.Controls.Add(this.txtSourceFileName);
            this.grpFile.Controls.Add(this.chkRecordingName);
            resources.ApplyResources(this.grpFile, "grpFile");
            this.grpFile.Name = "grpFile";
            this.grpFile.TabStop = false;
            // 
            // cbxExtension
            // 
            this.cbxExtension.FormattingEnabled = true;
            resources.ApplyResources(this.cbxExtension, "cbxExtension");
            this.cbxExtension.Name = "cbxExtension";
            this.cbxExtension.SelectedIndexChanged += new System.EventHandler(this.cbxExtension_SelectedIndexChanged);
            this.cbxExtension.TextChanged += new System.EventHandler(this.cbxExtension_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtSourceFileName
            // 
            resources.ApplyResources(this.txtSourceFileName, "txtSourceFileName");
            this.txtSourceFileName.Name = "txtSourceFileName";
            this.txtSourceFileName.TextChanged += new System.EventHandler(this.txtSourceFileName_TextChanged);
            // 
            // CopyFileNameBuilderForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpFile);
            this.Controls.Add(this.grpFolder);
            this.Controls.Add(this.txtFullPathExample);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyFileNameBuilderForm";
            this.ShowIcon = false;
            this.grpFolder.ResumeLayout(false);
            this.grpFolder.PerformLayout();
            this.grpFile.ResumeLayout(false);
            this.grpFile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
