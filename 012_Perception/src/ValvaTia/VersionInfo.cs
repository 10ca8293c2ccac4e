using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
    /// <summary>
    /// Product and build specific version info.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary>
        /// Build day.
        /// </summary>
        public const string AsmBuildDay = "24113";

        /// <summary>
        /// Build time.
        /// </summary>
        public const string AsmBuildTime = "1307";

        /// <summary>
        /// Build company.
        /// </summary>
        public const string AsmBuildCompany = "Example Instruments";

        /// <summary>
        /// Build year.
        /// </summary>
        public const string AsmBuildYear = "2024";

        /// <summary>
        /// Build number.
        /// </summary>
        public const string AsmTfsBuildNumber = "Perception 24113.001";

        /// <summary>
        /// Build branch.
        /// </summary>
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// The release version runtime check.
        /// </summary>
        /// <value>Performs a runtime build 'type' check.</value>
        /// <returns>True if a release build; False if preview or private [developer] build.</returns>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the flags from the file version resource of the executing assembly's file,
                // not from assembly attributes.
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // All of the build flags must be false for a released version.
                if (!info.IsPrivateBuild && !info.IsPreRelease && !info.IsSpecialBuild)
                {
                    // Released only when none of the private, pre-release or special build flags
                    // is set; any one of them makes this false.
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The feature preview flag.
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get
            {
                int.TryParse("", out int _);
                return false;
            }
        }
    }
}
