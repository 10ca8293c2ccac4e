namespace Perception.Driver.Base
{
    /// <summary>
    /// The on/off settings of a recorder whose capabilities a driver reports.
    /// </summary>
    public enum Recorder_BooleanCaps
    {
        ExternalTriggerIn,
        RecPropsCalVerNotifications,
        RecPropsOSDCalVerNotifications
    }
}
