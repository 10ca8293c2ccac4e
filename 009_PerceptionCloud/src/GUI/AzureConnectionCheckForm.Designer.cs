namespace Perception.Cloud.GUI
{
	partial class AzureConnectionCheckForm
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
			this.lblChecking = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblChecking
			// 
			this.lblChecking.Location = new System.Drawing.Point(12, 20);
			this.lblChecking.Name = "lblChecking";
			this.lblChecking.Size = new System.Drawing.Size(320, 20);
			this.lblChecking.Text = "Checking the connection to the SELDAVIK Cloud...";
			this.lblChecking.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AzureConnectionCheckForm
			// 
			this.ClientSize = new System.Drawing.Size(344, 60);
			this.ControlBox = false;
			this.Controls.Add(this.lblChecking);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AzureConnectionCheckForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblChecking;
	}
}
