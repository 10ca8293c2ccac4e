// Stand-in for the acquisition engine (Perception.ILO): enum of the trigger directions of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelTriggerDirection
    {
        Rising,
        Falling,
        Both
    }
}
