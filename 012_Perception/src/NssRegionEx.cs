namespace Perception
{
    /// <summary>
    /// Combinations of workbench regions.
    /// </summary>
    internal static class NssRegionEx
    {
        /// <summary>
        /// The regions of a saved workbench: acquisition, workbooks, settings, recording setup,
        /// hardware configuration, sensor database and restrictions (what Vwb.SaveAs writes).
        /// </summary>
        public const NssRegion Save_All = NssRegion.Acquisition | NssRegion.Workbench | NssRegion.Settings | NssRegion.Recording |
                                          NssRegion.HardwareConfig | NssRegion.SensorDatabase | NssRegion.Restrictions;
    }
}
