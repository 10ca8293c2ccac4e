// Stand-in for the acquisition engine (Perception.ILO): enum of the power source of a probe.

namespace Perception.ILO.Engine
{
    public enum CtrlBatPowerSource
    {
        Unknown,
        External,
        Battery1,
        Battery2
    }
}
