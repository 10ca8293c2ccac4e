/*
 * Computes a trace's review and live spectra from its pool entry's time data and keeps each frame,
 * its raw samples and their times consistent under one lock. GetNewFrameData reads a requested
 * range and averages its frames through a fresh averager. It caches by range, so repeating the
 * same range returns at once until ClearCache, a frame size change or invalidation resets the
 * cache. GetNewLiveFrameData takes the newest frame-sized block and feeds a persistent averager.
 * The subscription from CreateSubscription only raises LiveDataInvalidated, so the caller must
 * fetch the frame. The frame position methods move start times by hops of frame duration times one
 * minus overlap and clamp them to the signal's span.
 */
using System;
using System.Runtime.Serialization;
using Perception.Components;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.FFT;
using Perception.Interfaces.DisplayLink;
using RecordingInterface;


namespace Perception.SpectralDisplay.Data.Model
{
    internal delegate void TraceEventHandler(SpectralTraceModel itfTrace);

    /// <summary>
    /// A spectral trace: the spectra of its pool entry's time data, computed through Perception.FFT
    /// with the layout's frame size and the spectral setup's window, spectrum type and averaging.
    /// The review spectrum comes from the data of a requested time range, the live spectrum from
    /// the newest frame of a live subscription (or of the recording being written).
    /// </summary>
    internal class SpectralTraceModel : BaseTrace, ISpectralDisplayTrace
    {
        /// <summary>
        /// Guards the frames, sample arrays, their times and the cached range, so a reader never
        /// sees a frame from one request paired with data or times from another.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly IPoolEntryProvider m_poolEntryProvider = new PoolEntryProvider();
        /// <summary>
        /// Kept across live frames and created without averaging and with a count of 10. Its method
        /// is replaced from the setup on each live frame, and its count is set through
        /// AveragingFrameCount.
        /// </summary>
        private readonly SpectrumAverager m_liveAverager = new SpectrumAverager(AverageMethod.None, 10);
        private IPoolEntryEx m_poolEntry;
        /// <summary>
        /// Non-null only while subscribed; SampleRateLive and GetNewLiveFrameData then read from
        /// its data source instead of the pool entry's.
        /// </summary>
        private IPoolEntryOneOutOfNSubscription m_subscription;
        private string m_name = string.Empty;
        private IFFTFrame m_currentFrame;
        private IFFTFrame m_currentFrameLive;
        private double[] m_reviewData;
        private double[] m_liveData;
        private double m_reviewDataStartTime = double.NaN;
        private double m_reviewDataEndTime = double.NaN;
        private double m_liveDataStartTime = double.NaN;
        /// <summary>
        /// Range of the last successful review request. A NaN bound never matches, because requests
        /// with NaN times are rejected before the cache check.
        /// </summary>
        private double m_cachedStart = double.NaN;
        private double m_cachedEnd = double.NaN;
        /// <summary>
        /// Volatile because StopProcessing may set it while a review request runs; checked after
        /// the FFT so a stopped request's result is discarded.
        /// </summary>
        private volatile bool m_stop;
        /// <summary>
        /// When false, new live data raises no LiveDataInvalidated; nothing else here depends on
        /// it.
        /// </summary>
        private bool m_visible = true;

        public SpectralTraceModel(BasePage page) : base(page)
        {
        }

