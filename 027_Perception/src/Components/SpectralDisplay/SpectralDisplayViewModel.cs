using System;
using System.Collections.Generic;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel;
using TimeDisplayLib;

namespace Perception.Components.SpectralDisplay
{
    /// <summary>
    /// What a spectral display shows of its model: the layout and its control bar, and the live plot,
    /// which exists only while a recording is ongoing on a live display (029's visualization model,
    /// created then, the first time it is asked for). 029's model is built only then too: its layout
    /// exposes WPF colours, which load only where WPF does; until it is built, the layout's settings
    /// stand in DisplayLayout.
    /// </summary>
    public class SpectralDisplayViewModel : IDisposable
    {
        private readonly ITimeReference _timeReference;
        private readonly ILicenseProvider _licenseProvider;
        private PropertiesDataModel _model;
        private object _visualizationViewModel;

        internal SpectralDisplayViewModel(ITimeReference timeReference, ILicenseProvider licenseProvider)
        {
            _timeReference = timeReference;
            _licenseProvider = licenseProvider;
        }

        public SpectralDisplayLayoutSettings DisplayLayout { get; } = new SpectralDisplayLayoutSettings();

        public bool ShowControlBar
        {
            set { DisplayLayout.ShowControlBar = value; }
        }

        /// <summary>
        /// The live line plot, or null while the layout is not live.
        /// </summary>
        public object LiveViewModel
        {
            get
            {
                // Without an ongoing recording nothing is live, whatever the model would say.
                if (!DisplayLayout.OngoingRecording
                    || (((BaseLayoutDataModel)Model.DisplayLayout).LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                {
                    return null;
                }
                return GetLiveViewModel();
            }
        }

        private PropertiesDataModel Model
        {
            get
            {
                if (_model == null)
                {
                    _model = new PropertiesDataModel(_timeReference, _licenseProvider);
                    DisplayLayout.Attach(_model.DisplayLayout);
                }
                return _model;
            }
        }

        private object GetLiveViewModel()
        {
            if (_visualizationViewModel == null)
            {
                _visualizationViewModel = new VisualizationViewModel(_model, _model.DisplayLayout);
            }
            return ((VisualizationViewModel)_visualizationViewModel).LiveViewModel;
        }

        public void Dispose()
        {
            (_visualizationViewModel as IDisposable)?.Dispose();
            _visualizationViewModel = null;
            _model?.Dispose();
        }
    }

    /// <summary>
    /// The settings made on a spectral display's layout (control bar, cursors, live behaviour, the
    /// ongoing recording, the linked time display): they go to 029's layout model once it is built,
    /// and straight to it from then on.
    /// </summary>
    public sealed class SpectralDisplayLayoutSettings
    {
        private readonly List<Action<object>> _pending = new List<Action<object>>();
        private object _layout;
        private bool _ongoingRecording;

        public bool ShowControlBar
        {
            set { Apply(l => ((ISpectralDisplayLayout)l).ShowControlBar = value); }
        }

        public bool HorizontalCursorsVisible
        {
            set { Apply(l => ((ISpectralDisplayLayout)l).HorizontalCursorsVisible = value); }
        }

        public bool VerticalCursorsVisible
        {
            set { Apply(l => ((ISpectralDisplayLayout)l).VerticalCursorsVisible = value); }
        }

        public SpectralDisplayLiveBehaviour LiveBehaviour
        {
            set { Apply(l => ((BaseLayoutDataModel)l).LiveBehaviour = value); }
        }

        public bool OngoingRecording
        {
            get { return _ongoingRecording; }
            set
            {
                _ongoingRecording = value;
                Apply(l => ((ISpectralDisplayLayout)l).OngoingRecording = value);
            }
        }

        public ITimeDisplay LinkedDisplay { get; private set; }

        public void SetLinkedDisplay(ITimeDisplay display, bool synchronizePages, bool synchronizeCursors)
        {
            LinkedDisplay = display;
            Apply(l => ((ISpectralDisplayLayout)l).SetLinkedDisplay(display, synchronizePages, synchronizeCursors));
        }

        /// <summary>
        /// The model's layout, just built, takes the settings made so far.
        /// </summary>
        internal void Attach(object layout)
        {
            _layout = layout;
            _pending.ForEach(action => action(layout));
            _pending.Clear();
        }

        private void Apply(Action<object> action)
        {
            if (_layout != null)
            {
                action(_layout);
            }
            else
            {
                _pending.Add(action);
            }
        }
    }
}
