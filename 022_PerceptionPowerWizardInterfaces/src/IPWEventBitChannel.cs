/*
 * Declares a channel that sets enabled, name and colour in one call and has an invert flag.
 */
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWEventBitChannel : IPWChannel
   {
      void SetSettings(bool enabled, string name, Color color);
      bool Invert { get; set; }
   }
}
