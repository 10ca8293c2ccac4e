/*
 * Describes one named setpoint value with its number and unit, all read-only.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetpointSingleValue
   {
      string Name { get; }
      double Value { get; }
      string Unit { get; }
   }
}
