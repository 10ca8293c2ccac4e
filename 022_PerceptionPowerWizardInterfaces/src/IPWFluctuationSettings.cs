/*
 * Exposes read-only fluctuation settings: a PWFluctuationMode with an interval and a sample count.
 */
using Perception.Core;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFluctuationSettings
   {
      PWFluctuationMode Mode { get; }
      double Interval { get; }
      int Samples { get; }
   }
}
