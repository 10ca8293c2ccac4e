namespace Perception.PowerWizard
{
    /// <summary>
    /// Shows a measurement point's name as the classic (legacy) setup of the given kind named it.
    /// Names are kept as they are when both kinds name alike; the cycle detector is the one kind.
    /// </summary>
    internal static class PWLegacyMPNameHelper
    {
        internal enum LegacyTypeMap
        {
            Cycle_Detector
        }

        internal static string LegacyRemap(LegacyTypeMap from, LegacyTypeMap to, string measurementPointName)
        {
            return measurementPointName;
        }
    }
}
