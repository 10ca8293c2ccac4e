/*
 * Contract for a named set of phasors with a normalization mode and value, and change
 * notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.PhasorData.Model
{
    public interface IPhasorGroup :
        INotifyPropertyChanged
    {
        string Name { get; set; }
        PhasorNormalization Normalization { get; set; }
        double NormalizationValue { get; set; }
        ObservableCollection<IPhasor> Phasors { get; }
    }
}
