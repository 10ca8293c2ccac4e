/*
 * Keeps FFT spectrum settings such as spectrum type, window and averaging parameters, and derives
 * span, line count, resolution, frame time and averaging end time from the attached layout's
 * sample rate and frame size. Derived values start as NaN and are computed on first read; they are
 * recomputed when the layout reports a FrameSize or SampleRate change through the handler that
 * SetDisplayLayout hooks. Changes that invalidate running averages make every spectral page of the
 * layout reset its average. Serialization stores the settings but not the layout link, so the
 * owner must call SetDisplayLayout again after loading.
 */
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.DataSrc.Core;
using Perception.FFT;
using Perception.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace Perception.SpectralDisplay.Data.Model
{
    internal class SpectralSetupDataModel : PropertyChanged, ISpectralDisplaySpectralSetup, INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// Built on the first read of AllowedFrameSizes and then shared by all instances.
        /// </summary>
        private static List<int> s_lstAllowedFrameSizes;

        //Instance fields
        private SpectrumType m_SpectrumType;
        private FFTWindow m_WindowType = FFTWindow.Hamming;
        /// <summary>
        /// NaN means "not derived yet"; the getters fill these from the layout when it is attached,
        /// and otherwise keep returning NaN.
        /// </summary>
        private double m_frequencySpan = double.NaN;
        private double m_resolution = double.NaN;
        /// <summary>
        /// Unlike span and resolution this is not derived lazily, so 2048 stays until a FrameSize
        /// or SampleRate change runs SetNumberOfLines.
        /// </summary>
        private int m_numberOfLines = 2048;
        private double m_frameTime = double.NaN;
        private AverageMethod m_Averaging = AverageMethod.Exponential;

        private bool m_AveragingEnabled;
        /// <summary>
        /// A NaN start time is replaced by the active trace's SignalStartTime on the first read
        /// made while a layout and a trace exist.
        /// </summary>
        private double m_dAveraging_StartTime = double.NaN;
        private double m_dAveraging_EndTime = double.NaN;
        private double m_dAveraging_Overlap;
        /// <summary>
        /// The setter clamps this to at least 1.
        /// </summary>
        private int m_lAverageFrameCount = 10;

        private RestrictionsType _restrictionsType;

        //Serialization strings
        private const string c_SpectrumType = "SpectrumType";
        private const string c_WindowType = "WindowType";
        private const string c_frequencySpan = "FrequencySpan";
        private const string c_resolution = "Resolution";
        private const string c_numberOfLines = "NumberOfLines";
        private const string c_frameTime = "FrameTime";
        private const string c_AveragingEnabled = "AveragingEnabled";
        private const string c_Averaging = "Averaging";
        private const string c_Averaging_StartTime = "Averaging_StartTime";
        private const string c_Averaging_EndTime = "Averaging_EndTime";
        private const string c_Averaging_Overlap = "Averaging_Overlap";
        private const string c_AverageFrameCount = "AverageFrameCount";
        private const string c_Restrictions = "Restrictions";

        public SpectralSetupDataModel()
        {
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Passing null detaches OnLayoutChanged from the current layout and clears the
                // reference.
                SetDisplayLayout(null);
            }
            base.DisposeInternal(disposing);
        }

        protected SpectralSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            // Field initializers have already run when this constructor starts, so the second
            // arguments carry the defaults, for example Hamming and 2048; enums travel as ints and
            // are cast back.
            m_SpectrumType = (SpectrumType)info.GetValue(c_SpectrumType, (int)m_SpectrumType);
            m_WindowType = (FFTWindow)info.GetValue(c_WindowType, (int)m_WindowType);
            m_frequencySpan = info.GetValue(c_frequencySpan, m_frequencySpan);
            m_resolution = info.GetValue(c_resolution, m_resolution);
            m_numberOfLines = info.GetValue(c_numberOfLines, m_numberOfLines);
            m_frameTime = info.GetValue(c_frameTime, m_frameTime);
            m_AveragingEnabled = info.GetValue(c_AveragingEnabled, m_AveragingEnabled);
            m_Averaging = (AverageMethod)info.GetValue(c_Averaging, (int)m_Averaging);
            m_dAveraging_StartTime = info.GetValue(c_Averaging_StartTime, m_dAveraging_StartTime);
            m_dAveraging_EndTime = info.GetValue(c_Averaging_EndTime, m_dAveraging_EndTime);
            m_dAveraging_Overlap = info.GetValue(c_Averaging_Overlap, m_dAveraging_Overlap);
            m_lAverageFrameCount = info.GetValue(c_AverageFrameCount, m_lAverageFrameCount);
            _restrictionsType = info.GetValue(c_Restrictions, _restrictionsType);
        }

        /// <summary>
        /// Mirrors the deserialization constructor key for key; the layout reference is not
        /// written.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_SpectrumType, (int)m_SpectrumType);
            info.AddValue(c_WindowType, (int)m_WindowType);
            info.AddValue(c_frequencySpan, m_frequencySpan);
            info.AddValue(c_resolution, m_resolution);
            info.AddValue(c_numberOfLines, m_numberOfLines);
            info.AddValue(c_frameTime, m_frameTime);
            info.AddValue(c_AveragingEnabled, m_AveragingEnabled);
            info.AddValue(c_Averaging, (int)m_Averaging);
            info.AddValue(c_Averaging_StartTime, m_dAveraging_StartTime);
            info.AddValue(c_Averaging_EndTime, m_dAveraging_EndTime);
            info.AddValue(c_Averaging_Overlap, m_dAveraging_Overlap);
            info.AddValue(c_AverageFrameCount, m_lAverageFrameCount);
            info.AddValue(c_Restrictions, _restrictionsType);
        }

        ISpectralDisplayLayout _displayLayout;

        /// <summary>
        /// The old layout is unhooked before the field is replaced, so only the newest layout
        /// drives recomputation; null is accepted and leaves nothing hooked.
        /// </summary>
        public void SetDisplayLayout(ISpectralDisplayLayout layout)
        {
            UnhookPropertyChanged(_displayLayout, OnLayoutChanged);
            _displayLayout = layout;
            HookPropertyChanged(_displayLayout, OnLayoutChanged);
        }

        /// <summary>
        /// Gets or sets the spectrum type.
        /// </summary>
        public SpectrumType SpectrumType
        {
            get
            {
                return m_SpectrumType;
            }
            set
            {
                if (m_SpectrumType == value) return;
                m_SpectrumType = value;

                // Accumulated averages were built with the old spectrum type, so they are
                // discarded, but only while averaging is on.
                if (AveragingEnabled)
                    ResetAverageAndClearCache();

                NotifyPropertyChanged(c_SpectrumType);
            }
        }


        /// <summary>
        /// Gets or sets the frequency span.
        /// </summary>
        public double FrequencySpan
        {
            get
            {
                // Derived as SampleRate / 2, for example 51200 gives 25600; without a layout the
                // value stays NaN and is retried on every read.
                if (double.IsNaN(m_frequencySpan))
                    SetFrequencySpan();
                return m_frequencySpan;
            }
            set
            {
                if (m_frequencySpan == value) return;
                m_frequencySpan = value;
                NotifyPropertyChanged(c_frequencySpan);
            }
        }

        /// <summary>
        /// Gets or sets the frequency resolution.
        /// </summary>
        public double Resolution
        {
            get
            {
                // Derived as SampleRate / FrameSize, rounded to two decimals away from zero, for
                // example 51200 / 1024 gives 50.
                if (double.IsNaN(m_resolution))
                    SetResolution();
                return m_resolution;
            }
            set
            {
                if (m_resolution == value) return;
                m_resolution = value;
                NotifyPropertyChanged(c_resolution);
            }
        }

        /// <summary>
        /// Gets or sets the number of line.
        /// </summary>
        public int NumberOfLines
        {
            get
            {
                return m_numberOfLines;
            }
            set
            {
                if (m_numberOfLines == value) return;
                m_numberOfLines = value;
                NotifyPropertyChanged(c_numberOfLines);
            }
        }

        /// <summary>
        /// Gets the collection of allowed Frame Sizes: the powers of 2 from 2^8 to 2^20.
        /// </summary>
        public static List<int> AllowedFrameSizes
        {
            get
            {
                // Holds 1 << 8 through 1 << 20, that is 13 sizes from 256 to 1048576.
                if (s_lstAllowedFrameSizes == null)
                {
                    s_lstAllowedFrameSizes = new List<int>();
                    for (int i = 8; i <= 20; i++)
                    {
                        s_lstAllowedFrameSizes.Add(1 << i);
                    }
                }
                return s_lstAllowedFrameSizes;
            }
        }

        /// <summary>
        /// Gets or sets the frame time.
        /// </summary>
        public double FrameTime
        {
            get
            {
                // Derived as FrameSize / SampleRate, the duration of one frame.
                if (double.IsNaN(m_frameTime))
                    SetFrameTime();

                return m_frameTime;
            }
            set
            {
                if (m_frameTime == value) return;
                m_frameTime = value;
                NotifyPropertyChanged(c_frameTime);
            }
        }

        public FFTWindow WindowType
        {
            get
            {
                return m_WindowType;
            }
            set
            {
                if (m_WindowType == value) return;
                m_WindowType = value;

                // A different window changes every frame's spectrum, so existing averages are
                // dropped when averaging is on.
                if (AveragingEnabled)
                    ResetAverageAndClearCache();

                NotifyPropertyChanged(c_WindowType);
            }
        }

        #region Averaging

        /// <summary>
        /// Gets or sets the averaging.
        /// </summary>
        /// <value>The averaging.</value>
        public bool AveragingEnabled
        {
            get
            {
                return m_AveragingEnabled;
            }
            set
            {
                // Toggling neither resets the pages' averages nor recomputes the end time.
                if (m_AveragingEnabled == value) return;
                m_AveragingEnabled = value;
                NotifyPropertyChanged(c_AveragingEnabled);
            }
        }

        public AverageMethod Averaging
        {
            get
            {
                return m_Averaging;
            }
            set
            {
                // SetAveraging stores the method and resets all page averages whatever the new
                // method is; UpdateAveragingSetup then recomputes the end time only for
                // non-exponential methods.
                if (m_Averaging == value) return;
                SetAveraging(value);
                UpdateAveragingSetup();
                NotifyPropertyChanged(c_Averaging);
            }
        }

        /// <summary>
        /// Unlike the Averaging_StartTime setter, this passes true, so pages are reset whenever the
        /// method lacks the Exponential flag; there is no equality check, so it always notifies.
        /// </summary>
        public void UpdateAndResetAverageStartTime(double averageStartTime)
        {
            m_dAveraging_StartTime = averageStartTime;
            UpdateAveragingSetup(true);
            NotifyPropertyChanged(c_Averaging_StartTime);
        }

        /// <summary>
        /// Gets or sets the averaging start time.
        /// </summary>
        /// <value>The averaging start time.</value>
        public double Averaging_StartTime
        {
            get
            {
                // The trace start is cached, so a later ActiveTrace change does not alter a start
                // time that was already read.
                if (_displayLayout != null)
                {
                    if (double.IsNaN(m_dAveraging_StartTime))
                    {
                        var trace = _displayLayout.ActiveTrace;
                        if (trace != null)
                            m_dAveraging_StartTime = trace.SignalStartTime;
                    }
                }
                return m_dAveraging_StartTime;
            }
            set
            {
                m_dAveraging_StartTime = value;
                UpdateAveragingSetup();
                NotifyPropertyChanged(c_Averaging_StartTime);
            }
        }

        /// <summary>
        /// Gets or sets the averaging end time.
        /// </summary>
        /// <value>The averaging end time.</value>
        public double Averaging_EndTime
        {
            get
            {
                // Caches the first non-NaN result; while a layout, page or trace is missing, every
                // read recalculates.
                if (double.IsNaN(m_dAveraging_EndTime))
                    m_dAveraging_EndTime = CalculateAveragingEndTime();
                return m_dAveraging_EndTime;
            }
            set
            {
                // Because NaN never equals NaN, the equality test alone would not catch
                // NaN-to-NaN; && binds before ||, so the check reads as (both NaN) or (equal).
                if (double.IsNaN(value) && double.IsNaN(m_dAveraging_EndTime) || m_dAveraging_EndTime == value) return;
                m_dAveraging_EndTime = value;
                NotifyPropertyChanged(c_Averaging_EndTime);
            }
        }

        /// <summary>
        /// Gets or sets the averaging overlap.
        /// </summary>
        /// <value>The averaging overlap.</value>
        public double Averaging_Overlap
        {
            get
            {
                return m_dAveraging_Overlap;
            }
            set
            {
                // Values of 1 or more are ignored silently, because the frame step in
                // CalculateAveragingEndTime uses (1 - overlap), which would become zero or
                // negative.
                if (value >= 1) return;
                if (value == m_dAveraging_Overlap) return;
                // Pages are reset before the value is stored; SetAveragingOverlap may reset them
                // again for non-exponential methods.
                ResetAverageAndClearCache();
                SetAveragingOverlap(value);
                NotifyPropertyChanged(c_Averaging_Overlap);
            }
        }

        /// <summary>
        /// Gets or sets the average frame count.
        /// </summary>
        public int AverageFrameCount
        {
            get
            {
                return m_lAverageFrameCount;
            }
            set
            {
                // Zero and negative counts become 1 before the comparison, so setting 0 when the
                // count is already 1 does nothing.
                value = Math.Max(1, value);
                if (m_lAverageFrameCount == value) return;
                ResetAverageAndClearCache();
                SetAveragingFrameCount(value);
                NotifyPropertyChanged(c_AverageFrameCount);
            }
        }

        /// <summary>
        /// Gets or sets the restrictions type.
        /// </summary>
        public RestrictionsType Restictions
        {
            get
            {
                return _restrictionsType;
            }
            set
            {
                if (_restrictionsType == value) return;
                _restrictionsType = value;
                NotifyPropertyChanged(nameof(Restictions));
            }
        }

        /// <summary>
        /// Updates the averaging setup, in particular, the averaging end time.
        /// </summary>
        public void UpdateAveragingSetup(bool AlwaysResetAverage = false)
        {
            // AverageMethod is tested as a flag: if the Exponential bit is set, the method returns
            // at once with no reset and no end-time update; otherwise it resets only if asked and
            // then recomputes the end time.
            if ((Averaging & AverageMethod.Exponential) != AverageMethod.Exponential)
            {
                if (AlwaysResetAverage)
                    ResetAverageAndClearCache();
            }
            else
                return;

            SetAveragingEndTime();
        }

        #endregion

        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both inputs feed every derived value, so all are recomputed together;
                // NumberOfLines is set and notified here too.
                case "FrameSize":
                case "SampleRate":                    
                    SetFrequencySpan();
                    SetNumberOfLines();
                    SetResolution();
                    SetFrameTime();
                    // SetAveragingEndTime goes through the Averaging_EndTime setter, which sends
                    // its own notification; unlike UpdateAveragingSetup, this runs for every
                    // averaging method.
                    SetAveragingEndTime();
                    NotifyPropertyChanged(c_frequencySpan);
                    NotifyPropertyChanged(c_numberOfLines);
                    NotifyPropertyChanged(c_resolution);
                    NotifyPropertyChanged(c_frameTime);
                    break;
                // Only notifications are raised; cached start and end values are not cleared, so
                // listeners re-read the same values unless those values are still NaN.
                case "ActiveTrace":
                    NotifyPropertyChanged(c_Averaging_StartTime);
                    NotifyPropertyChanged(c_Averaging_EndTime);
                    break;
            }
        }

        /// <summary>
        /// Example: start 0, SampleRate 1000, FrameSize 1000 gives 1 s per frame; with 10 frames
        /// and overlap 0.5, end = 0 + 1 + 9 * 1 * 0.5 = 5.5, which is 5500 samples.
        /// </summary>
        private double CalculateAveragingEndTime()
        {
            if (_displayLayout == null)
                return double.NaN;

            // Each missing piece returns NaN, which the Averaging_EndTime getter treats as "try
            // again on the next read".
            IWPFBasePage page = _displayLayout.ActivePage;
            if (page == null)
                return double.NaN;

            if (page.ActiveTrace == null)
                return double.NaN;

            // Reading the property, not the field, lets a NaN start be filled from the active
            // trace first.
            double start = Averaging_StartTime;
            if (double.IsNaN(start))
                return double.NaN;

            double sampleRate = _displayLayout.SampleRate;
            double timePerFrame = _displayLayout.FrameSize * (1.0 / sampleRate);
            double end = start + timePerFrame + (AverageFrameCount - 1) * timePerFrame * (1.0 - Averaging_Overlap);

            //adjust to "on sample" time.
            double duration = (end - start) * sampleRate;
            // The cast to long truncates, so the end is moved back to the last whole sample after
            // the start.
            long samples = (long)duration;
            end = start + ((double)samples) / sampleRate;
            return end;
        }

        /// <summary>
        /// Callers through the interface reach the same page reset used internally.
        /// </summary>
        void ISpectralDisplaySpectralSetup.ResetAverage()
        {
            ResetAverageAndClearCache();
        }

        private void ResetAverageAndClearCache()
        {
            // Without a layout or a page list there is nothing to reset; pages that are not
            // SpectralPageDataModel hold no averages and are skipped.
            var pages = _displayLayout?.Pages;
            if (pages == null)
                return;

            foreach (BasePage page in pages)
            {
                if (page is SpectralPageDataModel spectralPageModel)
                    spectralPageModel.ResetAverageAndClearCache();
            }
        }

        /// <summary>
        /// Sets the averaging.
        /// </summary>
        /// <param name="Average">The average.</param>
        private void SetAveraging(AverageMethod Average)
        {
            m_Averaging = Average;
            ResetAverageAndClearCache();
        }

        /// <summary>
        /// Sets the averaging overlap.
        /// </summary>
        /// <param name="value">The value.</param>
        private void SetAveragingOverlap(double value)
        {
            m_dAveraging_Overlap = value;
            UpdateAveragingSetup(true);
        }

        /// <summary>
        /// Sets the frame count for the average.
        /// </summary>
        /// <param name="value"></param>
        private void SetAveragingFrameCount(int value)
        {
            // The count is stored even when there is no layout, but the early return below then
            // also skips the end-time update.
            m_lAverageFrameCount = value;
            //Push the average frame count to all the spectral pages.
            var pages = _displayLayout?.Pages;
            if (pages == null)
                return;
            foreach (BasePage page in pages)
            {
                if (page is SpectralPageDataModel spectralPageModel)
                    spectralPageModel.SetAveragingFrameCount(value);
            }
            // Runs after the pages hold the new count, so the recomputed end time uses the same
            // count the pages use.
            UpdateAveragingSetup();
        }

        private void SetFrequencySpan()
        {
            // Without a layout the old value is kept, so a NaN stays NaN.
            if (_displayLayout == null)
            {
                return;
            }
            m_frequencySpan = _displayLayout.SampleRate / 2;
        }

        private void SetNumberOfLines()
        {
            if (_displayLayout == null)
            {
                return;
            }
            // For example, FrameSize 4096 gives 2048 lines.
            m_numberOfLines = _displayLayout.FrameSize / 2;
        }

        private void SetResolution()
        {
            if (_displayLayout == null)
            {
                return;
            }
            m_resolution = Math.Round(_displayLayout.SampleRate / _displayLayout.FrameSize, 2, MidpointRounding.AwayFromZero);
        }

        private void SetFrameTime()
        {
            if (_displayLayout == null)
            {
                return;
            }
            m_frameTime = _displayLayout.FrameSize / _displayLayout.SampleRate;
        }

        private void SetAveragingEndTime()
        {
            // Goes through the property setter, so a notification is raised only when the value
            // actually changes.
            Averaging_EndTime = CalculateAveragingEndTime();
        }
    }
}
