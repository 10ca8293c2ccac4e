/*
 * Declares a measurement method. It offers possible configuration setups and builds one with
 * CreateConfigSetup, and it generates or clears its formulas. It also exposes inputs, harmonics
 * selections, optional formulas, validity with reasons, and its hardware manager and measurement
 * point.
 */
using Perception.PowerWizard.Interfaces.Properties;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMeasurementMethod
   {
      IPWMeasurementMethodInfo MeasurementMethodInfo { get; }
      IReadOnlyList<IPWConfigSetupInfo> PossibleConfigSetups { get; }
      void CreateConfigSetup(IPWConfigSetupInfo configSetupInfo);
      IPWConfigSetup ConfigSetup { get; }
      object ConnectionDiagram { get; }
      /// <summary>
      /// GenerateFormulas takes the same rtfdb flag as ClearFormulas, so both calls address the
      /// same database choice.
      /// </summary>
      void GenerateFormulas(IPWCycleProvider cycleProvider, bool rtfdb);
      void ClearFormulas(bool rtfdb);
      IReadOnlyList<IPWFormulaOperation> Formulas { get; }
      IPWDataSlicer DataSlicer { get; }
      IPWFormulaInput ActivePower { get; }

      IReadOnlyList<PWOptionalFormulas> PossibleOptionalFormulas { get; }
      /// <summary>
      /// PossibleOptionalFormulas is read-only while OptionalFormulas is a mutable
      /// RangeObservableCollection, so the selection is changed through the latter.
      /// </summary>
      RangeObservableCollection<PWOptionalFormulas> OptionalFormulas { get; }

      RangeObservableCollection<IPWChannel> SelectedHarmonicsChannels { get; }
      RangeObservableCollection<IPWFormulaInput> SelectedHarmonicsFormulas { get; }

      double HarmonicsRatedFundamentalFrequency { get; set; } //Hertz (eg. 50Hz, 60Hz)

      IPWHardwareManager PowerWizardChannelManager { get; }

      IPWConfigurationSetupRequirements Requirements { get; }

      /// <summary>
      /// Valid is paired with InvalidReasons, a read-only collection of strings.
      /// </summary>
      bool Valid { get; }
      IReadOnlyCollection<string> InvalidReasons { get; }

      IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleMainMeterConfigSetups { get; }

      IPWMeasurementPoint MeasurementPoint { get; }

      void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);
      void InitializeHarmonicChannels();
   }
}
