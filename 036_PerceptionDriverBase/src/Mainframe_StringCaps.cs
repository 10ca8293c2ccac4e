namespace Perception.Driver.Base
{
    /// <summary>
    /// The text settings of a mainframe whose capabilities a driver reports.
    /// </summary>
    public enum Mainframe_StringCaps
    {
        STR_COMMON_NAME,
        STR_COMMON_PASSWORD,
        STR_INFO_PHYS_NAME,
        STR_INFO_PRODUCT_TYPE,
        STR_INFO_SERIAL_NUMBER,
        STR_INFO_SOFTWARE_VERSION,
        STR_TOP_DEAD_CENTER_PULSE_SELECT,
        STR_EXT_CLOCK_UNITS,
        STR_EXT_CLOCK_SCALING,
        STR_EXT_CLOCK_OFFSET,
        STR_WORKSTATION_NAME,
        STR_USER_NAME
    }
}
