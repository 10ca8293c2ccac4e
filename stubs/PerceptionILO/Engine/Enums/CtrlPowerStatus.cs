// Stand-in for the acquisition engine (Perception.ILO): enum of the power status of a probe.

namespace Perception.ILO.Engine
{
    public enum CtrlPowerStatus
    {
        Unknown,
        Low,
        Okay
    }
}
