// Stand-in for the acquisition engine (Perception.ILO): enum of the age status of a battery.

namespace Perception.ILO.Engine
{
    public enum CtrlBatAgeStatus
    {
        Unknown,
        Good,
        Aged
    }
}
