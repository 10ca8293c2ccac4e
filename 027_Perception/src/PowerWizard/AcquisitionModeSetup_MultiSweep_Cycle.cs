/*
 * Adds cycle handling to the multi-sweep acquisition mode setup through an owned
 * AcquisitionModeSetup_Cycle helper, as the other cycle variants do. It also keeps its pre- and
 * post-trigger values in step with the acquisition setup. On each property change, the base
 * handler runs first, and then this class either copies trigger values across or re-announces
 * post-trigger visibility.
 */
using System.ComponentModel;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.Core.Extensions;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
   internal class AcquisitionModeSetup_MultiSweep_Cycle : AcquisitionModeSetup_MultiSweep
   {
      private AcquisitionModeSetup_Cycle _acquisitionModeSetup_Cycle;
      public AcquisitionModeSetup_MultiSweep_Cycle(IAcquisitionSetup acquisitionSetup, IPWSetup powerWizardSetup, Control owner) : base(acquisitionSetup)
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
      protected override bool CycleSettingsAllowed => true;
      protected override IReadOnlyCollection<object> AvailableCycleProviders => _acquisitionModeSetup_Cycle.AvailableCycleProviders;
      protected override void Apply()
      {
         // Both writes happen between BeginDeferDeploy and EndDeferDeploy, and the cycle settings
         // are applied after the base settings.
         Deployer.Instance.BeginDeferDeploy();
         base.Apply();
         _acquisitionModeSetup_Cycle.Apply(this);
         Deployer.Instance.EndDeferDeploy(true);
      }
      protected override void OnAcquisitionSetupPopertyChanged(object sender, PropertyChangedEventArgs e)
      {
         base.OnAcquisitionSetupPopertyChanged(sender, e);
         switch(e.PropertyName)
         {
            // A trigger setup change copies the pre-trigger seconds through the
            // IAcquisitionModeSetup interface. A sender that is not an IAcquisitionSetup is
            // ignored.
            case "TriggerSetup":
               if(sender is IAcquisitionSetup acqSetup)
                  ((IAcquisitionModeSetup)this).PreTrigger=acqSetup.PreTriggerInSeconds;
               break;
            case "PostTriggerInSeconds":
               if(sender is IAcquisitionSetup acqSetup1)
                  ((IAcquisitionModeSetup)this).PostTrigger=acqSetup1.PostTriggerInSeconds;
               break;
            // Only a change notice is raised, so bound views re-read PostTriggerVisible. Other
            // property names get nothing beyond the base handling.
            case "PostTriggerMode":
               NotifyPropertyChanged("PostTriggerVisible");
               break;
         }
      }
   }
}
