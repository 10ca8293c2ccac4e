/*
 * Holds build stamp constants for the assembly and reports whether the running build is a release,
 * judged from the version resource of the executing assembly's file.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "24113";
        public const string AsmBuildTime = "1307";
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";
        public const string AsmBuildYear = "2024";

        public const string AsmTfsBuildNumber = "Perception 24113.001";
        public const string AsmTfsBranch = " v8_64";

        public static bool IsReleasedVersion
        {
            get { 
                // The version resource is read from the assembly file on disk on every access of
                // the property, with no caching.
                var assemblyInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

                // A build counts as released only when none of the private, pre-release or special
                // build flags is set.
                if (!assemblyInfo.IsPrivateBuild && !assemblyInfo.IsPreRelease && !assemblyInfo.IsSpecialBuild)
                    return true;

                return false;
            }
        }

        internal static bool IsFeaturePreview
        {
            get {
                int.TryParse("", out _);
                // The parse result is discarded, so feature preview is reported as off.
                return false;
            }
        }
    }
}
