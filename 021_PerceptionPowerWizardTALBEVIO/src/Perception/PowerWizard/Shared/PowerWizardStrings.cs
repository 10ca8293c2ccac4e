/*
 * Holds shared name constants: a fast and a slow group name, two parallel sets of formula names
 * for averaging and fluctuation, and the side and _stddev name parts.
 */
namespace Perception.PowerWizard.Shared
{
    internal static class PowerWizardStrings
    {
        #region Groups
        internal const string POWERWIZARDGROUPNAME_FAST = "ePowerGroup";
        internal const string POWERWIZARDGROUPNAME_SLOW = "ePowerGroupSlow";
        #endregion Groups

        #region Formulas
        /// <summary>
        /// Each name in this block starts with AVERAGE_GROUP_PREFIX. The Fluctuation block below
        /// mirrors it with the same tails after its own prefix.
        /// </summary>
        internal const string AVERAGE_TIME = "Average_time";
        internal const string AVERAGE_SKIP = "Average_skip";
        internal const string AVERAGE_SAMPLES = "Average_samples";
        internal const string AVERAGE_BESSELCOMPENSATION = "Average_besselcompensation";
        internal const string AVERAGE_TOTAL_SAMPLES = "Average_total_samples";
        internal const string AVERAGE_GROUP_PREFIX = "Average";

        /// <summary>
        /// These name parts carry neither prefix: the two side markers and the _stddev suffix.
        /// </summary>
        internal const string A_SIDE = "A_side";
        internal const string B_SIDE = "B_side";

        internal const string STDDEV_SUFFIX = "_stddev";

        internal const string FLUCTUATION_TIME = "Fluctuation_time";
        internal const string FLUCTUATION_SKIP = "Fluctuation_skip";
        internal const string FLUCTUATION_SAMPLES = "Fluctuation_samples";
        internal const string FLUCTUATION_BESSELCOMPENSATION = "Fluctuation_besselcompensation";
        internal const string FLUCTUATION_TOTAL_SAMPLES = "Fluctuation_total_samples";
        internal const string FLUCTUATION_GROUP_PREFIX = "Fluctuation"; 
        #endregion Formulas
    }
}
