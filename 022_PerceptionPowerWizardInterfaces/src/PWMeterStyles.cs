/*
 * Large is 0 and Small is 1, while DragDropAllowed (512) and Colored (1024) can be OR'ed on, e.g.
 * Small | Colored = 1025.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWMeterStyles
   {
      Large,
      Small,
      DragDropAllowed = 512,
      Colored = 1024,
   }
}
