using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Perception.Cloud
{
	/// <summary>
	/// A report for the cloud: its identifier, the address at which its upload access is requested, its
	/// metadata, and the files and folders queued for it.
	/// </summary>
	public class SELDAVIKReport
	{
		private readonly List<string> m_QueuedFiles = new List<string>();

		/// <summary>
		/// The queued folders, each with whether its subfolders belong to the report.
		/// </summary>
		private readonly Dictionary<string, bool> m_Recursive = new Dictionary<string, bool>();

		public SELDAVIKReport(ToolArguments arguments) : this(arguments.UploadUrl, arguments.ReportId)
		{
			foreach (MetadataEntry entry in arguments.Metadata)
			{
				Metadata.AddMetadata(entry.Key, entry.Value);
			}
		}

		public SELDAVIKReport(string url, string token)
		{
			UploadUrl = url;
			ReportIdentifier = token;
		}

		public string UploadUrl { get; }

		public string ReportIdentifier { get; }

		public ReportMetadata Metadata { get; } = new ReportMetadata();

		/// <summary>
		/// The queued files and folders.
		/// </summary>
		public IReadOnlyList<string> QueuedFiles
		{
			get { return m_QueuedFiles; }
		}

		public void ResetEntries()
		{
			m_QueuedFiles.Clear();
			m_Recursive.Clear();
		}

		public void AddFileEntry(string path)
		{
			m_QueuedFiles.Add(Path.GetFullPath(path));
		}

		public void AddDirectoryEntry(string path, bool recursive)
		{
			string folder = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			m_QueuedFiles.Add(folder);
			m_Recursive[folder] = recursive;
		}

		/// <summary>
		/// Writes the queued files into a zip archive: a file under its name, a folder's files under the
		/// folder's name and their path in it. progress receives the percentage of the files written.
		/// </summary>
		internal void Zip(Stream target, Action<int> progress)
		{
			var entries = new List<KeyValuePair<string, string>>();
			foreach (string queued in m_QueuedFiles)
			{
				bool recursive;
				if (m_Recursive.TryGetValue(queued, out recursive))
				{
					string parent = Path.GetDirectoryName(queued) ?? queued;
					entries.AddRange(Directory.GetFiles(queued, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
						.Select(file => new KeyValuePair<string, string>(file, file.Substring(parent.Length).TrimStart(Path.DirectorySeparatorChar))));
				}
				else
				{
					entries.Add(new KeyValuePair<string, string>(queued, Path.GetFileName(queued)));
				}
			}
			using (var archive = new ZipArchive(target, ZipArchiveMode.Create, true))
			{
				for (int i = 0; i < entries.Count; i++)
				{
					// Log files may still be open for writing.
					using (var source = new FileStream(entries[i].Key, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
					using (Stream entry = archive.CreateEntry(entries[i].Value.Replace(Path.DirectorySeparatorChar, '/')).Open())
					{
						source.CopyTo(entry);
					}
					progress?.Invoke((i + 1) * 100 / entries.Count);
				}
			}
		}
	}
}
