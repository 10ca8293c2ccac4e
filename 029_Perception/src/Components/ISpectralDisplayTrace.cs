namespace Perception.Components
{
    using System;
    using Perception.FFT;
    using Perception.Interfaces;
    using Color = System.Windows.Media.Color;

    /// <summary>
    /// A trace of a spectral display: the spectrum of its pool entry's time data at the frame
    /// requested (review) and at the newest data (live), and where its frames lie in time.
    /// Frame positions: a request runs from startTime to startTime + endOffset, the last frame
    /// of it (the one the cursor shows) starts at startTime + endOffset - frameDuration; while
    /// averaging, the request starts at the averaging start.
    /// </summary>
    public interface ISpectralDisplayTrace : IWPFBaseTrace
    {
        string Units { get; }

        Color PrimaryColor { get; set; }

        /// <summary>
        /// The spectrum of the last review request; null before one.
        /// </summary>
        IFFTFrame CurrentFrame { get; }

        /// <summary>
        /// The spectrum of the newest live data; null before any.
        /// </summary>
        IFFTFrame CurrentFrameLive { get; }

        /// <summary>
        /// The time data of the last review frame.
        /// </summary>
        double[] ReviewData { get; }

        /// <summary>
        /// The time data of the last live frame.
        /// </summary>
        double[] LiveData { get; }

        double ReviewDataStartTime { get; }

        double ReviewDataEndTime { get; }

        double LiveDataStartTime { get; }

        CursorType FreeCursorType { get; }

        CursorType TrackingCursorType { get; }

        /// <summary>
        /// Raised when the review data must be requested again.
        /// </summary>
        event EventHandler DataInvalidated;

        /// <summary>
        /// Raised when the live data must be requested again.
        /// </summary>
        event EventHandler LiveDataInvalidated;

        /// <summary>
        /// Computes CurrentFrame from the time data from startTime to endTime; false without data.
        /// </summary>
        bool GetNewFrameData(double startTime, double endTime);

        /// <summary>
        /// Computes CurrentFrameLive from the newest frame of live data after startTime; false
        /// without new data.
        /// </summary>
        bool GetNewLiveFrameData(double startTime);

        bool CreateSubscription();

        void CancelSubscription(bool removeCurrentFrame);

        void DisposeLiveTrace();

        void ResetAverage();

        void ClearCache();

        void ManualFrameStart(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap);

        void ReplayNextStartTime(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap);

        void ReplayPreviousStartTime(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap);

        void FrameEnd(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap, double dataEndTime);

        double DisplayedStartTime(double startTime, double averagingStartTime);

        void UpdateReviewStartTime(double startTime, double endTime, ref double cachedStartTime, ref double cachedAveragingStartTime,
            double frameDuration, bool requestRunning, out bool active, double overlap);
    }
}
