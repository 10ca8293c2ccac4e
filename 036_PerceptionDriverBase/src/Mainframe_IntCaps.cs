namespace Perception.Driver.Base
{
    /// <summary>
    /// The integer settings of a mainframe whose capabilities a driver reports.
    /// </summary>
    public enum Mainframe_IntCaps
    {
        INT_PDA_COM_MODE,
        INT_UNIT_SYSTEM_ID,
        INT_MASTER_TMB_SYNC_SOURCE_CHANGED,
        INT_PTP_ROLE_CHANGED
    }
}
