namespace Perception
{
    partial class ChannelSpanChannelSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// <b>True</b> if managed resources should be disposed, otherwise <b>False</b>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSpanChannelSelectionDialog));
            this.checkedListBoxChannels = new System.Windows.Forms.CheckedListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.chkShowRecorderName = new System.Windows.Forms.CheckBox();
            this.chkShowMainframeName = new System.Windows.Forms.CheckBox();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkedListBoxChannels
            // 
            resources.ApplyResources(this.checkedListBoxChannels, "checkedListBoxChannels");
            this.checkedListBoxChannels.FormattingEnabled = true;
            this.checkedListBoxChannels.Name = "checkedListBoxChannels";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkShowRecorderName
            // 
            resources.ApplyResources(this.chkShowRecorderName, "chkShowRecorderName");
            this.chkShowRecorderName.Name = "chkShowRecorderName";
            this.chkShowRecorderName.UseVisualStyleBackColor = true;
            this.chkShowRecorderName.CheckedChanged += new System.EventHandler(this.chkShowRecorderName_CheckedChanged);
            // 
            // chkShowMainframeName
            // 
            resources.ApplyResources(this.chkShowMainframeName, "chkShowMainframeName");
            this.chkShowMainframeName.Name = "chkShowMainframeName";
            this.chkShowMainframeName.UseVisualStyleBackColor = true;
            this.chkShowMainframeName.CheckedChanged += new System.EventHandler(this.chkShowMainframeName_CheckedChanged);
            // 
            // btnClearAll
            // 
            resources.ApplyResources(this.btnClearAll, "btnClearAll");
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.UseVisualStyleBackColor = true;
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // ChannelSpanChannelSelectionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.chkShowMainframeName);
            this.Controls.Add(this.chkShowRecorderName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.checkedListBoxChannels);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChannelSpanChannelSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ChannelSpanChannelSelectionDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxChannels;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkShowRecorderName;
        private System.Windows.Forms.CheckBox chkShowMainframeName;
        private System.Windows.Forms.Button btnClearAll;
        private System.Windows.Forms.Button btnSelectAll;
    }
}
