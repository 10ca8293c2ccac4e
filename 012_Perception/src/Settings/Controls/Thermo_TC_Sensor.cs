using System;
using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.Settings.Controls
{
    /// <summary>
    /// Thermocouple types: the temperature range each type measures (IEC 60584), in °C or, for
    /// the unit "°F", in °F.
    /// </summary>
    internal static class Thermo_TC_Sensor
    {
        private static readonly Dictionary<CtrlThermoCoupleType, double[]> s_RangesCelsius = new Dictionary<CtrlThermoCoupleType, double[]>
        {
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_B, new[] { 0.0, 1820.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_C, new[] { 0.0, 2315.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_E, new[] { -270.0, 1000.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_J, new[] { -210.0, 1200.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_K, new[] { -270.0, 1372.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_N, new[] { -270.0, 1300.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_R, new[] { -50.0, 1768.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_S, new[] { -50.0, 1768.0 } },
            { CtrlThermoCoupleType.THERMOCOUPLE_TYPE_T, new[] { -270.0, 400.0 } },
        };

        /// <summary>The type's range in the unit ("°F" or else °C); 0..0 for an unknown type.</summary>
        public static void GetTemperatureRanges(CtrlThermoCoupleType type, string unit, ref double min, ref double max)
        {
            double[] range;
            if (!s_RangesCelsius.TryGetValue(type, out range)) { min = max = 0; return; }
            bool fahrenheit = string.Equals(unit, "°F", StringComparison.OrdinalIgnoreCase);
            min = fahrenheit ? range[0] * 9 / 5 + 32 : range[0];
            max = fahrenheit ? range[1] * 9 / 5 + 32 : range[1];
        }
    }
}
