// Stand-in for the acquisition engine (Perception.ILO): enum of the state of conditional start/stop (automatic acquisition control).

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionConditionalSSMode
    {
        IDLE,
        WAITING_FOR_START,
        WAITING_FOR_STOP,
        WAITING_FOR_RESTART
    }
}
