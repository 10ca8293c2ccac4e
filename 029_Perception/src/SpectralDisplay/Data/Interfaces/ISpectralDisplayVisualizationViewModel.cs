/*
 * Declares the state a spectral display's visualization exposes to its views and reports changes
 * through INotifyPropertyChanged. This state covers replay control and links, the spectral, layout
 * and display setups, and the live behaviour and time reference. It also carries the review, live,
 * zoom and alternate zoom line plot view models. Zoom and alternate zoom each have an active flag,
 * read-only back and unzoom availability, and their last zoom rectangle.
 */
using ActiveXControls;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using System.ComponentModel;
using System.Windows;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    public interface ISpectralDisplayVisualizationViewModel : INotifyPropertyChanged
    {
        IReplayDataLink ReplayLink { get; }

        ISpectralDisplaySpectralSetup SpectralSetup { get; }


        ISpectralDisplayLayout DisplayLayout { get; }

        ISpectralDisplaySetup DisplaySetup { get; }

        bool OngoingRecording { get; set; }

        SpectralDisplayLiveBehaviour LiveBehaviour { get; set; }

        bool ZoomActive { get; set; }

        bool AltZoomActive { get; set; }

        eSplit SplitMode { get; set; }


        ViewType ActiveView { get; set; }

        bool CanZoomBack { get; }

        bool CanUnZoom { get; }

        bool CanAltZoomBack { get; }

        bool CanAltUnZoom { get; }

        ReviewLinePlotViewModel ReviewViewModel { get; }

        LiveLinePlotViewModel LiveViewModel { get; }

        ZoomLinePlotViewModel ZoomViewModel { get; }

        ZoomLinePlotViewModel AltZoomViewModel { get; }

        Visibility GridVisible { get; set; }

        bool ShowControlBar { get; set; }

        IReplayControl ReplayControl { get; set; }

        ITimeReference LiveTimeReference { get; set; }

        ZoomRectangle LastZoomValue { get; }

        ZoomRectangle LastAltZoomValue { get; }

        string RevertZoom { get; set; }
    }
}
