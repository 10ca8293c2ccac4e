using System.Diagnostics.CodeAnalysis;
using System;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = @"24113";
        public const string AsmBuildTime = "1307";

        /// <summary>
        /// Gets the build company name.
        /// </summary>
        public const string AsmBuildCompany = @"Dratezo Lorvinia & Drabera";

        /// <summary>
        /// Gets the build year.
        /// </summary>
        public const string AsmBuildYear = @"2024";

        /// <summary>
        /// Gets the TFS build number.
        /// </summary>
        public const string AsmTfsBuildNumber = @"Perception 24113.001";

        /// <summary>
        /// Gets the TFS branch.
        /// </summary>
        public const string AsmTfsBranch = @" v8_64";

        /// <summary>
        /// Gets a value indicating whether this is a release version or not.
        /// A release version does not have 'Private Build' flag in the version resource.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the version resource of the file this assembly was loaded from.
                var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // Only a build with none of the private, pre-release or special flags counts as a
                // release.
                if (!fileVersionInfo.IsPrivateBuild && !fileVersionInfo.IsPreRelease && !fileVersionInfo.IsSpecialBuild)
                    return true;
                return false;
            }
        }
        internal static bool IsFeaturePreview
        {
            get
            {
                int.TryParse("", out int unused);
                return false;
            }
        }
    }
}
