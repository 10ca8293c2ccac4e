/*
 * Numbers the probe status sheet restrictions; indented unit choices follow their restriction in
 * one shared sequence.
 */
namespace Perception.Sheets.ProbeStatus
{
    enum ProbeStatusSheetRestrictionID
    {
        TemperatureUnits = 1,
            Celsius = 2,
            Fahrenheit = 3,
            Kelvin = 4,
        ShowAdvancedStatus = 5,
        OpticalPowerUnits = 6,
            dBm = 7,
            mW = 8
    }
}
