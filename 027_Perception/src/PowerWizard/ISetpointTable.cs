using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using System.Runtime.Serialization;

namespace Perception.PowerWizard
{
  /// <summary>
  /// Setpoint Table
  /// Allows to set target values used in another component
  /// </summary>
  public interface ISetpointTable : ISheetComponent, ISerializable, ISheetComponentDragDrop, ISheetComponentMaximize
  {
    #region Methods

    /// <summary>
    /// Unlike ISetpointMap, this does not include ISheetComponentClose.
    /// </summary>
    void SetupControl(IeDriveSetupSheet eDriveSetupSheet);

    /// <summary>
    /// The keys written here must match the ones Deserialize reads.
    /// </summary>
    void Serialize(SerializationInfo info, StreamingContext context);

    void Deserialize(SerializationInfo info, StreamingContext context);

    #endregion Methods
  }
}
