/*
 * Stands in for power wizard hardware by exposing simulated channels through IPWHardwareProvider,
 * while the other members return nulls, empty lists or constants, or do nothing. Channels exist
 * only after GenerateDemoChannels runs; the deserialization constructor calls it, but the public
 * constructor leaves the collection empty. GetObjectData writes nothing, so deserializing always
 * builds a fresh set of eight channels instead of restoring earlier ones. Disposal disposes each
 * channel in the collection, once.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels {
    /// <summary>
    /// 
    /// Implementation that generates test channels which do not depend on having a power wizard present in the system
    /// 
    /// Aside from generating 6x Voltage/Current and 2x DigitalSpeedAndTorque channels for testing, most functions return dummy/placeholder values
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    class DemoPowerWizardChannelProvider : IPWHardwareProvider, ISerializable, IDisposable {
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Backing store for Channels. Because the read-only wrapper views this collection,
        /// AddChannel and RemoveChannel changes show through to it.
        /// </summary>
        private ObservableCollection<IPWChannel> powerWizardChannels = new ObservableCollection<IPWChannel>();

        public DemoPowerWizardChannelProvider() {
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
        }

        internal DemoPowerWizardChannelProvider(SerializationInfo info, StreamingContext context) {
            GenerateDemoChannels();
        }

        void IPWHardwareProvider.GenerateTrigger() {
        }

        /// <summary>
        /// A new wrapper is made on every access, but each one views the same live collection.
        /// </summary>
        ReadOnlyObservableCollection<IPWChannel> IPWHardwareProvider.Channels => new ReadOnlyObservableCollection<IPWChannel>(powerWizardChannels);

        string IPWHardwareProvider.Description => "Demo power wizard channel provider";

        /// <summary>
        /// Callers get null for both formula databases and must handle that.
        /// </summary>
        IPWFormulaDatabase IPWHardwareProvider.RealTimeFormulaDatabase => null;

        IPWFormulaDatabase IPWHardwareProvider.PostProcessingFormulaDatabase => null;

        /// <summary>
        /// These auto-properties just keep whatever is set; nothing reads them to drive
        /// acquisition.
        /// </summary>
        PWAcquisitionState IPWHardwareProvider.AcquisitionState { get; set; }


        double IPWHardwareProvider.AcquisitionSampleRateFast { get; set; }

        /// <summary>
        /// A new empty list on each access, so no sample rate is ever offered.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesFast => new System.Collections.Generic.List<double>();

        double IPWHardwareProvider.AcquisitionSampleRateSlow { get; set; }

        System.Collections.Generic.IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesSlow => new System.Collections.Generic.List<double>();

        /// <summary>
        /// Leaves the name unchanged.
        /// </summary>
        void IPWHardwareProvider.MakeValidName(ref string name) {
        }

        bool IPWHardwareProvider.RealTimeFormulaDatabaseInitialized => true;

        /// <summary>
        /// Rejects a channel already in the collection and returns false.
        /// </summary>
        internal bool AddChannel(IPWChannel channel) {
            if (!powerWizardChannels.Contains(channel)) {
                powerWizardChannels.Add(channel);
                return true;
            }
            return false;
        }

        internal bool RemoveChannel(IPWChannel channel) {
            if (powerWizardChannels.Contains(channel)) {
                powerWizardChannels.Remove(channel);
                return true;
            }
            return false;
        }

        internal void GenerateDemoChannels() {
            // One owner object is shared by all eight channels. Each call makes new channel
            // instances, so calling this twice yields sixteen.
            DemoPowerWizardChannelOwner channelOwner = new DemoPowerWizardChannelOwner();

            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(channelOwner, this));

            AddChannel(new DemoPowerWizardChannelDigitalSpeedAndTorque(channelOwner, this));
            AddChannel(new DemoPowerWizardChannelDigitalSpeedAndTorque(channelOwner, this));
        }

        /// <summary>
        /// The disposedValue guard turns repeat calls into no-ops. Each channel is cast to
        /// IDisposable, so a channel that does not implement it throws InvalidCastException.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    foreach (var channel in powerWizardChannels) {
                        ((IDisposable)channel).Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        void IDisposable.Dispose() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
