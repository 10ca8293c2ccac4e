// Stand-in for the acquisition engine (Perception.ILO): enum of the reasons for a mainframe power-down.

namespace Perception.ILO.Engine
{
    public enum CtrlPowerdownType
    {
        ctrlPowerdown_Manual,
        ctrlPowerdown_Manual1Minute,
        ctrlPowerdown_Reboot,
        ctrlPowerdown_FormatReboot,
        ctrlPowerdown_LowBattery,
        ctrlPowerdown_Overtemperature,
        ctrlPowerdown_Overvoltage,
        ctrlPowerdown_Undervoltage
    }
}
