// Stand-in for the acquisition engine (Perception.ILO): a timebase group: its sample rates and which of them
// are stored.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ITimebaseGroup : INotifyPropertyChanged
    {
        string Name { get; }
        double SampleRate { get; set; }
        double ReducedSampleRate { get; set; }
        ObservableCollection<double> SampleRates { get; }
        ObservableCollection<double> ReducedSampleRates { get; }
        CtrlRateStorageSelection RateStorageSelection { get; set; }
    }
}
