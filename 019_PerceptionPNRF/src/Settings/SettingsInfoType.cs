/*
 * Distinguishes the two kinds of settings data an ISettingsInfo carries.
 */
namespace Perception.PNRF.Settings
{
    public enum SettingsInfoType
    {
        Engine, MainframeBlob
    }
}
