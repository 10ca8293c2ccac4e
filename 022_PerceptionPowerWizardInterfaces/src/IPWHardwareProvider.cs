/*
 * Declares one hardware source: its channels, a description, separate real-time and
 * post-processing formula databases, and acquisition state. It also offers fast and slow sample
 * rates chosen from offered lists, plus trigger and name-validation calls.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWHardwareProvider
   {
      ReadOnlyObservableCollection<IPWChannel> Channels { get; }

      string Description { get; }
      IPWFormulaDatabase RealTimeFormulaDatabase { get; }
      IPWFormulaDatabase PostProcessingFormulaDatabase { get; }

      PWAcquisitionState AcquisitionState { get; set; }
      IReadOnlyList<double> AvailableAcquisitionSampleRatesFast { get; }
      double AcquisitionSampleRateFast { get; set; }
      IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow { get; }
      double AcquisitionSampleRateSlow { get; set; }

      void GenerateTrigger();

      void MakeValidName(ref string name);

      bool RealTimeFormulaDatabaseInitialized { get; }
   }
}
