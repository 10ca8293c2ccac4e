/*
 * Describes a software package by its name and its release type.
 */
using Perception.Cloud.SoftwareUpdate;

namespace Perception.Cloud.Interfaces
{
	public interface ISoftwarePackage
	{
		string Name { get; }
		ReleaseType ReleaseType { get; }
	}
}
