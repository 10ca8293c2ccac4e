using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// The page that collects the files and folders to upload. Next gives OK, Back gives No.
	/// </summary>
	public partial class FileSelectionForm : Form
	{
		public FileSelectionForm(string title)
		{
			InitializeComponent();
			Text = title;
		}

		public List<string> SelectedFiles { get; } = new List<string>();

		/// <summary>
		/// The selected folders; their subfolders belong to the upload.
		/// </summary>
		public List<string> SelectedDirectories { get; } = new List<string>();

		/// <summary>
		/// Shows files and folders as already selected.
		/// </summary>
		public void AddPredefinedFiles(IEnumerable<string> paths)
		{
			foreach (string path in paths)
			{
				Add(path, Directory.Exists(path) ? SelectedDirectories : SelectedFiles);
			}
		}

		private void Add(string path, List<string> target)
		{
			if (!SelectedFiles.Contains(path) && !SelectedDirectories.Contains(path))
			{
				target.Add(path);
				lstSelection.Items.Add(path);
			}
		}

		private void btnAddFiles_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Multiselect = true, Title = "Select the files to upload" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					foreach (string file in dialog.FileNames)
					{
						Add(file, SelectedFiles);
					}
				}
			}
		}

		private void btnAddFolder_Click(object sender, EventArgs e)
		{
			using (var dialog = new FolderBrowserDialog { Description = "Select a folder to upload" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					Add(dialog.SelectedPath, SelectedDirectories);
				}
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			var path = lstSelection.SelectedItem as string;
			if (path != null)
			{
				SelectedFiles.Remove(path);
				SelectedDirectories.Remove(path);
				lstSelection.Items.Remove(path);
			}
		}
	}
}
