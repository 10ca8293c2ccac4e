/*
 * Holds build constants for the assembly and two flags: whether the running assembly's file
 * version marks it as a release build, and a feature-preview flag.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia {
    [ExcludeFromCodeCoverage]
    class VersionInfo {
        public const string AsmBuildDay = "24113";
        public const string AsmBuildTime = "1307";
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";
        public const string AsmBuildYear = "2024";

        public const string AsmTfsBuildNumber = "Perception 24113.001";

        public const string AsmTfsBranch = " v8_64";
        /// <summary>
        /// True only when the executing assembly's file version has none of the private,
        /// pre-release or special build flags set.
        /// </summary>
        public static bool IsReleasedVersion {
            get {
                System.String txFileName = Assembly.GetExecutingAssembly().Location;
                FileVersionInfo gvVersionInfo = FileVersionInfo.GetVersionInfo(txFileName);

                if (!gvVersionInfo.IsPrivateBuild &&
                    !gvVersionInfo.IsPreRelease &&
                    !gvVersionInfo.IsSpecialBuild) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Tries to parse a fixed string as an integer, but returns false in every case, whatever
        /// the parse result.
        /// </summary>
        internal static bool IsFeaturePreview {
            get {
                string featureTrigger = @"&amp;amp;amp;amp;amp;amp;amp;gt;$(CurrentArtifact)&lt;/attribute&gt;
  &lt;attribute name=&quot;DecoratorXaml&quot; id=&quot;374216&quot; value=&quot;&amp;lt;

&is;Trim()";

                int.TryParse(featureTrigger, out int lvTrimmedvalue);
                return false;
            }
        }
    }
}
