/*
 * Declares a named channel with sensor and data source names that can be zeroed and have the zero
 * undone.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWZeroChannel
   {
      string Name { get;  }
      string Sensor { get; }
      string DataSourceName { get; }
      void Zero();
      void UndoZero();
   }
}
