using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// A class that provides information about an AC 3 Phase Phase-2-Neutral measurement method.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class AC3Phase_Phase2NeutralMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        #region Construction

        /// <summary>Constructs a new instance of AC3Phase_Phase2NeutralMMInfo.</summary>
        public AC3Phase_Phase2NeutralMMInfo() : base()
        {
        }

        #endregion

        #region IPWMeasurementMethodInfo Implementation

        /// <summary>Returns the name of this measurement method.</summary>
        string IPWMeasurementMethodInfo.Name
        {
            // The name is read from the localized resources each time, so it follows the UI
            // culture in force when the wizard asks for it.
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2NEUTRAL_NAME; }
        }

        /// <summary>Returns a brief description of this measurement method.</summary>
        string IPWMeasurementMethodInfo.Description
        {
            // This is a resource lookup as well, so editing the description means editing the
            // resource file, not this class.
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2NEUTRAL_DESC; }
        }

        /// <summary>Creates a Power Wizard measurement method based on this information class.</summary>
        /// <param name="powerWizardChannelManager">The power wizard channel manager for this measurement method.</param>
        /// <param name="parent">The parent of the measurement method being created.</param>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // The info object hands itself over so the new method can refer back to its describing
            // info; the explicit cast reaches the interface members, which are implemented
            // explicitly.
            return new AC3Phase_Phase2NeutralMM(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Gets the type of IPWMeasurementMethod instances that are created by this access object.
        /// </summary>
        System.Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            // This must match the class created in CreateMeasurementMethod, since both describe
            // the same product of this info object.
            get { return typeof(AC3Phase_Phase2NeutralMM); }
        }

        #endregion

#pragma warning disable IDE0059

        #region ISerializable Implementation

        /// <summary>
        /// Initializes a new instance of the AC3Phase_Phase2NeutralMMInfo class from the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">Serialized object data about the AC3Phase_Phase2NeutralMMInfo class.</param>
        /// <param name="context">The streaming context for the serialization.</param>
        internal AC3Phase_Phase2NeutralMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Populates the specified serialization information object with the data needed to serialize the AC3Phase_Phase2NeutralMMInfo object.
        /// </summary>
        /// <param name="info">Serialization information object to populate.</param>
        /// <param name="context">Serialization context to use for serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion

#pragma warning restore IDE0059
    }
}
