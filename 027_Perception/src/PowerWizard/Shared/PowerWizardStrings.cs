/*
 * Holds fixed names for the power wizard. These include the two control group names, split into a
 * fast and a slow group, and two parallel sets of setting names for average and fluctuation. Both
 * sets use the same endings (time, skip, samples, besselcompensation, total samples) after their
 * own prefix, so code that handles one set can be mirrored for the other by changing only the
 * prefix.
 */
namespace Perception.PowerWizard.Shared
{
    internal static class PowerWizardStrings
    {
        #region Locals

        #region ePower Control Group names
        internal const string POWERWIZARDGROUPNAME_FAST = "ePowerGroup";
        internal const string POWERWIZARDGROUPNAME_SLOW = "ePowerGroupSlow";
        #endregion ePower Control Group names

        #region Average
        internal const string AVERAGE_TIME = "Average_time";
        internal const string AVERAGE_SKIP = "Average_skip";
        internal const string AVERAGE_SAMPLES = "Average_samples";
        internal const string AVERAGE_BESSELCOMPENSATION = "Average_besselcompensation";
        internal const string AVERAGE_TOTAL_SAMPLES = "Average_total_samples";
        #endregion Average

        #region Average sides
        /// <summary>
        /// The side names and the standard deviation suffix are declared once, in the average
        /// region. The fluctuation region declares only its prefix.
        /// </summary>
        internal const string AVERAGE_GROUP_PREFIX = "Average";
        internal const string A_SIDE = "A_side";
        internal const string B_SIDE = "B_side";
        internal const string STDDEV_SUFFIX = "_stddev";
        #endregion Average sides

        #region Fluctuation
        internal const string FLUCTUATION_TIME = "Fluctuation_time";
        internal const string FLUCTUATION_SKIP = "Fluctuation_skip";
        internal const string FLUCTUATION_SAMPLES = "Fluctuation_samples";
        internal const string FLUCTUATION_BESSELCOMPENSATION = "Fluctuation_besselcompensation";
        internal const string FLUCTUATION_TOTAL_SAMPLES = "Fluctuation_total_samples";
        #endregion Fluctuation

        #region Fluctuation sides
        internal const string FLUCTUATION_GROUP_PREFIX = "Fluctuation";
        #endregion Fluctuation sides

        #endregion Locals
    }
}
