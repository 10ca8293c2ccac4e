// Stand-in for the acquisition engine (Perception.ILO): enum of the byte order of CAN-out messages.

namespace Perception.ILO.Engine
{
    public enum CtrlCANBusEndianMode
    {
        Intel,
        Motorola
    }
}
