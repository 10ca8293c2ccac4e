using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary> Build date as Day of Year </summary>
        public const string AsmBuildDay = "24113";

        /// <summary> Build time as 24h format </summary>
        public const string AsmBuildTime = "1307";

        /// <summary> Company name information </summary>
        public const string AsmBuildCompany = "Contoso Instruments"; 

        /// <summary> Build date as Year </summary>
        public const string AsmBuildYear = "2024"; 

        /// <summary> Number for unique marking of build </summary>
        public const string AsmTfsBuildNumber = "Perception 24113.001" ; 
        public const string AsmTfsBranch = " v8_64" ;
        public static bool IsReleasedVersion
        {
            get
            {
                // The flags are read from the file version resource of the executing assembly, so
                // they reflect how that file was stamped, not anything set at run time.
                var myVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // Counts as released only when none of the private, pre-release or special build
                // flags is set.
                return !myVersionInfo.IsPrivateBuild && !myVersionInfo.IsPreRelease && !myVersionInfo.IsSpecialBuild;
            }
        }
        
        internal static bool IsFeaturePreview
        {
            get
            {
                // The branch string is parsed without throwing when it is not numeric, so this
                // getter always returns.
                int.TryParse(AsmTfsBranch, out _);
                return false;
            }
        }
    }
}
