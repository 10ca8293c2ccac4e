namespace Perception.Cloud.GUI
{
	partial class FileSelectionForm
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
			this.lblSelection = new System.Windows.Forms.Label();
			this.lstSelection = new System.Windows.Forms.ListBox();
			this.btnAddFiles = new System.Windows.Forms.Button();
			this.btnAddFolder = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSelection
			// 
			this.lblSelection.Location = new System.Drawing.Point(12, 12);
			this.lblSelection.Name = "lblSelection";
			this.lblSelection.Size = new System.Drawing.Size(456, 20);
			this.lblSelection.Text = "Files and folders to upload:";
			// 
			// lstSelection
			// 
			this.lstSelection.HorizontalScrollbar = true;
			this.lstSelection.Location = new System.Drawing.Point(12, 36);
			this.lstSelection.Name = "lstSelection";
			this.lstSelection.Size = new System.Drawing.Size(360, 160);
			// 
			// btnAddFiles
			// 
			this.btnAddFiles.Location = new System.Drawing.Point(378, 36);
			this.btnAddFiles.Name = "btnAddFiles";
			this.btnAddFiles.Size = new System.Drawing.Size(90, 23);
			this.btnAddFiles.Text = "Add files...";
			this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
			// 
			// btnAddFolder
			// 
			this.btnAddFolder.Location = new System.Drawing.Point(378, 65);
			this.btnAddFolder.Name = "btnAddFolder";
			this.btnAddFolder.Size = new System.Drawing.Size(90, 23);
			this.btnAddFolder.Text = "Add folder...";
			this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(378, 94);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(90, 23);
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnBack
			// 
			this.btnBack.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnBack.Location = new System.Drawing.Point(231, 210);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(75, 23);
			this.btnBack.Text = "Back";
			// 
			// btnNext
			// 
			this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnNext.Location = new System.Drawing.Point(312, 210);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 23);
			this.btnNext.Text = "Next";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(393, 210);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// FileSelectionForm
			// 
			this.AcceptButton = this.btnNext;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(480, 245);
			this.Controls.Add(this.lblSelection);
			this.Controls.Add(this.lstSelection);
			this.Controls.Add(this.btnAddFiles);
			this.Controls.Add(this.btnAddFolder);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileSelectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblSelection;
		private System.Windows.Forms.ListBox lstSelection;
		private System.Windows.Forms.Button btnAddFiles;
		private System.Windows.Forms.Button btnAddFolder;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
	}
}
