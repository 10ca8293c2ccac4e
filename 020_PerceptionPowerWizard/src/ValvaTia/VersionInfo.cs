namespace ValvaTia
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    /// <summary>
    /// Version info.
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
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";

        /// <summary>
        /// Build year.
        /// </summary>
        public const string AsmBuildYear = "2024";

        /// <summary>
        /// TFS Build id.
        /// </summary>
        public const string AsmTfsBuildNumber = "Perception 24113.001";

        /// <summary>
        /// TFS Branch.
        /// </summary>
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// Indicates, if the application is a released version.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // Read from the executing assembly's file version resource, so the answer depends
                // on how this file was stamped at build time.
                var verInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // A build counts as released only when none of the private, pre-release or special
                // flags are set.
                return !verInfo.IsPrivateBuild && !verInfo.IsPreRelease && !verInfo.IsSpecialBuild;
            }
        }

        /// <summary>
        /// Gets an indicator for a feature preview.
        /// </summary>
        /// <remarks>
        /// No feature preview unit suppoted.
        /// Call int.TryParse("") to be able to drop this method.
        /// </remarks>
        internal static bool IsFeaturePreview
        {
            get
            {
                int.TryParse(string.Empty, out _);
                return false;
            }
        }
    }
}
