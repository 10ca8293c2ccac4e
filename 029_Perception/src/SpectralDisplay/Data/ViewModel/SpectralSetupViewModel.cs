namespace Perception.SpectralDisplay.Data.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Perception.Components;
    using Perception.Controls.Generic;
    using Perception.Core.Conversion;
    using Perception.Core.Property;
    using Perception.FFT;
    using Perception.Interfaces;
    using Perception.Interfaces.DisplayLink;
    using Perception.SpectralDisplay.Data.Model;

    /// <summary>
    /// View model for the spectral resolution setup items.
    /// </summary>
    public class SpectralSetupViewModel : PropertyChanged
    {
        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        private readonly IWPFBaselayout _layout;
        private List<double> m_AllowedResolutions;
        private List<int> m_AllowedNumberOfLines;
        private BitmapSource m_VistaInformation;
        private BitmapSource m_ImgLink;
        private AverageMethod m_LastAveragingMethod = AverageMethod.Exponential;
        /// <summary>
        /// Initializes a new instance of the <see cref="SpectralSetupViewModel"/> class.
        /// </summary>
        /// <param name="spectralSetup">The spectral set up.</param>
        /// <param name="layout">The layout.</param>
        public SpectralSetupViewModel(ISpectralDisplaySpectralSetup spectralSetup, IWPFBaselayout layout)
        {
            // The setup and layout are held for the lifetime of this view model, and their change
            // events are forwarded through the hooks below.
            _spectralSetup = spectralSetup;
            _layout = layout;
            // Hooks are removed in DisposeInternal. Without that, the setup and layout would keep
            // this view model alive through their event handlers.
            HookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
            HookPropertyChanged(_layout, OnLayoutChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
                UnhookPropertyChanged(_layout, OnLayoutChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Available spectra.
        /// </summary>
        public Dictionary<SpectrumType, string> Spectra => SpectralConstants.SpectrumTypes;

        /// <summary>
        /// Gets or sets the type of the spectrum.
        /// </summary>
        /// <value>The type of the spectrum.</value>
        public SpectrumType SpectrumType
        {
            get => _spectralSetup.SpectrumType;
            set => _spectralSetup.SpectrumType = value;
        }

        /// <summary>
        /// Available windows.
        /// </summary>
        public Dictionary<FFTWindow, string> Windows => SpectralConstants.WindowTypes;

        /// <summary>
        /// Gets or sets the type of the window.
        /// </summary>
        /// <value>The type of the window.</value>
        public FFTWindow WindowType
        {
            get => _spectralSetup.WindowType;
            set => _spectralSetup.WindowType = value;
        }

        /// <summary>
        /// Gets the frequency units.
        /// </summary>
        /// <value>The units.</value>
        public string Units => "Hz";

        /// <summary>
        /// Gets the sample rate source.
        /// </summary>
        /// <value>The sample rate source.</value>
        public string SampleRateSource
        {
            get
            {
                // The layout may have no sample rate source yet, and the bound text is then null
                // instead of a partial label.
                if (_layout == null || _layout.SampleRateSource == null)
                {
                    return null;
                }
                return "Trace: " + _layout.SampleRateSource.Name;
            }
        }

        /// <summary>
        /// Gets the sample rate in Hz
        /// </summary>
        /// <value>The sample rate in Hz or InvalidValue if no trace has a sample rate.</value>
        public string SampleRate
        {
            get
            {
                // A NaN sample rate means no trace supplies one, so the invalid marker is shown
                // instead of a formatted number.
                if (double.IsNaN(_layout.SampleRate))
                {
                    return FloatingPoint.InvalidValue;
                }
                return FloatingPoint.ConvertDoubleToString(_layout.SampleRate, 4, Units) + Units;
            }
        }

        /// <summary>
        /// Gets a value whether the sample rate is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the sample rate is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool SampleRateEnabled => !double.IsNaN(_layout.SampleRate);

        /// <summary>
        /// Gets or sets the frequency span in Hz.
        /// </summary>
        /// <value>The frequency span in Hz or InvalidValue if no trace has a sample rate.</value>
        public string FrequencySpan
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                {
                    return FloatingPoint.InvalidValue;
                }
                // The span is shown with four significant digits and the unit appended, for
                // example 5000 becomes a string ending in "Hz".
                return FloatingPoint.ConvertDoubleToString(_spectralSetup.FrequencySpan, 4, Units) + Units;
            }
            set 
            {
                // The unit suffix is stripped before parsing, so both "5000" and "5000Hz" are
                // accepted. Text that still is not a number makes double.Parse throw.
                string str = value.Replace(Units, "");
                _spectralSetup.FrequencySpan = double.Parse(str);
            }
        }

        /// <summary>
        /// Gets the allowed resolutions.
        /// </summary>
        /// <value>The allowed resolutions.</value>
        public List<double> AllowedResolutions
        {
            get
            {
                // The list is built once per sample rate and holds one entry per allowed frame
                // size, in the same order. For example, 10000 Hz with frame size 1024 gives 9.77
                // Hz.
                if (m_AllowedResolutions == null)
                {
                    m_AllowedResolutions = new List<double>();
                    foreach (int frameSize in AllowedFrameSizes)
                    {
                        // A NaN sample rate fills the list with NaN, so IndexOf never matches, and
                        // the Resolution setter falls back to index 0.
                        m_AllowedResolutions.Add(Math.Round(_layout.SampleRate / frameSize, 2, MidpointRounding.AwayFromZero));
                    }
                }
                return m_AllowedResolutions;
            }
            // Any assignment, whatever the value, only clears the cache, so the next read rebuilds
            // it from the current sample rate.
            set => m_AllowedResolutions = null;
        }

        /// <summary>
        /// Gets or sets the resolution in Hz.
        /// </summary>
        /// <value>The resolution in Hz or InvalidValue if no trace has a sample rate.</value>
        public object Resolution
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                {
                    return FloatingPoint.InvalidValue;
                }
                return _spectralSetup.Resolution;
            }
            set
            {
                // Bound values that are not boxed doubles make this cast throw.
                double val = (double)value;
                int idx = AllowedResolutions.IndexOf(val);
                // A value that is not in the list is snapped up to the next larger allowed
                // resolution. A value above all of them keeps idx at 0.
                if (idx == -1)
                {
                    List<double> resolutions = new List<double>(AllowedResolutions);
                    resolutions.Sort();
                    for (int i = 0; i < resolutions.Count; i++)
                    {
                        if (resolutions[i] > val)
                        {
                            val = resolutions[i];
                            break;
                        }
                    }
                    //Now determine the idx again:
                    idx = AllowedResolutions.IndexOf(val);
                    if (idx < 0)
                    {
                        idx = 0;
                    }
                }
                // The index is shared by all linked lists, so frame size, resolution and line
                // count always move together.
                UpdateLinkedProps(idx);
            }
        }

        /// <summary>
        /// Gets the allowed number of lines.
        /// </summary>
        /// <value>The allowed number of lines.</value>
        public List<int> AllowedNumberOfLines
        {
            get
            {
                if (m_AllowedNumberOfLines == null)
                {
                    // Line count is half the frame size, in the same order as AllowedFrameSizes,
                    // for example 2048 samples give 1024 lines.
                    m_AllowedNumberOfLines = new List<int>();
                    foreach (int frameSize in SpectralSetupDataModel.AllowedFrameSizes)
                    {
                        m_AllowedNumberOfLines.Add(frameSize / 2);
                    }
                }
                return m_AllowedNumberOfLines;
            }
            set => m_AllowedNumberOfLines = null;
        }

        /// <summary>
        /// Gets or sets the number of lines.
        /// </summary>
        /// <value>The number of lines.</value>
        public int NumberOfLines
        {
            get => _spectralSetup.NumberOfLines;
            set
            {
                // A value that is not allowed gives -1, and indexing with -1 in UpdateLinkedProps
                // throws.
                int idx = AllowedNumberOfLines.IndexOf(value);
                UpdateLinkedProps(idx);
            }
        }

        /// <summary>
        /// Gets the allowed sample sizes.
        /// </summary>
        /// <value>The allowed sample sizes.</value>
        public List<int> AllowedFrameSizes => SpectralSetupDataModel.AllowedFrameSizes;

        //// ReSharper disable once InconsistentNaming
        /// <summary>
        /// Gets or sets the sample size.
        /// </summary>
        /// <value>The sample size.</value>
        public int FrameSize
        {
            get => _layout.FrameSize;
            set 
            {
                //// Set the sample size
                if (_layout.FrameSize == value)
                {
                    return;
                }

                int idx = AllowedFrameSizes.IndexOf(value);
                UpdateLinkedProps(idx);
            }
        }

        /// <summary>
        /// The idx must be valid for all three lists. They share ordering with AllowedFrameSizes,
        /// so one index picks matching entries.
        /// </summary>
        private void UpdateLinkedProps(int idx)
        {
            // Averaging is reset before the frame size changes.
            _spectralSetup.UpdateAveragingSetup(true);
            // Setting the layout frame size raises OnLayoutChanged, which recalculates the frame
            // time.
            _layout.FrameSize = AllowedFrameSizes[idx];
            _spectralSetup.Resolution = AllowedResolutions[idx];
            //// Line count is always half
            _spectralSetup.NumberOfLines = AllowedNumberOfLines[idx];
        }

        /// <summary>
        /// Gets the frame time.
        /// </summary>
        /// <value>The frame time.</value>
        public string FrameTime
        {
            get
            {
                if (double.IsNaN(_layout.SampleRate))
                {
                    return FloatingPoint.InvalidValue;
                }
                return FloatingPoint.ConvertDoubleToString(_spectralSetup.FrameTime, 4, TimeUnits) + TimeUnits;
            }
        }

        public string TimeUnits => "s";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is averaging enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is averaging enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAveragingEnabled
        {
            get => _spectralSetup.AveragingEnabled;
            set
            {
                // When enabled, the current method is restored, and None is stored only when
                // disabled.
                if (!value && _spectralSetup.Averaging != AverageMethod.None)
                {
                    m_LastAveragingMethod = AveragingMethod;
                }
                _spectralSetup.Averaging = value
                    ? (_spectralSetup.Averaging == AverageMethod.None ? m_LastAveragingMethod : AveragingMethod)
                    : AverageMethod.None;
                _spectralSetup.AveragingEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the averaging method.
        /// </summary>
        /// <value>The averaging method.</value>
        public AverageMethod AveragingMethod
        {
            // Flags are tested in priority order: Exponential, then Fixed, then MaximumHold. Any
            // other value reads as Exponential.
            get => (_spectralSetup.Averaging & AverageMethod.Exponential) == AverageMethod.Exponential
                ? SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.Exponential).Key
                : (((_spectralSetup.Averaging & AverageMethod.Fixed) == AverageMethod.Fixed
                    ? SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.Fixed).Key
                    : (((_spectralSetup.Averaging & AverageMethod.MaximumHold) == AverageMethod.MaximumHold)
                        ? SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.MaximumHold).Key
                        : SpectralConstants.AverageMthods.FirstOrDefault(x => x.Key == AverageMethod.Exponential).Key)));
            set => _spectralSetup.Averaging = value;
        }

        /// <summary>
        /// Gets the averaging methods.
        /// </summary>
        public Dictionary<AverageMethod, string> AveragingMethods
        {
            get
            {
                // Outside measure mode every method is offered. During measurement only the three
                // listed methods are offered.
                if ((_layout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                {
                    return SpectralConstants.AverageMthods;
                }
                return SpectralConstants.AverageMthods.Where(
                    v => v.Key == AverageMethod.Exponential || v.Key == AverageMethod.Fixed || v.Key == AverageMethod.MaximumHold)
                    .Select(item => item)
                    .ToDictionary(h => h.Key, h => h.Value);

            }
        }

        /// <summary>
        /// Gets or sets the overlap in percent.
        /// </summary>
        /// <value>The overlap in percent.</value>
        public double Overlap
        {
            // The setup stores a fraction and the view shows percent, so 0.5 is displayed as 50.
            get => _spectralSetup.Averaging_Overlap * 100;
            set => _spectralSetup.Averaging_Overlap = value / 100;
        }

        /// <summary>
        /// Average frame count value
        /// </summary>
        public int AverageFrameCount
        {
            get => _spectralSetup.AverageFrameCount;
            set => _spectralSetup.AverageFrameCount = value;
        }

        /// <summary>
        /// The vista information bitmapsource of the vista info icon
        /// </summary>
        public BitmapSource VistaInformation
        {
            get
            {
                if (m_VistaInformation == null)
                {
                    // The icon is converted once and cached.
                    m_VistaInformation = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(Common.StandardIcons.VistaInformation.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                return m_VistaInformation;
            }
        }

        /// <summary>
        /// The image of the link that hows the user that everything between the two linecardinality is kept as is.
        /// </summary>
        public BitmapSource LinkImg
        {
            get
            {
                if (m_ImgLink == null)
                {
                    BitmapToBitmapSourceConverter szConverter = new BitmapToBitmapSourceConverter();
                    m_ImgLink = szConverter.Convert(Properties.Resources.Link3Controls, null, null, null) as BitmapSource;
                }
                return m_ImgLink;
            }
        }

        /// <summary>
        /// Retrieves the timewindow image.
        /// </summary>
        public BitmapSource TimeWindowImage
        {
            get
            {
                // A new bitmap is converted on every read, so its value follows the current window
                // type.
                BitmapToBitmapSourceConverter szConverter = new BitmapToBitmapSourceConverter();
                return szConverter.Convert(GetTimeWindowImage(), null, null, null) as BitmapSource;
            }
        }

        private void UpdateSpectrumType()
        {
            NotifyPropertyChanged(nameof(SpectrumType));
            NotifyPropertyChanged(nameof(TimeWindowImage));
        }

        private void UpdateWindowType()
        {
            NotifyPropertyChanged(nameof(WindowType));
            NotifyPropertyChanged(nameof(TimeWindowImage));
        }

        private void UpdateLinkedFrequencyAtributtes()
        {
            NotifyPropertyChanged(nameof(FrameSize));
            NotifyPropertyChanged(nameof(Resolution));
            NotifyPropertyChanged(nameof(NumberOfLines));
        }

        private void UpdateAveragingMethod()
        {
            NotifyPropertyChanged(nameof(AveragingMethod));
        }

        private void UpdateSampleRateMethod()
        {
            // Clearing the cached resolutions forces them to be rebuilt from the new sample rate.
            AllowedResolutions = null;
            // Span is the Nyquist frequency, so 10000 Hz gives a 5000 Hz span, and frame time is
            // samples divided by rate, so 1024 samples at 10000 Hz give 0.1024 s.
            _spectralSetup.FrequencySpan = _layout.SampleRate / 2;
            _spectralSetup.FrameTime = FrameSize / _layout.SampleRate;
            _spectralSetup.Resolution = Math.Round(_layout.SampleRate / FrameSize, 2, MidpointRounding.AwayFromZero);
            NotifyPropertyChanged(nameof(SampleRate));
            NotifyPropertyChanged(nameof(Resolution));
            NotifyPropertyChanged(nameof(SampleRateEnabled));
        }

        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_spectralSetup.SpectrumType):
                    UpdateSpectrumType();
                    break;
                case nameof(_spectralSetup.WindowType):
                    UpdateWindowType();
                    break;
                case nameof(_spectralSetup.FrequencySpan):
                    NotifyPropertyChanged(nameof(FrequencySpan));
                    break;
                case nameof(_spectralSetup.Resolution):
                    UpdateLinkedFrequencyAtributtes();
                    break;
                case nameof(_spectralSetup.NumberOfLines):
                    UpdateLinkedFrequencyAtributtes();
                    break;
                case nameof(_spectralSetup.FrameTime):
                    NotifyPropertyChanged(nameof(FrameTime));
                    break;
                case nameof(_spectralSetup.AveragingEnabled):
                    NotifyPropertyChanged(nameof(IsAveragingEnabled));
                    break;
                case nameof(_spectralSetup.Averaging):
                    UpdateAveragingMethod();
                    break;
                case nameof(_spectralSetup.Averaging_Overlap):
                    NotifyPropertyChanged(nameof(Overlap));
                    break;
                case nameof(_spectralSetup.AverageFrameCount):
                    NotifyPropertyChanged(nameof(AverageFrameCount));
                    break;
            }
        }

        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_layout.FrameSize):
                    // The frame time is recomputed here because the frame size lives on the layout
                    // rather than the setup.
                    _spectralSetup.FrameTime = FrameSize / _layout.SampleRate;
                    UpdateLinkedFrequencyAtributtes();
                    break;
                case nameof(_layout.LinkedDisplay):
                    UpdateSampleRateMethod();
                    break;
                case nameof(_layout.LiveBehaviour):
                    NotifyPropertyChanged(nameof(AveragingMethods));
                    break;
            }
        }

        private System.Drawing.Bitmap GetTimeWindowImage()
        {
            switch (_spectralSetup.WindowType)
            {
                case FFTWindow.Rectangular:
                    return Properties.Resources.FFTWindow_Rectangular;
                case FFTWindow.Hanning:
                    return Properties.Resources.FFTWindow_Hanning;
                case FFTWindow.Flattop:
                // Both flattop variants share one image.
                case FFTWindow.Flattop_HFT70:
                    return Properties.Resources.FFTWindow_Flattop936;
                case FFTWindow.Blackman:
                    return Properties.Resources.FFTWindow_Blackman_Common;
                case FFTWindow.BlackmanLinear:
                    return Properties.Resources.FFTWindow_Blackman_LinearDecay;
                case FFTWindow.BlackmanPeak:
                    return Properties.Resources.FFTWindow_Blackman_PeakHoldSidelobe;
                case FFTWindow.KaiserBessel:
                    return Properties.Resources.FFTWindow_KaiserBessel;
                default:
                    return Properties.Resources.FFTWindow_None;
            }
        }
    }
}
