namespace Perception.Cloud.SoftwareUpdate
{
	partial class SELDAVIKUpdateInterface
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.lblStatus = new System.Windows.Forms.Label();
			this.lstUpdates = new System.Windows.Forms.ListBox();
			this.chkStartupCheck = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(12, 12);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(360, 20);
			// 
			// lstUpdates
			// 
			this.lstUpdates.Location = new System.Drawing.Point(12, 36);
			this.lstUpdates.Name = "lstUpdates";
			this.lstUpdates.Size = new System.Drawing.Size(360, 82);
			// 
			// chkStartupCheck
			// 
			this.chkStartupCheck.Location = new System.Drawing.Point(12, 126);
			this.chkStartupCheck.Name = "chkStartupCheck";
			this.chkStartupCheck.Size = new System.Drawing.Size(360, 24);
			this.chkStartupCheck.Text = "Check for updates at start";
			this.chkStartupCheck.CheckedChanged += new System.EventHandler(this.chkStartupCheck_CheckedChanged);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(216, 160);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "Install";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 160);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Close";
			// 
			// SELDAVIKUpdateInterface
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 195);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lstUpdates);
			this.Controls.Add(this.chkStartupCheck);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SELDAVIKUpdateInterface";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ListBox lstUpdates;
		private System.Windows.Forms.CheckBox chkStartupCheck;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
