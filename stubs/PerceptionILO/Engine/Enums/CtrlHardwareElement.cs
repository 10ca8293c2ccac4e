// Stand-in for the acquisition engine (Perception.ILO): enum of the hardware element a mainframe notification is about.

namespace Perception.ILO.Engine
{
    public enum CtrlHardwareElement
    {
        Mainframe,
        Recorder,
        PowerSupply
    }
}
