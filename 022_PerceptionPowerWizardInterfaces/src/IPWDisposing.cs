using System;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface marks an object that implements IDisposable and uses
  /// an event handler for the Dispose method. The event must be fired in the Dispose()
  /// </summary>
  public interface IPWDisposing
  {
    /// <summary>
    /// Dispose event of a disposable object which is called in the Dispose() method
    /// </summary>
    event EventHandler Disposing;
  }
}
