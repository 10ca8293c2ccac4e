// Stand-in for the acquisition engine (Perception.ILO): the trigger part of the acquisition setup.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionTriggerSetup : INotifyPropertyChanged
    {
        CtrlTriggerSourceMask TriggerSourceMask { get; set; }
        CtrlStopTriggerSourceMask StopTriggerSourceMask { get; set; }
        bool TriggerArmEnabled { get; set; }

        /// <summary>Seconds after which an auto trigger fires.</summary>
        double AutoTriggerTimeout { get; set; }

        ICapabilitiesCollection Capabilities { get; }
    }
}
