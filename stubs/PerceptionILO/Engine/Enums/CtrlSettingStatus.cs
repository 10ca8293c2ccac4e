// Stand-in for the acquisition engine (Perception.ILO): enum of the status of a setting read back from the hardware.

namespace Perception.ILO.Engine
{
    public enum CtrlSettingStatus
    {
        Valid,
        Mixed,
        NotAvailable
    }
}
