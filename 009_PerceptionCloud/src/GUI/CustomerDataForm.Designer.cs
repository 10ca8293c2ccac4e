namespace Perception.Cloud.GUI
{
	partial class CustomerDataForm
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
			this.lblContactAddress = new System.Windows.Forms.Label();
			this.txtContactAddress = new System.Windows.Forms.TextBox();
			this.lblReference = new System.Windows.Forms.Label();
			this.txtReference = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnUpload = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblContactAddress
			// 
			this.lblContactAddress.Location = new System.Drawing.Point(12, 15);
			this.lblContactAddress.Name = "lblContactAddress";
			this.lblContactAddress.Size = new System.Drawing.Size(120, 20);
			this.lblContactAddress.Text = "Your e-mail address:";
			// 
			// txtContactAddress
			// 
			this.txtContactAddress.Location = new System.Drawing.Point(138, 12);
			this.txtContactAddress.Name = "txtContactAddress";
			this.txtContactAddress.Size = new System.Drawing.Size(234, 20);
			// 
			// lblReference
			// 
			this.lblReference.Location = new System.Drawing.Point(12, 41);
			this.lblReference.Name = "lblReference";
			this.lblReference.Size = new System.Drawing.Size(120, 20);
			this.lblReference.Text = "SELDAVIK contact:";
			// 
			// txtReference
			// 
			this.txtReference.Location = new System.Drawing.Point(138, 38);
			this.txtReference.Name = "txtReference";
			this.txtReference.Size = new System.Drawing.Size(234, 20);
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(12, 67);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(120, 20);
			this.lblDescription.Text = "Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(138, 64);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(234, 80);
			// 
			// btnBack
			// 
			this.btnBack.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnBack.Location = new System.Drawing.Point(135, 156);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(75, 23);
			this.btnBack.Text = "Back";
			// 
			// btnUpload
			// 
			this.btnUpload.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnUpload.Location = new System.Drawing.Point(216, 156);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(75, 23);
			this.btnUpload.Text = "Upload";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 156);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// CustomerDataForm
			// 
			this.AcceptButton = this.btnUpload;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 191);
			this.Controls.Add(this.lblContactAddress);
			this.Controls.Add(this.txtContactAddress);
			this.Controls.Add(this.lblReference);
			this.Controls.Add(this.txtReference);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnUpload);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomerDataForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblContactAddress;
		private System.Windows.Forms.TextBox txtContactAddress;
		private System.Windows.Forms.Label lblReference;
		private System.Windows.Forms.TextBox txtReference;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnUpload;
		private System.Windows.Forms.Button btnCancel;
	}
}
