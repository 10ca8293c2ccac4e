// Stand-in for the acquisition engine (Perception.ILO): enum of the trigger modes of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelTriggerMode
    {
        Off,
        Level,
        Window
    }
}
