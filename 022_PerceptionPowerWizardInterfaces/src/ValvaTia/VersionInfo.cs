/*
 * Holds build constants and reports release status: IsReleasedVersion reads the file version
 * resource of the running assembly, and IsFeaturePreview returns false on every call.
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
        string location = Assembly.GetExecutingAssembly().Location;
        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(location);
        // The build counts as released only when none of the private, pre-release or special build
        // flags is set in that version resource.
        return !versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild;
      }
    }

    internal static bool IsFeaturePreview
    {
      get
      {
        string s = "";
        int num = string.IsNullOrEmpty(s) ? 0 : Convert.ToInt32(s);
        return false;
      }
    }
  }
}
