// Stand-in for the acquisition engine (Perception.ILO): enum of the amplifier type bits of a channel (voltage 1, thermo 32, thermo normalisation 512).
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum AmplifierType
    {
        None = 0,
        Voltage = 1,
        Thermo = 0x20,
        ThermoNormalization = 0x200
    }
}
