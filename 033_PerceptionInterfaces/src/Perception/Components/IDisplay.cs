namespace Perception.Components
{
    using System.Collections.Generic;

    /// <summary>
    /// A display component (time display of recordings and live data).
    /// </summary>
    public interface IDisplay : ISheetComponent
    {
        bool CursorWindowShowing { get; set; }

        bool StatisticsWindowShowing { get; set; }

        /// <summary>
        /// The time of the live data in seconds.
        /// </summary>
        double TimeLive { set; }

        /// <summary>
        /// Shows the named recordings; ReferenceName is the recording the others line up with.
        /// </summary>
        bool LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning);
    }
}
