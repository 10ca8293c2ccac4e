namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The keys of the live values that IeDriveSetup.GetValues returns; the Power Wizard answers
    /// that call with NotSupported, so no key is named yet.
    /// </summary>
    public enum eDriveKeys
    {
    }
}
