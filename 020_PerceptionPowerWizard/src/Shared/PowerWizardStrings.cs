/*
 * Holds fixed names for two power groups, a fast one and a slow one, and for the settings of
 * averaging and of full fluctuation analysis. The two analysis sets match each other field for
 * field: time, skip, samples, Bessel compensation, total samples and a group prefix.
 */
namespace Perception.PowerWizard.Shared
{
    /// <summary>
    /// Constant strings used by the Power Wizard.
    /// </summary>
    internal static class PowerWizardStrings
    {
        internal const string POWERWIZARDGROUPNAME_FAST = "ePowerGroup";
        internal const string POWERWIZARDGROUPNAME_SLOW = "ePowerGroupSlow";

        internal const string AVERAGE_TIME = "Average_time";
        internal const string AVERAGE_SKIP = "Average_skip";
        internal const string AVERAGE_SAMPLES = "Average_samples";
        internal const string AVERAGE_BESSELCOMPENSATION = "Average_besselcompensation";
        internal const string AVERAGE_TOTAL_SAMPLES = "Average_total_samples";

        internal const string AVERAGE_GROUP_PREFIX = "Average";

        /// <summary>
        /// STDDEV_SUFFIX starts with an underscore, so appending it to a side name gives, for
        /// example, A_side_stddev.
        /// </summary>
        internal const string A_SIDE = "A_side";
        internal const string B_SIDE = "B_side";
        internal const string STDDEV_SUFFIX = "_stddev";

        // Full Fluctuation Analysis Strings
        internal const string FLUCTUATION_TIME = "Fluctuation_time";
        internal const string FLUCTUATION_SKIP = "Fluctuation_skip";
        internal const string FLUCTUATION_SAMPLES = "Fluctuation_samples";
        internal const string FLUCTUATION_BESSELCOMPENSATION = "Fluctuation_besselcompensation";
        internal const string FLUCTUATION_TOTAL_SAMPLES = "Fluctuation_total_samples";

        internal const string FLUCTUATION_GROUP_PREFIX = "Fluctuation";
    }
}
