// Stand-in for the acquisition engine (Perception.ILO): the capabilities of a setup's properties by property
// name; raises PropertyChanged when capabilities may have changed.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ICapabilitiesCollection : INotifyPropertyChanged
    {
        Capabilities this[string propertyName] { get; }
    }
}
