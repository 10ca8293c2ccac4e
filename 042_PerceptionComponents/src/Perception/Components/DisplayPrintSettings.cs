namespace Perception.Components
{
    /// <summary>
    /// What a display shows besides its traces, kept while it is printed.
    /// </summary>
    internal sealed class DisplayPrintSettings : IDisplaySettings
    {
        public DisplayPrintSettings(bool showHeader, bool cursorWindowShowing, bool statisticsWindowShowing)
        {
            ShowHeader = showHeader;
            CursorWindowShowing = cursorWindowShowing;
            StatisticsWindowShowing = statisticsWindowShowing;
        }

        public bool ShowHeader { get; }

        public bool CursorWindowShowing { get; }

        public bool StatisticsWindowShowing { get; }
    }
}
