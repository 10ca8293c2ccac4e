/*
 * Declares a single method that receives a new double value.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWUpdateValue
   {
      void Update(double value);
   }
}
