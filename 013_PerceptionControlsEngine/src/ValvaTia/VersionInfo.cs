/*
 * Holds build identification string constants and reports, from the running assembly's file
 * version flags, whether this is a released build.
 */
#pragma warning disable 1591

using System;


#pragma warning restore 1591

namespace ValvaTia
{
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  class VersionInfo
  {
    public const string AsmBuildDay       = "24113";
    public const string AsmBuildTime      = "1307";
    public const string AsmBuildCompany   = "Example Instruments";
    public const string AsmBuildYear      = "2024";
    public const string AsmTfsBuildNumber = "Perception 24113.001";
    public const string AsmTfsBranch      = " v8_64";

    public static bool IsReleasedVersion
    {
      get
      {
        // Reads the version resource of the file the executing assembly was loaded from; released
        // means none of the private, pre-release or special build flags is set.
        var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
        return
          !info.IsPrivateBuild &&
          !info.IsPreRelease &&
          !info.IsSpecialBuild; 
      }
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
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
