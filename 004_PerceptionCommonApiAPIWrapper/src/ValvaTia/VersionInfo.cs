/*
 * Holds build stamp constants and works out release status from the running assembly's file
 * version flags.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "24113";
        public const string AsmBuildTime = "1307";
        public const string AsmBuildCompany = "Example Instruments";
        public const string AsmBuildYear = "2024";
        public const string AsmTfsBuildNumber = "Perception 24113.001";
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// Returns true when built on the build server for a released version (based on FileVersionInfo)
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the version resource from the file the executing assembly was loaded from.
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                // Released means none of the private, prerelease or special build flags is set;
                // any one of them makes this false.
                if (!myFileVersionInfo.IsPrivateBuild && !myFileVersionInfo.IsPreRelease && !myFileVersionInfo.IsSpecialBuild)
                    return true;

                return false;
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                string myAssemblyBuildDay = AsmBuildDay.Substring(5);
                if (myAssemblyBuildDay.Length > 0)
                    Convert.ToInt32(myAssemblyBuildDay, CultureInfo.InvariantCulture);
                // Returns false on every path, whatever the build-day substring holds.
                return false;
            }
        }
    }
}
