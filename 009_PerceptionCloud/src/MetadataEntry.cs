namespace Perception.Cloud
{
	/// <summary>
	/// One key and value of a report's metadata (version, OS, licence id, contact address, ...).
	/// </summary>
	public class MetadataEntry
	{
		public MetadataEntry()
		{
		}

		public MetadataEntry(string key, string value)
		{
			Key = key;
			Value = value;
		}

		public string Key { get; set; }

		public string Value { get; set; }
	}
}
