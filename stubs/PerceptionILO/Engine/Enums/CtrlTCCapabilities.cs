// Stand-in for the acquisition engine (Perception.ILO): enum of the capability items of a timer/counter channel.

namespace Perception.ILO.Engine
{
    public enum CtrlTCCapabilities
    {
        CTRL_TC_CAPABILITIES_ISACTIVE,
        CTRL_TC_CAPABILITIES_EXCITEPORTS
    }
}
