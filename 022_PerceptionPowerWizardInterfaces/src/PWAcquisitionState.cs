namespace Perception.PowerWizard.Interfaces
{
   /// <summary>
   /// The state the acquisition is in; Paused follows Record.
   /// </summary>
   public enum PWAcquisitionState
   {
      Idle,
      Preview,
      Record,
      Paused
   }
}
