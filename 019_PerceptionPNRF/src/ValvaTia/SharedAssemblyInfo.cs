using ValvaTia;
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 0436
[assembly: AssemblyCopyright(VersionInfo.AsmBuildCompany)]
[assembly: AssemblyTrademark("virtuoso")]
[assembly: AssemblyCulture("")]


#region AssemblyVersion
[assembly: AssemblyVersion(VersionNumber.MajorMinorPrefix + VersionInfo.AsmBuildDay + "." + VersionInfo.AsmBuildTime)]
#endregion
#region AssemblyInformationalVersion
[assembly: AssemblyInformationalVersion(VersionInfo.AsmTfsBuildNumber + VersionInfo.AsmTfsBranch + " " + VersionInfo.AsmBuildDay + "-" + VersionInfo.AsmBuildTime)]
#endregion
#region AssemblyFileVersion
[assembly: AssemblyFileVersion(VersionNumber.MajorMinorPrefix + VersionInfo.AsmBuildDay + ".001")]

#endregion

#if Release
[assembly: AssemblyDescription("Release Build")]
#else
#if DEBUG
[assembly: AssemblyDescription("Debug Build")]
#endif
#endif

// The parts that link this file for their version stamp hold their own copies of the two classes.
#if !PART_VERSION_CLASSES
internal class VersionNumber
{
		public const string MajorMinorPrefix = "8.64.";
}

/// <summary>
/// this class contains all build specific information that can be used 
/// at run-time to do whatever the developer wants (e.g. show development specific
/// dialogs, put official build information, etc.
/// all members must be readonly and can only be from the following types:
/// bool, char, byte, sbyte, short, ushort, int, uint, long, float
/// double, enum (except for long based enums), string
/// </summary>
namespace ValvaTia
{
		[ExcludeFromCodeCoverage]
		class VersionInfo
		{
				//// AsmBuildDay and AsmBuildTime are actually only used for version number
				//// entry in the AssemblyVersion. if not specified, the AssemblyVersion 
				//// wouldn't show the actual build day.
				public const string AsmBuildDay = "24113"; // ="<<BUILD_DAY>>"
				public const string AsmBuildTime = "1307"; // ="<<BUILD_TIME>>"
				public const string AsmBuildCompany = "Example Instruments";
				public const string AsmBuildYear = "2024";
				public const string AsmTfsBuildNumber = "Perception 24113.001";
				public const string AsmTfsBranch = " v8_64";

				/// <summary>
				/// Informs the viewer if this is a released version.
				/// If false, then the version is flagged as private build,
				/// pre-release or special build.
				/// </summary>
				public static bool IsReleasedVersion
				{
						get
						{
								System.Diagnostics.FileVersionInfo info
										= System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
								if (false == info.IsPrivateBuild && false == info.IsPreRelease && false == info.IsSpecialBuild)
										return true;
								return false;
						}
				}

				/// <summary>
				/// Get a flag that specifates if this is a feature preview build.
				/// </summary>
				internal static bool IsFeaturePreview
				{
						get
						{
								int.TryParse("", out _);
								return false;
						}
				}
		} // end class VersionInfo
}
#endif

#pragma warning restore 0436
