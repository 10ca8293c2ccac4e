/*
 * Extends the setpoint processor with an observable read-only setpoint list, an enable flag, and
 * an output file type and folder. It also sets up output from a data slicer and hardware manager,
 * and loads and saves files in a given format.
 */
using System;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetpointManager : IPWSetpointProcessor
   {
      ReadOnlyObservableCollection<IPWSetpoint> Setpoints { get; }

      bool Enabled { get; set; }

      PWSetpointManagerOutputFileType OutputFileType { get; set; }
      string SetpointsFileFolder { get; set; }
      string SetpointsFile { get; }

      void SetupOutput(IPWDataSlicer dataSlicer, IPWHardwareManager powerWizardHardwareManager);
      bool LoadFromFile(string fileName, PWSetpointManagerOutputFileType format);
      bool SaveToFile(string fileName, PWSetpointManagerOutputFileType format);

      DateTime GetStartTimeUtc();
   }
}
