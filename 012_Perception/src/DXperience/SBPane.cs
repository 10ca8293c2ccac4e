namespace Perception.DXperience
{
    /// <summary>
    /// The status bar panes whose text the workbook sets, by their StatusBar pane ids.
    /// </summary>
    internal static class SBPane
    {
        /// <summary>
        /// The name of the active recording: the value pane beside its caption.
        /// </summary>
        public const int ACTIVE_RECORDING = StatusBar.PANE_ID_ACTIVE_RECORDING_VALUE;
    }
}
