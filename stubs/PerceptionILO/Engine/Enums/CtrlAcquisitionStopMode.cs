// Stand-in for the acquisition engine (Perception.ILO): enum of the stop modes of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionStopMode
    {
        Manual,
        OnTime
    }
}
