/*
 * Returns the path of the Release Notes folder beside the entry assembly.
 */
using System.Reflection;
using System.IO;

namespace Perception
{
	internal class ReleaseNotesHelper
	{
		internal static string GetReleaseNotesFileLocation()
		{
			return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Release Notes");
		}
	}
}
