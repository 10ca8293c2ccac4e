// Stand-in for the acquisition engine (Perception.ILO): enum of the modes of a timer/counter channel.

namespace Perception.ILO.Engine
{
    public enum CtrlTimerCounterMode
    {
        CtrlTimerCounterModeFrequency,
        CtrlTimerCounterModePeriod,
        CtrlTimerCounterModeSPG
    }
}
