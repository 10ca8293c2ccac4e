using System;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface should be implemented by PoWi objects if they have individual properties
  /// that can be changed. This interface allows to group property changes of an object via
  /// the BeginChange and EndChange events. In EndChange only one notification should be
  /// send containing the names of all changed properties
  /// </summary>
  public interface IPWChangeEvent
  {
    /// <summary>
    /// This event signals that the user is going to do a number of property changes
    /// </summary>
    event EventHandler BeginChange;

    /// <summary>
    /// This event is send after a user did a number of property changes
    /// </summary>
    event EventHandler EndChange;
  }
}
