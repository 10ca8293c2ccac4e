/*
 * Holds build stamp constants for the assembly and exposes two flags: one read on each call from
 * the running assembly's file version resource, and one that is fixed at false.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    class VersionInfo
    {
    public const string AsmBuildDay     = "24113"       ;
    public const string AsmBuildTime    = "1307"        ;
    public const string AsmBuildCompany = "Example Measurement Systems";
    public const string AsmBuildYear    = "2024"        ;

    public const string AsmTfsBuildNumber = "Perception 24113.001";
    public const string AsmTfsBranch = " v8_64";

        public static bool IsReleasedVersion
        {
            get
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // Counts as released only when the file version resource marks none of private,
                // pre-release or special build; any one of these flags makes the result false.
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
                int.TryParse("", out _);
                return false;
            }
        }
    }
}
