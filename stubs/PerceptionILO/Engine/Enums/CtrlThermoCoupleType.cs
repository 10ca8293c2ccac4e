// Stand-in for the acquisition engine (Perception.ILO): enum of the thermocouple types.

namespace Perception.ILO.Engine
{
    public enum CtrlThermoCoupleType
    {
        THERMOCOUPLE_TYPE_B,
        THERMOCOUPLE_TYPE_C,
        THERMOCOUPLE_TYPE_E,
        THERMOCOUPLE_TYPE_J,
        THERMOCOUPLE_TYPE_K,
        THERMOCOUPLE_TYPE_N,
        THERMOCOUPLE_TYPE_R,
        THERMOCOUPLE_TYPE_S,
        THERMOCOUPLE_TYPE_T
    }
}
