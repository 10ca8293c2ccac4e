using System.Collections.Generic;
using SELDAVIKUpdateService;

namespace Perception.Cloud.SoftwareUpdate
{
	/// <summary>
	/// Asks the software-update service which versions of a package it offers.
	/// </summary>
	public class SELDAVIKUpdateManager
	{
		private readonly UpdateService m_Service = new UpdateService();

		public bool CheckConnectivity()
		{
			return m_Service.CheckConnectivity();
		}

		/// <summary>
		/// The newest version the service offers of a package, with its installer; null when it offers
		/// none. Releases whose names are no version are passed over.
		/// </summary>
		public PerceptionVersion GetLatestVersion(string packageName, out string installerPath)
		{
			PerceptionVersion latest = null;
			installerPath = null;
			foreach (KeyValuePair<string, string> release in m_Service.GetReleases(packageName))
			{
				PerceptionVersion version;
				try
				{
					version = new PerceptionVersion(release.Key);
				}
				catch (System.Exception)
				{
					continue;
				}
				if (latest == null || version > latest)
				{
					latest = version;
					installerPath = release.Value;
				}
			}
			return latest;
		}
	}
}
