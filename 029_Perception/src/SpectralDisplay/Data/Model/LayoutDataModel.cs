/*
 * Keeps the layout state of a spectral display: two horizontal and two vertical cursors with their
 * icons and visibility, two lists of zoom rectangles, saved view and split modes, restrictions and
 * a display-name override. It also reacts to the start-time, frame-size, link and recording hooks
 * of BaseLayoutDataModel by clearing the Y-axis stability list, resetting page averages or
 * refreshing the averaging setup. A display setup and a spectral setup are attached afterwards
 * through SetDisplaySetup and SetSpectralSetup. Their property-changed events feed fixed axis
 * limits into cursors that are still NaN, and raise ClearYAxisStabilityList. Serialization stores
 * zoom rectangles as comma-joined invariant strings plus a start time, which PostLoadAbstract
 * applies to the spectral setup after loading. Static helpers round axis ranges to whole decades,
 * even linear steps or NiceScale values.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Windows.Forms;
using System.Linq;
using ActiveXControls;
using System.Collections.Generic;
using Perception.Interfaces;
using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.FFT;
using Perception.Interfaces.Components.SpectralDisplay;
using Perception.Components;
using Perception.Core.Serialization;
using Perception.Interfaces.DisplayLink;
using TimeDisplayLib;
using TimeView;
using Perception.SpectralDisplay.Data.Properties;
using Perception.Controls.Generic;
using Perception.Core.Numerics;
using Perception.Common;
using System.Globalization;
using RecordingInterface;
using System.Diagnostics;
using System.Threading.Tasks;
using Perception.DataSrc.Core;
using System.Threading;

namespace Perception.SpectralDisplay.Data.Model
{
    public class LayoutDataModel : BaseLayoutDataModel, ISpectralDisplayLayout, IWPFBaselayout, INotifyPropertyChanged, ISerializable
    {
        internal delegate void TwoInt(int i1, int i2);

        /// <summary>
        /// Virtual, so a derived layout can supply another factory; each instance starts with its
        /// own SpectralDisplayFactory.
        /// </summary>
        public virtual INVHFactory Factory { get; set; } = new SpectralDisplayFactory();
        /// <summary>
        /// Each rectangle is four percentages (min/max frequency, min/max amplitude). GetObjectData
        /// writes them as one comma-joined string per rectangle, and the deserialization
        /// constructor rebuilds them from that text.
        /// </summary>
        public ObservableCollection<ZoomRectangle> ZoomValues { get; } = new ObservableCollection<ZoomRectangle>();
        public ObservableCollection<ZoomRectangle> AltZoomValues { get; } = new ObservableCollection<ZoomRectangle>();
        public ViewType[] SavedViewTypes { get; set; }
        /// <summary>
        /// Two entries by default; the deserialization constructor replaces the array with whatever
        /// was stored under SavedSplitMode.
        /// </summary>
        public eSplit[] SavedSplitMode { get; set; } = new eSplit[2];
        /// <summary>
        /// Lock object for m_bGuard, which is read and written both by the caller of
        /// SubscriptionInformation and by the background task in HandleSubscriptionInformation.
        /// </summary>
        internal object m_objDirtyForceLock = new object();

        private RestrictionsType _restrictionsType;

        private readonly PropertiesDataModel _dataModel;
        /// <summary>
        /// True while a frame-size warning is pending; further SubscriptionInformation calls return
        /// at once until HandleSubscriptionInformation clears it.
        /// </summary>
        private bool m_bGuard;
        /// <summary>
        /// Index 0 is the red cursor and index 1 the cyan one. SetMinimum* writes index 0 and
        /// SetMaximum* writes index 1. SetLinkedCursors pairs vertical[i] with horizontal[i], so
        /// both lists are expected to keep the same count.
        /// </summary>
        private readonly ObservableCollection<ISpectralDisplayCursor> _horizontalCursors = new ObservableCollection<ISpectralDisplayCursor>();
        private readonly ObservableCollection<ISpectralDisplayCursor> _verticalCursors = new ObservableCollection<ISpectralDisplayCursor>();
        /// <summary>
        /// Built lazily by the HorizontalCursors and VerticalCursors getters, and kept afterwards
        /// as live read-only views of the private lists.
        /// </summary>
        private ReadOnlyObservableCollection<ISpectralDisplayCursor> _readonlyHorCursors;
        private ReadOnlyObservableCollection<ISpectralDisplayCursor> _readonlyVerCursors;
        /// <summary>
        /// Backing field of TrackingCursor; only SetLinkedCursors changes it after construction.
        /// </summary>
        private bool _linkedCursors;
        private bool _horizontalCursorsVisible;
        /// <summary>
        /// Vertical (frequency) cursors start visible and horizontal (value) cursors hidden, until
        /// SetLinkedCursors turns both on.
        /// </summary>
        private bool _verticalCursorsVisible = true;
        /// <summary>
        /// Strip of 16x16 icons. Vertical cursors take their markers from index 11 upward and
        /// horizontal cursors from index 15 upward.
        /// </summary>
        private ImageList _curIcons;
        /// <summary>
        /// Fallback text returned by OverwrittenDisplayName when no explicit override is set.
        /// </summary>
        private string _linkedUserNameName;
        private ISpectralDisplaySetup _displaySetup;
        private ISpectralDisplaySpectralSetup _spectralSetup;

        #region Serialization Constants
        /// <summary>
        /// Keys used by both GetObjectData and the deserialization constructor. Stored layouts are
        /// read back by this exact text, so a key can't be renamed without losing the old values.
        /// </summary>
        private const string c_Restictions = "Restictions";
        private const string c_DataModel = "DataModel";
        private const string c_HorizontalCursors = "HorizontalCursors";
        private const string c_VerticalCursors = "VerticalCursors";
        private const string c_LinkedCursors = "LinkedCursors";
        private const string c_HorizontalCursorsVisible = "HorizontalCursorsVisible";
        private const string c_VerticalCursorsVisible = "VerticalCursorsVisible";
        private const string c_ZoomValues = "ZoomValues";
        private const string c_AltZoomValues = "AltZoomValues";
        private const string c_SavedViewType = "SavedViewType";
        private const string c_SavedSplitMode = "SavedSplitMode";
        private const string c_ReloadedStartTime = "ReloadedStartTime";
        #endregion

        /// <summary>
        /// The license provider if it exists
        /// </summary>
        private static ILicenseProvider _licenseProvider;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="SpectralDisplayPropertiesDataModel"></param>
        /// <param name="timeReference"></param>
        /// <param name="licenseProvider"></param>
        public LayoutDataModel(PropertiesDataModel SpectralDisplayPropertiesDataModel, ITimeReference timeReference, ILicenseProvider licenseProvider) : base(timeReference)
        {
            // _licenseProvider is static and shared by every layout. A new provider replaces it
            // only when none is stored yet or the stored one is licensed. Once an unlicensed
            // provider is stored, providers passed to later layouts are not taken.
            if (licenseProvider != null)
            {
                if (_licenseProvider == null || _licenseProvider.IsLicensed)
                {
                    _licenseProvider = licenseProvider;
                }
            }

            _dataModel = SpectralDisplayPropertiesDataModel;

            // AddStrip cuts the resource bitmap into images of ImageSize width, so the 16x16 size
            // fixes the icon indices that the cursor initializers use.
            _curIcons = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new System.Drawing.Size(16, 16)
            };
            _curIcons.Images.AddStrip(Resources.EventIcons16x16_std);

            // Must follow the ImageList setup, because both cursor initializers read marker images
            // from _curIcons.
            InitializeCursors();
        }

        /// <summary>
        /// Unhooks the setup events first, then releases icons and cursors, detaches both setups,
        /// and only then lets the base class dispose.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                Unhook();
                if (_curIcons != null)
                {
                    _curIcons.Dispose();
                    _curIcons = null;
                }
                // Null entries are skipped, since the lists may come from deserialization.
                foreach (var cursor in _verticalCursors)
                    cursor?.Dispose();
                foreach (var cursor in _horizontalCursors)
                    cursor?.Dispose();
                _verticalCursors.Clear();
                _horizontalCursors.Clear();
                // Passing null removes this layout's scale handlers and leaves no display setup
                // attached.
                SetDisplaySetup(null);
                SetSpectralSetup(null);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Returns true if we hae a valid FX license
        /// </summary>
        internal override bool IsLicensed => (_licenseProvider != null) && _licenseProvider.IsLicensed;

        public ISpectralDisplaySpectralSetup SpectralSetup => _spectralSetup;

        // Restrictions toggle
        public RestrictionsType Restrictions
        {
            get => _restrictionsType;
            set
            {
                // An unchanged value returns early, so listeners are notified only on a real
                // change.
                if (_restrictionsType == value)
                {
                    return;
                }

                _restrictionsType = value;
                NotifyPropertyChanged("Restrictions");
            }
        }

        private string _overwrittenDisplayName;

        /// <summary>
        /// A non-empty override always wins. Setting it to null or "" makes the getter fall back to
        /// the name from SetLinkedUserName. For example, with an override of "" and a linked name
        /// of "Ch1", the getter returns "Ch1".
        /// </summary>
        public string OverwrittenDisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(_overwrittenDisplayName))
                {
                    return _overwrittenDisplayName;
                }

                return _linkedUserNameName;
            }
            set
            {
                if (value == _overwrittenDisplayName)
                {
                    return;
                }

                _overwrittenDisplayName = value;
                NotifyPropertyChanged(nameof(OverwrittenDisplayName));
            }
        }


        // Create new page
        public override BasePage CreatePage()
        {
            // Every page this layout creates is a SpectralPageDataModel, which
            // ResetAverageAndClearCache relies on when it walks Pages.
            return new SpectralPageDataModel(this);
        }

        public PropertiesDataModel DataModel => _dataModel;

        /// <summary>
        /// Returns null once disposal has started. On first access it tops the list up to two
        /// cursors (a deserialized list may hold fewer) before wrapping it. Later changes to the
        /// private list show through the wrapper.
        /// </summary>
        public ReadOnlyObservableCollection<ISpectralDisplayCursor> HorizontalCursors
        {
            get
            {
                if (IsDisposing || IsDisposed)
                    return null;
                if (_readonlyHorCursors == null)
                {
                    if (_horizontalCursors.Count < 2)
                        InitializeHorizontalCursors();
                    _readonlyHorCursors = new ReadOnlyObservableCollection<ISpectralDisplayCursor>(_horizontalCursors);
                }
                return _readonlyHorCursors;
            }
        }

        /// <summary>
        /// Same lazy pattern as HorizontalCursors, for the frequency cursors.
        /// </summary>
        public ReadOnlyObservableCollection<ISpectralDisplayCursor> VerticalCursors
        {
            get
            {
                if (IsDisposing || IsDisposed)
                    return null;
                if (_readonlyVerCursors == null)
                {
                    if (_verticalCursors.Count < 2)
                        InitializeVerticalCursors();
                    _readonlyVerCursors = new ReadOnlyObservableCollection<ISpectralDisplayCursor>(_verticalCursors);
                }
                return _readonlyVerCursors;
            }
        }

        public bool HorizontalCursorsVisible
        {
            get => _horizontalCursorsVisible;
            set
            {
                if (_horizontalCursorsVisible == value)
                    return;
                _horizontalCursorsVisible = value;
                // The notification reuses the serialization key, whose text is the same as the
                // property name.
                NotifyPropertyChanged(c_HorizontalCursorsVisible);
            }
        }

        public bool VerticalCursorsVisible
        {
            get => _verticalCursorsVisible;
            set
            {
                if (_verticalCursorsVisible == value)
                    return;
                _verticalCursorsVisible = value;
                NotifyPropertyChanged(c_VerticalCursorsVisible);
            }
        }

        /// <summary>
        /// The setter goes through SetLinkedCursors, which ignores the request when the two cursor
        /// lists differ in count. In that case reading the property afterwards still returns the
        /// old value.
        /// </summary>
        public bool TrackingCursor
        {
            get => _linkedCursors;
            set => SetLinkedCursors(value);
        }

        /// <summary>
        /// Standard deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LayoutDataModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Each key is read with the field's current value passed alongside it. For the cursor
            // lists and visibility flags, that is the value set by their initializers.
            _restrictionsType = info.GetValue(c_Restictions, _restrictionsType);
            _dataModel = info.GetValue(c_DataModel, _dataModel);
            _horizontalCursors = info.GetValue(c_HorizontalCursors, _horizontalCursors);
            _verticalCursors = info.GetValue(c_VerticalCursors, _verticalCursors);
            _horizontalCursorsVisible = info.GetValue(c_HorizontalCursorsVisible, _horizontalCursorsVisible);
            _verticalCursorsVisible = info.GetValue(c_VerticalCursorsVisible, _verticalCursorsVisible);
            _linkedCursors = info.GetValue(c_LinkedCursors, _linkedCursors);

            // Zoom rectangles come back as strings. Only entries with exactly four comma-separated
            // parts are used; for example "0,0.5,0.1,1" gives min frequency 0, max frequency 0.5,
            // min amplitude 0.1 and max amplitude 1. A part that is not an invariant-culture
            // number makes double.Parse throw.
            var zooms = new List<string>();
            var altZooms = new List<string>();
            zooms = info.GetValue(c_ZoomValues, zooms);
            altZooms = info.GetValue(c_AltZoomValues, altZooms);
            SavedViewTypes = info.GetValue(c_SavedViewType, SavedViewTypes);
            SavedSplitMode = info.GetValue(c_SavedSplitMode, SavedSplitMode);
            // Held in _reloadedStartTime until PostLoadAbstract copies it into the spectral setup
            // and StartTime.
            _reloadedStartTime = info.GetValue(c_ReloadedStartTime, _reloadedStartTime);
            if (zooms != null)
            {
                foreach (var zoom in zooms)
                {
                    var splits = zoom.Split(',');
                    if (splits.Length == 4)
                    {
                        var val = new ZoomRectangle()
                        {
                            MinFrequencyPercentage = double.Parse(splits[0], CultureInfo.InvariantCulture),
                            MaxFrequencyPercentage= double.Parse(splits[1], CultureInfo.InvariantCulture),
                            MinAmplitudePercentage = double.Parse(splits[2], CultureInfo.InvariantCulture),
                            MaxAmplitudePercentage = double.Parse(splits[3], CultureInfo.InvariantCulture)
                        };
                        ZoomValues.Add(val);
                    }
                }
            }
            if (altZooms != null)
            {
                foreach (var zoom in altZooms)
                {
                    var splits = zoom.Split(',');
                    if (splits.Length == 4)
                    {
                        var val = new ZoomRectangle()
                        {
                            MinFrequencyPercentage = double.Parse(splits[0], CultureInfo.InvariantCulture),
                            MaxFrequencyPercentage = double.Parse(splits[1], CultureInfo.InvariantCulture),
                            MinAmplitudePercentage = double.Parse(splits[2], CultureInfo.InvariantCulture),
                            MaxAmplitudePercentage = double.Parse(splits[3], CultureInfo.InvariantCulture)
                        };
                        AltZoomValues.Add(val);
                    }
                }
            }
            // This constructor does not run the standard one, so the icon strip is built here
            // again. The cursor lists are not topped up here; the cursor getters do that on first
            // access.
            _curIcons = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new System.Drawing.Size(16, 16)
            };
            _curIcons.Images.AddStrip(Resources.EventIcons16x16_std);
        }

        /// <summary>
        /// Standard serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then this layout's own keys, matching the order in
            // the deserialization constructor.
            GetObjectData(info, context);
            info.AddValue(c_Restictions, _restrictionsType);
            info.AddValue(c_DataModel, _dataModel);
            info.AddValue(c_HorizontalCursors, _horizontalCursors);
            info.AddValue(c_VerticalCursors, _verticalCursors);
            info.AddValue(c_HorizontalCursorsVisible, _horizontalCursorsVisible);
            info.AddValue(c_VerticalCursorsVisible, _verticalCursorsVisible);
            info.AddValue(c_LinkedCursors, _linkedCursors);

            // "G17" writes each double with enough digits to parse back to the same value, and the
            // invariant culture keeps '.' as the decimal mark, so commas only ever separate the
            // four fields.
            var zooms = new List<string>();
            foreach (var zoom in this.ZoomValues)
            {
                zooms.Add(zoom.MinFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MaxFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MinAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MaxAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture));
            }
            var altZooms = new List<string>();
            foreach (var zoom in this.AltZoomValues)
            {
                altZooms.Add(zoom.MinFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MaxFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MinAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + zoom.MaxAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture));
            }
            info.AddValue(c_ZoomValues, zooms);
            info.AddValue(c_AltZoomValues, altZooms);
            info.AddValue(c_SavedViewType, SavedViewTypes);
            info.AddValue(c_SavedSplitMode, SavedSplitMode);
            // When averaging is enabled, the averaging start is saved instead of StartTime, so a
            // reloaded layout resumes at the averaging window. This line reads _spectralSetup
            // directly, so a spectral setup must be attached when serializing.
            info.AddValue(c_ReloadedStartTime, _spectralSetup.AveragingEnabled ? _spectralSetup.Averaging_StartTime : StartTime);
        }

        /// <summary>
        /// NaN means no reloaded start time is waiting to be applied.
        /// </summary>
        double _reloadedStartTime = double.NaN;

        /// <summary>
        /// Standard after deserialization
        /// </summary>
        internal override void PostLoadAbstract()
        {
            // A reloaded time is pushed into both the averaging start and StartTime, then reset to
            // NaN so it is applied only once.
            if (!double.IsNaN(_reloadedStartTime))
            {
                _spectralSetup.Averaging_StartTime = _reloadedStartTime;
                StartTime = _reloadedStartTime;
            }
            _reloadedStartTime = double.NaN;

            // With no setup the null-conditional call does nothing. With a non-overlap averaging
            // mode the setup is refreshed with reset.
            if (_spectralSetup == null || _spectralSetup.Averaging != SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP)
            {
                _spectralSetup?.UpdateAveragingSetup(true);
            }
        }

        /// <summary>
        /// Snaps a frame size to SpectralSetupDataModel.AllowedFrameSizes, which both loops expect
        /// in ascending order and non-empty. With {256, 512, 1024} and value 600, rounding up gives
        /// 1024 and rounding down gives 512. A value of 2000 rounded up falls back to the largest
        /// entry (1024); a value of 100 rounded down keeps the first entry (256).
        /// </summary>
        internal override int MakeValidFrameSize(int value, bool roundUp = true)
        {
            var allowedFrameSizes = SpectralSetupDataModel.AllowedFrameSizes;

            if (roundUp)
            {
                int frameSize = allowedFrameSizes[allowedFrameSizes.Count - 1];
                foreach (var allowFrameSize in allowedFrameSizes)
                {
                    if (allowFrameSize >= value)
                    {
                        frameSize = allowFrameSize;
                        break;
                    }
                }
                return frameSize;
            }
            else
            {
                int frameSize = allowedFrameSizes[0];
                foreach (var allowFrameSize in allowedFrameSizes)
                {
                    if (allowFrameSize > value)
                    {
                        break;
                    }
                    frameSize = allowFrameSize;
                }
                return frameSize;
            }
        }

        /// <summary>
        /// Clears the stability list. When a spectral setup and a linked layout are both present,
        /// it also refreshes the averaging setup without resetting it.
        /// </summary>
        protected override void SetLinkedDisplayAbstract(ITimeDisplay newValue)
        {
            ClearYAxisAveragingList();
            if (_spectralSetup != null && m_itfLinkedDisplayLayout != null)
            {
                _spectralSetup.UpdateAveragingSetup(false);
            }
        }

        /// <summary>
        /// This layout needs no extra work in these three sync hooks.
        /// </summary>
        protected override void SyncPropertiesAbstract(DLayout itfLinkedDisplayLayout)
        {
        }

        protected override void SyncWithDisplayAbstract(DLayout itfLinkedDisplayLayout)
        {
        }

        protected override void UnSyncAbstract()
        {
        }

        /// <summary>
        /// Only in non-overlap averaging modes does the averaging start follow the new start time.
        /// </summary>
        protected override void ResetStartTimeAbstract(double dStartTime)
        {
            ClearYAxisAveragingList();
            if (_spectralSetup != null && _spectralSetup.Averaging != SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP)
            {
                _spectralSetup.Averaging_StartTime = dStartTime;
            }
        }

        /// <summary>
        /// Through the ref parameter, a non-overlap averaging mode replaces the caller's start time
        /// with the averaging start. Otherwise the value passes through unchanged.
        /// </summary>
        protected override void UpdateStartTimeAbstract(ref double dStartTime)
        {
            ClearYAxisAveragingList();
            if (_spectralSetup != null && _spectralSetup.Averaging != SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP)
            {
                dStartTime = _spectralSetup.Averaging_StartTime;
            }
        }

        /// <summary>
        /// Clears the stability list and resets averaging on every spectral page, whatever the
        /// averaging mode.
        /// </summary>
        protected override void ForceResetStartTimeAbstract()
        {
            ClearYAxisAveragingList();
            ResetAverageAndClearCache();
        }

        /// <summary>
        /// Refreshes the spectral setup with reset whenever the data becomes invalid.
        /// </summary>
        internal override void DataInvalidatedAbstract()
        {
            if (_spectralSetup != null)
            {
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }

        internal override void DataSourceValidityChangedAbstract()
        {
        }

        internal override void SetActivePageAbstract(BasePage page)
        {
        }

        internal override void SetHorDivisionsAbstract(int newValue)
        {
        }

        internal override void SetVerDivisionsAbstract(int newValue)
        {
        }

        /// <summary>
        /// Resets only when the new start lies more than 0.01 before the current StartTime and
        /// averaging is not overlap-type; a missing setup counts as overlap. With StartTime 5.0, a
        /// new start of 4.5 resets, while 4.995 or 5.2 do not.
        /// </summary>
        internal override void SetStartTimeAbstract(double dStartTime)
        {
            bool resetYAxis = false;
            if (StartTime - dStartTime > 0.01d)
            {
                if ((_spectralSetup?.Averaging ?? SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP) != SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP)
                {
                    resetYAxis = true;
                }
            }
            if (resetYAxis)
            {
                ClearYAxisAveragingList();
                ResetAverageAndClearCache();
            }
        }
        #region Events

        /// <summary>
        /// The display was cleared
        /// </summary>
        public event EventHandler ClearYAxisStabilityList;

        /// <summary>
        /// Clear the list on Clear or Start time changes
        /// </summary>
        private void ClearYAxisAveragingList()
        {
            // Raised with a null sender and null args, so handlers must not rely on either.
            ClearYAxisStabilityList?.Invoke(null, null);
        }

        #endregion

        #region Auto range detection

        /// <summary>
        /// Determine "nice" scale values
        /// </summary>
        private bool GetNiceAutoScaleValues(int nDivisions, ref double dFrom, ref double dTo)
        {
            // NaN on either bound returns false and leaves both values as given.
            if (double.IsNaN(dFrom) || double.IsNaN(dTo))
                return false;

            // Get Minimum, Maximum, and nDivisions from the data scale
            var niceScale = NiceScale.Make(dTo, dFrom, nDivisions, out var numFracDecimals);

            // Return empty
            if (niceScale.Length < 2)
            {
                return true;
            }

            // Return new values
            dTo = niceScale[0];
            // NiceScale.Make receives dTo first. Its first value goes back to dTo and its last to
            // dFrom. A result with fewer than two values leaves both bounds unchanged but still
            // returns true.
            dFrom = niceScale[niceScale.Length - 1];
            return true;
        }

        /// <summary>
        /// Round a logarithmic scale outward to whole decades
        /// </summary>
        public static void RoundLogarthmicScale(ref double dStart, ref double dEnd)
        {
            // Rounds outward to whole decades; for example, 35 becomes 10 and 4200 becomes 10000.
            // A start of 0 stays 0, and a negative value gives NaN.
            dStart = Math.Pow(10.0, Math.Floor(Math.Log10(dStart)));
            dEnd = Math.Pow(10.0, Math.Ceiling(Math.Log10(dEnd)));
        }

        /// <summary>
        /// Round a linear scale to a step size that fits the number of divisions
        /// </summary>
        public static void RoundLinearScale(ref double dStart, ref double dEnd, int nDiv, bool bFrequencyScaling)
        {
            // Finds a step of (1..9 or a multiple of 10) times a power of ten that covers the
            // range in nDiv steps from a step-aligned start. With 3..97 and 10 divisions, rawStep
            // 9.4 gives step 10 and the range 0..100. With 7..16 and 2 divisions, step 5 gives
            // 5..15, which falls short, so the next try uses step 6 and gives 6..18.
            const int maxAttempts = 5;
            double step = 0.0;
            double niceStart = 0.0;
            double niceEnd = 0.0;
            // Fewer than two divisions, or an end not above the start, leaves both values
            // unchanged.
            if (nDiv < 2)
            {
                return;
            }

            var range = dEnd - dStart;
            var rawStep = range / nDiv;
            if (rawStep <= 0.0)
            {
                return;
            }

            var exponent = Math.Floor(Math.Log10(rawStep));
            var magnitude = Math.Pow(10.0, exponent);
            var multiplier = Math.Ceiling(rawStep / magnitude);
            var offsetDivisions = 0.0;
            var divisions = 1.0 * nDiv;
            var excess = 0.0;
            int attempt;
            for (attempt = 0; attempt < maxAttempts; attempt++)
            {
                step = magnitude * multiplier;
                // offsetDivisions is 0 here, so niceStart is the largest multiple of step not
                // above dStart, and niceEnd lies divisions steps further on.
                var stepCount = (long)Math.Floor((dStart - step * offsetDivisions) / step);
                niceStart = stepCount * step + offsetDivisions * step;
                niceEnd = niceStart + (divisions - offsetDivisions) * step;
                excess = niceEnd - dEnd;
                if (excess >= 0.0)
                {
                    break;
                }
                // The multiplier grows by 1 up to 10, then by 10 (9 to 10 to 20). At most five
                // attempts are made.
                multiplier += multiplier > 9.5 ? 10.0 : 1.0;
            }

            if (attempt < maxAttempts)
            {
                // Moves the window down by whole steps equal to about half the excess, to centre
                // the data. For frequency scaling the shift is capped at niceStart, so a
                // non-negative start is never pushed below 0.
                var shift = step * Math.Floor(excess / (2.0 * step));
                if (bFrequencyScaling && niceStart < shift)
                {
                    shift = niceStart;
                }
                dStart = niceStart - shift;
                dEnd = niceEnd - shift;
                return;
            }

            // If no attempt covered the range, the first step is used and the range is widened
            // equally on both sides to fill nDiv steps. For frequency scaling, a negative start is
            // then shifted so the range begins at 0.
            multiplier = Math.Ceiling(rawStep / magnitude);
            step = magnitude * multiplier;
            excess = (divisions - offsetDivisions) * step - (dEnd - dStart);
            dStart = dStart - excess / 2.0;
            dEnd = dEnd + excess / 2.0;
            if (bFrequencyScaling && dStart < 0.0)
            {
                var negativeOffset = dStart;
                dStart = dStart - negativeOffset;
                dEnd = dEnd - negativeOffset;
            }
        }

        /// <summary>
        /// Without a display setup both values stay unchanged. Linear X axes use the horizontal
        /// division count and frequency clamping; logarithmic X axes round to decades.
        /// </summary>
        public void RoundFrequencyScale(ref double dStart, ref double dEnd)
        {
            if (_displaySetup == null)
            {
                return;
            }

            if (_displaySetup.XScale.Style != SpectralDisplayXAxisStyle.Logarithmic)
            {
                RoundLinearScale(ref dStart, ref dEnd, HorizontalDivisions, true);
                return;
            }
            RoundLogarthmicScale(ref dStart, ref dEnd);
        }

        /// <summary>
        /// For a linear Y axis the smaller value is always passed to NiceScale.Make first. So the
        /// input that was smaller receives the first nice value and the larger one the last, and
        /// the original direction of dStart and dEnd is kept.
        /// </summary>
        public void RoundScale(ref double dStart, ref double dEnd)
        {
            if (_displaySetup == null)
            {
                return;
            }

            if (_displaySetup.YScale.Style != SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (dStart < dEnd)
                {
                    GetNiceAutoScaleValues(VerticalDivisions, ref dEnd, ref dStart);
                    return;
                }
                GetNiceAutoScaleValues(VerticalDivisions, ref dStart, ref dEnd);
                return;
            }
            RoundLogarthmicScale(ref dStart, ref dEnd);
        }

        /// <summary>
        /// Keep only the averaging values of the last five seconds before removeAfter
        /// </summary>
        internal static List<Tuple<double, double, double>> ClipAverageValues(List<Tuple<double, double, double>> autoFramesAveraging, double removeAfter)
        {
            // Returns a new list with the entries whose Item1 lies in [removeAfter - 5,
            // removeAfter], bounds included, and leaves the input list unchanged. With removeAfter
            // 12, entries from 7 to 12 are kept. A NaN removeAfter returns an empty list.
            const double keepDuration = 5.0;
            var removeBefore = removeAfter - keepDuration;
            var clipped = new List<Tuple<double, double, double>>();
            if (!double.IsNaN(removeBefore))
            {
                foreach (var value in autoFramesAveraging)
                {
                    if (value.Item1 >= removeBefore && value.Item1 <= removeAfter)
                    {
                        clipped.Add(value);
                    }
                }
            }
            return clipped;
        }

        #endregion

        // Restart the averaging system when overlap, n-average or signal change
        internal void SubscriptionInformation(int requestedFrameSize, int actualFrameSize)
        {
            // The guard is tested and set under the lock, so only one warning task runs at a time.
            // Calls made while a warning is pending are dropped, not queued.
            lock (m_objDirtyForceLock)
            {
                // Guard, prevent overlapping modal dialogs
                if (m_bGuard)
                {
                    return;
                }

                m_bGuard = true;
            }
            // The task is started without being awaited; HandleSubscriptionInformation clears the
            // guard when it finishes.
            var task = Task.Factory.StartNew(() =>
            {
                HandleSubscriptionInformation(requestedFrameSize, actualFrameSize);
            });
        }
        [DebuggerNonUserCode]
        internal void HandleSubscriptionInformation(int requestedFrameSize, int actualFrameSize)
        {
            Thread.Sleep(250);
            // The resource format gets the requested size as {0}, a line break as {1} and the
            // actual size as {2}.
            var message = string.Format(Resources.IDS_FRAMESIZE_MESSAGE, requestedFrameSize, Environment.NewLine, actualFrameSize);
            NotificationManager.NotifyUser(NotificationType.Warning, false, Resources.IDS_FRAMESIZE_CAPTION, message, message);
            // The guard is cleared only after NotifyUser returns, so a new warning can't start
            // while this one is being shown.
            lock (m_objDirtyForceLock)
            {
                m_bGuard = false;
            }
        }

        /// <summary>
        /// Reads _displaySetup without a null check, so a display setup must be attached before
        /// this is used.
        /// </summary>
        public bool IsLogXScale => _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Logarithmic;

        /// <summary>
        /// Does something only while cursors are linked and the active page shows a
        /// SpectralTraceModel. Each vertical cursor's linked horizontal cursor is moved to the
        /// current frame's value at that cursor's frequency. A NaN lookup leaves the horizontal
        /// cursor where it was.
        /// </summary>
        public void SynchronizeLinkedCursors()
        {
            if (!_linkedCursors)
                return;
            if (ActivePage == null)
                return;
            var trace = ActivePage.ActiveTrace as SpectralTraceModel;
            if (trace == null)
                return;

            for (var i = 0; i < _verticalCursors.Count; i++)
            {
                var cursor = _verticalCursors[i];
                if (cursor == null)
                    continue;
                var cursorLinked = cursor.LinkedCursor;
                if (cursorLinked != null)
                {
                    var dY = double.NaN;
                    var frame = trace.CurrentFrame;
                    frame?.GetValueAtFrequency(cursor.Value, ref dY, IsLogXScale);
                    if (!double.IsNaN(dY))
                        cursorLinked.Value = dY;
                }
            }
        }


        /// <summary>
        /// Moves the X and Y scale handlers from the old setup to the new one, and null just
        /// detaches them. Because the old handlers are removed first, passing the same setup again
        /// does not hook them twice.
        /// </summary>
        public void SetDisplaySetup(ISpectralDisplaySetup displaySetup)
        {
            if (_displaySetup != null)
            {
                _displaySetup.XScale.UnhookPropertyChanged(OnXScaleChanged);
                _displaySetup.YScale.UnhookPropertyChanged(OnYScaleChanged);
            }
            _displaySetup = displaySetup;
            if (_displaySetup != null)
            {
                _displaySetup.XScale.HookPropertyChanged(OnXScaleChanged);
                _displaySetup.YScale.HookPropertyChanged(OnYScaleChanged);
            }
        }

        /// <summary>
        /// Moves the spectrum and window change handler from the current spectral setup to the new
        /// one.
        /// </summary>
        public void SetSpectralSetup(ISpectralDisplaySpectralSetup spectralSetup)
        {
            _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
            _spectralSetup = spectralSetup;
            _spectralSetup.HookPropertyChanged(OnSpectralSetupChanged);
        }
        /// <summary>
        /// Notifies OverwrittenDisplayName because that getter falls back to this name when no
        /// override is set.
        /// </summary>
        public void SetLinkedUserName(string userName)
        {
            _linkedUserNameName = userName;
            NotifyPropertyChanged("OverwrittenDisplayName");
        }

        internal override double DisplayedStartTime { get => base.DisplayedStartTime; set => base.DisplayedStartTime = value; }

        internal override void UnhookAbstract()
        {
        }

        internal override void HookAbstract()
        {
        }

        /// <summary>
        /// A frame-size change refreshes averaging without resetting it.
        /// </summary>
        internal override void SetFrameSizeAbstract(int value)
        {
            _spectralSetup?.UpdateAveragingSetup(false);
        }

        /// <summary>
        /// Each initializer only adds cursors that are missing, then reassigns markers and raises
        /// its own change notification.
        /// </summary>
        private void InitializeCursors()
        {
            InitializeHorizontalCursors();
            InitializeVerticalCursors();
        }

        private void Unhook()
        {
            _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
            if (_displaySetup != null)
            {
                // Unhook 
                _displaySetup.XScale.UnhookPropertyChanged(OnXScaleChanged);
                _displaySetup.YScale.UnhookPropertyChanged(OnYScaleChanged);
            }
        }

        /// <summary>
        /// Fixed Y limits are passed to the horizontal cursors (maximum to index 1, minimum to
        /// index 0). Those setters only fill a cursor whose value is NaN. A change of axis style
        /// clears the stability list instead.
        /// </summary>
        private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaximumValueFixed":
                    if (_displaySetup != null)
                    {
                        SetMaximumValue(_displaySetup.YScale.MaximumValueFixed);
                    }
                    break;

                case "MinimumValueFixed":
                    if (_displaySetup != null)
                    {
                        SetMinimumValue(_displaySetup.YScale.MinimumValueFixed);
                    }
                    break;

                case "Style":
                    ClearYAxisAveragingList();
                    break;
            }
        }

        /// <summary>
        /// Fixed X frequencies go to the vertical cursors, with the same fill-only-if-NaN rule.
        /// </summary>
        private void OnXScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaximumFrequencyFixed":
                    if (_displaySetup != null)
                    {
                        SetMaximumFreq(_displaySetup.XScale.MaximumFrequencyFixed);
                    }
                    break;

                case "MinimumFrequencyFixed":
                    if (_displaySetup != null)
                    {
                        SetMinimumFreq(_displaySetup.XScale.MinimumFrequencyFixed);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only spectrum-type or window-type changes clear the stability list; all other setup
        /// properties are ignored here.
        /// </summary>
        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SpectrumType":
                case "WindowType":
                    ClearYAxisAveragingList();
                    break;
            }
        }

        /// <summary>
        /// Pages that are not SpectralPageDataModel are skipped.
        /// </summary>
        public void ResetAverageAndClearCache()
        {
            foreach (var page in Pages)
            {
                var specPage = page as SpectralPageDataModel;
                if (specPage != null)
                {
                    specPage.ResetAverageAndClearCache();
                }
            }
        }

        /// <summary>
        /// Adds only the missing cursors: index 0 is red and index 1 cyan, both starting at 0.
        /// Every cursor in the list, including ones loaded from storage, then gets its marker
        /// reassigned.
        /// </summary>
        private void InitializeHorizontalCursors()
        {
            if (_horizontalCursors.Count < 1)
            {
                _horizontalCursors.Add(new HorizontalCursorsDataModel());
                _horizontalCursors[0].Color = System.Windows.Media.Colors.Red;
                _horizontalCursors[0].Value = 0;
            }
            if (_horizontalCursors.Count < 2)
            {
                _horizontalCursors.Add(new HorizontalCursorsDataModel());
                _horizontalCursors[1].Color = System.Windows.Media.Colors.Cyan;
                _horizontalCursors[1].Value =  0;
            }
            // Horizontal markers are taken from the strip starting at image 15, one per cursor in
            // list order.
            var index = 15;
            foreach(var cursor in _horizontalCursors)
            {
                using (var img = _curIcons.Images[index++])
                using (var bmp = new System.Drawing.Bitmap(img, _curIcons.ImageSize))
                {
                    // Pixels of this color in the icon become transparent. The image copy and
                    // bitmap are disposed when the using blocks end, after ConvertBitmap has
                    // produced the marker.
                    bmp.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
                    cursor.Marker = Converters.ConvertBitmap(bmp);
                }
            }
            NotifyPropertyChanged(c_HorizontalCursors);
        }

        /// <summary>
        /// Same top-up as the horizontal cursors, but the two cursors start at 100 and 1000, take
        /// this layout as constructor argument, and use markers from image 11 upward.
        /// </summary>
        private void InitializeVerticalCursors()
        {
            if (_verticalCursors.Count < 1)
            {
                _verticalCursors.Add(new VerticalCursorsDataModel(this));
                _verticalCursors[0].Color = System.Windows.Media.Colors.Red;
                _verticalCursors[0].Value = 100;
            }
            if (_verticalCursors.Count < 2)
            {
                _verticalCursors.Add(new VerticalCursorsDataModel(this));
                _verticalCursors[1].Color = System.Windows.Media.Colors.Cyan;
                _verticalCursors[1].Value =  1000;
            }
            var index = 11;
            foreach (var cursor in _verticalCursors)
            { 
                using (var img = _curIcons.Images[index++])
                using (var bmp = new System.Drawing.Bitmap(img, _curIcons.ImageSize))
                {
                    bmp.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
                    cursor.Marker = Converters.ConvertBitmap(bmp);
                }
            }
            NotifyPropertyChanged(c_VerticalCursors);
        }

        /// <summary>
        /// Assumes at least two vertical cursors. The fixed limit is written only into a NaN
        /// cursor, so a cursor that already has a value keeps it.
        /// </summary>
        private void SetMaximumFreq(double newValue)
        {
            if (double.IsNaN(_verticalCursors[1].Value))
                _verticalCursors[1].Value = newValue;
        }

        private void SetMinimumFreq(double newValue)
        {
            if (double.IsNaN(_verticalCursors[0].Value))
                _verticalCursors[0].Value = newValue;
        }

        private void SetMaximumValue(double newValue)
        {
            if (double.IsNaN(_horizontalCursors[1].Value))
                _horizontalCursors[1].Value = newValue;
        }

        private void SetMinimumValue(double newValue)
        {
            if (double.IsNaN(_horizontalCursors[0].Value))
                _horizontalCursors[0].Value = newValue;
        }

        /// <summary>
        /// An unchanged value, or cursor lists of different length, returns without storing
        /// anything. Turning linking on makes both cursor sets visible, pairs each vertical cursor
        /// with the horizontal one at the same index, then snaps them through
        /// SynchronizeLinkedCursors. Turning it off unpairs them, and the sync call then returns at
        /// once.
        /// </summary>
        private void SetLinkedCursors(bool value)
        {
            if (_linkedCursors == value)
                return;
            // do not process when number cursors are not equal
            if (_horizontalCursors.Count != _verticalCursors.Count)
                return;
            _linkedCursors = value;
            if (_linkedCursors)
            {
                HorizontalCursorsVisible = VerticalCursorsVisible = true;
            }
            for (var i = 0; i < _verticalCursors.Count; i++)
            {
                if (_horizontalCursors[i] != null && _verticalCursors[i] != null)
                {
                    if (_linkedCursors)
                    {
                        _verticalCursors[i].LinkedCursor = _horizontalCursors[i];
                        _horizontalCursors[i].Linked = true;
                    }
                    else
                    {
                        _verticalCursors[i].LinkedCursor = null;
                        _horizontalCursors[i].Linked = false;
                    }
                }
            }
            SynchronizeLinkedCursors();
        }

        #region Main Callbacks

        #region Previous Frame
        /// <summary>
        /// With averaging enabled, returns the averaging start. Otherwise it steps back one frame
        /// less the overlap, never before StartTimeLimit. At 1000 samples/s with frame 1024 and
        /// overlap 0.5, the step is 0.512: StartTime 3 gives 2.488, while StartTime 0.3 with limit
        /// 0 gives 0. A missing limit, trace or sample rate yields NaN.
        /// </summary>
        public override double GetPreviousStartTime()
        {
            if (_spectralSetup != null && _spectralSetup.AveragingEnabled)
            {
                return _spectralSetup.Averaging_StartTime;
            }
            else
            {
                var timeStart = StartTimeLimit;
                if (double.IsNaN(timeStart))
                {
                    return double.NaN;
                }

                var activeTrace = GetActiveTrace();
                if (activeTrace == null)
                {
                    return double.NaN;
                }

                var totalTime = GetFrameDuration();
                if (double.IsNaN(totalTime))
                {
                    return double.NaN;
                }
                var overlap = GetOverlap();

                return Math.Max(timeStart, StartTime - totalTime * (1.0 - overlap));
            }
        }

        /// <summary>
        /// Only with averaging enabled; it refreshes the averaging setup with reset and otherwise
        /// does nothing.
        /// </summary>
        public override void SetFramePrevious()
        {
            if (_spectralSetup != null && _spectralSetup.AveragingEnabled)
            {
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }
        #endregion

        /// <summary>
        /// With averaging enabled, moves the averaging start to the given time and resets;
        /// otherwise nothing happens.
        /// </summary>
        public override void SetFrameHome(double start)
        {
            if (_spectralSetup != null && _spectralSetup.AveragingEnabled)
            {
                _spectralSetup.Averaging_StartTime = start;
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }
        #endregion

        /// <summary>
        /// The averaging start is reset to StartTime only when the active trace's free and tracking
        /// cursor types differ (UpdateOnAcqChanged).
        /// </summary>
        internal override void SetOngoingRecordingAbstract(bool ongoingrecording)
        {
            if (_spectralSetup == null)
                return;

            if (UpdateOnAcqChanged)
            {
                _spectralSetup.UpdateAndResetAverageStartTime(StartTime);
            }
        }

        /// <summary>
        /// Same rule as SetOngoingRecordingAbstract, applied when tracking of the newest data
        /// toggles.
        /// </summary>
        internal override void SetTrackNewestDataAbstract(bool track)
        {
            if (_spectralSetup == null)
                return;

            if (UpdateOnAcqChanged)
            {
                _spectralSetup.UpdateAndResetAverageStartTime(StartTime);
            }
        }

        #region cursor and averaging properties
        /// <summary>
        /// Returns None without a spectral trace. HasFlag makes any state that includes Live use
        /// the tracking cursor type; every other state uses the free cursor type.
        /// </summary>
        public CursorType CurrentCursorType
        {
            get
            {
                var track = ActiveTrace as ISpectralDisplayTrace;
                if (track == null)
                    return CursorType.None;
                return LiveState.HasFlag(SpectralDisplayLiveState.Live) ? track.TrackingCursorType : track.FreeCursorType;
            }
        }

        /// <summary>
        /// False without a spectral trace; otherwise true when the trace's free and tracking cursor
        /// types differ.
        /// </summary>
        public bool UpdateOnAcqChanged
        {
            get
            {
                var track = ActiveTrace as ISpectralDisplayTrace;
                if (track == null)
                    return false;
                return track.FreeCursorType != track.TrackingCursorType;
            }
        }

        /// <summary>
        /// In sweep review mode, returns the start of the selected sweep of the linked trace's data
        /// source. If that is not found, or in other modes, it returns the active page's signal
        /// start. It is NaN without a BaseTrace or an active page.
        /// </summary>
        public double StartTimeLimit
        {
            get
            {
                var linkedTrace = ActiveTrace as BaseTrace;
                if (linkedTrace == null)
                {
                    return double.NaN;
                }

                var layout = LinkedDisplayLayout;
                if (layout != null && layout.ReviewMode == ReviewModeType.ReviewSweeps)
                {
                    var sweepStartTime = double.NaN;
                    var sweepEndTime = double.NaN;
                    GetSweepTimes(layout.SweepID, linkedTrace.LinkedTrace, ref sweepStartTime, ref sweepEndTime);
                    if (!double.IsNaN(sweepStartTime))
                    {
                        return sweepStartTime;
                    }
                }

                var page = ActivePage;
                if (page == null)
                {
                    return double.NaN;
                }

                return page.GetSignalStartTime();
            }
        }

        /// <summary>
        /// NaN when the sample rate is NaN or no BaseTrace is active. In sweep review mode the
        /// sweep end is used if found; otherwise the trace's SignalEndTime.
        /// </summary>
        public double EndTimeLimit
        {
            get
            {
                if (double.IsNaN(SampleRate))
                {
                    return double.NaN;
                }

                var linkedTrace = ActiveTrace as BaseTrace;
                if (linkedTrace == null)
                {
                    return double.NaN;
                }

                var layout = LinkedDisplayLayout;
                if (layout != null && layout.ReviewMode == ReviewModeType.ReviewSweeps)
                {
                    var sweepStartTime = double.NaN;
                    var sweepEndTime = double.NaN;
                    GetSweepTimes(layout.SweepID, linkedTrace.LinkedTrace, ref sweepStartTime, ref sweepEndTime);
                    if (!double.IsNaN(sweepEndTime))
                    {
                        return sweepEndTime;
                    }
                }

                return linkedTrace.SignalEndTime;
            }
        }

        
        /// <summary>
        /// Walks from trace to trace properties to data source to sweeps, and stops at the first
        /// null. The ref values are left untouched when no sweep is found, which is why callers
        /// seed them with NaN and test for it.
        /// </summary>
        private void GetSweepTimes(int nSweepID, IDTrace itfTrace, ref double dStartTime, ref double dEndTime)
        {
            //  Get Sweeps
            IDTraceProp itfTraceProp = null;
            if (itfTrace != null)
            {
                itfTraceProp = itfTrace.TraceProp;
            }

            IDataSrc itfDataSrc = null;
            if (itfTraceProp != null)
            {
                itfDataSrc = itfTraceProp.DataSrc;
            }

            IDataSweeps itfDataSweeps = null;
            if (itfDataSrc != null)
            {
                itfDataSweeps = itfDataSrc.Sweeps;
            }

            //  Get Sweep
            IDataSweep itfDataSweep = null;
            // The sweep is looked up only when the collection's Count is at least nSweepID.
            if (itfDataSweeps != null && itfDataSweeps.Count >= nSweepID)
            {
                itfDataSweep = itfDataSweeps[nSweepID];
            }

            if (itfDataSweep != null)
            {
                dStartTime = itfDataSweep.StartTime;
                dEndTime = itfDataSweep.EndTime;
            }
        }

        /// <summary>
        /// Frame length in time is FrameSize divided by the sample rate; 2048 samples at 48000
        /// gives about 0.0427. A NaN sample rate gives NaN, and a zero rate gives infinity for a
        /// non-zero frame size.
        /// </summary>
        internal double GetFrameDuration()
        {
            var sampleRate = SampleRate;
            if (double.IsNaN(sampleRate))
            {
                return double.NaN;
            }

            return (1.0 / sampleRate) * FrameSize;
        }

        /// <summary>
        /// Same value as GetFrameDuration, NaN included.
        /// </summary>
        public double FrameDuration
        {
            get
            {
                var frameDuration = GetFrameDuration();
                if (double.IsNaN(frameDuration))
                {
                    return double.NaN;
                }

                return frameDuration;
            }
        }

        internal BaseTrace GetActiveTrace()
        {
            return ActiveTrace as BaseTrace;
        }

        /// <summary>
        /// Returns 0 when no spectral setup is attached or the averaging mode is overlap-type;
        /// otherwise Averaging_Overlap. GetPreviousStartTime treats it as the fraction of a frame
        /// that the previous frame shares.
        /// </summary>
        public double GetOverlap()
        {
            if ((_spectralSetup?.Averaging ?? SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP) == SpectralDisplayFrameAveragingType.IS_SET_AVERAGING_OVERLAP)
            {
                return 0.0;
            }
            else
            {
                return _spectralSetup.Averaging_Overlap;
            }
        }
        #endregion
    }
}
