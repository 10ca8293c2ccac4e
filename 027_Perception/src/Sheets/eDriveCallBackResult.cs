namespace Perception.Sheets
{
    /// <summary>
    /// The result of a call through IeDriveSetup. The numbers are those of the RPC callback results
    /// (PerceptionCommon.RPC_CallbackResult) the RPC handler hands them on as: OK, failed, bad
    /// parameters (General_Error), unsupported, not ready while recording (Recording), and no setup
    /// control to hand the call on to (False: item not found).
    /// </summary>
    public enum eDriveCallBackResult
    {
        OK = 0,
        Failed = 1,
        General_Error = 2,
        NotSupported = 3,
        Recording = 4,
        False = 6
    }
}
