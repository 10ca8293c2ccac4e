/*
 * Edits the settings of a FolderNameBuilder through a dialog. Each control change is first written
 * into the builder, and UpdateUI then copies the builder's preview and flags back into the
 * controls. Setting Checked or Text from code raises the same change events, so UpdateUI guards
 * itself with m_bBusy, and the checkbox handlers save and restore the text box caret around each
 * rewrite of the folder text. The edited name is read back through FormattedFullFolderName.
 */
using Perception.DXperience;
using Perception.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Scripting
{
	internal class FolderNameBuilderForm : PerceptionForm
	{
		/// <summary>
		/// The builder class.
		/// </summary>
		private FolderNameBuilder m_Builder;

		/// <summary>
		/// Value indicating namely if the class is in UI update.
		/// </summary>
		private bool m_bBusy = false;

		#region Designer fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtFullPathExample;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkAddRecordingTime;
		private System.Windows.Forms.CheckBox chkAddRecordingBaseName;
		private System.Windows.Forms.Button btnFolderSelection;
		private System.Windows.Forms.CheckBox chkAddRecordingDate;
		internal System.Windows.Forms.TextBox txtDestinationFolder;
		private System.Windows.Forms.Label lblFilesToBeCopied;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.CheckBox chkCurrentRecordingArchiveFolder;

		#endregion

		/// <summary>
		/// String related to the full folder.
		/// </summary>
		public String FormattedFullFolderName { get { return this.txtDestinationFolder.Text; } }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="builder">Instance of the builder.</param>
		public FolderNameBuilderForm(FolderNameBuilder builder)
		{
			// Assigned before InitializeComponent and before the text box is filled, because
			// filling the text box below raises TextChanged, whose handler writes into m_Builder.
			this.m_Builder = builder;

			this.InitializeComponent();

			this.txtDestinationFolder.Text = builder.FormattedFolderName;
			// Any of these set to true raises its CheckedChanged handler, which passes the value
			// back into the builder together with the current caret position.
			this.chkAddRecordingBaseName.Checked = builder.AddBaseRecNameToFolder;
			this.chkAddRecordingDate.Checked = builder.AddRecDateToFolder;
			this.chkAddRecordingTime.Checked = builder.AddRecordingTimeToFolder;

			this.UpdateUI();
		}

		/// <summary>
		/// Pulls state from the builder into the controls; the Checked assignments can raise the
		/// checkbox handlers, which call UpdateUI again, and m_bBusy makes those nested calls
		/// return at once.
		/// </summary>
		private void UpdateUI()
		{
			//Check already in modifications
			if (m_bBusy == true)
				return;

			try
			{
				m_bBusy = true;
				this.txtFullPathExample.Text = this.m_Builder.Preview;
				this.chkCurrentRecordingArchiveFolder.Checked = this.m_Builder.AddRecArchive;
				//It is the only checkbox that can be toggled with the enablement of the archive folder.
				this.chkAddRecordingBaseName.Checked = this.m_Builder.AddBaseRecNameToFolder;
				this.chkAddRecordingDate.Checked = this.m_Builder.AddRecDateToFolder;
				this.chkAddRecordingTime.Checked = this.m_Builder.AddRecordingTimeToFolder;
			}
			finally
			{
				// Reset in finally so that an exception from the builder does not leave the form
				// ignoring every later update.
				m_bBusy = false;
			}
		}

		#region Events

		private void btnFolderSelection_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = this.txtDestinationFolder.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// Assigning Text raises TextChanged, and that handler is what stores the
					// chosen path in the builder.
					this.txtDestinationFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void txtDestinationFolder_TextChanged(object sender, EventArgs e)
		{
			this.m_Builder.FormattedFolderName = txtDestinationFolder.Text;
			UpdateUI();
		}

		private void chkCurrentRecordingArchiveFolder_CheckedChanged(object sender, EventArgs e)
		{
			this.m_Builder.UseCurrentArchiveFolder(this.chkCurrentRecordingArchiveFolder.Checked);
			// Copies the builder's rewritten name into the box; this raises TextChanged, which
			// writes the same value back and refreshes the preview.
			this.txtDestinationFolder.Text = this.m_Builder.FormattedFolderName;
			UpdateUI();
		}

		private void chkAddRecordingBaseName_CheckedChanged(object sender, EventArgs e)
		{
			// The caret is captured before Text is replaced, because the builder receives it with
			// the new state and it is restored afterwards.
			int carretPosition = this.txtDestinationFolder.SelectionStart;
			this.m_Builder.SetBaseRecNameToFolder(this.chkAddRecordingBaseName.Checked, carretPosition);
			this.txtDestinationFolder.Text = this.m_Builder.FormattedFolderName;

			UpdateUI();
			// Runs after UpdateUI so the caret is placed in the final text.
			SetSelectionStart(carretPosition, this.m_Builder.AddBaseRecNameToFolder);
		}

		private void chkAddRecordingDate_CheckedChanged(object sender, EventArgs e)
		{
			int carretPosition = this.txtDestinationFolder.SelectionStart;
			this.m_Builder.SetAddRecDateToFolder(this.chkAddRecordingDate.Checked, carretPosition);
			this.txtDestinationFolder.Text = this.m_Builder.FormattedFolderName;


			UpdateUI();
			SetSelectionStart(carretPosition, this.m_Builder.AddRecDateToFolder);
		}
		/// <summary>
		/// Example: with a 20-character name, unchecking a box while AddRecArchive is true puts the
		/// caret at 20; in every other case it returns to the saved position.
		/// </summary>
		private void SetSelectionStart(int carretPos, bool newState)
		{
			if (newState == false)
			{
				if (this.m_Builder.AddRecArchive) //If we are on a folder and it is checked, set the position to the end.
				{
					this.txtDestinationFolder.SelectionStart = this.txtDestinationFolder.Text.Length;
				}
				else
				{
					this.txtDestinationFolder.SelectionStart = carretPos;
				}
			}
			else
			{
				this.txtDestinationFolder.SelectionStart = carretPos;
			}
		}

		private void chkAddRecordingTime_CheckedChanged(object sender, EventArgs e)
		{
			int carretPosition = this.txtDestinationFolder.SelectionStart;
			this.m_Builder.SetAddRecordingTimeToFolder(this.chkAddRecordingTime.Checked, carretPosition);
			this.txtDestinationFolder.Text = this.m_Builder.FormattedFolderName;

			UpdateUI();
			SetSelectionStart(carretPosition, this.m_Builder.AddRecordingTimeToFolder);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Each handler is attached after ApplyResources for its control, so text applied from
		/// resources raises no handler during construction.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderNameBuilderForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtFullPathExample = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chkAddRecordingTime = new System.Windows.Forms.CheckBox();
			this.chkAddRecordingBaseName = new System.Windows.Forms.CheckBox();
			this.btnFolderSelection = new System.Windows.Forms.Button();
			this.chkAddRecordingDate = new System.Windows.Forms.CheckBox();
			this.txtDestinationFolder = new System.Windows.Forms.TextBox();
			this.lblFilesToBeCopied = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.chkCurrentRecordingArchiveFolder = new System.Windows.Forms.CheckBox();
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
			// txtFullPathExample
			// 
			resources.ApplyResources(this.txtFullPathExample, "txtFullPathExample");
			this.txtFullPathExample.Name = "txtFullPathExample";
			this.txtFullPathExample.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkAddRecordingTime
			// 
			resources.ApplyResources(this.chkAddRecordingTime, "chkAddRecordingTime");
			this.chkAddRecordingTime.Name = "chkAddRecordingTime";
			this.chkAddRecordingTime.CheckedChanged += new System.EventHandler(this.chkAddRecordingTime_CheckedChanged);
			// 
			// chkAddRecordingBaseName
			// 
			resources.ApplyResources(this.chkAddRecordingBaseName, "chkAddRecordingBaseName");
			this.chkAddRecordingBaseName.Name = "chkAddRecordingBaseName";
			this.chkAddRecordingBaseName.CheckedChanged += new System.EventHandler(this.chkAddRecordingBaseName_CheckedChanged);
			// 
			// btnFolderSelection
			// 
			resources.ApplyResources(this.btnFolderSelection, "btnFolderSelection");
			this.btnFolderSelection.Name = "btnFolderSelection";
			this.btnFolderSelection.Click += new System.EventHandler(this.btnFolderSelection_Click);
			// 
			// chkAddRecordingDate
			// 
			resources.ApplyResources(this.chkAddRecordingDate, "chkAddRecordingDate");
			this.chkAddRecordingDate.Name = "chkAddRecordingDate";
			this.chkAddRecordingDate.CheckedChanged += new System.EventHandler(this.chkAddRecordingDate_CheckedChanged);
			// 
			// txtDestinationFolder
			// 
			resources.ApplyResources(this.txtDestinationFolder, "txtDestinationFolder");
			this.txtDestinationFolder.Name = "txtDestinationFolder";
			this.txtDestinationFolder.TextChanged += new System.EventHandler(this.txtDestinationFolder_TextChanged);
			// 
			// lblFilesToBeCopied
			// 
			resources.ApplyResources(this.lblFilesToBeCopied, "lblFilesToBeCopied");
			this.lblFilesToBeCopied.Name = "lblFilesToBeCopied";
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// chkCurrentRecordingArchiveFolder
			// 
			resources.ApplyResources(this.chkCurrentRecordingArchiveFolder, "chkCurrentRecordingArchiveFolder");
			this.chkCurrentRecordingArchiveFolder.Name = "chkCurrentRecordingArchiveFolder";
			this.chkCurrentRecordingArchiveFolder.CheckedChanged += new System.EventHandler(this.chkCurrentRecordingArchiveFolder_CheckedChanged);
			// 
			// FolderNameBuilderForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.chkCurrentRecordingArchiveFolder);
			this.Controls.Add(this.txtFullPathExample);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.chkAddRecordingTime);
			this.Controls.Add(this.chkAddRecordingBaseName);
			this.Controls.Add(this.btnFolderSelection);
			this.Controls.Add(this.chkAddRecordingDate);
			this.Controls.Add(this.txtDestinationFolder);
			this.Controls.Add(this.lblFilesToBeCopied);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FolderNameBuilderForm";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
