/*
 * Describes the single-phase AC method for the method catalog. It is exported through MEF as an
 * IPWMeasurementMethodInfo, gives the localized name and description, and creates AC1PhaseMM
 * instances on request.
 */
namespace Perception.PowerWizard.Data.MeasurementMethods
{
  using Perception.PowerWizard.Data.Properties;
  using Perception.PowerWizard.Interfaces;
  using System;
  using System.ComponentModel.Composition;
  using System.Runtime.Serialization;

  [Serializable()]
  [Export(typeof(IPWMeasurementMethodInfo))]
  public sealed class AC1PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
  {
    #region IPWMeasurementMethodInfo Members
    string IPWMeasurementMethodInfo.Name
    {
      get { return Resources.IDS_AC_1PHASE_NAME; }
    }
    string IPWMeasurementMethodInfo.Description
    {
      get { return Resources.IDS_AC_1PHASE_DESC; }
    }
    /// <summary>
    /// Passes itself as the info object, so each created method refers back to this descriptor.
    /// </summary>
    IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
    {
      return new AC1PhaseMM(this, powerWizardChannelManager, parent);
    }
    Type IPWMeasurementMethodInfo.MeasurementMethodType
    {
      get { return typeof(AC1PhaseMM); }
    }
    #endregion

    #region Constructors

    public AC1PhaseMMInfo() : base() { }

    internal AC1PhaseMMInfo(SerializationInfo info, StreamingContext context) : base() { }

    #endregion

    #region ISerializable Members

    /// <summary>
    /// The descriptor holds no state, so nothing is written, and the deserialization constructor
    /// reads nothing back.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion
  }
}
