/*
 * Declares a power wizard display component for a sheet. SetupControl binds it to an eDrive setup
 * sheet and a display setup, and Serialize and Deserialize write and read its state through a
 * SerializationInfo.
 */
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.PowerWizard.Interfaces;
using System.Runtime.Serialization;

namespace Perception.PowerWizard
{
  public interface IPWDisplay : ISheetComponent, ISerializable, ISheetComponentDragDrop, ISheetComponentMaximize, ISheetComponentClose
  {
    #region Methods

    void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup);

    void Serialize(SerializationInfo info, StreamingContext context);

    void Deserialize(SerializationInfo info, StreamingContext context);

    #endregion Methods
  }
}
