namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The actions an RPC client asks the eDrive setup to perform (IActionParametersPair.ActionId).
    /// </summary>
    public enum eDriveActions
    {
        eDriveActionTrigger = 0,
        eDriveActionFreeze,
        eDriveActionUnfreeze
    }
}
