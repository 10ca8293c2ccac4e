using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Perception.Cloud.Tests
{
	/// <summary>
	/// A temporary folder with the data to upload (one.txt, data/a.txt, data/sub/b.bin), the cloud folder
	/// the cloud stand-in keeps the uploads in, and the reading of an uploaded report.
	/// </summary>
	internal sealed class CloudFolders : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "CloudTests-" + Guid.NewGuid().ToString("N"));

		private readonly string m_WorkingFolder = Environment.CurrentDirectory;

		public CloudFolders()
		{
			Directory.CreateDirectory(Path.Combine(Data, "sub"));
			Directory.CreateDirectory(Cloud);
			File.WriteAllText(One, "one");
			File.WriteAllText(Path.Combine(Data, "a.txt"), "alpha");
			File.WriteAllBytes(Path.Combine(Data, "sub", "b.bin"), new byte[3000]);
			Environment.SetEnvironmentVariable("PERCEPTION_CLOUD_FOLDER", Cloud);
		}

		public string One => Path.Combine(Root, "one.txt");

		public string Data => Path.Combine(Root, "data");

		public string Cloud => Path.Combine(Root, "cloud");

		public string[] Uploads => Directory.GetFiles(Cloud, "*", SearchOption.AllDirectories);

		/// <summary>
		/// The entries of an uploaded report's archive, decrypted with the key derived from its id.
		/// </summary>
		public string[] ReadArchive(string reportId)
		{
			byte[] data = File.ReadAllBytes(Path.Combine(Cloud, reportId, reportId + ".zip.aes"));
			using (var key = new Rfc2898DeriveBytes(reportId, data.Take(16).ToArray(), 10000))
			using (Aes aes = Aes.Create())
			{
				aes.Key = key.GetBytes(32);
				aes.IV = data.Skip(16).Take(16).ToArray();
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 32, data.Length - 32);
				using (var archive = new ZipArchive(new MemoryStream(plain)))
				{
					return archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
				}
			}
		}

		public Dictionary<string, string> ReadMetadata(string reportId)
		{
			using (FileStream stream = File.OpenRead(Path.Combine(Cloud, reportId, reportId + ".xml")))
			{
				return ((List<MetadataEntry>)new XmlSerializer(typeof(List<MetadataEntry>)).Deserialize(stream)).ToDictionary(e => e.Key, e => e.Value);
			}
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = m_WorkingFolder;
			Environment.SetEnvironmentVariable("PERCEPTION_CLOUD_FOLDER", null);
			Directory.Delete(Root, true);
		}
	}
}
