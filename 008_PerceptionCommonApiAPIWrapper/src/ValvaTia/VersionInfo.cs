using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ValvaTia
{
    /// <summary>
    /// Holds constant build details only, so it is left out of coverage measurement.
    /// </summary>
    [ExcludeFromCodeCoverage]
    class VersionInfo
    {
        /// <summary>
        /// Year without the first 2 digits and day of the year of the AssemblyBuildNumber
        /// </summary>
        public const string AsmBuildDay = "24113";

        /// <summary>
        /// Last four characters of AssemblyBuildNumber
        /// </summary>
        public const string AsmBuildTime = "1307";

        /// <summary>
        /// Assembly company
        /// </summary>
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";

        /// <summary>
        /// Assembly year
        /// </summary>
        public const string AsmBuildYear = "2024";

        /// <summary>
        /// The branch label is stored with its leading space as part of the value.
        /// </summary>
        public const string AsmTfsBuildNumber = "Perception 24113.001";
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// Returns true if the assembly is neither a private, a pre-release nor a special build
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Reads the version resource of the file this code is compiled into, not the host
                // executable, so the result follows this assembly's own build flags.
                FileVersionInfo myVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // Any one of the private, pre-release or special build flags makes the version
                // count as not released.
                if (!myVersion.IsPrivateBuild && !myVersion.IsPreRelease && !myVersion.IsSpecialBuild)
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
                int.TryParse("", out var _);
                return false;
            }
        }
    }
}
