using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELDAVIKReportUploader;

namespace Perception.Cloud
{
	/// <summary>
	/// Saves a report for an upload from another PC: into a folder the user chooses (a removable storage
	/// device), CloudDataset.zip with the queued files, CloudDataset.xml with the report's arguments and,
	/// when asked, this tool with the libraries it loads, so that the tool started there uploads the
	/// dataset.
	/// </summary>
	public class ReportSaver : IDisposable
	{
		internal const string DatasetName = "CloudDataset.zip";

		internal const string ArgumentsName = "CloudDataset.xml";

		/// <summary>
		/// Raised from the save task with each step and its percentage.
		/// </summary>
		public event EventHandler<ReportUploader.ProgressUpdate> ProgressChanged;

		private readonly FolderBrowserDialog m_FolderDialog = new FolderBrowserDialog { Description = "Select the removable storage device for the upload data" };

		/// <summary>
		/// Asks for the target folder, then saves the report in a task; false when no folder was chosen or
		/// the saving failed.
		/// </summary>
		public Task<bool> SaveReport(SELDAVIKReport report, bool includeTool)
		{
			m_FolderDialog.SelectedPath = Environment.CurrentDirectory;
			if (m_FolderDialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(m_FolderDialog.SelectedPath))
			{
				return Task.FromResult(false);
			}
			string folder = m_FolderDialog.SelectedPath;
			return Task.Run(() => Save(report, folder, includeTool));
		}

		private bool Save(SELDAVIKReport report, string folder, bool includeTool)
		{
			try
			{
				using (FileStream stream = File.Create(Path.Combine(folder, DatasetName)))
				{
					report.Zip(stream, percent => OnProgressChanged(ProgressState.ZIPPING, percent));
				}
				var arguments = new ToolArguments
				{
					ReportId = report.ReportIdentifier,
					UploadUrl = report.UploadUrl,
					Metadata = report.Metadata.MetadataList.Select(e => new MetadataEntry(e.Key, e.Value)).ToList()
				};
				File.WriteAllText(Path.Combine(folder, ArgumentsName), arguments.Serialize());
				if (includeTool)
				{
					Assembly tool = Assembly.GetExecutingAssembly();
					string toolFolder = Path.GetDirectoryName(tool.Location);
					File.Copy(tool.Location, Path.Combine(folder, "CloudUploadTool.exe"), true);
					foreach (AssemblyName reference in tool.GetReferencedAssemblies())
					{
						string library = Path.Combine(toolFolder, reference.Name + ".dll");
						if (File.Exists(library))
						{
							File.Copy(library, Path.Combine(folder, reference.Name + ".dll"), true);
						}
					}
				}
				OnProgressChanged(ProgressState.SUCCESS, 100);
				return true;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
				OnProgressChanged(ProgressState.ERROR, 0);
				return false;
			}
		}

		private void OnProgressChanged(ProgressState state, int progress)
		{
			ProgressChanged?.Invoke(this, new ReportUploader.ProgressUpdate(state, progress));
		}

		public void Dispose()
		{
			m_FolderDialog.Dispose();
		}
	}
}
