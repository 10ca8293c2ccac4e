// Stand-in for the acquisition engine (Perception.ILO): enum of the power-control setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlChannelPowerControlSettingItem
    {
        AmplifierPower = 1,
        AmplifierOut = 2,
        PowerStatus = 4
    }
}
