/*
 * Extends the continuous circular acquisition mode setup with cycle handling by delegating to an
 * AcquisitionModeSetup_Cycle helper that it creates and disposes. The helper supplies the cycle
 * provider list. Apply writes the base mode settings first and then the helper's cycle settings,
 * both inside one BeginDeferDeploy/EndDeferDeploy bracket on Deployer.Instance.
 */
using Perception.Controls.Aquisition_Control.Controls;
using Perception.Core.Extensions;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
   internal class AcquisitionModeSetup_Continuous_Circular_Cycle : AcquisitionModeSetup_Continuous_Circular
   {
      private AcquisitionModeSetup_Cycle _acquisitionModeSetup_Cycle;
      public AcquisitionModeSetup_Continuous_Circular_Cycle(IAcquisitionSetup acquisitionSetup, IPWSetup powerWizardSetup, Control owner) : base(acquisitionSetup)
      {
         _acquisitionModeSetup_Cycle=new AcquisitionModeSetup_Cycle(this, powerWizardSetup, owner);
      }
      protected override void Dispose(bool disposing)
      {
         if(disposing)
            _acquisitionModeSetup_Cycle?.Dispose();
         base.Dispose(disposing);
      }
      protected override bool CycleSettingsVisible => true;
      /// <summary>
      /// Cycle settings are shown but reported as not allowed here, whereas the dual-rate and
      /// multi-sweep variants allow them.
      /// </summary>
      protected override bool CycleSettingsAllowed => false;
      protected override IReadOnlyCollection<object> AvailableCycleProviders => _acquisitionModeSetup_Cycle.AvailableCycleProviders;
      protected override void Apply()
      {
         Deployer.Instance.BeginDeferDeploy();
         base.Apply();
         _acquisitionModeSetup_Cycle.Apply(this);
         Deployer.Instance.EndDeferDeploy(true);
      }
   }
}
