namespace Perception.Scripting
{
    partial class FileCopyMoveSuccessfullDialog
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileCopyMoveSuccessfullDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.lstFileNames = new System.Windows.Forms.ListBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblFiles = new System.Windows.Forms.Label();
            this.txtDestination = new System.Windows.Forms.TextBox();
            this.btnOpenDestinationFolder = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnOpenFromLocation = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtOrigin = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lstFileNames
            // 
            this.lstFileNames.FormattingEnabled = true;
            resources.ApplyResources(this.lstFileNames, "lstFileNames");
            this.lstFileNames.Name = "lstFileNames";
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lblFiles
            // 
            resources.ApplyResources(this.lblFiles, "lblFiles");
            this.lblFiles.Name = "lblFiles";
            // 
            // txtDestination
            // 
            resources.ApplyResources(this.txtDestination, "txtDestination");
            this.txtDestination.Name = "txtDestination";
            this.txtDestination.ReadOnly = true;
            // 
            // btnOpenDestinationFolder
            // 
            resources.ApplyResources(this.btnOpenDestinationFolder, "btnOpenDestinationFolder");
            this.btnOpenDestinationFolder.Name = "btnOpenDestinationFolder";
            this.toolTip1.SetToolTip(this.btnOpenDestinationFolder, resources.GetString("btnOpenDestinationFolder.ToolTip"));
            this.btnOpenDestinationFolder.UseVisualStyleBackColor = true;
            this.btnOpenDestinationFolder.Click += new System.EventHandler(this.btnOpenDestinationFolder_Click);
            // 
            // btnOpenFromLocation
            // 
            resources.ApplyResources(this.btnOpenFromLocation, "btnOpenFromLocation");
            this.btnOpenFromLocation.Name = "btnOpenFromLocation";
            this.toolTip1.SetToolTip(this.btnOpenFromLocation, resources.GetString("btnOpenFromLocation.ToolTip"));
            this.btnOpenFromLocation.UseVisualStyleBackColor = true;
            this.btnOpenFromLocation.Click += new System.EventHandler(this.btnOpenFromLocation_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtOrigin
            // 
            resources.ApplyResources(this.txtOrigin, "txtOrigin");
            this.txtOrigin.Name = "txtOrigin";
            this.txtOrigin.ReadOnly = true;
            // 
            // FileCopyMoveSuccessfullDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOpenFromLocation);
            this.Controls.Add(this.txtOrigin);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnOpenDestinationFolder);
            this.Controls.Add(this.txtDestination);
            this.Controls.Add(this.lblFiles);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lstFileNames);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileCopyMoveSuccessfullDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblInfo;
        internal System.Windows.Forms.ListBox lstFileNames;
        private System.Windows.Forms.Label lblFiles;
        private System.Windows.Forms.TextBox txtDestination;
        private System.Windows.Forms.Button btnOpenDestinationFolder;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOpenFromLocation;
        private System.Windows.Forms.TextBox txtOrigin;
    }
}
