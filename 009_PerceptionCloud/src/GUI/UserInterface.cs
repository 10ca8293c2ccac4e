using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;
using Timer = System.Timers.Timer;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// Drives the upload wizard as a state loop over modal dialogs, then shows a progress form that
	/// a timer polls until the upload or save task finishes.
	/// </summary>
	public class UserInterface
	{
		/// <summary>
		/// The URL for Azure access
		/// </summary>
		private const string azureURL = "https://upload-sas.example/api/request/uploadtool/";

		/// <summary>
		/// The title text to be displayed
		/// </summary>
		internal readonly string titleText = BuildTitle();

		/// <summary>
		/// The local owner window
		/// </summary>
		private IWin32Window owner;

		/// <summary>
		/// Progress form, used to show progress during upload.
		/// </summary>
		private ProgressForm progress;

		private SELDAVIKReport targetReport;

		/// <summary>
		/// Guards _progressText and _progressValue, which are written from progress events and read
		/// when the progress form is updated on the UI thread.
		/// </summary>
		private object _lock = new object();

		/// <summary>
		/// The upload task
		/// </summary>
		private Task<SELDAVIKReportUploader.UploadResult> UploadTask;

		/// <summary>
		/// The save task
		/// </summary>
		private Task<bool> SaveTask;

		/// <summary>
		/// The progress timer
		/// </summary>
		private Timer ProgressTimer;

		/// <summary>
		/// The current state
		/// </summary>
		private EState currentState = EState.DataType;

		/// <summary>
		/// The application arguments
		/// </summary>
		private ToolArguments applicationArguments;

		/// <summary>
		/// The gather data type
		/// </summary>
		private DataTypeForm.UploadDataType gatherDataType;

		/// <summary>
		/// Current report uploader instance
		/// </summary>
		private ReportUploader reportUploader;

		/// <summary>
		/// The progress text
		/// </summary>
		private string _progressText = string.Empty;

		/// <summary>
		/// The progress value
		/// </summary>
		private int _progressValue;

		/// <summary>
		/// The c contact address
		/// </summary>
		private const string cContactAddress = "ContactAddress";
		/// <summary>
		/// The c SELDAVIK reference
		/// </summary>
		private const string cSELDAVIKReference = "SELDAVIKReference";
		/// <summary>
		/// The c date time
		/// </summary>
		private const string cDateTime = "ReportDateTime";

		/// <summary>
		/// Builds the title.
		/// </summary>
		/// <returns>The build title.</returns>
		internal static string BuildTitle()
		{
			FileVersionInfo assemblyInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			// The field widths of 0 add no padding, so file version 2.3.0 gives "Cloud Upload Tool
			// 2.3.0".
			return $"Cloud Upload Tool " + $"{ assemblyInfo.FileMajorPart }.{ assemblyInfo.FileMinorPart, 0}.{ assemblyInfo.FileBuildPart, 0}";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserInterface" /> class.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		public UserInterface(ToolArguments arguments)
		{
			UIInvokers.Initialize();
			if (arguments == null)
			{
				arguments = new ToolArguments();
				arguments.PerceptionData = false;
				arguments.ShowDataTypeDialog = true;
				arguments.ShowContactInfoDialog = true;
				arguments.ReportId = Guid.NewGuid().ToString();
			}
			// A null UploadUrl falls back to the built-in SAS request endpoint.
			if (arguments.UploadUrl == null) { arguments.UploadUrl = azureURL; }
			// Braces are stripped so "{abc}" and "abc" give the same report id; this runs before
			// the report is built from the arguments.
			arguments.ReportId = arguments.ReportId.Trim(new char[] { '{', '}' });
			targetReport = new SELDAVIKReport(arguments);
			applicationArguments = arguments;
		}
		/// <summary>
		/// Starts the ui.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public void StartUI(IWin32Window owner)
		{
			this.owner = owner;
			progress = new ProgressForm(titleText);
			// The timer raises Elapsed on a thread-pool thread every 100 ms, so the handler must
			// marshal any form changes.
			ProgressTimer = new Timer() { Interval = 100.0 };
			ProgressTimer.Elapsed += ProgressTimer_Elapsed;
			Start(applicationArguments.ShowDataTypeDialog, applicationArguments.ShowCustomDataDialog, applicationArguments.ShowContactInfoDialog, applicationArguments.PerceptionData);
		}

		/// <summary>
		/// Handles the Elapsed event of the ProgressTimer control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
		private void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Wait(1) is a near non-blocking poll of task completion; the timer is stopped first
			// so the result is handled only once.
			if (UploadTask != null && UploadTask.Wait(1))
			{
				ProgressTimer.Enabled = false;
				if (UploadTask.Result == SELDAVIKReportUploader.UploadResult.Success)
				{
					// BeginInvoke is used because this code runs on a timer thread, not on the
					// thread that owns the progress form.
					progress.BeginInvoke(new MethodInvoker(() =>
					{
						progress.SetFinishState(targetReport.ReportIdentifier, targetReport.Metadata.GetValue(cContactAddress));
					}));
				}
				else
				{
					progress.BeginInvoke(new MethodInvoker(() => MessageBox.Show(owner, "Error occured during upload", "Error")));
				}
			}
			if (SaveTask != null && SaveTask.Wait(1))
			{
				ProgressTimer.Enabled = false;
				if (SaveTask.Result)
				{
					// The save task can finish before the dialog has a window handle, and
					// BeginInvoke would throw without one.
					if (progress.IsHandleCreated)
						progress.BeginInvoke(new MethodInvoker(() =>
						{
							progress.SetFileSavingFinishState();
						}));
				}
				else
				{
					progress.BeginInvoke(new MethodInvoker(() => MessageBox.Show(owner, "Error saving data", "Error")));
				}
			}
		}

		/// <summary>
		/// Resets the progress text
		/// </summary>
		/// <param name="text">The progress text</param>
		private void SetProgress(string text)
		{
			// Passing 0 with increment leaves the bar where it is and changes only the text.
			SetProgress(text, 0, true);
		}

		/// <summary>
		/// Updates the progress control on the main thread.
		/// </summary>
		private void UpdateProgress()
		{
			lock (_lock)
			{
				progress.SetProgressText(_progressText);
				// The accumulated total is already in _progressValue, so it is passed as an
				// absolute value; an increment here would add it twice.
				progress.SetProgress(_progressValue, false); // Increment will double add the progress.
			}
		}

		/// <summary>
		/// Sets the progress.
		/// </summary>
		/// <param name="text">The text to display</param>
		/// <param name="value">Value to set to</param>
		/// <param name="increment">True to increment by value, False to set progress</param>
		private void SetProgress(string text, int value, bool increment)
		{
			lock (_lock)
			{
				_progressText = text;
				if (increment)
					_progressValue += value;
				else
					_progressValue = value;
			}
			// The UI update reads the shared fields under the same lock, so the latest text and
			// value are shown together.
			progress.InvokeOnUI(UpdateProgress);
		}

		/// <summary>
		/// Starts the specified data type dialog.
		/// </summary>
		/// <param name="dataTypeDialog">if set to <c>true</c> [data type dialog].</param>
		/// <param name="customDataDialog">if set to <c>true</c> [custom data dialog].</param>
		/// <param name="contactInfoDialog">if set to <c>true</c> [contact information dialog].</param>
		/// <param name="perceptionData">if set to <c>true</c> [perception data].</param>
		private void Start(bool dataTypeDialog, bool customDataDialog, bool contactInfoDialog, bool perceptionData)
		{
			// Each handler sets currentState to choose the next step; the loop ends only when some
			// step sets Done.
			currentState = EState.DataType;
			while (currentState != EState.Done)
			{
				switch (currentState)
				{
					case EState.DataType:
						DetermineDataType(dataTypeDialog, customDataDialog, perceptionData);
						break;
					case EState.Files:
						targetReport = GetCustomData(targetReport);
						break;
					case EState.Contact:
						// A null report means an earlier step failed or was abandoned, so it is
						// treated the same as an empty file list.
						if (targetReport != null && targetReport.QueuedFiles.Count > 0)
						{
							if (contactInfoDialog)
							{
								targetReport = ShowCustomerDataDialog(targetReport);
							}
							else
							{
								currentState = EState.Upload;
							}
						}
						else
						{
							// With no files, the flow goes back to file selection if that dialog
							// is allowed; otherwise it has nothing to upload and stops.
							if (customDataDialog)
							{
								currentState = EState.Files;
							}
							else
							{
								MessageBox.Show(owner, "No files to upload defined. Exiting", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								currentState = EState.Done;
							}
						}
						break;
					case EState.Upload:
						PerformUpload(targetReport);
						// The upload or offline save runs modally inside PerformUpload, so the
						// wizard is done once it returns.
						currentState = EState.Done;
						break;
					case EState.Done:
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Determines the type of the data.
		/// </summary>
		/// <param name="dataTypeDialog">if set to <c>true</c> [data type dialog].</param>
		/// <param name="customDataDialog">if set to <c>true</c> [custom data dialog].</param>
		/// <param name="perceptionData">if set to <c>true</c> [perception data].</param>
		private void DetermineDataType(bool dataTypeDialog, bool customDataDialog, bool perceptionData)
		{
			// The chooser is shown only when neither a data kind nor custom files were fixed by
			// the arguments.
			if (dataTypeDialog && !perceptionData && !customDataDialog)
			{
				gatherDataType = ShowDataTypeDialog();
				// If the dialog returns None and was not cancelled, the state stays DataType and
				// the loop shows the chooser again.
				if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
				{
					// Switching to custom data drops any entries queued earlier, such as a
					// diagnostics folder from a previous pass.
					targetReport.ResetEntries();
					currentState = EState.Files;
				}
				else if (gatherDataType == DataTypeForm.UploadDataType.PerceptionData)
				{
					targetReport = GetPerceptionData(targetReport);
					currentState = EState.Contact;
				}
			}
			else if (customDataDialog)
			{
				currentState = EState.Files;
			}
			else if (perceptionData)
			{
				targetReport = GetPerceptionData(targetReport);
				currentState = EState.Contact;
			}
			else
				currentState = EState.Contact;
		}

		/// <summary>
		/// Shows the data type dialog.
		/// </summary>
		/// <returns></returns>
		private DataTypeForm.UploadDataType ShowDataTypeDialog()
		{
			DataTypeForm form = new DataTypeForm(titleText);
			// The radio selection reflects the last choice, so going back from a later step keeps
			// what the user picked.
			if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
				form.SetRadioButton(false);
			else
				form.SetRadioButton(true);

			using (form)
			{
				var result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					return form.SelectedDataType;
				}
				else if (result == DialogResult.Cancel)
				{
					currentState = EState.Done;
				}
				// Any result other than OK yields None; only Cancel also ends the wizard.
				return DataTypeForm.UploadDataType.None;
			}
		}

		/// <summary>
		/// Retries the upload.
		/// </summary>
		/// <param name="dataPath">The data path.</param>
		public void RetryUpload(string dataPath)
		{
			progress = new ProgressForm(titleText);
			ProgressTimer = new Timer() { Interval = 100.0 };
			ProgressTimer.Elapsed += ProgressTimer_Elapsed;
			if (MessageBox.Show(owner, "An uncompleted (offline) upload was detected (CloudDataset.zip). Would you like to try and upload the file now?", "Cloud Upload Tool - Uncompleted upload detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				if (CheckAzureConnection())
				{
					// The saved arguments are read before the file is deleted, so a later retry
					// without it falls back to asking for contact details again.
					var serializer = File.Exists("CloudDataset.xml") ? ToolArguments.Deserialize(File.ReadAllText("CloudDataset.xml")) : null;
					if (File.Exists("CloudDataset.xml"))
					{
						File.Delete("CloudDataset.xml");
					}
					if (serializer != null)
					{
						targetReport = new SELDAVIKReport(serializer);
						targetReport.AddFileEntry(dataPath);
					}
					else
					{
						Guid sessionToken = Guid.NewGuid();
						targetReport = new SELDAVIKReport(azureURL, sessionToken.ToString());
						targetReport.AddFileEntry(dataPath);
						currentState = EState.Contact;
						targetReport = ShowCustomerDataDialog(targetReport);
						if (targetReport == null || currentState != EState.Upload)
							return;
					}
					using (var uploader = new ReportUploader(targetReport))
					{
						uploader.ProgressChanged += ReportUploader_ProgressChanged;
						ProgressTimer.Enabled = true;
						targetReport.Metadata.AddMetadata("UploadState", "Offline");
						UploadTask = uploader.PerformUpload();
						progress.ShowDialog();
					}
				}
				else
				{
					if (MessageBox.Show(owner, "The SELDAVIK Cloud could not be reached. Try again?", "Retry Upload?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// Each "Yes" recurses and builds a new progress form and timer.
						RetryUpload(dataPath);
					}
				}
			}
		}

		/// <summary>
		/// Performs the upload.
		/// </summary>
		/// <param name="newReport">The new report.</param>
		/// <returns></returns>
		private bool PerformUpload(SELDAVIKReport newReport)
		{
			bool successfullyUploaded = false;
			if (newReport != null)
			{
				if (CheckAzureConnection())
				{
					// The uploader is kept in a field as well as being disposed with the using
					// block once the progress dialog closes.
					using (var uploader = reportUploader = new ReportUploader(newReport))
					{
						reportUploader.ProgressChanged += ReportUploader_ProgressChanged;
						ProgressTimer.Enabled = true;
						targetReport.Metadata.AddMetadata("UploadState", "Online");
						UploadTask = reportUploader.PerformUpload();
						// ShowDialog blocks here until the form closes; the timer handler updates
						// it when the task completes.
						progress.ShowDialog(owner);
					}
				}
				else
				{
					// Total bytes to write offline; each queued directory is counted with its
					// subfolders, as it is queued recursively.
					long mess = 0;
					foreach (var file in newReport.QueuedFiles)
					{
						var attr = File.GetAttributes(file);
						if (attr.HasFlag(FileAttributes.Directory))
						{
							DirectoryInfo info = new DirectoryInfo(file);
							mess += info.GetFiles("*", SearchOption.AllDirectories).Sum(x => x.Length);
						}
						else
						{
							FileInfo info = new FileInfo(file);
							mess += info.Length;
						}
					}
					// Turns the byte count into a scaled display string for the message, which
					// appends "B".
					var storage = mess.ConvertToBytes();
					if (MessageBox.Show(owner, $"The application could not connect to the SELDAVIK Cloud, continuing in offline mode. \r\r Please select a removable storage device to allow uploading via another (online) PC. The content created on the storage device includes an executable “CloudUploadTool.exe” to facilitate this. Run this included executable on the online PC to finish the upload process. " +
						$"\r\r Required storage space: {storage}B", "Cloud Upload Tool - No SELDAVIK Cloud connection", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
					{
						using (var saver = new ReportSaver())
						{
							saver.ProgressChanged += ReportUploader_ProgressChanged;
							ProgressTimer.Enabled = true;
							SaveTask = saver.SaveReport(newReport, true);
							progress.HideSteps();
							progress.ShowDialog(owner);
						}
					}
				}
			}
			// Nothing assigns this flag, so the return value is always false.
			return successfullyUploaded;
		}

		/// <summary>
		/// Checks the azure connection.
		/// </summary>
		/// <returns><c>true</c> if can connect, <c>false</c> otherwise.</returns>
		private bool CheckAzureConnection()
		{
			AzureConnectionCheckForm checkform = new AzureConnectionCheckForm(titleText);
			var manager = new SELDAVIKCloudManager();
			checkform.Show(owner);
			// The check runs on the calling thread while the modeless form is shown, so that form
			// does not repaint until it returns.
			var result = manager.CheckConnectivity();
			checkform.Close();
			return result;
		}

		/// <summary>
		/// Gets the perception diagnostics folder.
		/// </summary>
		/// <value>
		/// The perception diagnostics folder.
		/// </value>
		private static string PerceptionDiagnosticsFolder
		{
			get
			{
				// Resolves to CommonApplicationData\<company>\Perception\Diagnostics.
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					Application.CompanyName), "Perception", "Diagnostics");
			}
		}

		/// <summary>
		/// Gets the perception data.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <returns></returns>
		private SELDAVIKReport GetPerceptionData(SELDAVIKReport report)
		{
			if (Directory.Exists(PerceptionDiagnosticsFolder))
			{
				report.AddDirectoryEntry(PerceptionDiagnosticsFolder, true);
			}
			else
			{
				MessageBox.Show(owner, "Error! No Perception \"diagnostic\" folder exists at the expected location (" + PerceptionDiagnosticsFolder + ").", "Error");
				// Returning null makes the Contact step treat the report as having no files.
				report = null;
			}
			return report;
		}

		/// <summary>
		/// Gets the custom data.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <returns></returns>
		private SELDAVIKReport GetCustomData(SELDAVIKReport report)
		{
			report = ShowFileSelectionDialog(report);
			return report;
		}

		/// <summary>
		/// Shows the file selection dialog.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <returns>The report</returns>
		private SELDAVIKReport ShowFileSelectionDialog(SELDAVIKReport report)
		{
			FileSelectionForm form = new FileSelectionForm(titleText);

			using (form)
			{
				// Files already queued are shown preselected, then the report is cleared and
				// refilled from what the dialog returns.
				form.AddPredefinedFiles(report.QueuedFiles);
				var result = form.ShowDialog();
				report.ResetEntries();
				if (result == DialogResult.OK)
				{
					if (form.SelectedFiles.Count > 0 || form.SelectedDirectories.Count > 0)
					{
						foreach (string file in form.SelectedFiles)
						{
							report.AddFileEntry(file);
						}

						foreach (string directory in form.SelectedDirectories)
						{
							report.AddDirectoryEntry(directory, true);
						}
						currentState = EState.Contact;
					}
					else
					{
						if (MessageBox.Show(owner, "Application cannot continue with no files selected. Retry?", "No files selected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
						{
							// The retry reopens the dialog recursively on the same report, and its
							// state changes carry through.
							report = ShowFileSelectionDialog(report);
						}
						else
						{
							currentState = EState.Done;
							return null;
						}
					}
				}
				else if (result == DialogResult.No)
				{
					// No stands for "Back" to the data type chooser.
					currentState = EState.DataType;
				}
				else if (result == DialogResult.Cancel)
				{
					form.Close();
					currentState = EState.Done;
				}
			}

			return report;
		}

		/// <summary>
		/// Shows the customer data dialog.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <returns></returns>
		private SELDAVIKReport ShowCustomerDataDialog(SELDAVIKReport report)
		{
			CustomerDataForm form = new CustomerDataForm(titleText);
			using (form)
			{
				var result = form.ShowDialog(); ;
				if (result == DialogResult.OK)
				{
					if (form.Metadata.Count > 0)
					{
						foreach (var entry in form.Metadata)
						{
							report.Metadata.AddMetadata(entry.Key, entry.Value);
						}
					}
					else
					{
						// The defaults are used only when the form returned no metadata, and they
						// never replace keys that are already set.
						if (!report.Metadata.MetadataList.ContainsKey(cContactAddress))
						{
							report.Metadata.AddMetadata(cContactAddress, "no e-mail address specified");
						}
						if (!report.Metadata.MetadataList.ContainsKey(cSELDAVIKReference))
						{
							report.Metadata.AddMetadata(cSELDAVIKReference, "no SELDAVIK contact specified");
						}
						if (!report.Metadata.MetadataList.ContainsKey(cDateTime))
						{
							// The timestamp is local time in the form yyyyMMdd-HHmmss, for example
							// 20240105-093007.
							var time = DateTime.Now; report.Metadata.AddMetadata(cDateTime, $"{time.Year}{time.Month:00}{time.Day:00}-{time.Hour:00}{time.Minute:00}{time.Second:00}");
						}
					}
					currentState = EState.Upload;
				}
				else if (result == DialogResult.No)
				{
					// Back returns to wherever the data came from: file selection for custom data,
					// the chooser for diagnostics, and otherwise the wizard ends.
					if (gatherDataType == DataTypeForm.UploadDataType.CustomData)
					{
						currentState = EState.Files;
					}
					else if (gatherDataType == DataTypeForm.UploadDataType.PerceptionData)
					{
						currentState = EState.DataType;
					}
					else
					{
						currentState = EState.Done;
					}

					return report;
				}
				else if (result == DialogResult.Cancel)
				{
					currentState = EState.Done;
				}
				else
				{
					// Any other dialog result discards the report and leaves the state unchanged.
					return null;
				}
			}

			return report;
		}



		/// <summary>
		/// Handles the ProgressChanged event of the ReportUploader control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ProgressUpdate"/> instance containing the event data.</param>
		private void ReportUploader_ProgressChanged(object sender, ReportUploader.ProgressUpdate e)
		{
			switch (e.State)
			{
				case SELDAVIKReportUploader.ProgressState.REQUESTING_SAS:
					break;
				case SELDAVIKReportUploader.ProgressState.ZIPPING:
					SetZippingBusy();
					// The reported percent replaces the bar value for each stage rather than
					// adding to it.
					SetProgress("Zipping... (" + e.Progress.ToString() + "%)", e.Progress, false);
					break;
				case SELDAVIKReportUploader.ProgressState.ENCRYPTING:
					SetEncryptingBusy();
					SetProgress($"Encrypting... ({e.Progress}%)", e.Progress, false);
					// The previous stage is marked done only once the next stage reports progress.
					SetZippingDone();
					break;
				case SELDAVIKReportUploader.ProgressState.UPLOADING:
					SetUploadingBusy();
					SetProgress("Uploading... (" + e.Progress.ToString() + "%)", e.Progress, false);
					SetEncryptingDone();
					break;
				case SELDAVIKReportUploader.ProgressState.SUCCESS:
					SetUploadingDone();
					SetProgress("Done");
					break;
				case SELDAVIKReportUploader.ProgressState.IDLE:
					break;
				case SELDAVIKReportUploader.ProgressState.ERROR:
					progress.BeginInvoke(new MethodInvoker(() =>
					{
						progress.SetErrorState(true);
					}));
					SetProgress("Application encountered an error");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sets the uploading done.
		/// </summary>
		private void SetUploadingDone()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetUploadingDone);
		}

		/// <summary>
		/// Sets the encrypting done.
		/// </summary>
		private void SetEncryptingDone()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetEncryptingDone);
		}

		/// <summary>
		/// Sets the zipping done.
		/// </summary>
		private void SetZippingDone()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetZippingDone);
		}

		/// <summary>
		/// Sets the uploading busy.
		/// </summary>
		private void SetUploadingBusy()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetUploadingBusy);
		}

		/// <summary>
		/// Sets the encrypting busy.
		/// </summary>
		private void SetEncryptingBusy()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetEncryptingBusy);
		}

		/// <summary>
		/// Sets the zipping busy.
		/// </summary>
		private void SetZippingBusy()
		{
			UIInvokers.InvokeOnUI(progress, progress.SetZippingBusy);
		}
		/// <summary>
		/// The states of the dialogs
		/// </summary>
		private enum EState
		{
			DataType,
			Files,
			Contact,
			Upload,
			Done
		};
	}
}
