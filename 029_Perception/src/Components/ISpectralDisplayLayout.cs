namespace Perception.Components
{
    using System;
    using System.Collections.ObjectModel;
    using Perception.Interfaces;
    using Perception.Interfaces.DisplayLink;
    using TimeDisplayLib;
    using Color = System.Windows.Media.Color;
    using Font = System.Drawing.Font;

    /// <summary>
    /// The layout of a spectral display: its pages and traces, the frame shown (start time, size,
    /// duration, limits of the data), the linked time display, cursors, divisions and colours.
    /// </summary>
    public interface ISpectralDisplayLayout : IWPFBaselayout
    {
        ReadOnlyObservableCollection<IWPFBasePage> Pages { get; }

        IWPFBasePage ActivePage { get; set; }

        /// <summary>
        /// The traces the active page shows; empty without one.
        /// </summary>
        ReadOnlyObservableCollection<IWPFBaseTrace> Traces { get; }

        IWPFBaseTrace ActiveTrace { get; }

        RestrictionsType Restrictions { get; set; }

        /// <summary>
        /// The start of the frame requested.
        /// </summary>
        double StartTime { get; set; }

        double StartTimeLimit { get; }

        double EndTimeLimit { get; }

        double FrameDuration { get; }

        double GetOverlap();

        CursorType CurrentCursorType { get; }

        bool UpdateOnAcqChanged { get; }

        ISpectralDisplayTimeReference TimeReference { get; }

        ITimeDisplay LinkedDisplayObject { get; }

        string OverwrittenDisplayName { get; set; }

        bool OngoingRecording { get; set; }

        bool TrackNewestData { get; set; }

        int HorizontalDivisions { get; set; }

        int VerticalDivisions { get; set; }

        Font Font { get; set; }

        Color GridColor { get; }

        Color BackColor { get; }

        Color ForeColor { get; }

        bool GridVisible { get; set; }

        bool ShowControlBar { get; set; }

        /// <summary>
        /// The progress of the frames being processed, 0 to 1 (1: idle).
        /// </summary>
        double LayoutProcessProgress { get; }

        double YAnnoWidthRatio { get; }

        bool StopProcessing { get; set; }

        ReadOnlyObservableCollection<ISpectralDisplayCursor> HorizontalCursors { get; }

        ReadOnlyObservableCollection<ISpectralDisplayCursor> VerticalCursors { get; }

        bool HorizontalCursorsVisible { get; set; }

        bool VerticalCursorsVisible { get; set; }

        /// <summary>
        /// The zoom history of the main plot, the last one last.
        /// </summary>
        ObservableCollection<ZoomRectangle> ZoomValues { get; }

        /// <summary>
        /// The zoom history of the second plot.
        /// </summary>
        ObservableCollection<ZoomRectangle> AltZoomValues { get; }

        event EventHandler ClearYAxisStabilityList;

        void RoundFrequencyScale(ref double dStart, ref double dEnd);

        void RoundScale(ref double dStart, ref double dEnd);

        void SynchronizeLinkedCursors();

        void SetDisplaySetup(ISpectralDisplaySetup displaySetup);

        void SetSpectralSetup(ISpectralDisplaySpectralSetup spectralSetup);
    }
}
