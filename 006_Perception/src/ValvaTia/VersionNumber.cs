/// <summary>
/// Holds the major and minor part of the version as a prefix ending in a dot, so a build number can
/// be appended directly.
/// </summary>
internal class VersionNumber
{
   public const string MajorMinorPrefix = "8.64.";
}
namespace ValvaTia
{
   [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        #region Public members
        /// <summary>
        /// Assembly build date day number
        /// </summary>
        public const string AsmBuildDay = "24113";

        /// <summary>
        /// Returns a boolean whether this is a relased version or not
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the version resource of the executing assembly file on every access, so
                // repeated calls hit the file system each time.
                System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                // Any one of the private, prerelease or special build flags marks the build as not
                // released.
                if (fileVersionInfo.IsPrivateBuild || fileVersionInfo.IsPreRelease || fileVersionInfo.IsSpecialBuild)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
            public const string AsmBuildTime = "1307";
            public const string AsmBuildCompany = "Example Instruments";
            public const string AsmBuildYear = "2024";
            public const string AsmTfsBuildNumber = "Perception 24113.001";
            public const string AsmTfsBranch = " v8_64";

            /// <summary>
            /// Returns a boolean whether this is a feature preview version or not
            /// </summary>
            internal static bool IsFeaturePreview
            {
                get
                {
                    int.TryParse("", out _);
                    return false;
                }
            }

#endregion

    }
}
