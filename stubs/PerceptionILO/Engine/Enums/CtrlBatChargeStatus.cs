// Stand-in for the acquisition engine (Perception.ILO): enum of the charge status of a battery.

namespace Perception.ILO.Engine
{
    public enum CtrlBatChargeStatus
    {
        Unknown,
        Charging,
        Discharging,
        Full
    }
}
