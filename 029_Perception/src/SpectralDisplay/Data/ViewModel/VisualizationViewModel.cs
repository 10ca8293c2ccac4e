/*
 * Turns the spectral display's properties model into bindable values and owns the child line-plot
 * view models for review, live, zoom and alt-zoom. Model change notifications are re-raised under
 * this view model's own property names, and child view models are created on first need. Two zoom
 * stacks are kept in the display layout, and the last entry of each is the current zoom. The
 * nested collections link each source trace to a trace view model and track at most one pending
 * data request each in _lastRequest, replacing it when the frame, scale or spectrum changes and
 * applying its data once it reaches a terminal state. The review collection also steps a replay
 * frame forwards, backwards, home and to the end under one lock, moving that work off the WPF UI
 * thread first.
 */
using ActiveXControls;
using Perception.Components;
using Perception.Core;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Numerics;
using Perception.Core.Property;
using Perception.DataSrc.Core.Interfaces;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.NVH.Data.Model;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.SpectralDisplay.Data.Properties;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Represents visualization view model.
    /// </summary>
    /// <seealso cref="Perception.SpectralDisplay.Data.ViewModel.BaseLayoutViewModel" />
    /// <seealso cref="ISpectralDisplayVisualizationViewModel" />
    /// <seealso cref="INotifyPropertyChanged" />
    public class VisualizationViewModel: BaseLayoutViewModel, ISpectralDisplayVisualizationViewModel
    {
        #region Fields
        /// <summary>
        /// Most properties below read or write straight through to this model, so values live in
        /// the model and are not cached in this object.
        /// </summary>
        private readonly ISpectralDisplayPropertiesModel _model;
        /// <summary>
        /// The child view models start null. Review is built on the first read of ReviewViewModel,
        /// live on a read while the layout is live, and the two zoom ones when the matching Active
        /// flag turns on.
        /// </summary>
        private ReviewLinePlotViewModel _reviewViewModel;
        private LiveLinePlotViewModel _liveViewModel;
        private ZoomLinePlotViewModel _zoomViewModel;
        private ZoomLinePlotViewModel _altZoomViewModel;
        private ITimeReference _liveReference;
        private IReplayControl _replayControl;

        /// <summary>
        /// Starts true, so the review plot counts as visible until a binding sets it to false.
        /// </summary>
        private bool _reviewActive = true;

        private eSplit _splitMode;
        private bool _zoomActive;
        private bool _altZoomActive;
        private ViewType _contextMenuView;
        private String _revertZoom;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="DisplaySetup">The display layout.</param>
        public VisualizationViewModel(ISpectralDisplayPropertiesModel model, ISpectralDisplayLayout DisplaySetup)
            :base(DisplaySetup)
        {
            // Both model parts are hooked so that their changes are re-raised under this view
            // model's property names. DisposeInternal removes the same two handlers.
            _model = model;
            _model.SpectralSetup.HookPropertyChanged(OnSpectralSetupChanged);
            _model.DisplayLayout.HookPropertyChanged(OnDisplayLayoutChanged);
        }

        /// <summary>
        /// Destructs this instance.
        /// </summary>
        protected override void DisposeInternal(Boolean disposing)
        {
            if (disposing)
            {
                // Handlers are removed first, so no model notification reaches this instance while
                // its children are torn down. The replay control and each child view model are
                // then disposed and their fields cleared, and the base disposal runs last.
                _model.SpectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
                _model.DisplayLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
                _reviewViewModel.UnhookPropertyChanged(OnReviewViewModelChanged);
                _replayControl.Dispose();
                _replayControl = null;

                _reviewViewModel.Dispose();
                _reviewViewModel = null;

                _liveViewModel.Dispose();
                _liveViewModel = null;
                _zoomViewModel.Dispose();
                _zoomViewModel = null;
                _altZoomViewModel.Dispose();
                _altZoomViewModel = null;

            }
            base.DisposeInternal(disposing);
        }

        private void OnSpectralSetupChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Translates model property names into the names bound here, and ignores any other
            // name. A Resolution change refreshes both toolbar strings for resolution and line
            // count. Each of the three averaging settings refreshes the single AveragingEnabled
            // text, which is built from the method and the frame count.
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplaySpectralSetup.SpectrumType):
                    NotifyPropertyChanged(nameof(SpectrumType));
                    break;
                case nameof(ISpectralDisplaySpectralSetup.Resolution):
                    NotifyPropertyChanged(nameof(Resolution));
                    NotifyPropertyChanged(nameof(NumberOfLines));
                    break;
                case nameof(ISpectralDisplaySpectralSetup.AveragingEnabled):
                    AveraingSettingChanged();
                    NotifyPropertyChanged(nameof(AveragingEnabled));
                    break;
                case nameof(ISpectralDisplaySpectralSetup.Averaging):
                    AveraingSettingChanged();
                    NotifyPropertyChanged(nameof(AveragingEnabled));
                    break;
                case nameof(ISpectralDisplaySpectralSetup.AverageFrameCount):
                    AveraingSettingChanged();
                    NotifyPropertyChanged(nameof(AveragingEnabled));
                    break;
            }
        }

        private void OnDisplayLayoutChanged(Object sender, PropertyChangedEventArgs e)
        {
                // GridVisible and ShowControlBar are only re-raised. LiveBehaviour and
                // OngoingRecording also drop the live plot view model when the layout is neither
                // live nor refreshing, so a later LiveViewModel read builds a fresh one once the
                // Live flag is back.
                switch (e.PropertyName)
                {
                    case nameof(ISpectralDisplayLayout.GridVisible):
                        NotifyPropertyChanged(nameof(GridVisible));
                        break;
                    case nameof(ISpectralDisplayLayout.ShowControlBar):
                        NotifyPropertyChanged(nameof(ShowControlBar));
                        break;
                    case nameof(ISpectralDisplayLayout.LiveBehaviour):
                        // Both tests are bitwise, so any combined value that includes Live, or a
                        // behaviour that includes Refreshing, keeps the current live view model.
                        // Example: LiveState Live|Recording keeps it, while a state without Live
                        // together with a behaviour without Refreshing discards it.
                        if ((DisplayLayout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live
                            && (DisplayLayout.LiveBehaviour & SpectralDisplayLiveBehaviour.Refreshing) != SpectralDisplayLiveBehaviour.Refreshing)
                        {
                            _liveViewModel?.Dispose();
                            _liveViewModel = null;
                        }
                        NotifyPropertyChanged(nameof(LiveBehaviour));
                        break;
                    case nameof(ISpectralDisplayLayout.OngoingRecording):
                        // Same rule as the LiveBehaviour case above, applied when the recording
                        // flag changes.
                        if ((DisplayLayout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live
                           && (DisplayLayout.LiveBehaviour & SpectralDisplayLiveBehaviour.Refreshing) != SpectralDisplayLiveBehaviour.Refreshing)
                        {
                            _liveViewModel?.Dispose();
                            _liveViewModel = null;
                        }
                        NotifyPropertyChanged(nameof(OngoingRecording));
                        break;
                }
        }

        private void AveraingSettingChanged()
        {
            NotifyPropertyChanged(nameof(AveragingEnabled));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the replay control.
        /// </summary>
        /// <value>
        /// The replay control.
        /// </value>
        public IReplayControl ReplayControl 
        {
            get { return _replayControl; }
            set
            {
                if (_replayControl == value)
                {
                    return;
                }

                // The field points to the new control before the old one is disposed, so anything
                // that reads ReplayControl while the old instance disposes already gets the new
                // one. The equality check above stops a repeated set of the same instance from
                // disposing the control being kept.
                var temp = _replayControl;
                _replayControl = value;
                temp?.Dispose();
                temp = null;
                NotifyPropertyChanged(nameof(ReplayControl));
            }
        }
        /// <summary>
        /// Gets the spectral setup.
        /// </summary>
        /// <value>
        /// The spectral setup.
        /// </value>
        public ISpectralDisplaySpectralSetup SpectralSetup
        {
            get { return _model.SpectralSetup; }
        }

        /// <summary>
        /// Gets the display layout.
        /// </summary>
        /// <value>
        /// The display layout.
        /// </value>
        public ISpectralDisplayLayout DisplayLayout
        {
            get { return _model.DisplayLayout; }
        }

        /// <summary>
        /// Gets the display setup.
        /// </summary>
        /// <value>
        /// The display setup.
        /// </value>
        public ISpectralDisplaySetup DisplaySetup
        {
            get { return _model.DisplaySetup; }
        }

        /// <summary>
        /// get and set split type
        /// </summary>
        public ActiveXControls.eSplit SplitMode
        {
            get { return _splitMode; }
            set
            {
                if (_splitMode == value) return;
                _splitMode = value;
                NotifyPropertyChanged(nameof(SplitMode));

            }
        }

        /// <summary>
        /// gets and sets live behaviour.
        /// </summary>
        public SpectralDisplayLiveBehaviour LiveBehaviour
        {
            get
            {
                return DisplayLayout.LiveBehaviour;
            }
            set
            {
                // Only the layout is written. The LiveBehaviour notification comes from
                // OnDisplayLayoutChanged once the layout reports the change.
                DisplayLayout.LiveBehaviour = value;
            }
        }

        /// <summary>
        /// Gets and sets ongoing recodring value
        /// </summary>
        public Boolean OngoingRecording
        {
            get
            {
                return DisplayLayout.OngoingRecording;
            }
            set
            {
                // Only the layout is written. The OngoingRecording notification comes from
                // OnDisplayLayoutChanged, which may first drop the live view model.
                DisplayLayout.OngoingRecording = value;
            }
        }

        /// <summary>
        /// get and sets Zoom Active boolean
        /// </summary>
        public Boolean ZoomActive
        {
            get { return _zoomActive; }
            set
            {
                if (_zoomActive == value)
                {
                    return;
                }
                _zoomActive = value;
                // Turning zoom on builds the zoom view model once and keeps any existing one.
                // Turning it off disposes and clears it, so ZoomViewModel is null whenever
                // ZoomActive is false. ZoomViewModel is raised as well so bindings pick up the new
                // or removed instance.
                if (value)
                {
                    if(_zoomViewModel == null)
                        _zoomViewModel = new ZoomLinePlotViewModel(this) { ViewType = ViewType.Zoom };
                }
                else
                {
                    _zoomViewModel?.Dispose();
                    _zoomViewModel = null;
                }
                NotifyPropertyChanged(nameof(ZoomActive));
                NotifyPropertyChanged(nameof(ZoomViewModel));
            }
        }

        /// <summary>
        /// get and set Alt zoom active.
        /// </summary>
        public Boolean AltZoomActive
        {
            get { return _altZoomActive; }
            set
            {
                if (_altZoomActive == value)
                {
                    return;
                }
                _altZoomActive = value;
                // Same lifecycle as ZoomActive. The instance is created with ViewType.AltZoom,
                // which tells it apart from the main zoom instance of the same class.
                if (value)
                {
                    if (_altZoomViewModel == null)
                        _altZoomViewModel = new ZoomLinePlotViewModel(this) { ViewType = ViewType.AltZoom };
                }
                else
                {
                    _altZoomViewModel?.Dispose();
                    _altZoomViewModel = null;
                }
                NotifyPropertyChanged(nameof(AltZoomActive));
                NotifyPropertyChanged(nameof(AltZoomViewModel));
            }
        }

        /// <summary>
        /// gets and sets the visible propotiy for review graph
        /// </summary>
        public Boolean ReviewActive
        {
            get { return _reviewActive; }
            set
            {
                if (_reviewActive == value)
                {
                    return;
                }
                _reviewActive = value;
            }
        }

        /// <summary>
        /// to check the validity of the value passed.
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private Boolean CheckValidValue(Double dValue, out Double result)
        {
            result = 0.01;
            Boolean bRetVal = false;
            if (Double.IsNaN(dValue))
            {
                return false;
            }
            if (dValue <= 0)
            {
                return false;
            }
            result = dValue;
            return !bRetVal;
        }

        /// <summary>
        /// Gets or sets the grid visible.
        /// </summary>
        /// <value>
        /// The grid visible.
        /// </value>
        public Visibility GridVisible
        {
            get
            {
                // Maps the layout's boolean to WPF visibility: true gives Visible and false gives
                // Collapsed, not Hidden, so a hidden grid takes no layout space. Setting either
                // Hidden or Collapsed stores false.
                return _model.DisplayLayout.GridVisible == true ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                _model.DisplayLayout.GridVisible = (value == Visibility.Visible) ? true : false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show control bar].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show control bar]; otherwise, <c>false</c>.
        /// </value>
        public Boolean ShowControlBar
        {
            get
            {
                return _model.DisplayLayout.ShowControlBar;
            }
            set
            {
                _model.DisplayLayout.ShowControlBar = value;
            }
        }

        /// <summary>
        /// Gets the review view model.
        /// </summary>
        public ReviewLinePlotViewModel ReviewViewModel
        {
            get
            {
                // Returns null while disposing and after disposal, so a binding that reads late
                // does not recreate a child on an instance being torn down.
                if (IsDisposed || IsDisposing)
                {
                    return null;
                }

                // On first read the handler is hooked to forward the child's ReplayLink changes.
                // ReplayLink is raised right away because a new review view model brings a new
                // link.
                if (_reviewViewModel == null)
                {
                    _reviewViewModel = new ReviewLinePlotViewModel(this) { ViewType = ViewType.Review };
                    _reviewViewModel.HookPropertyChanged(OnReviewViewModelChanged);
                    NotifyPropertyChanged(nameof(ReplayLink));
                }

                return _reviewViewModel;
            }
        }

        private void OnReviewViewModelChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only ReplayLink is forwarded. Other property changes of the child stay with the
            // child.
            switch (e.PropertyName)
            {
                case nameof(ReviewLinePlotViewModel.ReplayLink):
                    NotifyPropertyChanged(nameof(ReplayLink));
                    break;
            }
        }

        /// <summary>
        /// Gets the replay data link.
        /// </summary>
        public IReplayDataLink ReplayLink
        {
            get
            {
                // Reads through the ReviewViewModel getter, so the first read of ReplayLink also
                // creates the review view model. The as cast gives null when the child's link is
                // not an IReplayDataLink.
                return ReviewViewModel.ReplayLink as IReplayDataLink;
            }
        }

        /// <summary>
        /// Gets the live view model.
        /// </summary>
        public LiveLinePlotViewModel LiveViewModel
        {
            get
            {
                // Null while disposing, and null whenever LiveState lacks the Live flag. An
                // instance that already exists is kept in the field, not disposed, while Live is
                // off, and is returned again once Live returns.
                if (IsDisposed || IsDisposing)
                {
                    return null;
                }

                if ((DisplayLayout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                {
                    return null;
                }
                if (_liveViewModel == null)
                {
                    _liveViewModel = new LiveLinePlotViewModel(this) { ViewType = ViewType.Live };
                }
                return _liveViewModel;
            }
        }

        /// <summary>
        /// Gets the zoom view model.
        /// </summary>
        public ZoomLinePlotViewModel ZoomViewModel
        {
            get
            {
                // Never creates an instance. Only the ZoomActive setter does that, so this is null
                // until zoom is turned on.
                if (IsDisposed || IsDisposing)
                {
                    return null;
                }
                return _zoomViewModel;
            }
        }

        /// <summary>
        /// Gets the alt-zoom view model.
        /// </summary>
        public ZoomLinePlotViewModel AltZoomViewModel
        {
            get
            {
                // Never creates an instance. Only the AltZoomActive setter does that.
                if (IsDisposed || IsDisposing)
                {
                    return null;
                }
                return _altZoomViewModel;
            }
        }

        /// <summary>
        /// Gets and sets a current context menu view.
        /// </summary>
        public ViewType ActiveView
        {
            get
            {
                return _contextMenuView;
            }
            set
            {
                if (_contextMenuView == value)
                {
                    return;
                }
                _contextMenuView = value;
                NotifyPropertyChanged(nameof(ActiveView));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [can zoom back].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can zoom back]; otherwise, <c>false</c>.
        /// </value>
        public Boolean CanZoomBack
        {
            get
            {
                // True only with at least two main zoom entries, because going back needs an entry
                // below the current one. Example: entries [A, B] give PreviousZoomValue A and
                // true. A single entry [A] gives false, while CanUnZoom is still true.
                return PreviousZoomValue != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [can alt zoom back].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can alt zoom back]; otherwise, <c>false</c>.
        /// </value>
        public Boolean CanAltZoomBack
        {
            get
            {
                // Alt stack counterpart of CanZoomBack, which needs at least two alt entries.
                return PreviousAltZoomValue != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [can alt un zoom].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can alt un zoom]; otherwise, <c>false</c>.
        /// </value>
        public Boolean CanAltUnZoom
        {
            get
            {
                // True as soon as the alt stack holds one entry, and false for an empty stack.
                return LastAltZoomValue != null;
            }
        }
        /// <summary>
        /// Gets a value indicating whether [can un zoom].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can un zoom]; otherwise, <c>false</c>.
        /// </value>
        public Boolean CanUnZoom
        {
            get
            {
                return LastZoomValue != null;
            }
        }

        /// <summary>
        /// Gets the zoom value.
        /// </summary>
        /// <value>
        /// The zoom value.
        /// </value>
        public ZoomRectangle ZoomValue
        {
            get
            {
                // The layout's ZoomValues list works as a stack whose last element is the current
                // zoom. ZoomValue returns the same entry as LastZoomValue, or null for an empty
                // list. Only UpdateZoomValues raises ZoomValue.
                return _model.DisplayLayout.ZoomValues.Count == 0 ? null : _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count - 1];
            }
        }

        /// <summary>
        /// Gets the last zoom value.
        /// </summary>
        /// <value>
        /// The last zoom value.
        /// </value>
        public ZoomRectangle LastZoomValue
        {
            get
            {
                return _model.DisplayLayout.ZoomValues.Count == 0 ? null : _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count - 1];
            }
        }

        /// <summary>
        /// Gets the previous zoom value.
        /// </summary>
        /// <value>
        /// The previous zoom value.
        /// </value>
        public ZoomRectangle PreviousZoomValue
        {
            get
            {
                // Second-to-last entry. With entries [A, B, C] this is B, and with fewer than two
                // entries it is null.
                return _model.DisplayLayout.ZoomValues.Count < 2 ? null : _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count - 2];
            }
        }

        /// <summary>
        /// Gets the previous alt zoom value.
        /// </summary>
        /// <value>
        /// The previous alt zoom value.
        /// </value>
        public ZoomRectangle PreviousAltZoomValue
        {
            get
            {
                // Second-to-last alt entry, or null with fewer than two entries.
                return _model.DisplayLayout.AltZoomValues.Count < 2 ? null : _model.DisplayLayout.AltZoomValues[_model.DisplayLayout.AltZoomValues.Count - 2];
            }
        }

        /// <summary>
        /// Gets the last alt zoom value.
        /// </summary>
        /// <value>
        /// The last alt zoom value.
        /// </value>
        public ZoomRectangle LastAltZoomValue
        {
            get
            {
                // Top of the alt stack, or null when it is empty.
                return _model.DisplayLayout.AltZoomValues.Count == 0 ? null : _model.DisplayLayout.AltZoomValues[_model.DisplayLayout.AltZoomValues.Count - 1];
            }
        }

        /// <summary>
        /// Gets the display y axis setup.
        /// </summary>
        /// <value>
        /// The display y axis setup.
        /// </value>
        public ISpectralDisplayYAxisSetup DisplayYAxisSetup
        {
            get { return _model.DisplaySetup.YScale; }
        }

        /// <summary>
        /// Gets the display x axis setup.
        /// </summary>
        /// <value>
        /// The display x axis setup.
        /// </value>
        public ISpectralDisplayXAxisSetup DisplayXAxisSetup
        {
            get { return _model.DisplaySetup.XScale; }
        }

        /// <summary>
        /// Gets the spectrum type.
        /// </summary>
        /// <value>
        /// The spectrum type.
        /// </value>
        public String SpectrumType
        {
            get
            {
                // Looks the model's spectrum type up in SpectralConstants.SpectrumTypes. A type
                // with no entry shows as null and does not throw.
                if (SpectralConstants.SpectrumTypes.TryGetValue(_model.SpectralSetup.SpectrumType, out String spectrumTypeString))
                {
                    return spectrumTypeString;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        /// <value>
        /// The resolution.
        /// </value>
        public String Resolution
        {
            get
            {
                // A NaN resolution is shown as FloatingPoint.InvalidValue. Any other value is
                // formatted with the current culture's N format, which adds group separators and
                // the culture's default decimal count; 1.5625 becomes 1.56 under a two-decimal
                // culture. The result is already a string, so the {1:N} in the format line leaves
                // it unchanged and only adds Hz after the resource label.
                var res = double.IsNaN(_model.SpectralSetup.Resolution) ? FloatingPoint.InvalidValue : _model.SpectralSetup.Resolution.ToString("N");
                return String.Format("{0}: {1:N} Hz", Perception.SpectralDisplay.Data.Properties.Resources.IDS_SpectralDisplay_TOOLBAR_RESOLUTION, res);
            }
        }

        /// <summary>
        /// Gets the number of lines.
        /// </summary>
        /// <value>
        /// The number of lines.
        /// </value>
        public String NumberOfLines
        {
            get
            {
                // Resource label followed by the raw line count with no group separators. Example:
                // 1600 lines show as the label, a colon and 1600.
                return String.Format("{0}: {1}", Perception.SpectralDisplay.Data.Properties.Resources.IDS_SpectralDisplay_TOOLBAR_LINES, _model.SpectralSetup.NumberOfLines);
            }
        }

        /// <summary>
        /// Gets the averaging enabled.
        /// </summary>
        /// <value>
        /// The averaging enabled.
        /// </value>
        public String AveragingEnabled
        {
            get
            {
                // Averaging without a method is shown as off. Otherwise the frame count is
                // shown.
                if (_model.SpectralSetup.Averaging == AverageMethod.None)
                {
                    return Perception.SpectralDisplay.Data.Properties.Resources.IDS_SpectralDisplay_TOOLBAR_AVERAGING + ": " + Perception.SpectralDisplay.Data.Properties.Resources.IDS_SpectralDisplay_TOOLBAR_AVERAGING_OFF;
                }
                else
                {
                    // Example: a frame count of 10 gives the averaging label, a colon and 10. The
                    // averaging method itself is not part of the text.
                    return String.Format("{0}: {1}", Perception.SpectralDisplay.Data.Properties.Resources.IDS_SpectralDisplay_TOOLBAR_AVERAGING, _model.SpectralSetup.AverageFrameCount);
                }
            }
        }

        /// <summary>
        /// Gets the live time reference.
        /// </summary>
        /// <value>
        /// The live time reference.
        /// </value>
        public ITimeReference LiveTimeReference
        {
            get
            {
                return _liveReference;
            }
            set
            {
                _liveReference = value;
            }
        }

        /// <summary>
        /// Gets or sets the revert zoom.
        /// </summary>
        /// <value>
        /// The revert zoom.
        /// </value>
        public String RevertZoom
        {
            get
            {
                return _revertZoom;
            }
            set
            {
                // Strings are compared by value, so bindings are told only when the text really
                // differs.
                if (_revertZoom == value)
                {
                    return;
                }
                _revertZoom = value;
                NotifyPropertyChanged(nameof(RevertZoom));
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Adds the zoom values.
        /// </summary>
        /// <param name="zoomWindowType">Type of the zoom window.</param>
        /// <param name="rect">The rect.</param>
        public void AddZoomValues(ZoomWindowType zoomWindowType, ZoomRectangle rect)
        {
            // Any zoom window type other than MainWindow is stored in the alt stack.
            if (zoomWindowType == ZoomWindowType.MainWindow)
            {
                // The rectangle is skipped when an equal one, as ZoomRectangle.Equals defines
                // equality, is anywhere in the stack and not only at the top. A return to an
                // earlier zoom therefore adds no entry and raises nothing.
                var exists = _model.DisplayLayout.ZoomValues.Any(z => z.Equals(rect));
                if (!exists)
                {
                    // A fresh ZoomRectangle with the four percentages copied is stored. Later
                    // edits to the caller's rect leave the stack entry alone, and
                    // UpdateLastZoomValuePercentages changes only this stored copy.
                    _model.DisplayLayout.ZoomValues.Add(new ZoomRectangle()
                    {
                        MinFrequencyPercentage = rect.MinFrequencyPercentage,
                        MaxFrequencyPercentage = rect.MaxFrequencyPercentage,
                        MinAmplitudePercentage = rect.MinAmplitudePercentage,
                        MaxAmplitudePercentage = rect.MaxAmplitudePercentage
                    });
                    NotifyPropertyChanged(nameof(LastZoomValue));
                }
            }
            else
            {
                // Alt stack path with the same duplicate rule and copy.
                var exists = _model.DisplayLayout.AltZoomValues.Any(z => z.Equals(rect));
                if (!exists)
                {
                    _model.DisplayLayout.AltZoomValues.Add(new ZoomRectangle()
                    {
                        MinFrequencyPercentage = rect.MinFrequencyPercentage,
                        MaxFrequencyPercentage = rect.MaxFrequencyPercentage,
                        MinAmplitudePercentage = rect.MinAmplitudePercentage,
                        MaxAmplitudePercentage = rect.MaxAmplitudePercentage
                    });
                    NotifyPropertyChanged(nameof(LastAltZoomValue));
                }
            }
        }

        /// <summary>
        /// Removes the last zoom values.
        /// </summary>
        public void RemoveLastZoomValues(ZoomWindowType zoomWindowType)
        {
            if (zoomWindowType == ZoomWindowType.MainWindow)
            {
                // Pops the current zoom, and an empty stack raises no notification. Example: [A,
                // B] becomes [A], and LastZoomValue now returns A.
                if (_model.DisplayLayout.ZoomValues.Count > 0)
                {
                    _model.DisplayLayout.ZoomValues.RemoveAt(_model.DisplayLayout.ZoomValues.Count - 1);
                    NotifyPropertyChanged(nameof(LastZoomValue));
                }
            }
            else
            {
                if (_model.DisplayLayout.AltZoomValues.Count > 0)
                {
                    _model.DisplayLayout.AltZoomValues.RemoveAt(_model.DisplayLayout.AltZoomValues.Count - 1);
                    NotifyPropertyChanged(nameof(LastAltZoomValue));
                }
            }

        }

        /// <summary>
        /// Updates the zoom values.
        /// </summary>
        public void UpdateZoomValues()
        {
            // Changes no data and only tells bindings to read ZoomValue again.
            NotifyPropertyChanged(nameof(ZoomValue));
        }

        /// <summary>
        /// Updates the last zoom value percentages.
        /// </summary>
        /// <param name="zoomWindowType">Type of the zoom window.</param>
        /// <param name="minFreqPercentage">The minimum frequecy percentage.</param>
        /// <param name="maxFreqPercentage">The maximum frequency percentage.</param>
        /// <param name="minAmpPercentage">The minimum amplitude percentage.</param>
        /// <param name="maxAmpPercentage">The maximum amplitude percentage.</param>
        public void UpdateLastZoomValuePercentages(ZoomWindowType zoomWindowType, Double minFreqPercentage, Double maxFreqPercentage, Double minAmpPercentage, Double maxAmpPercentage)
        {
            if (zoomWindowType == ZoomWindowType.MainWindow)
            {
                // Edits the top entry in place and does not push a new one. Nothing happens when
                // the stack is empty or when all four values already match under plain double
                // equality, so a repeated call with identical values raises no notification.
                var rect = _model.DisplayLayout.ZoomValues.LastOrDefault();
                if (rect == null ||
                    (rect.MinFrequencyPercentage == minFreqPercentage && rect.MaxFrequencyPercentage == maxFreqPercentage && rect.MinAmplitudePercentage == minAmpPercentage && rect.MaxAmplitudePercentage == maxAmpPercentage))
                {
                    return;
                }

                rect.MinFrequencyPercentage = minFreqPercentage;
                rect.MaxFrequencyPercentage = maxFreqPercentage;
                rect.MinAmplitudePercentage = minAmpPercentage;
                rect.MaxAmplitudePercentage = maxAmpPercentage;
                NotifyPropertyChanged(nameof(LastZoomValue));
            }
            else
            {
                // Same in-place edit and early return for the alt stack.
                var rect = _model.DisplayLayout.AltZoomValues.LastOrDefault();
                if (rect == null ||
                    (rect.MinFrequencyPercentage == minFreqPercentage && rect.MaxFrequencyPercentage == maxFreqPercentage && rect.MinAmplitudePercentage == minAmpPercentage && rect.MaxAmplitudePercentage == maxAmpPercentage))
                {
                    return;
                }

                rect.MinFrequencyPercentage = minFreqPercentage;
                rect.MaxFrequencyPercentage = maxFreqPercentage;
                rect.MinAmplitudePercentage = minAmpPercentage;
                rect.MaxAmplitudePercentage = maxAmpPercentage;
                NotifyPropertyChanged(nameof(LastAltZoomValue));
            }
        }

        /// <summary>
        /// Clears the zoom values.
        /// </summary>
        public void ClearZoomValues(ZoomWindowType zoomWindowType)
        {
            if (zoomWindowType == ZoomWindowType.MainWindow)
            {
                // An empty stack returns early, so no notification fires when nothing was cleared.
                var values = _model.DisplayLayout.ZoomValues;
                if (values.Count == 0)
                {
                    return;
                }
                values.Clear();
                NotifyPropertyChanged(nameof(LastZoomValue));
            }
            else
            {
                var values = _model.DisplayLayout.AltZoomValues;
                if (values.Count == 0)
                {
                    return;
                }
                values.Clear();
                NotifyPropertyChanged(nameof(LastAltZoomValue));
            }
        }

        #endregion

        #region Trace Data View Model

        /// <summary>
        /// Represents a collection of trace data view models.
        /// </summary>
        public abstract class TraceDataViewModelCollection : ConcurrentLinkedObservableCollection<IWPFBaseTrace, ISpectralDisplayTraceDataViewModel>
        {
            #region Fields
            /// <summary>
            /// The display layout
            /// </summary>
            protected readonly ISpectralDisplayLayout _displayLayout;

            /// <summary>
            /// The display setup
            /// </summary>
            protected readonly ISpectralDisplaySetup _displaySetup;

            /// <summary>
            /// The spectral setup
            /// </summary>
            protected readonly ISpectralDisplaySpectralSetup _spectralSetup;
            /// <summary>
            /// The line plot
            /// </summary>
            protected readonly BaseLinePlotViewModel _linePlot;
            #endregion Fields

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="TraceDataViewModelCollection"/> class.
            /// </summary>
            /// <param name="displayLayout">The display layout.</param>
            /// <param name="displaySetup">The display setup.</param>
            /// <param name="spectralSetup">The spectral setup.</param>
            /// <param name="collection">The collection.</param>
            /// <param name="linePlot">The line plot.</param>
            public TraceDataViewModelCollection(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, 
                ReadOnlyObservableCollection<IWPFBaseTrace> collection, 
                BaseLinePlotViewModel linePlot)
            {
                // Base for the three trace collections. It links each trace of the source
                // collection to a trace view model built by the derived CreateLinkedItem, and
                // routes the line plot's Redraw event to the virtual Redraw. The fields are set
                // before Attach because every CreateLinkedItem override reads them when it builds
                // a linked item.
                _displaySetup = displaySetup;
                _spectralSetup = spectralSetup;
                _displayLayout = displayLayout;
                _linePlot = linePlot;
                Attach(collection);
                // Registers SyncRoot as the lock WPF takes when it reads this collection, so
                // bindings can enumerate it while items change on worker threads. Code here that
                // needs a consistent view of the items also locks SyncRoot.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
                // Removed again in Dispose. Until then the line plot's event holds a reference to
                // this collection.
                _linePlot.Redraw += Redraw;
            }

            #endregion Constructors
            #region Methods

            /// <summary>
            /// Requests redraw.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            protected virtual void Redraw(Object sender, EventArgs e)
            {

            }

            /// <summary>
            /// Destructs this instance.
            /// </summary>
            /// <param name="disposing"></param>
            protected override void Dispose(Boolean disposing)
            {
                if (disposing)
                {
                    // Unsubscribes before the base disposal, so a late Redraw from the line plot
                    // no longer reaches this collection.
                    _linePlot.Redraw -= Redraw;
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Gets the read only collection.
            /// </summary>
            /// <returns></returns>
            public ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> GetReadOnlyCollection()
            {
                // Copies the items into a new list under SyncRoot. The caller gets a snapshot that
                // can be enumerated while traces are added or removed, and later changes do not
                // show up in it.
                lock (this.SyncRoot)
                {
                    List<ISpectralDisplayTraceDataViewModel> traceDataViewList = new List<ISpectralDisplayTraceDataViewModel>(this);
                    return new ReadOnlyCollection<ISpectralDisplayTraceDataViewModel>(traceDataViewList);
                }
            }

            /// <summary>
            /// Gets a value indicating whether this instance is UI thread.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is UI thread; otherwise, <c>false</c>.
            /// </value>
            protected Boolean IsUIThread
            {
                get
                {
                    // Without a WPF Application there is no dispatcher thread, so this reports
                    // false. Callers then run their work inline on the current thread and do not
                    // move it to Task.Run.
                    if (Application.Current == null)
                    {
                        return false;
                    }

                    return System.Threading.Thread.CurrentThread == Application.Current.Dispatcher.Thread;
                }
            }

            #endregion Methods
        }
        /// <summary>
        /// Represents the collection of Live TraceViewModels
        /// </summary>
        /// <seealso cref="TraceDataViewModelCollection" />
        public class LiveTraceDataViewModelCollection : TraceDataViewModelCollection
        {
            #region Fields
            /// <summary>
            /// At most one request is tracked. CreateDataRequest refuses to build another until
            /// OnRequestChanged sees this one finish and clears it.
            /// </summary>
            private ISpectralDataRequest _lastRequest;
            /// <summary>
            /// Guards the check-and-create in CreateAndStartDataReuqest, so two traces that report
            /// at the same time cannot both start a request.
            /// </summary>
            private Object _lastRequestLock = new Object();
            /// <summary>
            /// Names of traces that reported a new LiveDataStartTime since the last release.
            /// OnTraceChanged empties it once every trace with data has reported.
            /// </summary>
            private HashSet<string> namedBarrier = new HashSet<string>();
            #endregion

            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="LiveTraceDataViewModelCollection"/> class.
            /// </summary>
            /// <param name="displayLayout">The display layout.</param>
            /// <param name="displaySetup">The display setup.</param>
            /// <param name="spectralSetup">The spectral setup.</param>
            /// <param name="collection">The collection.</param>
            /// <param name="linePlot">The line plot.</param>
            public LiveTraceDataViewModelCollection(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup,
                ReadOnlyObservableCollection<IWPFBaseTrace> collection,
                BaseLinePlotViewModel linePlot) : base(displayLayout, displaySetup, spectralSetup, collection, linePlot)
            {
            }

            #endregion Constructors
            #region Methods
            /// <summary>
            /// Creates the linked item.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>
            /// Returns a trace view model.
            /// </returns>
            protected override ISpectralDisplayTraceDataViewModel CreateLinkedItem(IWPFBaseTrace item)
            {
                // Each linked live trace triggers a redraw when its data is invalidated and feeds
                // the barrier in OnTraceChanged. Dispose removes both subscriptions again.
                LiveTraceViewModel liveTraceViewModel = new LiveTraceViewModel(_displayLayout, _displaySetup, _spectralSetup, _linePlot, item as ISpectralDisplayTrace);
                liveTraceViewModel.DataInvalidated += OnDataInvalidated;
                liveTraceViewModel.HookPropertyChanged(OnTraceChanged);
                return liveTraceViewModel;
            }

            /// <summary>
            /// Creates the data request.
            /// </summary>
            /// <param name="startTime">The start time.</param>
            public Boolean CreateDataRequest(double startTime)
            {
                // Builds and hooks a request for one frame from startTime but does not start it.
                // Example: startTime 2.0 with FrameDuration 0.5 asks for 2.0 to 2.5. If a request
                // is already pending this returns false and leaves that request in place.
                if (_lastRequest != null)
                {
                    return false;
                }

                _lastRequest = new DataRequest(this, startTime, startTime + _displayLayout.FrameDuration, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);

                return true;
            }

            /// <summary>
            /// Destructs this instance.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                if (disposing)
                {
                    // Each item is cast to LiveTraceViewModel, the type CreateLinkedItem builds.
                    foreach (LiveTraceViewModel trace in this)
                    {
                        trace.UnhookPropertyChanged(OnTraceChanged);
                        trace.DataInvalidated -= OnDataInvalidated;
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Synchronises the data.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            protected override void Redraw(object sender, EventArgs e)
            {
                // Discards any pending request and replaces it with one whose start and end are
                // NaN, run through DrawAsync and not StartAsync. DisposeLastRequest unhooks first,
                // so the discarded request can no longer apply data through OnRequestChanged.
                DisposeLastRequest();

                _lastRequest = new DataRequest(this, Double.NaN, Double.NaN, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);
                _lastRequest.DrawAsync();
            }

            private void OnDataInvalidated(Object sender, EventArgs e)
            {
                // Invalidated trace data is handled exactly like a line-plot redraw.
                Redraw(sender, e);
            }

            #endregion Methods

            /// <summary>
            /// Gets the count of traces that received aquired data
            /// </summary>
            private int DataReceivedCount
            {
                get
                {
                    // Counts traces whose LiveDataStartTime is positive. A time of zero, a
                    // negative time or NaN all count as no data yet.
                    return this.Count(trace => (trace as LiveTraceViewModel).LiveDataStartTime > 0);
                }
            }

            #region PrivateMethods
            private void OnTraceChanged(Object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(LiveTraceViewModel.LiveDataStartTime):

                        // Barrier under SyncRoot: each report adds the trace name, and a request
                        // goes out only when the number of distinct names reaches the number of
                        // traces with data. Example: with three traces holding data, A reports (1
                        // of 3), A again (still 1), B (2), then C (3), and only then is the set
                        // cleared and a request made.
                        lock (SyncRoot)
                        {
                            LiveTraceViewModel trace = sender as LiveTraceViewModel;
                            namedBarrier.Add(trace.Name);

                            if (namedBarrier.Count < DataReceivedCount)
                            {
                                return;
                            }
                            namedBarrier.Clear();
                        }
                        // The request is made outside SyncRoot from the earliest start among
                        // traces with data. If one is still pending this update is dropped, not
                        // queued.
                        CreateAndStartDataReuqest(ActiveTraceStartTime);
                        break;
                }
            }

            private void CreateAndStartDataReuqest(Double activeTraceStartTime)
            {
                // The null check and the creation both run under _lastRequestLock, so of two
                // concurrent callers only one creates and starts a request and the other does
                // nothing.
                lock (_lastRequestLock)
                {
                    if (_lastRequest == null && CreateDataRequest(activeTraceStartTime))
                    {
                        _lastRequest.StartAsync();
                    }
                }
            }

            private Double ActiveTraceStartTime
            {
                get
                {
                    // Minimum of the positive start times, or 0 when no trace has data yet.
                    // Example: times 1.2, 0 and 1.5 give 1.2.
                    var startTimes = this.Where(trace => (trace as LiveTraceViewModel).LiveDataStartTime > 0).Select(t => (t as LiveTraceViewModel).LiveDataStartTime);
                    if (startTimes == null || startTimes.Count() == 0)
                    {
                        return 0;
                    }
                    return startTimes.Min();
                }
            }

            private void DisposeLastRequest()
            {
                // Unhooks before disposing, so this collection stops reacting to the request's
                // state changes. Clearing the field then frees the slot for the next
                // CreateDataRequest.
                _lastRequest?.UnhookPropertyChanged(OnRequestChanged);
                _lastRequest?.Dispose();
                _lastRequest = null;
            }
            #endregion
            /// <summary>
            /// Called when [request changed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnRequestChanged(Object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(IDataRequest.State):
                        // Reads _lastRequest, not the sender. A replaced request was already
                        // unhooked by DisposeLastRequest, so only the current one gets here. Data
                        // is applied for Error and Cancelled too, and then the slot is freed for
                        // the next barrier release.
                        if (IsFinished(_lastRequest))
                        {
                            _lastRequest.ApplyData();
                            DisposeLastRequest();
                        }
                        break;
                }
            }

            private Boolean IsFinished(IDataRequest lastRequest)
            {
                if (lastRequest == null)
                {
                    return false;
                }

                switch (lastRequest.State)
                {
                    // Only Success, Error and Cancelled release the request slot. Created and
                    // InProcess keep it occupied.
                    case DataRequestState.Created:
                    case DataRequestState.InProcess:
                        return false; // request is not finished yet

                    case DataRequestState.Success:
                    case DataRequestState.Error:
                    case DataRequestState.Cancelled:
                        return true; // request is finished

                    default:
                        // A state outside the five known ones logs a warning and counts as
                        // unfinished, so the request keeps the slot.
                        DiagnosticsLogger.AssertWarning(false, $"State value {lastRequest.State} not handled");
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Represents a collection of WPFReviewTraceViewModels
        /// </summary>
        public class ReviewTraceDataViewModelCollection : TraceDataViewModelCollection, IAveragingReplayDataLink, IReplayDataLink
        {
            #region Fields

            /// <summary>
            /// The single tracked request of this collection, replaced by frame steps,
            /// recalculation, scale updates and spectrum updates. The background request in
            /// UpdateReviewStartTime and the one built for IReplayDataLink.CreateDataRequest are
            /// never stored here.
            /// </summary>
            private ISpectralDataRequest _lastRequest;
            /// <summary>
            /// Names of review traces that reported a new ReviewDataStartTime since the barrier
            /// last released. OnTraceChanged fills and empties it.
            /// </summary>
            private HashSet<string> namedBarrier = new HashSet<string>();
            /// <summary>
            /// Serialises frame steps, recalculation, request bookkeeping, redraw and disposal, so
            /// one frame change finishes its request, averaging start and cursor update before the
            /// next begins. Monitor locks are reentrant, so a step that falls back to SetFrameHome
            /// on the same thread takes it again without blocking.
            /// </summary>
            private Object _replayLock = new Object();

            #endregion Fields

            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="ReviewTraceDataViewModelCollection" /> class.
            /// </summary>
            /// <param name="displayLayout">The display layout.</param>
            /// <param name="displaySetup">The display setup.</param>
            /// <param name="spectralSetup">The spectral setup.</param>
            /// <param name="collection">The collection.</param>
            /// <param name="linePlot">The line plot.</param>
            public ReviewTraceDataViewModelCollection(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup,
                ReadOnlyObservableCollection<IWPFBaseTrace> collection,
                BaseLinePlotViewModel linePlot) : base(displayLayout, displaySetup, spectralSetup, collection, linePlot)
            {
                // The setup, both axis setups and the layout are hooked under _replayLock, the
                // same lock Dispose holds while it unhooks them.
                lock (_replayLock)
                {
                    _spectralSetup.HookPropertyChanged(OnSpectralSetupChanged);
                    _displaySetup.XScale.HookPropertyChanged(OnXScaleChanged);
                    _displaySetup.YScale.HookPropertyChanged(OnYScaleChanged);
                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            #endregion Constructors

            /// <summary>
            /// Shuts the down.
            /// </summary>
            /// <param name="disposing">if set to <c>true</c> just disposed the object, otherwise disposing and finilizing the object.</param>
            protected override void Dispose(Boolean disposing)
            {
                // Disposal runs on a pool thread, so the caller returns before it completes. The
                // lock makes it wait for any frame step or recalculation in progress, and the base
                // disposal follows once the handlers are gone.
                Task.Run(() =>
                {
                    if (disposing)
                    {
                        //Guard against accessing the line plot while it is being destroyed
                        lock (_replayLock)
                        {
                            _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
                            _displaySetup.XScale.UnhookPropertyChanged(OnXScaleChanged);
                            _displaySetup.YScale.UnhookPropertyChanged(OnYScaleChanged);
                            _displayLayout.UnhookPropertyChanged(OnLayoutChanged);
                            // Each item is cast to ReviewTraceViewModel, the type CreateLinkedItem
                            // builds.
                            foreach (ReviewTraceViewModel trace in this)
                            {
                                trace.DataInvalidated -= OnDataInvalidated;
                                trace.UnhookPropertyChanged(OnTraceChanged);
                            }
                        }
                    }

                    base.Dispose(disposing);
                });
            }

            #region Internal Methods

            /// <summary>
            /// Creates the linked item.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>
            /// Returns a trace view model.
            /// </returns>
            protected override ISpectralDisplayTraceDataViewModel CreateLinkedItem(IWPFBaseTrace item)
            {
                // Invalidated data leads to Recalculate(true) through OnDataInvalidated.
                // ReviewDataStartTime changes feed the barrier in OnTraceChanged.
                ReviewTraceViewModel reviewTraceViewModel = new ReviewTraceViewModel(_displayLayout, _displaySetup, _spectralSetup, _linePlot, item as ISpectralDisplayTrace);
                reviewTraceViewModel.DataInvalidated += OnDataInvalidated;
                reviewTraceViewModel.HookPropertyChanged(OnTraceChanged);
                return reviewTraceViewModel;
            }
            #endregion Properties

            #region Properties

            /// <summary>
            /// Gets the start time of the available data.
            /// </summary>
            public virtual Double DataStartTime
            {
                get
                {
                    // The replay bounds come straight from the layout's time limits, and derived
                    // classes may override both.
                    return _displayLayout.StartTimeLimit;
                }
            }

            /// <summary>
            /// Gets the end time of the available data.
            /// </summary>
            public virtual Double DataEndTime
            {
                get
                {
                    return _displayLayout.EndTimeLimit;
                }
            }

            /// <summary>
            /// Gets the start time of the last frame.
            /// </summary>
            public Double LastFrameStart
            {
                get
                {
                    // Without an active trace this returns EndTimeLimit. Otherwise the trace
                    // computes a frame from zero start times, only its endOffset is kept, and the
                    // result is EndTimeLimit minus twice that offset. Example: EndTimeLimit 10 and
                    // endOffset 0.5 give 9.0.
                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return _displayLayout.EndTimeLimit;
                    }

                    Double endOffset = 0d;
                    Double startTime = 0d;
                    Double averagingStartTime = 0d;
                    Double overlap = _displayLayout.GetOverlap();

                    activeTrace.ManualFrameStart(ref startTime, ref averagingStartTime, _displayLayout.FrameDuration, out endOffset, overlap);

                    return _displayLayout.EndTimeLimit - 2d * endOffset;
                }
            }

            /// <summary>
            /// Gets the end time of the first frame.
            /// </summary>
            public Double FirstFrameEnd
            {
                get
                {
                    // Uses ReplayPreviousStartTime from zero start times, keeps only endOffset and
                    // adds it to StartTimeLimit. Example: StartTimeLimit 0 and endOffset 0.5 give
                    // 0.5. With no active trace the result is EndTimeLimit.
                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return _displayLayout.EndTimeLimit;
                    }

                    Double endOffset = 0d;
                    Double startTime = 0d;
                    Double averagingStartTime = 0d;
                    Double overlap = _displayLayout.GetOverlap();

                    activeTrace.ReplayPreviousStartTime(ref startTime, ref averagingStartTime, _displayLayout.FrameDuration, out endOffset, overlap);

                    return _displayLayout.StartTimeLimit + endOffset;
                }
            }

            /// <summary>
            /// Gets the data.
            /// </summary>
            public virtual Object Data
            {
                get
                {
                    // This collection supplies no data object of its own. The value is null unless
                    // a derived class overrides it.
                    return null;
                }
            }

            #endregion Properties

            #region Event Handling
            /// <summary>
            /// Occurs when [notify replay].
            /// </summary>
            public event EventHandler NotifyReplay;
            /// <summary>
            /// Does the FFT.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnRequestChanged(Object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(IDataRequest.State):
                        ISpectralDataRequest lastRequest;
                        // The request is read under the lock but handled outside it. It is
                        // disposed and cleared only while it is still the last request, so a newer
                        // one that a replay step put in place meanwhile is kept.
                        lock (_replayLock)
                        {
                            lastRequest = _lastRequest;
                        }
                        if (IsFinished(lastRequest))
                        {
                            lastRequest.ApplyData();
                            lock (_replayLock)
                            {
                                if (_lastRequest == lastRequest)
                                {
                                    DisposeLastRequest();
                                }
                            }

                            // After the data is applied, NotifyReplay is raised only while the
                            // cursor is in Replay mode. The line plot is told that spectral data
                            // changed in every finished case, including Error and Cancelled.
                            if (_displayLayout.CurrentCursorType == CursorType.Replay)
                            {
                                NotifyReplay?.Invoke(this, EventArgs.Empty);
                            }
                            _linePlot?.SpectralDataChanged();
                        }
                        break;
                }
            }

            /// <summary>
            /// Calculates the number of Review Traces that received adata back
            /// </summary>
            private int DataReceivedCount
            {
                get
                {
                    return this.Count(trace => (trace as ReviewTraceViewModel).ReviewDataStartTime > 0);
                }
            }

            /// <summary>
            /// Called when [display change changed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnLayoutChanged(Object sender, PropertyChangedEventArgs e)
            {
                // A StartTime change recalculates the frame and only updates the time reference's
                // time, without redrawing the cursor. A HorizontalDivisions change only rebuilds
                // the scale and keeps the cache. A recording change recalculates only when
                // UpdateOnAcqChanged is set.
                switch (e.PropertyName)
                {
                    case nameof(ISpectralDisplayLayout.StartTime):
                        Recalculate(false);
                        break;
                    case nameof(ISpectralDisplayLayout.HorizontalDivisions):
                        UpdateScale();
                        break;
                    case nameof(ISpectralDisplayLayout.OngoingRecording):
                        if (_displayLayout.UpdateOnAcqChanged)
                        {
                            Recalculate(false);
                        }
                        break;
                }
            }

            IDataRequest IReplayDataLink.CreateDataRequest(IDataRequestInfo request)
            {
                // Builds a request for the given window but does not hook, store or start it. It
                // does not occupy _lastRequest, and its completion does not pass through
                // OnRequestChanged; the caller drives it.
                return new DataRequest(this, request.StartTime, request.EndTime, _displayLayout);
            }

            void IAveragingReplayDataLink.ManualRequest(double starttime, double averageStart, double requestStart, Boolean clearCache)
            {
                // Prevent blocking the UI thread.
                if (IsUIThread)
                {
                    Task.Run(() => ((IAveragingReplayDataLink)this).ManualRequest(starttime, averageStart, requestStart, clearCache));
                    return;
                }

                // Under the lock, averaging is reset, the cache is cleared when asked and any
                // pending request is replaced. The window starts at requestStart but ends one
                // frame after starttime. Example: starttime 4.0, requestStart 3.0 and
                // FrameDuration 0.5 request 3.0 to 4.5.
                lock (_replayLock)
                {
                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }
                    ResetAveraging();
                    if (clearCache)
                    {
                        ClearCache();
                    }
                    DisposeLastRequest();
                    double frameDuration = _displayLayout.FrameDuration;
                    Double endTime = starttime + frameDuration;
                    // When PreventUpdates is set no request is made, and the averaging start and
                    // cursor stay as they were.
                    if (!CreateDataRequest(requestStart, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    // OnLayoutChanged is detached while the averaging start, displayed start and
                    // cursor are written. Layout notifications raised by these writes or by the
                    // cursor redraw then cannot start a Recalculate that would replace the request
                    // just started. It is hooked again at the end.
                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    _spectralSetup.Averaging_StartTime = averageStart;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(starttime, averageStart);
                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(starttime, averageStart, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            #region Private Methods

            private void Recalculate(Boolean redraw = false)
            {
                // PreventUpdates is checked before the thread hop, so no task is queued while
                // updates are blocked.
                if (_displayLayout.PreventUpdates)
                {
                    return;
                }

                // On the UI thread the work is re-queued on the pool together with the redraw
                // flag, and this call returns at once.
                if (IsUIThread)
                {
                    Task.Run(() => Recalculate(redraw));
                    return;
                }

                lock (_replayLock)
                {
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double overlap = _displayLayout.GetOverlap();
                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }
                    // Averaging and cached data of every trace are reset before the frame is
                    // recomputed, so the new request begins with no accumulated average.
                    ResetAveraging();
                    ClearCache();

                    Double endOffset = 0d;

                    // The active trace adjusts startTime and averagingStartTime in place. It also
                    // returns endOffset, the span from startTime to the end of the window to
                    // request.
                    activeTrace.ManualFrameStart(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    DisposeLastRequest();

                    Double endTime;
                    // NaN inputs give a NaN end time and skip the decimal step, because converting
                    // NaN to decimal throws OverflowException. Otherwise the sum is done in
                    // decimal, so that 0.1 plus 0.2 gives 0.3 and not the double result
                    // 0.30000000000000004.
                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        endTime = double.NaN;
                    }
                    else
                    {
                        endTime = (Double)((decimal)startTime + (decimal)endOffset);
                    }

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }
                    _lastRequest.StartAsync();

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(startTime, averagingStartTime);


                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double cursorTime = double.NaN;

                    if (!Double.IsNaN(startTime) && !Double.IsNaN(endOffset) && !Double.IsNaN(frameDuration))
                    {
                        // The cursor sits one frame before the window end. Example: startTime 2.0,
                        // endOffset 1.5 and frameDuration 0.5 request 2.0 to 3.5 and put the
                        // cursor at 3.0.
                        cursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);
                    }
                    // With redraw the cursor is drawn at the new time together with the averaging
                    // range. Without it only the time reference's time is updated.
                    if (redraw)
                    {
                        (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(cursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);
                    }
                    else
                    {
                        (_displayLayout.TimeReference as IAveragingDisplayTimeReference).UpdateTimeWithoutRedraw(cursorTime);
                    }

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            private void UpdateScale(Boolean clearCache = false)
            {
                // Hops off the UI thread like Recalculate. It then replaces any pending request
                // with one for the current frame, StartTime to StartTime plus FrameDuration, run
                // through UpdateScaleAsync. The axis handlers pass clearCache so cached trace data
                // is dropped first.
                if (IsUIThread)
                {
                    Task.Run(() => UpdateScale(clearCache));
                    return;
                }

                DisposeLastRequest();

                if (clearCache)
                {
                    ClearCache();
                }

                if (CreateDataRequest())
                {
                    _lastRequest.UpdateScaleAsync();
                }
            }



            /// <summary>
            /// Called when [trace changed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnTraceChanged(Object sender, PropertyChangedEventArgs e)
            {
                Double startTimeFinal;
                Double endTimeFinal;

                switch (e.PropertyName)
                {
                    case nameof(ReviewTraceViewModel.ReviewDataStartTime):

                        // Same name barrier as the live collection. Here the earliest start and
                        // the earliest end among traces with data are also read while SyncRoot is
                        // held, so both values belong to the moment the barrier released.
                        lock (SyncRoot)
                        {
                            ReviewTraceViewModel trace = sender as ReviewTraceViewModel;
                            namedBarrier.Add(trace.Name);

                            if (namedBarrier.Count < DataReceivedCount)
                            {
                                return;
                            }

                            namedBarrier.Clear();

                            startTimeFinal = ActiveTraceStartTime;
                            endTimeFinal = ActiveTraceEndTime;
                        }

                        // The update runs on the pool through TryUpdateReviewStartTime, which
                        // gives up and does not wait when a frame change holds _replayLock.
                        Task.Run(() => TryUpdateReviewStartTime(startTimeFinal,endTimeFinal));
                        break;
                }
            }

            /// <summary>
            /// Gets the earliest start time for all the traces
            /// (all the traces started later than the active trace. they will all move back to lowest start time (of the active trace))
            /// </summary>
            private Double ActiveTraceStartTime
            {
                get
                {
                    // Example: start times 3.0, 0 and 2.5 give 2.5. The result is 0 when no start
                    // time is positive.
                    var startTimes = this.Where(trace => (trace as ReviewTraceViewModel).ReviewDataStartTime > 0).Select(t => (t as ReviewTraceViewModel).ReviewDataStartTime);
                    if (startTimes == null || startTimes.Count() == 0)
                    {
                        return 0;
                    }
                    return startTimes.Min();
                }
            }

            /// <summary>
            /// Gets the earliest end time for all the traces (all traces that have ended after the earliest end time will move back to it)
            /// </summary>
            private Double ActiveTraceEndTime
            {
                get
                {
                    // Example: end times 8.0, 0 and 7.5 give 7.5. The result is 0 when no end time
                    // is positive.
                    var endTimes = this.Where(trace => (trace as ReviewTraceViewModel).ReviewDataEndTime > 0).Select(t => (t as ReviewTraceViewModel).ReviewDataEndTime);
                    if (endTimes == null || endTimes.Count() == 0)
                    {
                        return 0;
                    }
                    return endTimes.Min();
                }
            }
            #endregion

            /// <summary>
            /// Updates the review start time.
            /// </summary>
            /// <param name="startTime">The start time.</param>
            /// <param name="endTime">The end time.</param>
            public void TryUpdateReviewStartTime(Double startTime, Double endTime)
            {
                // Monitor.TryEnter does not wait. While another thread holds _replayLock this
                // update is skipped and not queued.
                if (Monitor.TryEnter(_replayLock))
                {
                    try
                    {
                        UpdateReviewStartTime(startTime, endTime);
                    }
                    finally
                    {
                        Monitor.Exit(_replayLock);
                    }
                }
                else
                {
                    return;
                }
            }

            /// <summary>
            /// Updates the review start time.
            /// </summary>
            /// <param name="startTime">The start time.</param>
            /// <param name="endTime">The end time.</param>
            public void UpdateReviewStartTime(Double startTime, Double endTime)
            {
                // There are three cases by LiveState flag. Recording without Refreshing and with
                // no StartTime yet places StartTime one frame before startTime. Any other state
                // without Refreshing does nothing. Refreshing lets the frame follow the traces as
                // below.
                if ((_displayLayout.LiveState & SpectralDisplayLiveState.Refreshing) != SpectralDisplayLiveState.Refreshing &&
                    (_displayLayout.LiveState & SpectralDisplayLiveState.Recording) == SpectralDisplayLiveState.Recording &&
                    Double.IsNaN(_displayLayout.StartTime))
                {
                    // Frame time is FrameSize divided by SampleRate. Example: 1024 samples at a
                    // rate of 2048 give 0.5, so a startTime of 3.0 sets StartTime to 2.5, while a
                    // startTime of 0.4, not above one frame, is kept as 0.4. The StartTime write
                    // reaches OnLayoutChanged, which recalculates the frame.
                    var timeOfFrame = _displayLayout.FrameSize * (1 / _displayLayout.SampleRate);

                    _displayLayout.StartTime = startTime > timeOfFrame ? startTime - timeOfFrame : startTime;
                    return;
                }
                else if ((_displayLayout.LiveState & SpectralDisplayLiveState.Refreshing) != SpectralDisplayLiveState.Refreshing)
                {
                    return;
                }

                Double sampleRate = _displayLayout.SampleRate;
                Double frameDuration = _displayLayout.FrameSize * (1 / sampleRate);
                // On every refreshing update the time reference's duration is set to one frame at
                // the current frame size and sample rate.
                _displayLayout.TimeReference.Duration = (double)frameDuration;
                Double overlap = _displayLayout.GetOverlap();

                Double cachedStartTime = _displayLayout.StartTime;
                Double cachedAveragingStartTime = _spectralSetup.Averaging_StartTime;

                // Nothing moves while a request is pending. The trace is asked only when the slot
                // is free, so rqRunning is false when it is passed on below.
                Boolean rqRunning = _lastRequest != null;
                Boolean active = false;
                if (rqRunning)
                {
                    return;
                }

                ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (activeTrace == null)
                {
                    return;
                }

                // The active trace adjusts the cached start and averaging start in place and
                // reports through active which path to take.
                activeTrace.UpdateReviewStartTime(startTime, endTime, ref cachedStartTime, ref cachedAveragingStartTime, frameDuration, rqRunning, out active, overlap);
                
                // Active with a changed start: a one-off request for that frame runs in the
                // background. It is not stored in _lastRequest or hooked to OnRequestChanged, and
                // the layout's StartTime and cursor stay where they are.
                if (active && cachedStartTime != _displayLayout.StartTime)
                {
                    var endTimeForTheDataRequest = (Double)(cachedStartTime + _displayLayout.FrameDuration);

                    ISpectralDataRequest rq = new DataRequest(this, cachedStartTime, endTimeForTheDataRequest, _displayLayout);
                    rq.BackgroundStartAsync();
                    return;
                }
                else
                {
                    // Otherwise an unchanged start ends here. A changed start replaces the pending
                    // request, sets the averaging start and displayed start, and redraws the
                    // cursor at the new start with OnLayoutChanged detached as in ManualRequest.
                    if(_displayLayout.StartTime.Equals(cachedStartTime))
                    {
                        return;
                    }
                    DisposeLastRequest();

                    var endTimeForTheDataRequest = (Double)(cachedStartTime + _displayLayout.FrameDuration);

                    if (!CreateDataRequest(cachedStartTime, endTimeForTheDataRequest))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();


                    _spectralSetup.Averaging_StartTime = cachedAveragingStartTime;
                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(cachedStartTime, cachedAveragingStartTime);

                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(cachedStartTime, cachedAveragingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);
                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            /// <summary>
            /// Calulates the next frame.
            /// </summary>
            public void CalulateNextFrame()
            {
                // Prevent blocking the UI thread. (Test: ReviewLiveTests ClickingNextButtonShiftsFramesTillBackToLive)
                if (IsUIThread)
                {
                    Task.Run(() => CalulateNextFrame());
                    return;
                }

                lock (_replayLock)
                {
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double overlap = _displayLayout.GetOverlap();

                    // A NaN StartTime means no frame has been placed yet, so there is nothing to
                    // step from.
                    if (Double.IsNaN(startTime))
                    {
                        return;
                    }

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    // When the averaging start lies before DataStartTime, compared with a 1e-9
                    // tolerance, the step is abandoned and the frame goes to SetFrameHome. That
                    // call runs inline, because this is a pool thread and _replayLock is
                    // reentrant.
                    Double cmp = FloatCompare.Compare(averagingStartTime, DataStartTime, 1e-09);

                    if (cmp < 0)
                    {
                        //Replay has run out of data
                        SetFrameHome();
                        return;
                    }

                    Double endOffset = 0d;

                    // The forward step does not reset averaging, unlike the backward steps; only
                    // the request window and the cursor move.
                    activeTrace.ReplayNextStartTime(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    // The pending request is discarded before the NaN check, so a NaN result
                    // leaves no request pending and the cursor where it was.
                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    // Same decimal arithmetic as Recalculate, and the cursor again lands one frame
                    // before the window end.
                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    // OnLayoutChanged is detached as in ManualRequest, so these writes cannot
                    // trigger a Recalculate.
                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);

                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            /// <summary>
            /// Forwards the next frame.
            /// </summary>
            public void ForwardNextFrame()
            {
                // There is no UI thread hop here, and a call made while a request is pending is
                // dropped, so repeated calls during a load skip steps and do not queue them. The
                // rest mirrors CalulateNextFrame.
                if (_lastRequest != null)
                {
                    return;
                }

                lock (_replayLock)
                {
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double overlap = _displayLayout.GetOverlap();
                    Double frameDuration = _displayLayout.FrameDuration;

                    if (Double.IsNaN(startTime))
                    {
                        return;
                    }

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    Double cmp = FloatCompare.Compare(averagingStartTime, DataStartTime, 1e-09);

                    if (cmp < 0)
                    {
                        //Replay has run out of data
                        SetFrameHome();
                        return;
                    }

                    Double endOffset = 0d;

                    activeTrace.ReplayNextStartTime(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);

                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }			

            /// <summary>
            /// Calulates the previous frame.
            /// </summary>
            public void CalulatePreviousFrame()
            {
                // Prevent blocking the UI thread. (Test: ReviewLiveTests ClickingNextButtonShiftsFramesTillBackToLive)
                if (IsUIThread)
                {
                    Task.Run(() => CalulatePreviousFrame());
                    return;
                }

                lock (_replayLock)
                {
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double overlap = _displayLayout.GetOverlap();

                    if (Double.IsNaN(startTime))
                    {
                        return;
                    }

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    Double endOffset = 0d;

                    // The step back is computed first and the data start check runs on its result,
                    // so a step that would begin before the data goes to SetFrameHome. The forward
                    // steps check before stepping.
                    activeTrace.ReplayPreviousStartTime(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    Double cmp = FloatCompare.Compare(averagingStartTime, DataStartTime, 1e-09);

                    if (cmp < 0)
                    {
                        SetFrameHome();
                        return;
                    }


                    // Backward steps reset averaging, so the new frame's average is built again
                    // from its own frames.
                    ResetAveraging();

                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);

                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }

            }

            /// <summary>
            /// Rewinds the previous frame.
            /// </summary>
            public void RewindPreviousFrame()
            {
                // Same busy guard and the same lack of a UI thread hop as ForwardNextFrame. The
                // body mirrors CalulatePreviousFrame.
                if (_lastRequest != null)
                {
                    return;
                }

                lock (_replayLock)
                {
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double overlap = _displayLayout.GetOverlap();

                    if (Double.IsNaN(startTime))
                    {
                        return;
                    }

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    Double endOffset = 0d;

                    activeTrace.ReplayPreviousStartTime(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    Double cmp = FloatCompare.Compare(averagingStartTime, DataStartTime, 1e-09);

                    if (cmp < 0)
                    {
                        //Replay has run out of data
                        SetFrameHome();
                        return;
                    }


                    ResetAveraging();

                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);
                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            /// <summary>
            /// Moves the frame to the start of the data.
            /// </summary>
            public void SetFrameHome()
            {
                if (IsUIThread)
                {
                    Task.Run(() => SetFrameHome());
                    return;
                }

                lock (_replayLock)
                {
                    // Both the start and the averaging start begin at DataStartTime, and
                    // ManualFrameStart fits a frame there and may move either value.
                    Double startTime = DataStartTime;
                    Double averagingStartTime = startTime;
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double overlap = _displayLayout.GetOverlap();

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    ResetAveraging();

                    Double endOffset = 0d;

                    activeTrace.ManualFrameStart(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap);

                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);
                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            /// <summary>
            /// Moves the frame to the end of the data.
            /// </summary>
            public void SetFrameEnd()
            {
                if (IsUIThread)
                {
                    Task.Run(() => SetFrameEnd());
                    return;
                }

                lock (_replayLock)
                {
                    Double frameDuration = _displayLayout.FrameDuration;
                    Double startTime = _displayLayout.StartTime;
                    Double averagingStartTime = _spectralSetup.Averaging_StartTime;
                    Double overlap = _displayLayout.GetOverlap();

                    ISpectralDisplayTrace activeTrace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                    if (activeTrace == null)
                    {
                        return;
                    }

                    ResetAveraging();

                    Double endOffset = 0d;

                    // FrameEnd starts from the current StartTime and averaging start and receives
                    // DataEndTime as the bound, so the trace places the frame against the end of
                    // the data.
                    activeTrace.FrameEnd(ref startTime, ref averagingStartTime, frameDuration, out endOffset, overlap, DataEndTime);

                    DisposeLastRequest();

                    if (Double.IsNaN(startTime) || Double.IsNaN(endOffset) || Double.IsNaN(frameDuration))
                    {
                        return;
                    }

                    Double endTime = (Double)((decimal)startTime + (decimal)endOffset);

                    if (!CreateDataRequest(startTime, endTime))
                    {
                        return;
                    }

                    _lastRequest.StartAsync();

                    Double calcCursorTime = (Double)((decimal)startTime + (decimal)endOffset - (decimal)frameDuration);

                    _displayLayout.UnhookPropertyChanged(OnLayoutChanged);

                    _spectralSetup.Averaging_StartTime = averagingStartTime;
                    _displayLayout.DisplayedStartTime = activeTrace.DisplayedStartTime(calcCursorTime, averagingStartTime);
                    (_displayLayout.TimeReference as IAveragingDisplayTimeReference).RedrawCursor(calcCursorTime, averagingStartTime, _spectralSetup.Averaging_EndTime, _displayLayout.CurrentCursorType);

                    _displayLayout.HookPropertyChanged(OnLayoutChanged);
                }
            }

            /// <summary>
            /// Creates the data request for the current frame.
            /// </summary>
            private bool CreateDataRequest()
            {
                // Refuses while a request is pending or PreventUpdates is set. Otherwise it builds
                // and hooks, but does not start, a request for the current frame. Example:
                // StartTime 5.0 and FrameDuration 0.25 give 5.0 to 5.25.
                if (_lastRequest != null)
                    return false;

                if (_displayLayout.PreventUpdates)
                {
                    return false;
                }

                Double endTime = _displayLayout.StartTime + _displayLayout.FrameDuration;
                _lastRequest = new DataRequest(this, _displayLayout.StartTime, endTime, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);

                return true;
            }

            /// <summary>
            /// Creates the data request.
            /// </summary>
            /// <param name="startTime">The start time.</param>
            /// <param name="endTime">The end time.</param>
            public bool CreateDataRequest(double startTime, double endTime)
            {
                // Same guards as the overload without parameters, for an explicit window. The
                // frame steps call DisposeLastRequest first so that the pending check passes.
                if (_lastRequest != null)
                    return false;

                if (_displayLayout.PreventUpdates)
                {
                    return false;
                }

                _lastRequest = new DataRequest(this, startTime, endTime, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);

                return true;
            }

            /// <summary>
            /// Creates the data request.
            /// </summary>
            /// <returns></returns>
            public IDataRequest CreateDataRequest(IDataRequestInfo requestInfo)
            {
                // Unlike the other overloads this resets averaging, replaces any pending request
                // even while PreventUpdates is set, and starts the new one at once. The request
                // stays tracked here for OnRequestChanged.
                ResetAveraging();

                DisposeLastRequest();

                _lastRequest = new DataRequest(this, requestInfo.StartTime, requestInfo.EndTime, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);
                _lastRequest.StartAsync();

                return null;
            }

            #endregion Event Handling 

            #region Override Methods

            /// <summary>
            /// Synchronizes the data.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            private void OnDataInvalidated(object sender, EventArgs e)
            {
                // Invalidated trace data recalculates the frame and redraws the cursor.
                Recalculate(true);
            }

            /// <summary>
            /// Synchronizes the data.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            protected override void Redraw(object sender, EventArgs e)
            {
                // Runs on a pool thread under _replayLock, so it cannot interleave with a frame
                // step. The pending request is replaced by a NaN/NaN request run through
                // DrawAsync.
                Task.Run(() =>
                {
                    lock (_replayLock)
                    {
                        DisposeLastRequest();

                        _lastRequest = new DataRequest(this, Double.NaN, Double.NaN, _displayLayout);
                        _lastRequest.HookPropertyChanged(OnRequestChanged);
                        _lastRequest?.DrawAsync();
                    }
                });
            }

            private void OnSpectralSetupChanged(Object sender, PropertyChangedEventArgs e)
            {
                // recalcForLive holds while refreshing with the Live cursor. In that mode the
                // averaging start is moved to StartTime; otherwise StartTime is moved back to the
                // averaging start.
                bool recalcForLive = (_displayLayout.LiveState & SpectralDisplayLiveState.Refreshing) == SpectralDisplayLiveState.Refreshing &&
                    _displayLayout.CurrentCursorType == CursorType.Live;

                var rate = _displayLayout.SampleRate;
                var tSample = _displayLayout.FrameSize * (1 / rate);
                var amount = tSample * (1.0 - _spectralSetup.Averaging_Overlap);
                var endtime = _displayLayout.EndTimeLimit;
                switch (e.PropertyName)
                {
                    case nameof(ISpectralDisplaySpectralSetup.Averaging):
                    case nameof(ISpectralDisplaySpectralSetup.AverageFrameCount):
                    case nameof(ISpectralDisplaySpectralSetup.Averaging_Overlap):

                        // When the two starts differ, aligning them is the whole update, and
                        // writing StartTime reaches OnLayoutChanged, which recalculates. When they
                        // already match no such notification would come, so Recalculate is called
                        // directly. Example: StartTime 4.0 and averaging start 2.0 outside live
                        // mode set StartTime to 2.0.
                        if (_displayLayout.StartTime != _spectralSetup.Averaging_StartTime)
                        {
                            if (recalcForLive)
                            {
                                _spectralSetup.Averaging_StartTime = _displayLayout.StartTime;
                            }
                            else
                            {
                                _displayLayout.StartTime = _spectralSetup.Averaging_StartTime;
                            }
                        }
                        else
                        {
                            Recalculate();
                        }
                        break;

                    case nameof(ISpectralDisplaySpectralSetup.WindowType):
                    case nameof(ISpectralDisplaySpectralSetup.Resolution):
                        
                        // Window type and resolution changes align the two starts only when
                        // averaging is enabled. Without averaging they recalculate directly.
                        if (_spectralSetup.AveragingEnabled && _displayLayout.StartTime != _spectralSetup.Averaging_StartTime)
                        {
                            if (recalcForLive)
                            {
                                _spectralSetup.Averaging_StartTime = _displayLayout.StartTime;
                            }
                            else
                            {
                                _displayLayout.StartTime = _spectralSetup.Averaging_StartTime;
                            }
                        }
                        else
                        {
                            Recalculate();
                        }
                        break;
                    case nameof(ISpectralDisplaySpectralSetup.SpectrumType):

                        // With averaging enabled a spectrum type change follows the same rule.
                        // Without averaging the frame is not recalculated and the cache is kept: a
                        // request for the current frame is run through UpdateSpectrumAsync.
                        if (_spectralSetup.AveragingEnabled)
                        {
                            if (_displayLayout.StartTime != _spectralSetup.Averaging_StartTime)
                            {
                                if (recalcForLive)
                                {
                                    _spectralSetup.Averaging_StartTime = _displayLayout.StartTime;
                                }
                                else
                                {
                                    _displayLayout.StartTime = _spectralSetup.Averaging_StartTime;
                                }
                            }
                            else
                            {
                                Recalculate();
                            }
                            break;
                        }
                        DisposeLastRequest();

                        if (CreateDataRequest())
                        {
                            _lastRequest.UpdateSpectrumAsync();
                        }
                        break;
                }
            }

            private void OnXScaleChanged(Object sender, PropertyChangedEventArgs e)
            {
                // Axis style, auto scaling and fixed limits drop cached trace data and rebuild the
                // scale through UpdateScale(true).
                switch (e.PropertyName)
                {
                    case nameof(ISpectralDisplayXAxisSetup.Style):
                    case nameof(ISpectralDisplayXAxisSetup.AutoScale):
                    case nameof(ISpectralDisplayXAxisSetup.MinimumFrequencyFixed):
                    case nameof(ISpectralDisplayXAxisSetup.MaximumFrequencyFixed):
                        UpdateScale(true);
                        break;
                }
            }

            private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
            {
                // nameof yields only the member name, so the X axis names Style and AutoScale
                // match the properties of the same names raised by the Y axis setup.
                switch (e.PropertyName)
                {
                    case nameof(ISpectralDisplayXAxisSetup.Style):
                    case nameof(ISpectralDisplayXAxisSetup.AutoScale):
                    case nameof(ISpectralDisplayYAxisSetup.MinimumValueFixed):
                    case nameof(ISpectralDisplayYAxisSetup.MaximumValueFixed):
                        UpdateScale(true);
                        break;
                }
            }

            private Boolean IsFinished(IDataRequest lastRequest)
            {
                if (lastRequest == null)
                {
                    return false;
                }

                // Same mapping as the live collection: Success, Error and Cancelled are finished,
                // while Created, InProcess and any other state are not, the last with a logged
                // warning.
                switch (lastRequest.State)
                {
                    case DataRequestState.Created:
                    case DataRequestState.InProcess:
                        return false; // request is not finished yet

                    case DataRequestState.Success:
                    case DataRequestState.Error:
                    case DataRequestState.Cancelled:
                        return true; // request is finished

                    default:
                        DiagnosticsLogger.AssertWarning(false, $"State value {lastRequest.State} not handled");
                        break;
                }
                return false;
            }

            /// <summary>
            /// Resets the average of the Activetrace.
            /// </summary>
            private void ResetAveraging()
            {
                // Works on a snapshot from GetReadOnlyCollection, so traces can be added or
                // removed meanwhile, and entries without a Trace are skipped. Every linked trace
                // is reset, not only the active one.
                var traceCollection = GetReadOnlyCollection();
                foreach (ISpectralDisplayTraceDataViewModel trace in traceCollection)
                {
                    trace?.Trace?.ResetAverage();
                }
            }

            /// <summary>
            /// Clears the cache.
            /// </summary>
            private void ClearCache()
            {
                // Same snapshot approach as ResetAveraging, clearing each trace's cache.
                var traceCollection = GetReadOnlyCollection();
                foreach (ISpectralDisplayTraceDataViewModel trace in traceCollection)
                {
                    trace?.Trace?.ClearCache();
                }
            }

            /// <summary>
            /// Disposes the last request.
            /// </summary>
            private void DisposeLastRequest()
            {
                // Takes no lock itself. The frame steps, ManualRequest, Recalculate, Redraw and
                // OnRequestChanged call it while holding _replayLock.
                _lastRequest?.UnhookPropertyChanged(OnRequestChanged);
                _lastRequest?.Dispose();
                _lastRequest = null;
            }
            #endregion
        }

        /// <summary>
        /// Represents a colleciton of ZoomViewModel
        /// </summary>
        public class ZoomTraceDataViewModelCollection : TraceDataViewModelCollection
        {
            #region Fields

            /// <summary>
            /// The last request
            /// </summary>
            private ISpectralDataRequest _lastRequest;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ZoomTraceDataViewModelCollection"/> class.
            /// </summary>
            /// <param name="displayLayout">The display layout.</param>
            /// <param name="displaySetup">The display setup.</param>
            /// <param name="spectralSetup">The spectral setup.</param>
            /// <param name="collection">The collection.</param>
            /// <param name="linePlot">The line plot.</param>
            public ZoomTraceDataViewModelCollection(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup,
                ReadOnlyObservableCollection<IWPFBaseTrace> collection,
                BaseLinePlotViewModel linePlot) : base(displayLayout, displaySetup, spectralSetup, collection, linePlot)
            {
                // The zoom collection redraws when its line plot reports ValuesChanged and fetches
                // data again when a linked trace invalidates. The subscription is removed in
                // Dispose.
                _linePlot.HookPropertyChanged(OnViewModelChanged);
            }

            /// <summary>
            /// Destructs this instance.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                if (disposing)
                {
                    _linePlot.UnhookPropertyChanged(OnViewModelChanged);

                    // Each item is cast to ZoomTraceViewModel, the type CreateLinkedItem builds.
                    foreach (ZoomTraceViewModel trace in this)
                    {
                        trace.DataInvalidated -= OnDataInvalidated;
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Creates the linked item.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>
            /// The <see cref="ISpectralDisplayTraceDataViewModel"/>.
            /// </returns>
            protected override ISpectralDisplayTraceDataViewModel CreateLinkedItem(IWPFBaseTrace item)
            {
                // Zoom trace view models only get the DataInvalidated hook, so there is no start
                // time barrier in this collection.
                ZoomTraceViewModel zoomTraceViewModel = new ZoomTraceViewModel(_displayLayout, _displaySetup, _spectralSetup, _linePlot, item as ISpectralDisplayTrace);
                zoomTraceViewModel.DataInvalidated += OnDataInvalidated;
                return zoomTraceViewModel;
            }

            #endregion Constructors

            #region Private Methods

            /// <summary>
            /// Synchronizes the data.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            private void OnDataInvalidated(Object sender, EventArgs e)
            {
                // The pending request is replaced, and the new one is started with StartAsync to
                // fetch the current frame.
                DisposeLastRequest();

                // create data request for the newly added trace
                if (CreateDataRequest())
                {
                    _lastRequest.StartAsync();
                }
            }

            /// <summary>
            /// Creates the data request.
            /// </summary>
            private bool CreateDataRequest()
            {
                if (_lastRequest != null)
                    return false;

                // With averaging enabled the window starts at the averaging start, otherwise at
                // StartTime, and it always ends one frame after StartTime. Example: averaging
                // start 1.0, StartTime 3.0 and FrameDuration 0.5 give 1.0 to 3.5, or 3.0 to 3.5
                // without averaging.
                if (_spectralSetup.AveragingEnabled)
                {
                    _lastRequest = new DataRequest(this, _spectralSetup.Averaging_StartTime, _displayLayout.StartTime + _displayLayout.FrameDuration, _displayLayout);

                }
                else
                {
                    _lastRequest = new DataRequest(this, _displayLayout.StartTime, _displayLayout.StartTime + _displayLayout.FrameDuration, _displayLayout);
                }

                _lastRequest.HookPropertyChanged(OnRequestChanged);

                return true;
            }

            /// <summary>
            /// Synchronizes the data.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
            protected override void Redraw(object sender, EventArgs e)
            {

                // Replaces the pending request with a NaN/NaN request run through DrawAsync, on
                // the calling thread and without a lock.
                if (_lastRequest != null)
                {
                    DisposeLastRequest();
                }
                _lastRequest = new DataRequest(this, Double.NaN, Double.NaN, _displayLayout);
                _lastRequest.HookPropertyChanged(OnRequestChanged);
                _lastRequest.DrawAsync();
            }

            /// <summary>
            /// Called when [view model changed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnViewModelChanged(Object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    // ValuesChanged from the zoom line plot is handled the same way as a redraw.
                    case nameof(ZoomLinePlotViewModel.ValuesChanged):

                        if (_lastRequest != null)
                        {
                            DisposeLastRequest();
                        }
                        _lastRequest = new DataRequest(this, Double.NaN, Double.NaN, _displayLayout);
                        _lastRequest.HookPropertyChanged(OnRequestChanged);
                        _lastRequest.DrawAsync();
                        break;
                }
            }

            /// <summary>
            /// Disposes the last request.
            /// </summary>
            private void DisposeLastRequest()
            {
                _lastRequest?.UnhookPropertyChanged(OnRequestChanged);
                _lastRequest?.Dispose();
                _lastRequest = null;
            }

            /// <summary>
            /// Called when [request changed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
            private void OnRequestChanged(Object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(IDataRequest.State):
                        // Once the request reaches a finished state its data is applied and the
                        // slot is freed, so the next redraw or invalidation can build a new
                        // request.
                        if (IsFinished(_lastRequest))
                        {
                            _lastRequest.ApplyData();
                            DisposeLastRequest();
                        }
                        break;
                }
            }

            /// <summary>
            /// Determines whether the specified request is finished.
            /// </summary>
            /// <param name="lastRequest">The last request.</param>
            /// <returns> <c>true</c> if the specified request is finished; otherwise, <c>false</c>.</returns>
            private Boolean IsFinished(IDataRequest lastRequest)
            {
                if (lastRequest == null)
                {
                    return false;
                }

                switch (lastRequest.State)
                {
                    case DataRequestState.Created:
                    case DataRequestState.InProcess:
                        return false; // request is not finished yet

                    case DataRequestState.Success:
                    case DataRequestState.Error:
                    case DataRequestState.Cancelled:
                        return true; // request is finished

                    default:
                        DiagnosticsLogger.AssertWarning(false, $"State value {lastRequest.State} not handled");
                        break;
                }
                return false;
            }
            #endregion Private Methods
        }
        #endregion Trace Data View Model
    }
}
