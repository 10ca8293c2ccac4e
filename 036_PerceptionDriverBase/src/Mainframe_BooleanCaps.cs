namespace Perception.Driver.Base
{
    /// <summary>
    /// The on/off settings of a mainframe whose capabilities a driver reports.
    /// </summary>
    public enum Mainframe_BooleanCaps
    {
        BOOL_TOP_DEAD_CENTER_PULSE_ENABLE,
        BOOL_TOP_DEAD_CENTER_USE_QUALIFIER
    }
}
