// Stand-in for the acquisition engine (Perception.ILO): enum of the capability items of an event channel.

namespace Perception.ILO.Engine
{
    public enum CtrlEventChannelCapabilities
    {
        CTRL_EVENTCHANNEL_CAPABILITIES_ENABLED
    }
}
