// Stand-in for the acquisition engine (Perception.ILO): enum of the start modes of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionStartMode
    {
        Manual,
        OnTrigger
    }
}
