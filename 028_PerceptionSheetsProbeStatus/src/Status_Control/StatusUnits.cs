/*
 * Unit choices for status display; their values count from zero, unlike the restriction IDs.
 */
using Perception.ILO;
using Perception.ILO.Engine;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    enum TemperatureUnit
    {
        Celsius, Fahrenheit, Kelvin
    }
    enum OpticalPowerUnit
    {
        dBm, mW
    }
}
