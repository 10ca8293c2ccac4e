/*
 * Exposes the sample rates of the acquisition system's GroupAll group as the wizard's fast and
 * slow rates and forwards the group's changes as property notifications. The group is fetched once
 * in the constructor. If that throws, the exception is logged and every member behaves as with no
 * group: NaN rates, empty lists and ignored sets. Setting the fast rate first registers that rate
 * with a privately owned group capability restrictor and then writes it to the group. Disposing
 * unsubscribes from the group, releases the registration and disposes the restrictor.
 */
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// The sample rates of the whole system (GroupAll) as the wizard's fast and slow acquisition
    /// rates. A rate the wizard sets is locked for everybody else: the group capability restrictor
    /// then offers only that rate in the group's sample-rate list.
    /// </summary>
    internal class TALBEVIOGroupObserver : PropertyChanged
    {
        private readonly IPWHardwareProvider _provider;
        private CtrlGroup _group;
        /// <summary>
        /// Owned by this observer and disposed with it.
        /// </summary>
        private GroupCapabilityRestrictor _capaRestrictor = new GroupCapabilityRestrictor();

        public TALBEVIOGroupObserver(IPWHardwareProvider provider)
        {
            _provider = provider;
            try
            {
                _group = CtrlAcquisitionSystemFactory.Create()?.Groups?.GroupAll;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
            if (_group != null)
            {
                _group.PropertyChanged += OnGroupPropertyChanged;
                _group.TimebaseSettingsChanged += OnTimebaseSettingsChanged;
            }
        }

        internal double AcquisitionSampleRateFast
        {
            get { return _group != null ? _group.SampleRate : double.NaN; }
            set
            {
                // Only a rate from the group's current list is accepted. Example: with rates
                // {1000, 10000}, setting 5000 does nothing.
                if (_group == null || !AvailableAcquisitionSampleRatesFast.Contains(value))
                    return;
                // The earlier registration is dropped first, so only the newest rate is held, and
                // the rate is registered before it is written to the group.
                _capaRestrictor.UnregisterGroup(_group);
                _capaRestrictor.RegisterGroup(_group, value, value);
                _group.SampleRate = value;
            }
        }

        internal IReadOnlyList<double> AvailableAcquisitionSampleRatesFast =>
            _group != null ? _group.SampleRates.ToList() : new List<double>();

        internal double AcquisitionSampleRateSlow
        {
            get { return _group != null ? _group.ReducedSampleRate : double.NaN; }
            set
            {
                // The slow rate is checked against its own list but is not registered with the
                // restrictor.
                if (_group != null && AvailableAcquisitionSampleRatesSlow.Contains(value))
                    _group.ReducedSampleRate = value;
            }
        }

        internal IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow =>
            _group != null ? _group.ReducedSampleRates.ToList() : new List<double>();

        /// <summary>
        /// Gives every channel of the provider the sample rate its group has now (after an
        /// acquisition, when rates may have changed).
        /// </summary>
        internal void UpdateGroupOnAllChannels()
        {
            // With no provider or no channel list, nothing is updated.
            var channels = _provider?.Channels;
            if (channels == null)
                return;
            // Only channels of this package's base type are updated; other channels of the
            // provider are skipped.
            foreach (var channel in channels.OfType<TALBEVIOChannelBase>())
                channel.UpdateChannelGroup();
        }

        private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SampleRate changes are forwarded; other group properties raise nothing here.
            if (e.PropertyName == nameof(CtrlGroup.SampleRate))
            {
                NotifyPropertyChanged(nameof(AcquisitionSampleRateFast));
                NotifyPropertyChanged(nameof(AcquisitionSampleRateSlow));
            }
        }

        private void OnTimebaseSettingsChanged(object sender, CtrlRecorderTimebaseSettingItem mask, double highFrequency, double lowFrequency, double continuousSamplingFrequency)
        {
            // A timebase change can alter both values and lists, so all four are announced; the
            // frequency arguments of the event are not read.
            NotifyPropertyChanged(nameof(AcquisitionSampleRateFast));
            NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesFast));
            NotifyPropertyChanged(nameof(AcquisitionSampleRateSlow));
            NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesSlow));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (_group != null)
                {
                    _group.PropertyChanged -= OnGroupPropertyChanged;
                    _group.TimebaseSettingsChanged -= OnTimebaseSettingsChanged;
                    // Releases the rate lock, so the restrictor no longer limits the group's
                    // sample-rate list.
                    _capaRestrictor.UnregisterGroup(_group);
                    _group = null;
                }
                ((IDisposable)_capaRestrictor).Dispose();
                _capaRestrictor = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
