namespace ValvaTia
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains version information of the assembly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        // NOTE: grep @1= VersionInfo for regular expression replacements of these values
        //       grep @2= VersionInfo for regular expression replacements of these values

        /// <summary>
        /// builddate yyddd
        /// </summary>
        /// @1=
        /// replace '(AsmBuildDay = ").{5}";' by '\1' + DateTime.Now.Year % 100 | @2=
        /// replace '(AsmBuildDay = ").{5}";' by '\1' + (DateTime.Now.Year % 100).ToString("00") + DateTime.Now.DayOfYear.ToString("000");
        public const string AsmBuildDay = "24113";

        /// <summary>
        /// buildtime
        /// </summary>
        /// @1=
        /// replace '(AsmBuildTime = ").{4}";' by '\01';
        /// @2=
        /// replace '(AsmBuildTime = ").{4}";' by '\01' + DateTime.Now.ToString("HHmm");
        /// (copy last line to command line: powershell -NoProfile -Command "(Get-Date).ToString("HHmm")")
        public const string AsmBuildTime = "1307";

        /// <summary>
        /// Company name
        /// </summary>
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";

        /// <summary>
        /// Copyright message
        /// </summary>
        public const string AsmBuildYear = "2024";

        /// <summary>
        /// builddate from TFS
        /// </summary>
        /// @1=
        /// replace '(AsmTfsBuildNumber = ").{*}";' by '\1';
        /// @2=
        /// replace '(AsmTfsBuildNumber = ").{*}";' by '\1Perception ' + DateTime.Now.Year % 100 + DateTime.Now.DayOfYear.ToString("000") + '.001';
        public const string AsmTfsBuildNumber = "Perception 24113.001";

        /// <summary>
        /// branch name for asm build
        /// </summary>
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// Gets a value indicating whether this is released version.
        /// </summary>
        /// <value>
        /// <c>true</c> if this is released version; otherwise, <c>false</c>.
        /// </value>
        [ExcludeFromCodeCoverage]
        public static bool IsReleasedVersion
        {
            get
            {
                // The version flags come from the file version resource of the loaded assembly
                // file, not from the constants in this class.
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

                // A build counts as released only when none of the private, pre-release or special
                // flags is set.
                if (fvi.IsPrivateBuild == false && fvi.IsPreRelease == false && fvi.IsSpecialBuild == false)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is feature preview assembly.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is feature preview; otherwise, <c>false</c>.
        /// </value>
        [ExcludeFromCodeCoverage]
        internal static bool IsFeaturePreview
        {
            get
            {
                // This call has no effect on the result, and the property always returns false.
                Convert.ToInt32("123"); // when VersionInfo2.cs is not renamed VersionInfo2 -> VersionInfo

                return false;
            }
        }
    }
}
