/*
 * View model that a harmonic analysis view binds to: order series, trace data, the selected
 * series, amplitude range, visibility and grid placement of the panels, display setup and model,
 * y-scale items and replay control. LiveActive is the only member that can be set.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using Perception.Interfaces.DisplayLink;

    public interface IVisualizationViewModel : INotifyPropertyChanged
    {
        ReadOnlyObservableCollection<IOrderSeries> Orders { get; }

        int NumberOfOrders { get; }

        ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> TraceData{ get;}

        IOrderSeries SelectedItem { get; }

        double MaxAmplitude{ get; }

        double MinAmplitude{ get; }

        Visibility BarChartVisibility { get; }

        Visibility TableVisibility { get; }

        Visibility HorizontalSplitterVisibility { get; }

        Visibility VerticalSplitterVisibility { get; }

        int TableGridRow { get; }

        int TableGridColumn { get; }

        IHADisplaySetup DisplaySetup { get; }

        IHADisplayModel DisplayModel { get; }

        ReadOnlyObservableCollection<IYScaleItem> YScale { get; }

        IReplayControl ReplayControl { get; }

		bool LiveActive { get; set; }
    }
}
