// Stand-in for the acquisition engine (Perception.ILO): enum of the capability items of an event bit.

namespace Perception.ILO.Engine
{
    public enum CtrlEventBitCapabilities
    {
        CTRL_EVENTBIT_CAPABILITIES_ENABLED
    }
}
