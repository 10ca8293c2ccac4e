/*
 * Gives top-level access to the measurement method factory, the hardware, comment, cycle-provider
 * and data-source managers, and the diagram. It holds layout, averaging and acquisition-cycle
 * settings, and generates formulas from a channel configuration dictionary.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetup
   {
      IPWMeasurementMethodFactory MeasurementMethodFactory { get; }

      IPWHardwareManager PowerWizardHardwareManager { get; }
      IPWCommentHandler PowerWizardCommentHandler { get; }

      IPWCycleProviderManager CycleDetectorManager { get; }

      IPWDiagram Diagram { get; }

      double CanvasLiveControlSplitterDistance { get; set; }

      IPWAveragerSettings AveragerSettings { get; set; }

      void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig);

      bool UseAcquisitionCycleSetup { get; set; }
      int AcquisitionNrOfCycles { get; set; }
      IPWCycleProvider AcquisitionCycleProvider { get; set; }

      IPWDataSourceManager PowerWizardDataSourceManager { get; }
   }
}
