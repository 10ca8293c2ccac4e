// Stand-in for the acquisition engine (Perception.ILO): where recordings are stored.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionRecordingSetup : INotifyPropertyChanged
    {
        CtrlDiskLocation DiskLocation { get; set; }
    }
}
