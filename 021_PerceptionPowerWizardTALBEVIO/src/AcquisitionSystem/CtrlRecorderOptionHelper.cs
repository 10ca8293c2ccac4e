using System.Linq;
using Perception.ILO.Engine;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Whether a recorder carries an option, as the engine reports the options installed on it.
    /// </summary>
    internal static class CtrlRecorderOptionHelper
    {
        internal static bool IsOptionEnabled(CtrlRecorder recorder, CtrlRecorderOption option)
        {
            return recorder.Options.Contains(option);
        }
    }
}
