namespace ValvaTia
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using System.Reflection;
    

    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary> Day on which the Assembly is built ex:335. </summary>
        public const string AsmBuildDay = "24113";

        /// <summary> Time on which the Assembly is built ex: 1141. </summary>
        public const string AsmBuildTime = "1307";

        /// <summary> Company name to be prefixed for the Assembly. </summary>
        public const string AsmBuildCompany = "Example Instruments Inc.";

        /// <summary> Year for example 2015. </summary>
        public const string AsmBuildYear = "2024";

        /// <summary> TFS build number is added by TFS when doing automated builds. </summary>
        public const string AsmTfsBuildNumber = "Perception 24113.001";

        /// <summary> TFS Branch. </summary>
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// True only when the file version sets none of the private, pre-release or special build
        /// flags.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the flags from this assembly's own file on disk, not from attributes.
                string fullPath = Assembly.GetExecutingAssembly().Location;
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(fullPath);
                if (!versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild)
                {
                    return true;
                }

                return false;
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                string featurePreview = "";
                int.TryParse(featurePreview, out int checkFeaturePreview);
                return false;
            }
        }
    }
}
