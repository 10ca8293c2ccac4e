/*
 * Converts Celsius to Kelvin by adding the 273.15 offset; for example, 25 °C gives 298.15 K.
 */
namespace Perception.Core.Conversion
{
    /// <summary>
    /// Temperature unit conversions.
    /// </summary>
    public static class Temperature
    {
        public const double ZeroCelsiusInKelvin = 273.15;

        public static double ConvertCelsiusToKelvin(double celsius)
        {
            return celsius + ZeroCelsiusInKelvin;
        }
    }
}
