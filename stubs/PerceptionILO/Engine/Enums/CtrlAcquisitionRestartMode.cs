// Stand-in for the acquisition engine (Perception.ILO): enum of the restart modes of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionRestartMode
    {
        Never,
        Always
    }
}
