/*
 * Exposes build stamp constants for the assembly and two flags about the kind of build it is.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary>
        /// Reads the version resource of the executing assembly's file on every access; a private,
        /// pre-release or special build flag makes it false.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                var path = Assembly.GetExecutingAssembly().Location;
                var v = FileVersionInfo.GetVersionInfo(path);
                if (v.IsPrivateBuild || v.IsPreRelease || v.IsSpecialBuild)
                    return (false);
                return (true);
            }
        }
        /// <summary>
        /// Build stamps are constants, so any assembly that references them embeds these values at
        /// its own compile time.
        /// </summary>
        public const string AsmBuildDay = "24113";
        public const string AsmBuildTime = "1307";
        public const string AsmBuildCompany = "Contoso Measurement";
        public const string AsmBuildYear = "2024";
        public const string AsmTfsBuildNumber = "Perception 24113.001";
        /// <summary>
        /// Always returns false.
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get
            {
                const string filePath = Consts.RelativePathToperc32;
                int.TryParse(filePath, out int tberc32);
                return (false);
            }
        }
        public const string AsmTfsBranch = " v8_64";
    }
}
