// Stand-in for the acquisition engine (Perception.ILO): the acquisition setup (storage mode, pre/post trigger,
// start and stop conditions, external inputs); raises PropertyChanged with the name of the changed property.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSetup : INotifyPropertyChanged
    {
        CtrlDataStorageMode DataStorageMode { get; set; }
        double PreTriggerInSeconds { get; set; }
        double PostTriggerInSeconds { get; set; }
        CtrlPostTriggerMode PostTriggerMode { get; set; }
        CtrlRecordingStartMode StartFlags { get; set; }
        CtrlRecordingStopMode StopFlags { get; set; }
        long DurationInSeconds { get; set; }
        int SweepCount { get; set; }
        ExternalInput ExternalTriggerIn { get; set; }
        ExternalInput ExternalStart { get; set; }
        IAcquisitionTriggerSetup TriggerSetup { get; }
        IAcquisitionRecordingSetup RecordingSetup { get; }

        /// <summary>The capabilities of the setup's properties, by property name.</summary>
        ICapabilitiesCollection Capabilties { get; }
    }
}
