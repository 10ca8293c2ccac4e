namespace Perception.Driver.Base
{
    /// <summary>
    /// The text settings of a recorder whose capabilities a driver reports.
    /// </summary>
    public enum Recorder_StringCaps
    {
        DevSensorPropertyUnit,
        DevCalVerNotificationsMsg,
        DevOpticalPropertiesRecTag
    }
}
