/*
 * Describes one measurement method to the PowerWizard: it exports itself through MEF as an
 * IPWMeasurementMethodInfo, returns its name and description from resources, reports the concrete
 * method type, and builds new AC3Phase_Phase2PhaseAronMM instances on request. The descriptor
 * holds no state, so its serialization members write and read nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

using Perception.Common;


////
//// Namespaces
////

namespace Perception.PowerWizard.Data.MeasurementMethods
{

  /// <summary>
  /// Members are implemented explicitly, so callers reach them only through the interface.
  /// </summary>
  [Serializable]
  [Export(typeof(Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo))]
  public sealed class AC3Phase_Phase2PhaseAronMMInfo : Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo, ISerializable
  {

    public AC3Phase_Phase2PhaseAronMMInfo()
    {
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    //// IPWMeasurementMethodInfo members


    #region IPWMeasurementMethodInfo Members

    string Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo.Name
    {
      get { return Properties.Resources.IDS_AC_3PHASE_PHASE2PHASE_ARON_NAME; }
    }

    string Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo.Description
    {
      get { return Properties.Resources.IDS_AC_3PHASE_PHASE2PHASE_ARON_DESC; }
    }

    Perception.PowerWizard.Interfaces.IPWMeasurementMethod
      Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo.CreateMeasurementMethod(Perception.PowerWizard.Interfaces.IPWHardwareManager powerWizardChannelManager, Perception.PowerWizard.Interfaces.IPWMeasurementPoint parent)
    {
      // Each call builds a new method that keeps a reference back to this descriptor.
      return new AC3Phase_Phase2PhaseAronMM(this, powerWizardChannelManager, parent);
    }

    Type Perception.PowerWizard.Interfaces.IPWMeasurementMethodInfo.MeasurementMethodType
    {
      get
      {
        // Matches the type CreateMeasurementMethod builds, so callers can learn it without
        // creating an instance.
        return typeof(AC3Phase_Phase2PhaseAronMM);
      }
    }

    #endregion


    /////////////////////////////////////////////////////////////////////////////////////////////
    //// Object serialization members

    internal AC3Phase_Phase2PhaseAronMMInfo(SerializationInfo info, StreamingContext context)
    { }

    /// <summary>
    /// Nothing is stored, and the internal constructor reads nothing back.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    { }

  }
}
