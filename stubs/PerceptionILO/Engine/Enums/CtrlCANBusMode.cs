// Stand-in for the acquisition engine (Perception.ILO): enum of the CAN bus modes of the CAN-out adapter.

namespace Perception.ILO.Engine
{
    public enum CtrlCANBusMode
    {
        CAN20,
        CANFD
    }
}
