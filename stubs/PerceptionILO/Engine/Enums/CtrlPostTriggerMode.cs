// Stand-in for the acquisition engine (Perception.ILO): enum of the post-trigger modes of the acquisition setup.

namespace Perception.ILO.Engine
{
    public enum CtrlPostTriggerMode
    {
        Off,
        Immediate,
        EachTrigger,
        StopTrigger,
        SingleSweep,
        NumberOfCycles,
        Unlimited
    }
}
