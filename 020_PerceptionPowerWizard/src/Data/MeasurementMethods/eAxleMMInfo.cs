/*
 * Describes one measurement method to the host: the class is exported to MEF composition as an
 * IPWMeasurementMethodInfo, supplies its name and description from resources, and creates eAxleMM
 * instances on request. It keeps no state, so serializing it writes and reads nothing.
 */
using System;
using System.ComponentModel.Composition;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;
using Perception.Controls;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class eAxleMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        /// <summary>
        /// MEF builds the exported part through this public parameterless constructor.
        /// </summary>
        public eAxleMMInfo() { }

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
            => Resources.IDS_MECH_DIFF;

        string IPWMeasurementMethodInfo.Description
            => Resources.IDS_MECH_DIFF_DESCRIPTION;

        /// <summary>
        /// Passes itself as the first argument so each created eAxleMM is tied to this descriptor.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            => new eAxleMM(this, powerWizardChannelManager, parent);

        /// <summary>
        /// Lets callers learn the concrete method type without creating one.
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType
            => typeof(eAxleMM);

        #endregion
        #region ISerializable Members

        /// <summary>
        /// The class has no fields, so deserialization restores nothing.
        /// </summary>
        internal eAxleMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion
    }

}
