/*
 * Holds build identification constants and reports at run time whether the executing assembly
 * counts as a released build, while the feature preview flag stays off.
 */
namespace ValvaTia
{
    using System;
    using System.Diagnostics;

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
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
            get
            {
                // Reads the version resource of the running assembly's file; a private,
                // pre-release or special build flag marks the build as unreleased.
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(path);

                if ((fileVersionInfo.IsPrivateBuild == true) ||
                    (fileVersionInfo.IsPreRelease == true) ||
                    (fileVersionInfo.IsSpecialBuild == true))
                {
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Returns false in every case.
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get
            {
                string numring = "";

                int.TryParse(numring, out int nRing);

                return false;
            }
        }



    }
}
