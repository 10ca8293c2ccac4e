using System;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Tells the kinds of recorder apart by the recorder type the engine reports.
    /// </summary>
    internal static class RecorderTypeHelper
    {
        /// <summary>
        /// A CAN bus recorder names the bus in its type (e.g. "GN-CAN"); its channels carry bus
        /// signals.
        /// </summary>
        internal static bool IsCANBusRecorder(string recorderType)
        {
            return !string.IsNullOrEmpty(recorderType) && recorderType.IndexOf("CAN", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
