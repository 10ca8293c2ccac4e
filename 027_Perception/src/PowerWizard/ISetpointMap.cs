using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using System.Runtime.Serialization;

namespace Perception.PowerWizard
{
  /// <summary>
  /// Setpoint Map
  /// Allows to set target values used in another component
  /// </summary>
  public interface ISetpointMap : ISheetComponent, ISerializable, ISheetComponentDragDrop, ISheetComponentMaximize, ISheetComponentClose
  {
    #region Methods

    /// <summary>
    /// Connects the map to the setup sheet whose components use its target values.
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
