/*
 * Runs the upload tool end to end through its dialogs. Each test builds a CloudFolders sandbox
 * whose cloud folder receives the uploads. It starts the tool from Program.Main with a serialized
 * arguments file, from UserInterface.StartUI or from RetryUpload, and answers every form in order
 * with Dialogs.Run. It then checks the decrypted archive entries, the metadata XML, the files
 * saved offline or the text on the progress form. Tests that change the current directory or the
 * cloud folder variable rely on CloudFolders.Dispose to restore them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Perception.Cloud.GUI;
using Xunit;

namespace Perception.Cloud.Tests
{
	/// <summary>
	/// The Cloud Upload Tool's jobs, driven through its dialogs as a user answers them.
	/// </summary>
	[Collection("Dialogs")]
	public class WizardTests
	{
		/// <summary>
		/// Titles of the tool's message boxes. Dialogs.Run matches a step against the form's Text
		/// when the step is not a form type name.
		/// </summary>
		private const string c_NoCloud = "Cloud Upload Tool - No SELDAVIK Cloud connection";
		private const string c_Uncompleted = "Cloud Upload Tool - Uncompleted upload detected";

		/// <summary>
		/// The program's diagnostics folder, which the tool uploads. It is shared with the program's logs,
		/// so the tests only add a file of their own to it.
		/// </summary>
		private static readonly string s_Diagnostics = Core.FileSystem.Folders.Diagnostics;

		[Fact]
		public void Upload_FromProgramArguments_LandsZippedEncryptedWithMetadata()
		{
			using (var folders = new CloudFolders())
			{
				// The id is passed in braces in ReportId, but the uploaded folder and file names
				// use it without braces, as ReadArchive(id) shows.
				string id = Guid.NewGuid().ToString();
				var arguments = new ToolArguments { ShowDataTypeDialog = true, ShowContactInfoDialog = true, UploadUrl = "https://cloud.invalid/", ReportId = "{" + id + "}" };
				arguments.Metadata.Add(new MetadataEntry("Version", "8.64.24113"));
				string file = Path.Combine(folders.Root, "cloudtoolarguments.xml");
				// The arguments reach the program only as this serialized file, which is its
				// single command-line argument.
				File.WriteAllText(file, arguments.Serialize());
				string finish = null;

				Dialogs.Run(() => Program.Main(new[] { file }),
					("DataTypeForm", f => { Dialogs.Find<RadioButton>(f, "rbCustomData").Checked = true; Dialogs.Press(f, "Next"); }),
					("FileSelectionForm", f => { ((FileSelectionForm)f).AddPredefinedFiles(new[] { folders.One, folders.Data }); Dialogs.Press(f, "Next"); }),
					("CustomerDataForm", f => { Dialogs.Find<TextBox>(f, "txtContactAddress").Text = "jane@customer.example"; Dialogs.Press(f, "Upload"); }),
					("ProgressForm", Dialogs.AwaitResult(text => finish = text)));

				// Chosen folders keep their relative paths inside the archive, with forward
				// slashes; ReadArchive sorts the entries.
				Assert.Equal(new[] { "data/a.txt", "data/sub/b.bin", "one.txt" }, folders.ReadArchive(id));
				var metadata = folders.ReadMetadata(id);
				Assert.Equal("8.64.24113", metadata["Version"]);
				Assert.Equal("jane@customer.example", metadata["ContactAddress"]);
				// A direct upload is marked Online; a saved dataset uploaded later by a retry is
				// marked Offline.
				Assert.Equal("Online", metadata["UploadState"]);
				Assert.Contains("Report ID: " + id + Environment.NewLine, finish);
				Assert.Contains("jane@customer.example", finish);
				// The three progress stages must appear in this order, each ending in "done".
				Assert.Contains("Zipping - done\nEncrypting - done\nUploading - done", finish);
			}
		}

		[Fact]
		public void Wizard_BackRetryAndCancel_FollowTheDataType()
		{
			using (var folders = new CloudFolders())
			{
				Directory.CreateDirectory(s_Diagnostics);
				string preselected = null;
				// Steps back from each later form to show that earlier choices are kept: the file
				// list still holds one.txt and the data type still reads CustomData. With program
				// data chosen, the file selection is skipped, so Back from the contact data
				// returns straight to the data type.
				Dialogs.Run(() => new UserInterface(new ToolArguments { ShowDataTypeDialog = true, ShowContactInfoDialog = true, ReportId = "r" }).StartUI(null),
					("DataTypeForm", f => { Dialogs.Find<RadioButton>(f, "rbCustomData").Checked = true; Dialogs.Press(f, "Next"); }),
					("FileSelectionForm", f => { ((FileSelectionForm)f).AddPredefinedFiles(new[] { folders.One }); Dialogs.Press(f, "Next"); }),
					("CustomerDataForm", f => Dialogs.Press(f, "Back")),
					("FileSelectionForm", f =>
					{
						preselected = string.Join(",", ((FileSelectionForm)f).SelectedFiles);
						Dialogs.Find<ListBox>(f, "lstSelection").SelectedIndex = 0;
						// Removing the only file and pressing Next brings up the "No files
						// selected" box; answering Yes leads back to the file selection.
						Dialogs.Press(f, "Remove");
						Dialogs.Press(f, "Next");
					}),
					("No files selected", f => Dialogs.Press(f, "Yes")),
					("FileSelectionForm", f => Dialogs.Press(f, "Back")),
					("DataTypeForm", f =>
					{
						Assert.Equal(DataTypeForm.UploadDataType.CustomData, ((DataTypeForm)f).SelectedDataType);
						Dialogs.Find<RadioButton>(f, "rbPerceptionData").Checked = true;
						Dialogs.Press(f, "Next");
					}),
					("CustomerDataForm", f => Dialogs.Press(f, "Back")),
					("DataTypeForm", f => Dialogs.Press(f, "Cancel")));
				Assert.Equal(folders.One, preselected);
				// Cancel on the first form ends the wizard with nothing uploaded.
				Assert.Empty(folders.Uploads);
			}
		}

		[Fact]
		public void DiagnosticsUpload_WithEmptyContactData_GetsDefaultEntries()
		{
			using (var folders = new CloudFolders())
			{
				// The log file has a unique name, so the test adds and removes only its own file
				// in the shared diagnostics folder.
				string log = Path.Combine(Directory.CreateDirectory(s_Diagnostics).FullName, "CloudToolTest-" + Guid.NewGuid() + ".log");
				File.WriteAllText(log, "log");
				try
				{
					Dialogs.Run(() => new UserInterface(new ToolArguments { PerceptionData = true, ShowContactInfoDialog = true, ReportId = "diag" }).StartUI(null),
						("CustomerDataForm", f => Dialogs.Press(f, "Upload")),
						("ProgressForm", Dialogs.AwaitResult(text => { })));
				}
				finally
				{
					// Deleted in finally so that a failed run leaves no test file in the program's
					// diagnostics folder.
					File.Delete(log);
				}
				// Diagnostics data goes into the archive under a Diagnostics folder.
				Assert.Contains("Diagnostics/" + Path.GetFileName(log), folders.ReadArchive("diag"));
				var metadata = folders.ReadMetadata("diag");
				// Empty contact fields are replaced by placeholder texts, and ReportDateTime has
				// the form of eight digits, a dash and six digits.
				Assert.Equal("no e-mail address specified", metadata["ContactAddress"]);
				Assert.Equal("no SELDAVIK contact specified", metadata["SELDAVIKReference"]);
				Assert.Matches(new Regex(@"^\d{8}-\d{6}$"), metadata["ReportDateTime"]);
			}
		}

		[Fact]
		public void Offline_StatesTheSpace_AndSavesDatasetAndToolToTheChosenFolder()
		{
			using (var folders = new CloudFolders())
			{
				// With the cloud folder set to one that does not exist, the tool finds no cloud
				// connection and saves the data instead.
				Environment.SetEnvironmentVariable("PERCEPTION_CLOUD_FOLDER", Path.Combine(folders.Root, "unreachable"));
				string medium = Directory.CreateDirectory(Path.Combine(folders.Root, "medium")).FullName;
				// The folder browser is confirmed with OK and no other choice; the assertions
				// below find the saved files in this current directory.
				Environment.CurrentDirectory = medium;
				string warning = null, finish = null;

				Dialogs.Run(() => new UserInterface(new ToolArguments { ShowCustomDataDialog = true, ReportId = "offline", UploadUrl = "https://cloud.invalid/" }).StartUI(null),
					("FileSelectionForm", f => { ((FileSelectionForm)f).AddPredefinedFiles(new[] { folders.One, folders.Data }); Dialogs.Press(f, "Next"); }),
					(c_NoCloud, f => { warning = Dialogs.Text(f); Dialogs.Press(f, "OK"); }),
					("Browse For Folder", f => Dialogs.Press(f, "OK")),
					("ProgressForm", Dialogs.AwaitResult(text => finish = text)));

				// one.txt, a.txt and sub/b.bin: 3 + 5 + 3000 bytes.
				Assert.Contains("Required storage space: " + Core.Conversion.FloatingPoint.ConvertToBytes(3008L) + "B", warning);
				Assert.Contains("The data was saved", finish);
				using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(medium, "CloudDataset.zip")))
				{
					Assert.Equal(new[] { "data/a.txt", "data/sub/b.bin", "one.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
				}
				// The saved XML holds the tool arguments, so a later retry keeps the same report
				// id, and the tool's executable is saved next to them.
				Assert.Equal("offline", ToolArguments.Deserialize(File.ReadAllText(Path.Combine(medium, "CloudDataset.xml"))).ReportId);
				Assert.True(File.Exists(Path.Combine(medium, "CloudUploadTool.exe")));
			}
		}

		[Fact]
		public void Retry_WithSavedArguments_UploadsTheDatasetOffline()
		{
			using (var folders = new CloudFolders())
			{
				// These saved arguments sit next to the zip as CloudDataset.xml, which is the
				// layout that an offline save produces.
				var arguments = new ToolArguments { ReportId = "saved", UploadUrl = "https://cloud.invalid/" };
				arguments.Metadata.Add(new MetadataEntry("ContactAddress", "jane@customer.example"));
				Environment.CurrentDirectory = folders.Root;
				File.WriteAllText("CloudDataset.xml", arguments.Serialize());
				File.WriteAllText("CloudDataset.zip", "dataset");

				Dialogs.Run(() => new UserInterface(null).RetryUpload(Path.Combine(folders.Root, "CloudDataset.zip")),
					(c_Uncompleted, f => Dialogs.Press(f, "Yes")),
					("ProgressForm", Dialogs.AwaitResult(text => { })));

				// The saved zip itself becomes the single entry of the uploaded archive, under the
				// saved report id.
				Assert.Equal(new[] { "CloudDataset.zip" }, folders.ReadArchive("saved"));
				var metadata = folders.ReadMetadata("saved");
				Assert.Equal("Offline", metadata["UploadState"]);
				Assert.Equal("jane@customer.example", metadata["ContactAddress"]);
				// After a successful retry, the saved arguments file is removed.
				Assert.False(File.Exists("CloudDataset.xml"));
			}
		}

		[Fact]
		public void Retry_Unreachable_OffersToTryAgain_ThenAsksForContactData()
		{
			using (var folders = new CloudFolders())
			{
				// With the variable cleared, the first attempt cannot reach the cloud and ends in
				// the "Retry Upload?" box. That step sets the cloud folder before answering Yes,
				// and the tool then asks about the uncompleted upload again.
				Environment.SetEnvironmentVariable("PERCEPTION_CLOUD_FOLDER", null);
				Environment.CurrentDirectory = folders.Root;
				File.WriteAllText("CloudDataset.zip", "dataset");

				Dialogs.Run(() => new UserInterface(null).RetryUpload(Path.Combine(folders.Root, "CloudDataset.zip")),
					(c_Uncompleted, f => Dialogs.Press(f, "Yes")),
					("Retry Upload?", f => { Environment.SetEnvironmentVariable("PERCEPTION_CLOUD_FOLDER", folders.Cloud); Dialogs.Press(f, "Yes"); }),
					(c_Uncompleted, f => Dialogs.Press(f, "Yes")),
					("CustomerDataForm", f => { Dialogs.Find<TextBox>(f, "txtContactAddress").Text = "jane@customer.example"; Dialogs.Press(f, "Upload"); }),
					("ProgressForm", Dialogs.AwaitResult(text => { })));

				// With no saved arguments the report id is not known in advance, so it is read
				// from the single folder that the upload created.
				string id = Path.GetFileName(Directory.GetDirectories(folders.Cloud).Single());
				Assert.Equal(new[] { "CloudDataset.zip" }, folders.ReadArchive(id));
				Assert.Equal("jane@customer.example", folders.ReadMetadata(id)["ContactAddress"]);
			}
		}

		[Fact]
		public void Retry_WithoutSavedArguments_CancelledAtTheContactData_UploadsNothing()
		{
			using (var folders = new CloudFolders())
			{
				Environment.CurrentDirectory = folders.Root;
				File.WriteAllText("CloudDataset.zip", "dataset");

				Dialogs.Run(() => new UserInterface(null).RetryUpload(Path.Combine(folders.Root, "CloudDataset.zip")),
					(c_Uncompleted, f => Dialogs.Press(f, "Yes")),
					("CustomerDataForm", f => Dialogs.Press(f, "Cancel")));

				Assert.Empty(folders.Uploads);
				// Cancelling at the contact data keeps the dataset on disk for a later retry.
				Assert.True(File.Exists("CloudDataset.zip"));
			}
		}

		[Fact]
		public void Upload_Failing_ShowsTheErrorState()
		{
			using (var folders = new CloudFolders())
			{
				Form progress = null;
				string shown = null;
				Dialogs.Run(() => new UserInterface(new ToolArguments { ShowCustomDataDialog = true, ShowContactInfoDialog = true, ReportId = "failing" }).StartUI(null),
					("FileSelectionForm", f => { ((FileSelectionForm)f).AddPredefinedFiles(new[] { folders.One }); Dialogs.Press(f, "Next"); }),
					("CustomerDataForm", f => { File.Delete(folders.One); Dialogs.Press(f, "Upload"); }),
					("ProgressForm", f => progress = f),
					("Error", f =>
					{
						// InvokeRequired being false means the error box was created on the thread
						// that runs the dialogs, which is also the progress form's thread.
						Assert.False(f.InvokeRequired, "The error box is not on the progress form's thread.");
						Dialogs.Press(f, "OK");
						// The progress form's text is read after the error box is dismissed, then
						// the form is closed by hand because no result step handles it.
						shown = Dialogs.Text(progress);
						progress.Close();
					}));

				Assert.Contains("Application encountered an error", shown);
				Assert.Contains("could not be transferred", shown);
				Assert.Empty(folders.Uploads);
			}
		}

		[Fact]
		public void ToolArguments_WrittenByTheProgram_AreReadBackWhole()
		{
			// Every flag is set and one metadata value holds XML special characters, to check that
			// all of them survive a round trip.
			var arguments = new ToolArguments { PerceptionData = true, ShowDataTypeDialog = true, ShowCustomDataDialog = true, ShowContactInfoDialog = true, ReportId = "{id}", UploadUrl = "https://cloud.invalid/a/" };
			arguments.Metadata.Add(new MetadataEntry("Version", "8.64.24113"));
			arguments.Metadata.Add(new MetadataEntry("LicenseID", "<&>"));

			ToolArguments read = ToolArguments.Deserialize(arguments.Serialize());

			// Serializing the copy that was read back gives the same text, and the metadata keeps
			// its order and its special characters.
			Assert.Equal(arguments.Serialize(), read.Serialize());
			Assert.Equal(new[] { "Version=8.64.24113", "LicenseID=<&>" }, read.Metadata.Select(e => e.Key + "=" + e.Value));
		}
	}
}
