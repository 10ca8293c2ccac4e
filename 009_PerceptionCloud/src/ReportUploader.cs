using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SELDAVIKReportUploader;

namespace Perception.Cloud
{
	/// <summary>
	/// Uploads a report to the cloud: asks for an upload access at the report's address, zips the queued
	/// files and folders, encrypts the archive and uploads it as &lt;report id&gt;.zip.aes, with the metadata
	/// beside it as &lt;report id&gt;.xml. The archive is encrypted with AES-256 under a key derived from the
	/// report id (PBKDF2, 10000 rounds); the file holds the 16-byte salt, the 16-byte IV, then the cipher
	/// text.
	/// </summary>
	public class ReportUploader : IDisposable
	{
		internal const int KeyDerivationRounds = 10000;

		private readonly SELDAVIKReport m_Report;

		private readonly string m_WorkFolder = Path.Combine(Path.GetTempPath(), "CloudUploadTool-" + Guid.NewGuid().ToString("N"));

		private Task<UploadResult> m_Task;

		public ReportUploader(SELDAVIKReport report)
		{
			m_Report = report;
		}

		/// <summary>
		/// Raised from the upload task with each step and its percentage.
		/// </summary>
		public event EventHandler<ProgressUpdate> ProgressChanged;

		public Task<UploadResult> PerformUpload()
		{
			return m_Task = Task.Run(() => Upload());
		}

		private UploadResult Upload()
		{
			try
			{
				OnProgressChanged(ProgressState.REQUESTING_SAS, 0);
				var service = new CloudService();
				string access = service.RequestUploadAccess(m_Report.UploadUrl, m_Report.ReportIdentifier);
				Directory.CreateDirectory(m_WorkFolder);
				string archive = Path.Combine(m_WorkFolder, "report.zip");
				using (FileStream stream = File.Create(archive))
				{
					m_Report.Zip(stream, percent => OnProgressChanged(ProgressState.ZIPPING, percent));
				}
				string encrypted = archive + ".aes";
				Encrypt(archive, encrypted, m_Report.ReportIdentifier);
				using (FileStream stream = File.OpenRead(encrypted))
				{
					service.Upload(access, m_Report.ReportIdentifier + ".zip.aes", stream, percent => OnProgressChanged(ProgressState.UPLOADING, percent));
				}
				using (var stream = new MemoryStream())
				{
					new XmlSerializer(typeof(List<MetadataEntry>)).Serialize(stream, m_Report.Metadata.MetadataList.Select(e => new MetadataEntry(e.Key, e.Value)).ToList());
					stream.Position = 0;
					service.Upload(access, m_Report.ReportIdentifier + ".xml", stream, null);
				}
				OnProgressChanged(ProgressState.SUCCESS, 100);
				return UploadResult.Success;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
				OnProgressChanged(ProgressState.ERROR, 0);
				return UploadResult.Failed;
			}
		}

		private void Encrypt(string source, string target, string password)
		{
			byte[] salt = new byte[16];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}
			using (var key = new Rfc2898DeriveBytes(password, salt, KeyDerivationRounds))
			using (Aes aes = Aes.Create())
			using (FileStream input = File.OpenRead(source))
			using (FileStream output = File.Create(target))
			{
				aes.Key = key.GetBytes(32);
				output.Write(salt, 0, salt.Length);
				output.Write(aes.IV, 0, aes.IV.Length);
				using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					var buffer = new byte[81920];
					int read;
					OnProgressChanged(ProgressState.ENCRYPTING, 0);
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						crypto.Write(buffer, 0, read);
						OnProgressChanged(ProgressState.ENCRYPTING, (int)(input.Position * 100 / input.Length));
					}
				}
			}
		}

		private void OnProgressChanged(ProgressState state, int progress)
		{
			ProgressChanged?.Invoke(this, new ProgressUpdate(state, progress));
		}

		/// <summary>
		/// Removes the work files once the upload task has ended.
		/// </summary>
		public void Dispose()
		{
			Action delete = () =>
			{
				if (Directory.Exists(m_WorkFolder))
				{
					Directory.Delete(m_WorkFolder, true);
				}
			};
			if (m_Task == null || m_Task.IsCompleted)
			{
				delete();
			}
			else
			{
				m_Task.ContinueWith(t => delete());
			}
		}

		/// <summary>
		/// A step of an upload or save and its percentage.
		/// </summary>
		public class ProgressUpdate : EventArgs
		{
			public ProgressUpdate(ProgressState state, int progress)
			{
				State = state;
				Progress = progress;
			}

			public ProgressState State { get; }

			public int Progress { get; }
		}
	}
}
