using SELDAVIKReportUploader;

namespace Perception.Cloud
{
	/// <summary>
	/// Access to the cloud service.
	/// </summary>
	public class SELDAVIKCloudManager
	{
		/// <summary>
		/// Whether the cloud service can be reached.
		/// </summary>
		public bool CheckConnectivity()
		{
			return new CloudService().CheckConnectivity();
		}
	}
}
