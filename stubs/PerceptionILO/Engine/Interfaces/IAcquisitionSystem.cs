// Stand-in for the acquisition engine (Perception.ILO): the acquisition system's state and setup as the
// view models see them; raises PropertyChanged("AcquisitionState") when the state changes.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSystem : INotifyPropertyChanged
    {
        CtrlAcquisitionState AcquisitionState { get; }

        IAcquisitionSetup AcquisitionSetup { get; }
    }
}
