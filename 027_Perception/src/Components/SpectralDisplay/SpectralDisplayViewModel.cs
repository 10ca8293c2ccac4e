using System;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel;

namespace Perception.Components.SpectralDisplay
{
    /// <summary>
    /// What a spectral display shows of its model: the layout and its control bar, and the live plot,
    /// which exists only while a recording is ongoing on a live display (029's visualization model,
    /// created then, the first time it is asked for).
    /// </summary>
    public class SpectralDisplayViewModel : IDisposable
    {
        private readonly PropertiesDataModel _model;
        private object _visualizationViewModel;

        internal SpectralDisplayViewModel(PropertiesDataModel model)
        {
            _model = model;
        }

        public ISpectralDisplayLayout DisplayLayout => _model.DisplayLayout;

        public bool ShowControlBar
        {
            get { return DisplayLayout.ShowControlBar; }
            set { DisplayLayout.ShowControlBar = value; }
        }

        /// <summary>
        /// The live line plot, or null while the layout is not live.
        /// </summary>
        public object LiveViewModel
        {
            get
            {
                if ((((BaseLayoutDataModel)DisplayLayout).LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                {
                    return null;
                }
                return GetLiveViewModel();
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
        }
    }
}
