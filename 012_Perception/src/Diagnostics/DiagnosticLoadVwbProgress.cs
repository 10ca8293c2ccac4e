using System.Diagnostics;

namespace Perception.Diagnostics
{
    /// <summary>
    /// The fine-grained steps of loading and clearing a workbench (sheets added, restored,
    /// disposed), written to the program's log under their category so that a load that hangs
    /// shows where.
    /// </summary>
    internal static class DiagnosticLoadVwbProgress
    {
        public static void NotifyExtendedProgress(VwbProgressCategory category, string text)
        {
            Trace.TraceInformation("LoadVwb [{0}] {1}", category, text);
        }
    }
}
