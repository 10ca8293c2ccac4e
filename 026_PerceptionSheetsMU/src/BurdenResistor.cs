namespace Perception.Sheets.MU
{
    /// <summary>
    /// A burden resistor (HBR) that turns the secondary current of a current transducer into the
    /// voltage a GN610 card measures. Errors are in percent, the temperature coefficient in ppm/K
    /// and the specified temperature in degrees Celsius.
    /// </summary>
    public class BurdenResistor
    {
        public BurdenResistor(string name, double resistance, double continuousPower, double amplitudeError,
            double temperatureCoefficient, double linearityError, double loadLifeStability, double specifiedTemperature = 23.0)
        {
            Name = name;
            Resistance = resistance;
            ContinuousPower = continuousPower;
            AmplitudeError = amplitudeError;
            TemperatureCoefficient = temperatureCoefficient;
            LinearityError = linearityError;
            LoadLifeStability = loadLifeStability;
            SpecifiedTemperature = specifiedTemperature;
        }

        public string Name { get; }

        /// <summary>Resistance in Ohm.</summary>
        public double Resistance { get; }

        /// <summary>Power in W the resistor takes continuously.</summary>
        public double ContinuousPower { get; }

        /// <summary>Tolerance of the resistance in percent.</summary>
        public double AmplitudeError { get; }

        /// <summary>Temperature coefficient in ppm/K.</summary>
        public double TemperatureCoefficient { get; }

        /// <summary>Linearity error in percent.</summary>
        public double LinearityError { get; }

        /// <summary>Drift over the load life in percent.</summary>
        public double LoadLifeStability { get; }

        /// <summary>Temperature in degrees Celsius at which the tolerance is specified.</summary>
        public double SpecifiedTemperature { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
