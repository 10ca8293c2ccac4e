using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// Shows the steps of an upload (zipping, encrypting, uploading) or of an offline save, the progress
	/// of the running step, and how it ended.
	/// </summary>
	public partial class ProgressForm : Form
	{
		private const string c_Busy = " ...";
		private const string c_Done = " - done";

		public ProgressForm(string title)
		{
			InitializeComponent();
			Text = title;
			// The window exists before the dialog is shown, so that progress from the upload task can be
			// posted to it at once.
			CreateHandle();
		}

		public void SetProgress(int value, bool increment)
		{
			int target = increment ? progressBar.Value + value : value;
			progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, target));
		}

		public void SetProgressText(string text)
		{
			lblProgress.Text = text;
		}

		public void SetZippingBusy()
		{
			SetStep(lblZipping, c_Busy);
		}

		public void SetZippingDone()
		{
			SetStep(lblZipping, c_Done);
		}

		public void SetEncryptingBusy()
		{
			SetStep(lblEncrypting, c_Busy);
		}

		public void SetEncryptingDone()
		{
			SetStep(lblEncrypting, c_Done);
		}

		public void SetUploadingBusy()
		{
			SetStep(lblUploading, c_Busy);
		}

		public void SetUploadingDone()
		{
			SetStep(lblUploading, c_Done);
		}

		private static void SetStep(Label step, string state)
		{
			step.Text = (string)step.Tag + state;
			step.Font = new Font(step.Font, state == c_Busy ? FontStyle.Bold : FontStyle.Regular);
		}

		/// <summary>
		/// Hides the upload steps, for saving.
		/// </summary>
		public void HideSteps()
		{
			lblZipping.Visible = lblEncrypting.Visible = lblUploading.Visible = false;
		}

		public void SetErrorState(bool error)
		{
			txtResult.ForeColor = error ? Color.Red : SystemColors.WindowText;
			txtResult.Text = error ? "The data could not be transferred. Please check the connection and try again." : string.Empty;
		}

		public void SetFinishState(string reportId, string contactAddress)
		{
			progressBar.Value = progressBar.Maximum;
			txtResult.ForeColor = SystemColors.WindowText;
			txtResult.Text = "The upload is complete." + Environment.NewLine
				+ "Report ID: " + reportId + Environment.NewLine
				+ "Contact address: " + contactAddress + Environment.NewLine
				+ "Please give the report ID to your SELDAVIK contact.";
			btnClose.Text = "Finish";
		}

		public void SetFileSavingFinishState()
		{
			progressBar.Value = progressBar.Maximum;
			txtResult.ForeColor = SystemColors.WindowText;
			txtResult.Text = "The data was saved. Start CloudUploadTool.exe from the storage device on a PC with an internet connection to finish the upload.";
			btnClose.Text = "Finish";
		}
	}
}
