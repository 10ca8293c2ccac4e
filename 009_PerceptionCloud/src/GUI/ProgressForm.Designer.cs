namespace Perception.Cloud.GUI
{
	partial class ProgressForm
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
			this.lblZipping = new System.Windows.Forms.Label();
			this.lblEncrypting = new System.Windows.Forms.Label();
			this.lblUploading = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.txtResult = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblZipping
			// 
			this.lblZipping.Location = new System.Drawing.Point(12, 12);
			this.lblZipping.Name = "lblZipping";
			this.lblZipping.Size = new System.Drawing.Size(360, 20);
			this.lblZipping.Tag = "Zipping";
			this.lblZipping.Text = "Zipping";
			// 
			// lblEncrypting
			// 
			this.lblEncrypting.Location = new System.Drawing.Point(12, 36);
			this.lblEncrypting.Name = "lblEncrypting";
			this.lblEncrypting.Size = new System.Drawing.Size(360, 20);
			this.lblEncrypting.Tag = "Encrypting";
			this.lblEncrypting.Text = "Encrypting";
			// 
			// lblUploading
			// 
			this.lblUploading.Location = new System.Drawing.Point(12, 60);
			this.lblUploading.Name = "lblUploading";
			this.lblUploading.Size = new System.Drawing.Size(360, 20);
			this.lblUploading.Tag = "Uploading";
			this.lblUploading.Text = "Uploading";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 90);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(360, 23);
			// 
			// lblProgress
			// 
			this.lblProgress.Location = new System.Drawing.Point(12, 118);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(360, 20);
			// 
			// txtResult
			// 
			this.txtResult.Location = new System.Drawing.Point(12, 144);
			this.txtResult.Multiline = true;
			this.txtResult.Name = "txtResult";
			this.txtResult.ReadOnly = true;
			this.txtResult.Size = new System.Drawing.Size(360, 72);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(297, 226);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.Text = "Close";
			// 
			// ProgressForm
			// 
			this.AcceptButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(384, 261);
			this.Controls.Add(this.lblZipping);
			this.Controls.Add(this.lblEncrypting);
			this.Controls.Add(this.lblUploading);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblZipping;
		private System.Windows.Forms.Label lblEncrypting;
		private System.Windows.Forms.Label lblUploading;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.TextBox txtResult;
		private System.Windows.Forms.Button btnClose;
	}
}
