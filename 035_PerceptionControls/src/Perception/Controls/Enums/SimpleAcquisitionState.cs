namespace Perception.Controls.Enums
{
    /// <summary>
    /// The acquisition state of the whole system as the user sees it.
    /// </summary>
    public enum SimpleAcquisitionState
    {
        NotAcquiring,
        Previewing,
        /// <summary>
        /// A recording held in pause (the engine acquires without storing).
        /// </summary>
        Paused,
        /// <summary>
        /// Recording under the conditional start/stop control.
        /// </summary>
        Recording,
        /// <summary>
        /// Recording that the user started.
        /// </summary>
        RecordingManual
    }
}
