using System;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Values are flags so Aborting can be combined with the current stage.
    /// </summary>
    [Flags]
    public enum ProgressState
    {
        Initializing = 1,
        Processing = 2,
        Aborting = 16,
        Finished = 256,
        /// <summary>Set together with Finished when the merge failed; Error tells why.</summary>
        Error = 512
    }
}