        protected SpectralTraceModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The subscription was created from the pool entry, so it is cancelled before the
                // entry is disposed; the last live frame is kept.
                CancelSubscription(false);
                m_poolEntry?.Dispose();
                m_poolEntry = null;
            }
            base.DisposeInternal(disposing);
        }

        public event EventHandler DataInvalidated;

        public event EventHandler LiveDataInvalidated;

        #region BaseTrace

        public override string Name
        {
            get { return m_name; }
            set
            {
                if (m_name == value)
                {
                    return;
                }
                m_name = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// The name of the data source behind the pool entry; null without one.
        /// </summary>
        public override string DataSourcePath => DataSource?.Name;

        public override string Units => DataSource?.YUnit ?? string.Empty;

        public override double CurrentFrameStartTime => m_currentFrame?.StartTime ?? double.NaN;

        /// <summary>
        /// A frame lasts the reciprocal of its line spacing: a 10 Hz spacing gives 0.1 s, so a
        /// frame starting at 2.0 s ends at 2.1 s.
        /// </summary>
        public override double CurrentFrameEndTime => m_currentFrame == null ? double.NaN : m_currentFrame.StartTime + 1.0 / m_currentFrame.LineSpacing;

        public override double SignalStartTime => DataSource?.Sweeps?.StartTime ?? double.NaN;

        public override double SignalEndTime => DataSource?.Sweeps?.EndTime ?? double.NaN;

        public override double SampleRateReview => TimeDataReader.SampleRate(DataSource);

        /// <summary>
        /// Without a subscription the live rate falls back to the pool entry's rate.
        /// </summary>
        public override double SampleRateLive => m_subscription != null ? TimeDataReader.SampleRate(m_subscription.DataSource) : SampleRateReview;

        internal override void InitializeInternal()
        {
        }

        internal override void SetPoolEntryInternal(string value)
        {
            // The old subscription and its live frame go before the old entry is disposed. An
            // empty or unknown name leaves no entry, so every data request returns false.
            CancelSubscription(true);
            m_poolEntry?.Dispose();
            m_poolEntry = !string.IsNullOrEmpty(value) && m_poolEntryProvider.Exists(value) ? m_poolEntryProvider[value] : null;
            // Clearing the cache makes a request for the same range recompute from the new entry
            // instead of returning the old frame.
            ClearCache();
            // Units come from the entry's data source, so they change with it.
            NotifyPropertyChanged(nameof(Units));
        }

        internal override void SetFrameSize(int value)
        {
            // A new frame size invalidates the cached review spectrum and the averaged live
            // spectra.
            ClearCache();
            m_liveAverager.Reset();
            if (m_subscription != null)
            {
                // An existing subscription is recreated because CreateSubscription sizes its
                // frames and history from FrameSize.
                CancelSubscription(false);
                CreateSubscription();
            }
        }

        internal override void StopProcessing()
        {
            // Only raises the flag; a running GetNewFrameData still finishes its FFT and then
            // returns false without storing the result.
            m_stop = true;
        }

        public override void OnDataInvalidated()
        {
            // The cache is cleared first so a layout or listener asking again for the same range
            // gets a recomputed frame.
            ClearCache();
            BaseLayout?.DataInvalidated();
            DataInvalidated?.Invoke(this, EventArgs.Empty);
        }

        internal override void SetComponentVisible(bool visible)
        {
            m_visible = visible;
        }

        #endregion

        #region Frames

        public IFFTFrame CurrentFrame => m_currentFrame;

        public IFFTFrame CurrentFrameLive => m_currentFrameLive;

        public double[] ReviewData => m_reviewData;

        public double[] LiveData => m_liveData;

        public double ReviewDataStartTime => m_reviewDataStartTime;

        public double ReviewDataEndTime => m_reviewDataEndTime;

        public double LiveDataStartTime => m_liveDataStartTime;

        /// <summary>
        /// Frames shown alone are replayed; averaged ones show the averaging range.
        /// </summary>
        public CursorType FreeCursorType => SpectralSetup?.AveragingEnabled == true ? CursorType.Averaging : CursorType.Replay;

        public CursorType TrackingCursorType => CursorType.Live;

        /// <summary>
        /// Affects only live averaging; review requests take their count from the setup's
        /// AverageFrameCount.
        /// </summary>
        internal int AveragingFrameCount
        {
            get { return m_liveAverager.FrameCount; }
            set { m_liveAverager.FrameCount = value; }
        }

        private IDataSrc DataSource => m_poolEntry?.DataSource;

        private LayoutDataModel Layout => BaseLayout as LayoutDataModel;

        private ISpectralDisplaySpectralSetup SpectralSetup => Layout?.SpectralSetup;

        private SpectralDisplayYAxisStyle YAxisStyle => Layout?.DataModel?.DisplaySetup?.YScale?.Style ?? SpectralDisplayYAxisStyle.Linear;

        private FFTWindow Window => SpectralSetup?.WindowType ?? FFTWindow.Rectangular;

        private SpectrumType SpectrumType => SpectralSetup?.SpectrumType ?? SpectrumType.FFT_Spectrum;

        /// <summary>
        /// The frames a request averages: the setup's count while averaging, else one.
        /// </summary>
        private int AveragedFrames
        {
            get
            {
                var setup = SpectralSetup;
                // The count is at least 1. For example, averaging enabled with a method set and a
                // count of 0 still yields 1.
                return setup != null && setup.AveragingEnabled && setup.Averaging != AverageMethod.None ? Math.Max(1, setup.AverageFrameCount) : 1;
            }
        }

        /// <summary>
        /// A count of 1 means no averaging even with a method set. When the count exceeds 1,
        /// SpectralSetup is known to be non-null.
        /// </summary>
        private AverageMethod AverageMethod => AveragedFrames > 1 ? SpectralSetup.Averaging : AverageMethod.None;

        public bool GetNewFrameData(double startTime, double endTime)
        {
            var source = DataSource;
            if (source == null || double.IsNaN(startTime) || double.IsNaN(endTime))
            {
                return false;
            }
            // The stop flag and progress are reset for each request; the finally block sets
            // progress to 1.0 on every exit, including cache hits and failures.
            m_stop = false;
            ProcessProgress = 0.0;
            try
            {
                lock (m_lock)
                {
                    // A cache hit returns true without reading data or raising notifications.
                    if (m_currentFrame != null && m_cachedStart.Equals(startTime) && m_cachedEnd.Equals(endTime))
                    {
                        return true;
                    }
                }
                var samples = TimeDataReader.Read(source, startTime, endTime, out double first, out double interval);
                int frameSize = FrameSize;
                // A new averager per request makes review averaging start fresh each time. The
                // overlap is 0 without a layout, and lastFrame is the sample offset of the last
                // frame.
                var power = FFTCalculator.AutoPower(samples, frameSize, Layout?.GetOverlap() ?? 0.0, Window,
                    new SpectrumAverager(AverageMethod, AveragedFrames), out int lastFrame);
                // On failure or stop, the previous frame, data and cache stay as they were.
                if (power == null || m_stop)
                {
                    return false;
                }
                // The rate is 1/interval, and the frame starts at its sample offset. For example,
                // first 2.0 s, interval 0.001 s and lastFrame 3072 give 5.072 s.
                var frame = new FFTFrame(power, 1.0 / interval, Window, first + lastFrame * interval, PoolEntry, SpectrumType, YAxisStyle);
                var data = new double[frameSize];
                // Keeps the raw samples of the last frame, the one the spectrum's start time
                // refers to.
                Array.Copy(samples, lastFrame, data, 0, frameSize);
                lock (m_lock)
                {
                    m_currentFrame = frame;
                    m_reviewData = data;
                    m_reviewDataStartTime = first;
                    // The end lies one interval past the last sample: 4096 samples at 0.001 s
                    // starting at 2.0 s end at 6.096 s.
                    m_reviewDataEndTime = first + samples.Length * interval;
                    m_cachedStart = startTime;
                    m_cachedEnd = endTime;
                }
                // Notifications are raised after the lock is released.
                NotifyPropertyChanged(nameof(ReviewData));
                NotifyPropertyChanged(nameof(ReviewDataStartTime));
                NotifyPropertyChanged(nameof(ReviewDataEndTime));
                return true;
            }
            finally
            {
                ProcessProgress = 1.0;
            }
        }

        public bool GetNewLiveFrameData(double startTime)
        {
            // With a subscription the live frame comes from its data; otherwise it comes from the
            // pool entry's recording.
            var source = m_subscription?.DataSource ?? DataSource;
            int frameSize = FrameSize;
            double rate = TimeDataReader.SampleRate(source);
            if (source == null || double.IsNaN(rate))
            {
                return false;
            }
            // Without a subscription only the newest frame of the recording is read.
            double from = m_subscription == null ? SignalEndTime - (frameSize + 1) / rate : double.NaN;
            var samples = TimeDataReader.Read(source, from, double.NaN, out double first, out double interval);
            if (samples.Length < frameSize)
            {
                return false;
            }
            // Only the newest frameSize samples form the live frame.
            int offset = samples.Length - frameSize;
            double frameStart = first + offset * interval;
            // Frames starting before startTime, or not newer than the last live frame, are
            // rejected so the same data is never added to the averager twice.
            if (frameStart < startTime || (!double.IsNaN(m_liveDataStartTime) && frameStart <= m_liveDataStartTime))
            {
                return false;
            }
            var data = new double[frameSize];
            Array.Copy(samples, offset, data, 0, frameSize);
            // The method is re-read from the setup on every frame, so a change in averaging takes
            // effect on the next live frame.
            m_liveAverager.Method = AverageMethod;
            // The single-frame power is added to the persistent averager, and the averaged result
            // becomes the live spectrum.
            var power = m_liveAverager.Add(FFTCalculator.AutoPower(data, FFTCalculator.GetWindow(Window, frameSize)));
            lock (m_lock)
            {
                m_currentFrameLive = new FFTFrame(power, 1.0 / interval, Window, frameStart, PoolEntry, SpectrumType, YAxisStyle);
                m_liveData = data;
                m_liveDataStartTime = frameStart;
            }
            NotifyPropertyChanged(nameof(LiveData));
            NotifyPropertyChanged(nameof(LiveDataStartTime));
            return true;
        }

        /// <summary>
        /// Subscribes to the pool entry's live data (one frame of history); its new data asks
        /// for a new live spectrum.
        /// </summary>
        public bool CreateSubscription()
        {
            // Repeated calls keep the existing subscription.
            if (m_subscription != null)
            {
                return true;
            }
            double rate = SampleRateReview;
            // The history is one frame in seconds, for example 1024 samples at 1000 Hz gives 1.024
            // s; it is 0 when the rate is unknown.
            double history = double.IsNaN(rate) ? 0.0 : FrameSize / rate;
            m_subscription = m_poolEntry?.SubscribeOneOutOfN(FrameSize, MonitorTriggerMode.No, 0.0, history, 1);
            // Without a pool entry there is nothing to subscribe to.
            if (m_subscription == null)
            {
                return false;
            }
            m_subscription.OnDataAdded += OnLiveDataAdded;
            return true;
        }

        public void CancelSubscription(bool removeCurrentFrame)
        {
            var subscription = m_subscription;
            // The field is cleared before the old subscription is torn down, so SampleRateLive and
            // GetNewLiveFrameData stop using it at once.
            m_subscription = null;
            if (subscription != null)
            {
                subscription.OnDataAdded -= OnLiveDataAdded;
                subscription.CancelSubscription();
                subscription.Dispose();
            }
            // Passing false keeps the last live spectrum shown, as frame size changes and disposal
            // do.
            if (removeCurrentFrame)
            {
                lock (m_lock)
                {
                    m_currentFrameLive = null;
                    m_liveData = null;
                    m_liveDataStartTime = double.NaN;
                }
                NotifyPropertyChanged(nameof(LiveData));
            }
        }

        public void DisposeLiveTrace()
        {
            CancelSubscription(true);
            // The averager is also reset, so a later subscription averages from scratch.
            m_liveAverager.Reset();
        }

        public void ResetAverage()
        {
            m_liveAverager.Reset();
        }

        public void ClearCache()
        {
            // Only the cached range is dropped; the current frames and data stay until the next
            // successful request replaces them.
            lock (m_lock)
            {
                m_cachedStart = double.NaN;
                m_cachedEnd = double.NaN;
            }
        }

        private void OnLiveDataAdded(IPoolEntryEx sender, double startTime, double endTime)
        {
            // The reported times are not used; the handler only asks listeners to fetch a new live
            // frame.
            if (m_visible)
            {
                LiveDataInvalidated?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Frame positions

        /// <summary>
        /// The time from a request's start to the end of its last frame: one frame, or the
        /// averaged frames one hop apart.
        /// </summary>
        private double EndOffset(double frameDuration, double overlap)
        {
            // For example, a frame of 0.1 s, 4 averaged frames and overlap 0.5 give 0.1 + 3 × 0.05
            // = 0.25 s.
            return frameDuration + (AveragedFrames - 1) * frameDuration * (1.0 - overlap);
        }

        /// <summary>
        /// Keeps a request of endOffset within the trace's data.
        /// </summary>
        private double Clamp(double startTime, double endOffset)
        {
            // The upper bound is applied first, so the signal start wins when the signal is
            // shorter than endOffset. For example, a signal from 0 to 10 s with endOffset 0.25
            // moves a start of 9.9 to 9.75.
            double last = SignalEndTime - endOffset;
            if (!double.IsNaN(last) && startTime > last)
            {
                startTime = last;
            }
            double first = SignalStartTime;
            // A NaN start is moved to the signal start.
            if (!double.IsNaN(first) && (double.IsNaN(startTime) || startTime < first))
            {
                startTime = first;
            }
            return startTime;
        }

        /// <summary>
        /// While averaging the request starts at the averaging start; the averaging start follows
        /// the request.
        /// </summary>
        public void ManualFrameStart(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap)
        {
            endOffset = EndOffset(frameDuration, overlap);
            // While averaging, a known averaging start overrides the requested start.
            if (AveragedFrames > 1 && !double.IsNaN(averagingStartTime))
            {
                startTime = averagingStartTime;
            }
            startTime = Clamp(startTime, endOffset);
            averagingStartTime = startTime;
        }

        public void ReplayNextStartTime(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap)
        {
            ManualFrameStart(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);
            // Moves by all averaged frames, so the next block follows the last: 4 frames of 0.1 s
            // at overlap 0.5 step 0.2 s. Clamping stops repeated steps at the last full block.
            startTime = Clamp(startTime + AveragedFrames * frameDuration * (1.0 - overlap), endOffset);
            averagingStartTime = startTime;
        }

        public void ReplayPreviousStartTime(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap)
        {
            ManualFrameStart(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);
            // The same step backwards, so repeated calls stop at the signal start.
            startTime = Clamp(startTime - AveragedFrames * frameDuration * (1.0 - overlap), endOffset);
            averagingStartTime = startTime;
        }

        public void FrameEnd(ref double startTime, ref double averagingStartTime, double frameDuration, out double endOffset, double overlap, double dataEndTime)
        {
            endOffset = EndOffset(frameDuration, overlap);
            // Places the end of the last averaged frame at dataEndTime, then keeps the start
            // within the signal.
            startTime = Clamp(dataEndTime - endOffset, endOffset);
            averagingStartTime = startTime;
        }

        /// <summary>
        /// The averaging start while averaging, else the frame's own start.
        /// </summary>
        public double DisplayedStartTime(double startTime, double averagingStartTime)
        {
            return AveragedFrames > 1 ? averagingStartTime : startTime;
        }

        /// <summary>
        /// New review data from startTime to endTime: a display following the newest data
        /// (active) moves to its last frame, any other keeps its frame within the data.
        /// </summary>
        public void UpdateReviewStartTime(double startTime, double endTime, ref double cachedStartTime, ref double cachedAveragingStartTime,
            double frameDuration, bool requestRunning, out bool active, double overlap)
        {
            var layout = BaseLayout;
            // The display counts as following the newest data only while the layout's live state
            // includes Refreshing.
            active = layout != null && (layout.LiveState & SpectralDisplayLiveState.Refreshing) == SpectralDisplayLiveState.Refreshing;
            double endOffset = EndOffset(frameDuration, overlap);
            if (active)
            {
                // With start 0, end 10 and endOffset 0.25, the start becomes 9.75. It never goes
                // before the range start.
                cachedStartTime = Math.Max(startTime, endTime - endOffset);
            }
            else if (double.IsNaN(cachedStartTime) || cachedStartTime < startTime)
            {
                cachedStartTime = startTime;
            }
            else if (cachedStartTime > endTime - endOffset)
            {
                cachedStartTime = Math.Max(startTime, endTime - endOffset);
            }
            // The averaging start is reset to the frame start in every case.
            cachedAveragingStartTime = cachedStartTime;
        }

        #endregion
    }
}
