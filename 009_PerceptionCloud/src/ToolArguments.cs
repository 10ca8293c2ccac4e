using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Perception.Cloud
{
	/// <summary>
	/// The arguments the program hands to the Cloud Upload Tool in an XML file (the tool's first command
	/// line argument), and that an offline dataset keeps beside its data (CloudDataset.xml).
	/// </summary>
	public class ToolArguments
	{
		/// <summary>
		/// Upload the program's diagnostics folder without asking for the data type.
		/// </summary>
		public bool PerceptionData { get; set; }

		public bool ShowDataTypeDialog { get; set; }

		public bool ShowCustomDataDialog { get; set; }

		public bool ShowContactInfoDialog { get; set; }

		public string ReportId { get; set; }

		/// <summary>
		/// The address at which the upload access is requested.
		/// </summary>
		public string UploadUrl { get; set; }

		public List<MetadataEntry> Metadata { get; set; } = new List<MetadataEntry>();

		public string Serialize()
		{
			// Written as UTF-8 (no byte order mark), as the file is saved.
			using (var stream = new MemoryStream())
			using (var writer = new XmlTextWriter(stream, new UTF8Encoding(false)) { Formatting = Formatting.Indented })
			{
				new XmlSerializer(typeof(ToolArguments)).Serialize(writer, this);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static ToolArguments Deserialize(string xml)
		{
			using (var reader = new StringReader(xml))
			{
				return (ToolArguments)new XmlSerializer(typeof(ToolArguments)).Deserialize(reader);
			}
		}
	}
}
