namespace Perception.PowerWizard.Interfaces
{
   /// <summary>
   /// The state the acquisition is in; Paused follows Record. Starting is the time between a
   /// requested start and the first data of a preview or recording.
   /// </summary>
   public enum PWAcquisitionState
   {
      Idle,
      Preview,
      Record,
      Paused,
      Starting
   }
}
