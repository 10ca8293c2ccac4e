/*
 * Registered through MEF as the descriptor of the digital-torque and analog-speed mechanical
 * method: it supplies the resource name and description and creates method instances. It holds no
 * state, so serialization writes and reads nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_SpeedAnalogTorqueDigitalInfo : IPWMeasurementMethodInfo, ISerializable
    {
        #region Constructors

        public MechanicalMM_SpeedAnalogTorqueDigitalInfo() { }

        #endregion Constructors

        #region IPWMeasurementMethodInfo Member

        string IPWMeasurementMethodInfo.Name =>
        Resources.IDS_MECH_DIGTORQUE_ANASPEED_NAME;

        string IPWMeasurementMethodInfo.Description =>
        Resources.IDS_MECH_DIGTORQUE_ANASPEED_DESC;

        /// <summary>
        /// Each call returns a new method that refers back to this descriptor.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            return new MechanicalMM_SpeedAnalogTorqueDigital(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Lets callers match this descriptor to a method type without creating one.
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType => typeof(MechanicalMM_SpeedAnalogTorqueDigital);

        #endregion IPWMeasurementMethod Member

        #region ISerializable Member
        /// <summary>
        /// There is nothing to restore, so the body is empty.
        /// </summary>
        internal MechanicalMM_SpeedAnalogTorqueDigitalInfo(SerializationInfo info, StreamingContext context) { }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) { }

        #endregion ISerializable Member
    }
}
