using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Data to be displayed in a phasor view.
    /// </summary>
    public interface IPhasorDisplayData :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Grid and legend are shared by live copies; plots are mirrored.
        /// </summary>
        PhasorGrid Grid { get; }
        PhasorLegend Legend { get; }
        ObservableCollection<IPhasorPlot> Plots { get; }
    }
}
