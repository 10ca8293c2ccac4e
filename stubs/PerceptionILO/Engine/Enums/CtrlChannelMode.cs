// Stand-in for the acquisition engine (Perception.ILO): enum of the channel modes a channel's icChannelMode capability lists.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelMode
    {
        icVoltage,
        icCurrent
    }
}
