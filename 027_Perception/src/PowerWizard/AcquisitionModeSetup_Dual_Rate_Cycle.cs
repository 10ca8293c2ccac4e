/*
 * Adds cycle handling to the dual-rate acquisition mode setup through an owned
 * AcquisitionModeSetup_Cycle helper, which receives this setup, the wizard setup and the owner
 * control. Cycle settings are both visible and allowed, and the provider list comes from the
 * helper. Apply runs the base settings and then the cycle settings inside one deferred-deploy
 * section.
 */
using Perception.Controls.Aquisition_Control.Controls;
using Perception.Core.Extensions;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
   internal class AcquisitionModeSetup_Dual_Rate_Cycle : AcquisitionModeSetup_Dual_Rate
   {
      private AcquisitionModeSetup_Cycle _acquisitionModeSetup_Cycle;
      public AcquisitionModeSetup_Dual_Rate_Cycle(IAcquisitionSetup acquisitionSetup, IPWSetup powerWizardSetup, Control owner) : base(acquisitionSetup)
      {
         _acquisitionModeSetup_Cycle=new AcquisitionModeSetup_Cycle(this, powerWizardSetup, owner);
      }
      /// <summary>
      /// The helper is disposed only on explicit disposal, and before the base class releases its
      /// own resources.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if(disposing)
            _acquisitionModeSetup_Cycle?.Dispose();
         base.Dispose(disposing);
      }
      protected override bool CycleSettingsVisible => true;
      protected override bool CycleSettingsAllowed => true;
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
