// Stand-in for the acquisition engine (Perception.ILO): enum of the acquisition state of the system, a group or a recorder.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionState
    {
        Unknown,
        Idle,
        Starting,
        Acquiring,
        Completed,
        Interrupted,
        Failed
    }
}
