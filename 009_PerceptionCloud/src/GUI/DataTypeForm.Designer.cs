namespace Perception.Cloud.GUI
{
	partial class DataTypeForm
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
			this.lblQuestion = new System.Windows.Forms.Label();
			this.rbPerceptionData = new System.Windows.Forms.RadioButton();
			this.rbCustomData = new System.Windows.Forms.RadioButton();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(12, 12);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(360, 20);
			this.lblQuestion.Text = "Which data do you want to upload?";
			// 
			// rbPerceptionData
			// 
			this.rbPerceptionData.Checked = true;
			this.rbPerceptionData.Location = new System.Drawing.Point(24, 40);
			this.rbPerceptionData.Name = "rbPerceptionData";
			this.rbPerceptionData.Size = new System.Drawing.Size(348, 24);
			this.rbPerceptionData.TabStop = true;
			this.rbPerceptionData.Text = "Perception diagnostics data";
			// 
			// rbCustomData
			// 
			this.rbCustomData.Location = new System.Drawing.Point(24, 68);
			this.rbCustomData.Name = "rbCustomData";
			this.rbCustomData.Size = new System.Drawing.Size(348, 24);
			this.rbCustomData.Text = "Custom files and folders";
			// 
			// btnNext
			// 
			this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnNext.Location = new System.Drawing.Point(216, 106);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 23);
			this.btnNext.Text = "Next";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 106);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// DataTypeForm
			// 
			this.AcceptButton = this.btnNext;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 141);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.rbPerceptionData);
			this.Controls.Add(this.rbCustomData);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataTypeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.RadioButton rbPerceptionData;
		private System.Windows.Forms.RadioButton rbCustomData;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
	}
}
