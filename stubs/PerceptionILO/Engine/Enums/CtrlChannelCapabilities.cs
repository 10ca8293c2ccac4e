// Stand-in for the acquisition engine (Perception.ILO): enum of the capability items of an analog channel (the field items combine as bits).
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlChannelCapabilities
    {
        icChannelMode = 1,
        icSensorList = 2,
        CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE = 0x100,
        CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_TRIGGER = 0x200,
        CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_USER_VALUE = 0x400
    }
}
