namespace Perception.Sheets.MU
{
    /// <summary>
    /// The temperature units shown. The numbers are stored in the settings and must stay.
    /// </summary>
    public enum TemperatureUnits
    {
        Fahrenheit = 0,
        Celsius = 1,
        Kelvin = 2
    }
}
