/*
 * Holds the unit symbols, as plain strings, for the electrical and mechanical quantities the Power
 * Wizard handles.
 */
namespace Perception.PowerWizard.Shared
{
    internal static class PowerWizardUnits
    {
        internal const string CURRENT = "A";
        internal const string VOLTAGE = "V";
        internal const string EFF = "%";
        internal const string FREQUENCY = "Hz";
        internal const string SPEED = "RPM";
        internal const string TORQUE = "Nm";
        internal const string POWER = "W";
        /// <summary>
        /// Mechanical power has its own symbol, Nm/s, separate from W, and angles come in two
        /// units: rad for PHI and degree for ANGLE.
        /// </summary>
        internal const string POWER_MECH = "Nm/s";
        internal const string POWER_APPARENT = "VA";
        internal const string POWER_REACTIVE = "var";
        internal const string PHI = "rad";
        internal const string ANGLE = "degree";
        internal const string SECONDS = "s";
    }
}
