// Stand-in for the acquisition engine (Perception.ILO): enum of the debounce time of an external input.

namespace Perception.ILO.Engine
{
    public enum CtrlDebounceFilterTime
    {
        None,
        Debounce1ms,
        Debounce10ms,
        Debounce100ms
    }
}
