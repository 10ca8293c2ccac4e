/*
 * Exposes what an update check reads from the host application: its current version, its name and
 * the user's update preferences.
 */
using Perception.Cloud.SoftwareUpdate;

namespace Perception.Cloud.Interfaces
{
	public interface IUpdateCheckCallback
	{
		// Applications (shared)
		PerceptionVersion CurrentVersion { get; }
		// General
		bool AutoCheck { get; set; }
		ReleaseType AllowedReleaseTypes { get; set; }
		string ApplicationName { get; }
	}
}
