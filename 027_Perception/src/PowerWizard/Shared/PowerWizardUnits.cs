/*
 * Unit strings the power wizard uses for electrical, mechanical and time quantities. Each is a
 * const, so the text is fixed wherever it is used.
 */
namespace Perception.PowerWizard.Shared
{
    /// <summary>
    /// Contains all units needed in powerwizard
    /// </summary>
    internal static class PowerWizardUnits
    {
        #region Locals
        internal const string CURRENT = "A";
        internal const string VOLTAGE = "V";
        internal const string EFF = "%";
        internal const string FREQUENCY = "Hz";
        internal const string SPEED = "RPM";
        internal const string TORQUE = "Nm";
        internal const string POWER = "W";
        internal const string POWER_MECH = "Nm/s";
        internal const string POWER_APPARENT = "VA";
        internal const string POWER_REACTIVE = "var";

        /// <summary>
        /// Angles have two separate units, "RAD" and "degree", so each value must be paired with
        /// the unit that matches its scale.
        /// </summary>
        internal const string PHI = "RAD";
        internal const string ANGLE = "degree";

        internal const string SECONDS = "s";
        #endregion Locals
    }
}
