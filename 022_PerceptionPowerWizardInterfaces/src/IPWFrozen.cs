/*
 * Declares a single settable Frozen flag for objects that can be frozen.
 */
using Perception.Core;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFrozen
   {
      bool Frozen { get; set; }
   }
}
