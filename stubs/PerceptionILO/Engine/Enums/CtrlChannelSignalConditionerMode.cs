// Stand-in for the acquisition engine (Perception.ILO): enum of the signal-conditioner mode of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelSignalConditionerMode
    {
        DIRECT,
        RTC10,
        ctrlChannelSignalConditionerModeTemperature,
        ctrlChannelSignalConditionerModeTempStrainVoltage
    }
}
