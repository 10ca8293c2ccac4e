using Perception.ILO.Engine;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// The installable options of a recorder the wizard asks about.
    /// </summary>
    internal enum CtrlRecorderOption
    {
        icrcoWmt
    }

    /// <summary>
    /// Whether a recorder carries an option. The engine reports no options for its recorders (its
    /// recorder object has none to list), so none is enabled, and a recorder is allowed by its part
    /// number or type (RecorderObserver.IsRecorderAllowed).
    /// </summary>
    internal static class CtrlRecorderOptionHelper
    {
        internal static bool IsOptionEnabled(CtrlRecorder recorder, CtrlRecorderOption option)
        {
            return false;
        }
    }
}
