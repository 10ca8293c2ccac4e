using System.Collections.Generic;

namespace Perception.Cloud
{
	/// <summary>
	/// The keys and values that travel with a report.
	/// </summary>
	public class ReportMetadata
	{
		public Dictionary<string, string> MetadataList { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Sets a key's value; a key given again takes the new value.
		/// </summary>
		public void AddMetadata(string key, string value)
		{
			MetadataList[key] = value;
		}

		/// <summary>
		/// The key's value, or null for a key that is not set.
		/// </summary>
		public string GetValue(string key)
		{
			string value;
			return MetadataList.TryGetValue(key, out value) ? value : null;
		}
	}
}
