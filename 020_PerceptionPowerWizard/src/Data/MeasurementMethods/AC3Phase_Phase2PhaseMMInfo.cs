using System;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Measurement method info class. Provides access to the 
    /// AC 3-Phase 2-Phase measurement method, i.e. U(12,32,31), I(1,2,3).
    /// </summary>
    [Export(typeof(IPWMeasurementMethodInfo))]
    [Serializable()]
    public sealed class AC3Phase_Phase2PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        /// <summary>
        /// This key name is never written or read in this class, since both serialization members
        /// are empty.
        /// </summary>
        private const string serCycleProviders = "CycleProviderManager.CycleProviders";

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AC3Phase_Phase2PhaseMMInfo()
        { }

        #region IPWMeasurementMethodInfo Interface
        /// <summary>
        /// Get the name of the measurement method
        /// </summary>
        string IPWMeasurementMethodInfo.Name
        {
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2PHASE_NAME; }
        }

        /// <summary>
        /// Get the description of the measurement method type
        /// </summary>
        string IPWMeasurementMethodInfo.Description
        {
            get { return Properties.Resources.IDS_AC_3PHASE_PHASE2PHASE_DESC; }
        }

        /// <summary>
        /// Creates an instance of the derived measurement method type
        /// </summary>
        /// <param name="powerWizardChannelManager">The power wizard channel manager interface instance.  This is required for the measurement method to access the channel when hardware communication is successful.</param>
        /// <param name="parent">The parent (i.e. parent) for the new measurement method object</param>
        /// <returns>An instance of the derived measurement method type</returns>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager,
                                                                              IPWMeasurementPoint parent)
        {
            // Every call returns a new method object that holds this info instance, the given
            // hardware manager and the given parent.
            return new AC3Phase_Phase2PhaseMM(this, powerWizardChannelManager, parent);
        }

        /// <summary>
        /// Gets the derived measurement method type
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(AC3Phase_Phase2PhaseMM); }
        }
        #endregion
        #region ISerializable Interface

        /// <summary>
        /// This deserialization constructor reads nothing, so a restored info object is the same as
        /// one built with the empty constructor.
        /// </summary>
        internal AC3Phase_Phase2PhaseMMInfo(SerializationInfo info,
                                            StreamingContext context)
        { }

        /// <summary>
        /// No state is written, because the info class holds no fields and only hands out resources
        /// and types.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info,
                                         StreamingContext context)
        { }
        #endregion
    }
}
