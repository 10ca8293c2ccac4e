// Stand-in for the acquisition engine (Perception.ILO): enum of the sensor status of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlSensorStatus
    {
        OK,
        NOT_CONNECTED,
        INVALID_EXCITATION_VOLTAGE,
        INVALID_RANGE,
        INCORRECT_CABLE,
        CABLE_BROKEN
    }
}
