/*
 * Catalog entry for the three-phase artificial-star measurement method. It is exported through MEF
 * as an IPWMeasurementMethodInfo, supplies the localized name and description, and creates
 * AC3Phase_Phase2ArtificialStarMM instances. Its members are explicit interface implementations,
 * so they can be reached only through the interface.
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
  public sealed class AC3Phase_Phase2ArtificialStarMMInfo : IPWMeasurementMethodInfo, ISerializable
  {
    #region IPWMeasurementMethodInfo Members
    string IPWMeasurementMethodInfo.Name
    {
      get { return Resources.IDS_AC_3PHASE_PHASE2ARTIFICAL_STAR_NAME; }
    }
    string IPWMeasurementMethodInfo.Description
    {
      get { return Resources.IDS_AC_3PHASE_PHASE2ARTIFICAL_STAR_DESC; }
    }
    /// <summary>
    /// Each call returns a new method that holds this descriptor as its info.
    /// </summary>
    IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
    {
      return new AC3Phase_Phase2ArtificialStarMM(this, powerWizardChannelManager, parent);
    }
    Type IPWMeasurementMethodInfo.MeasurementMethodType
    {
      get { return typeof(AC3Phase_Phase2ArtificialStarMM); }
    }
    #endregion

    #region Constructors

    public AC3Phase_Phase2ArtificialStarMMInfo() : base() { }

    internal AC3Phase_Phase2ArtificialStarMMInfo(SerializationInfo info, StreamingContext context) : base() { }

    #endregion

    #region ISerializable Members

    /// <summary>
    /// The descriptor has no fields, so nothing is serialized and the deserialization constructor
    /// ignores its arguments.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion
  }
}
