namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The setup control the eDrive setup sheet hosts; stored as an int with the sheet.
    /// </summary>
    public enum eDriveApplicationMode
    {
        PowerWizardMode = 0
    }
}
