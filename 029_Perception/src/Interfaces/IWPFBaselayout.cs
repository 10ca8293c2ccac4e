namespace Perception.Interfaces
{
    using System;
    using System.ComponentModel;
    using Perception.Interfaces.DisplayLink;

    /// <summary>
    /// The layout of a spectral display as its pages, traces and requests see it: the frame size
    /// and the sample rate of the traces, the linked time display and the live state.
    /// </summary>
    public interface IWPFBaselayout : INotifyPropertyChanged, IDisposable
    {
        string LayoutID { get; set; }

        /// <summary>
        /// The samples of a frame.
        /// </summary>
        int FrameSize { get; set; }

        /// <summary>
        /// The sample rate of the active trace's data; NaN without one.
        /// </summary>
        double SampleRate { get; }

        /// <summary>
        /// The trace the sample rate comes from; null without one.
        /// </summary>
        IWPFBaseTrace SampleRateSource { get; }

        /// <summary>
        /// The user name of the linked time display; empty for none.
        /// </summary>
        string LinkedDisplay { get; set; }

        SpectralDisplayLiveBehaviour LiveBehaviour { get; set; }

        SpectralDisplayLiveState LiveState { get; }

        /// <summary>
        /// The start of the frame as the display shows it (the averaging start while averaging).
        /// </summary>
        double DisplayedStartTime { get; set; }

        /// <summary>
        /// While set, no frames are requested.
        /// </summary>
        bool PreventUpdates { get; set; }
    }
}
