/*
 * Contract for one plot, which holds an observable collection of phasor groups.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.PhasorData.Model
{
    public interface IPhasorPlot :
        INotifyPropertyChanged
    {
        ObservableCollection<IPhasorGroup> Groups { get; }
    }
}
