using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
   /// <summary>
   /// View model of the acquisition cockpit: one view model per section of the acquisition setup (storage
   /// mode, start trigger, stop conditions, recording stop, stop trigger, automation) and one per timebase
   /// group of the engine. Disposing the cockpit disposes them all, which unhooks them from the engine.
   /// </summary>
   public class AcquisitionSetupCockpitViewModel : PropertyChanged, IAcquisitionSetupCockpitViewModel
   {
      public AcquisitionSetupCockpitViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
      {
         StartDataRecording = new StartDataRecordingViewModel(setup, acquisitionSystem);
         StartTrigger = new StartTriggerViewModel(setup, acquisitionSystem, this);
         StopAcquisition = new StopAcquisitionViewModel(setup, acquisitionSystem);
         StopDataRecording = new StopDataRecordingViewModel(setup, acquisitionSystem);
         StopTrigger = new StopTriggerViewModel(setup, acquisitionSystem, this);
         AutomationSetup = new AutomationSetupViewModel();
         // The timebase groups are the engine's groups that have their own timebase (not the group of all recorders).
         TimebaseGroups = new ObservableCollection<TimebaseGroupViewModel>(CtrlAcquisitionSystemFactory.Create().Groups
            .Where(group => group.SupportsTimebase)
            .Select(group => new TimebaseGroupViewModel(group, acquisitionSystem)));
      }

      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            StartDataRecording.Dispose();
            StartTrigger.Dispose();
            StopAcquisition.Dispose();
            StopDataRecording.Dispose();
            StopTrigger.Dispose();
            AutomationSetup.Dispose();
            foreach (TimebaseGroupViewModel group in TimebaseGroups)
               group.Dispose();
         }
         base.DisposeInternal(disposing);
      }

      public StartDataRecordingViewModel StartDataRecording { get; }

      /// <summary>
      /// The start trigger section (a StartTriggerViewModel).
      /// </summary>
      public AcquisitionStateViewModel StartTrigger { get; }

      public StopAcquisitionViewModel StopAcquisition { get; }

      public StopDataRecordingViewModel StopDataRecording { get; }

      /// <summary>
      /// The stop trigger section (a StopTriggerViewModel).
      /// </summary>
      public AcquisitionStateViewModel StopTrigger { get; }

      public AutomationSetupViewModel AutomationSetup { get; }

      public ObservableCollection<TimebaseGroupViewModel> TimebaseGroups { get; }

      /// <summary>
      /// The cockpit always shows its settings links. Implemented explicitly, so that a runtime without WPF
      /// (Mono) can still create the cockpit; calls through the cockpit's interfaces need WPF there.
      /// </summary>
      Visibility IAcquisitionSetupCockpitViewModel.VisibilitySettingsGrid => Visibility.Visible;
   }
}
