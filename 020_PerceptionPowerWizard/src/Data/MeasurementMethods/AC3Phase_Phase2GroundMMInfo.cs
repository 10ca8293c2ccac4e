using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// A class that provides information about an AC 3 phase phase 2 ground measurement method.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class AC3Phase_Phase2GroundMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        #region Construction

        /// <summary>Constructs a new instance of AC3Phase_Phase2GroundMMInfo.</summary>
        public AC3Phase_Phase2GroundMMInfo() : base()
        {
        }

        #endregion

        #region IPWMeasurementMethodInfo Implementation

        /// <summary>Returns the name of this measurement method.</summary>
        string IPWMeasurementMethodInfo.Name
        {
            // The text comes from the resource file, so it follows the current UI culture; change
            // the wording there rather than here.
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2GROUND_NAME; }
        }

        /// <summary>Returns a brief description of this measurement method.</summary>
        string IPWMeasurementMethodInfo.Description
        {
            // Like the name, this is looked up in the resources on every read, so a culture switch
            // shows up without rebuilding this object.
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2GROUND_DESC; }
        }

        /// <summary>Creates a Power Wizard measurement method based on this information class.</summary>
        /// <param name="powerWizardChannelManager">The power wizard channel manager for this measurement method.</param>
        /// <param name="parent">The parent of the measurement method being created.</param>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Passing this info object lets the created method report where it came from; the cast
            // selects the interface because its members are implemented explicitly.
            return new AC3Phase_Phase2GroundMM(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Gets the type of IPWMeasurementMethod instances that are created by this access object.
        /// </summary>
        System.Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            // This must stay the exact type that CreateMeasurementMethod builds, or code that
            // matches methods to their info by type will disagree with the created instance.
            get { return typeof(AC3Phase_Phase2GroundMM); }
        }

        #endregion

#pragma warning disable IDE0059

        #region ISerializable Implementation

        /// <summary>
        /// Initializes a new instance of the AC3Phase_Phase2GroundMMInfo class from the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">Serialized object data about the AC3Phase_Phase2GroundMMInfo class.</param>
        /// <param name="context">The streaming context for the serialization.</param>
        internal AC3Phase_Phase2GroundMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Populates the specified serialization information object with the data needed to serialize the AC3Phase_Phase2GroundMMInfo object.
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
