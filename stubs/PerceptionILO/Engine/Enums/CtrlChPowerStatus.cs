// Stand-in for the acquisition engine (Perception.ILO): enum of the power status of a probe channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChPowerStatus
    {
        DataCollectorOffline,
        DisabledOnInstall,
        Online_PowerDisabled,
        Online_PowerEnabled
    }
}
