/*
 * Wraps one recorder for the power wizard. IsRecorderAllowed decides whether the recorder is
 * usable; if it is, AddChannels builds one wrapper per analog, timer-counter, event-bit and CAN
 * channel, sorted by amplifier-type bit flags and the channel-mode capability, and passes this
 * observer's restrictor instances to the wrappers that take one. The observer subscribes to each
 * wrapper's PropertyChanged and recomputes its own InUse whenever a wrapper reports InUse, raising
 * its own notification only when the aggregate value flips. On disposal it detaches from the
 * wrappers, drops them and disposes the three restrictors, which unregisters them from the engine.
 */
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using PerceptionCommon;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class RecorderObserver : PropertyChanged
    {
        /// <summary>
        /// Bit masks tested against the AmplifierType cast to int; for example an amp value of 33
        /// has bits 1 and 32 set, so SupportsVoltage and SupportsTemperature are both true.
        /// </summary>
        private const int VoltageAmplifierFlag = 1;
        private const int ThermoAmplifierFlag = 32;
        private const int ThermoNormalizationAmplifierFlag = 512;

        /// <summary>
        /// Set once in the constructor; when false no channels are built, so Channels is empty,
        /// InUse stays false and IsUsed returns false.
        /// </summary>
        private bool Capable
        {
            get;
            set;
        }
        private List<IPWChannel> _channels = new List<IPWChannel>(16);
        private CtrlRecorder _recorder;
        private IPWHardwareProvider _provider;
        private bool _bInUse;
        /// <summary>
        /// The three restrictors are created even for recorders that are not capable, and each one
        /// registers itself with the engine when constructed, so DisposeInternal must dispose them.
        /// </summary>
        private AnalogChannelCapabilityRestrictor _analogChannelCapaRestrictor = new AnalogChannelCapabilityRestrictor();
        private TimerCounterChannelCapabilityRestrictor _timercounterCapaRestrictor = new TimerCounterChannelCapabilityRestrictor();
        private EventBitCapabilityRestrictor _eventBitCapaRestrictor = new EventBitCapabilityRestrictor();

        /// <summary>
        /// initialize is passed down so that, when no load is running, newly wrapped channels are
        /// disabled.
        /// </summary>
        internal RecorderObserver(CtrlRecorder item, IPWHardwareProvider provider, bool initialize)
        {
            _recorder = item;
            _provider = provider;
            // The capability check has to come before AddChannels, which reads the recorder's
            // channel collections.
            Capable = IsRecorderAllowed(item);
            if (Capable)
            {
                // register to observe changes at the Capabilities of the recorder
                // so we can restrict values to ensure the compatibility to other TALBEVIO DAQ Programs
                // (ensure values are in the same range or simply unchangeable)
                HookRecorder(_recorder);

                // create channel controllers for all channels
                AddChannels(initialize);
            }
        }

        internal bool InUse
        {
            get { return _bInUse; }
        }

        /// <summary>
        /// Returns true only when the aggregate changes. For example, if no channel was in use and
        /// one becomes so, _bInUse goes from false to true and the method returns true; if a second
        /// channel then becomes in use, the value stays true and it returns false.
        /// </summary>
        private bool UpdateInUse()
        {
            bool bOldInUse = _bInUse;
            _bInUse = false;

            foreach (var channel in _channels)
            {
                if (channel.InUse)
                {
                    _bInUse = true;
                    break;
                }
            }

            if (!bOldInUse && _bInUse)
            {
                // we become InUse! that really means the first time this recorder is used.
                // this is the time where we want to default load some settings
                InitializeRecorderForFirstUse();
            }

            // The caller uses this result to decide whether to raise InUse.
            return !(bOldInUse == _bInUse);
        }

        private void InitializeRecorderForFirstUse()
        {
            CtrlRecorder recorder = _recorder;
        }

        internal CtrlRecorder Recorder
        {
            get { return _recorder; }
        }

        private void AddChannels(bool initialize)
        {
            // Read once for all channels: while the acquisition system is loading, channels keep
            // their loaded Enabled state instead of being disabled.
            var loading = _recorder.MainFrame.AcquisitionSystem.IsLoading;

            // A CAN bus recorder takes priority over every other classification, so each analog
            // channel on it becomes a GHSCANChannel.
            var bIsCanBusRecorder = RecorderTypeHelper.IsCANBusRecorder(_recorder.RecorderType);

            // create channels for all currently active channels
            // find all analog channels on board --> retrieve them from active sensors list
            CtrlChannels channels = _recorder.Channels;
            if (channels != null)
            {
                foreach (CtrlChannel item in channels)
                {
                    // The branches below take the first match in this order: CAN recorder, voltage
                    // plus temperature, temperature, voltage only, current only, voltage. On
                    // MX1601, MX1601Isol and MX1604 recorders exactly one of voltageOnly and
                    // currentOnly is true, so a channel there without temperature support never
                    // reaches the final voltage branch.
                    var voltageSupported = SupportsVoltage(item);
                    var voltageOnly = VoltageOnly(item);
                    var currentOnly = CurrentOnly(item);
                    var temperatureSupported = SupportsTemperature(item);

                    if (bIsCanBusRecorder == true)
                    {
                        _channels.Add(new GHSCANChannel(item, _provider));
                    }
                    else if (voltageSupported == true && temperatureSupported == true)
                    {
                        _channels.Add(new TALBEVIOVoltageCurrentTemperatureChannel(item, _provider, _analogChannelCapaRestrictor));
                    }
                    else if (temperatureSupported == true)
                    {
                        _channels.Add(new TALBEVIOTemperatureChannel(item, _provider));
                    }
                    else if (voltageOnly == true)
                    {
                        // A channel is disabled only when no load is running and initialize was
                        // requested; temperature and CAN-recorder channels are wrapped without
                        // touching Enabled.
                        if (false == loading)
                        {
                            if (initialize)
                            {
                                item.Enabled = false;
                            }
                        }
                        _channels.Add(new TALBEVIOVoltageOnlyChannel(item, _provider, _analogChannelCapaRestrictor));
                    }
                    else if (currentOnly == true)
                    {
                        if (false == loading)
                        {
                            if (initialize)
                            {
                                item.Enabled = false;
                            }
                        }
                        _channels.Add(new TALBEVIOCurrentOnlyChannel(item, _provider, _analogChannelCapaRestrictor));
                    }
                    else if (voltageSupported == true)
                    {
                        if (false == loading)
                        {
                            if (initialize)
                            {
                                item.Enabled = false;
                            }
                        }

                        _channels.Add(new TALBEVIOVoltageAndCurrentChannel(item, _provider, _analogChannelCapaRestrictor));
                    }
                    else
                    {
                        // A channel that matches no branch is only logged and gets no wrapper.
                        DiagnosticsLogger.Assert(false, "Channel is not a voltage NOR a current channel and is therefore NOT usable in the power wizard!");
                    }
                }
            }


            // find all timercounter channels
            CtrlTimerCounterChannels timerCounterChannels = _recorder.TimerCounterChannels;
            if (timerCounterChannels != null)
            {
                // Count is read once; the collection is indexed from 1, hence iTimeCounter + 1
                // below.
                int toCounts = timerCounterChannels.Count;
                for (int iTimeCounter = 0; iTimeCounter < toCounts; iTimeCounter++)
                {
                    var timerCounterChannel = timerCounterChannels[iTimeCounter + 1];
                    if (false == loading)
                    {
                        if (initialize)
                        {
                            timerCounterChannel.Enabled = false;
                        }
                    }
                    CtrlEventBit rising = null;
                    CtrlEventBit falling = null;
                    CtrlEventBit state = null;

                    // Each counter index takes a fixed rising, falling and state bit from event
                    // channel 1: counter 0 uses bits 12, 11 and 10, counter 1 uses 3, 2 and 1,
                    // counter 2 uses 9, 8 and 7, and counter 3 uses 6, 5 and 4. Counters past
                    // index 3 get null bits.
                    if (iTimeCounter == 0)
                    {
                        rising = _recorder?.EventChannels[1]?.EventBits[12];
                        falling = _recorder?.EventChannels[1]?.EventBits[11];
                        state = _recorder?.EventChannels[1]?.EventBits[10];
                    }
                    else if (iTimeCounter == 1)
                    {
                        rising = _recorder?.EventChannels[1]?.EventBits[3];
                        falling = _recorder?.EventChannels[1]?.EventBits[2];
                        state = _recorder?.EventChannels[1]?.EventBits[1];
                    }
                    else if (iTimeCounter == 2)
                    {
                        rising = _recorder?.EventChannels[1]?.EventBits[9];
                        falling = _recorder?.EventChannels[1]?.EventBits[8];
                        state = _recorder?.EventChannels[1]?.EventBits[7];
                    }
                    else if (iTimeCounter == 3)
                    {
                        rising = _recorder?.EventChannels[1]?.EventBits[6];
                        falling = _recorder?.EventChannels[1]?.EventBits[5];
                        state = _recorder?.EventChannels[1]?.EventBits[4];
                    }

                    // These event bits are also wrapped again in the event-bit loop below, so one
                    // CtrlEventBit can back more than one wrapper.
                    var bitChannel = new TALBEVIOEventBitChannel(rising, _provider, _eventBitCapaRestrictor);
                    var falling2 = new TALBEVIOEventBitChannel(falling, _provider, _eventBitCapaRestrictor);
                    var state2 = new TALBEVIOEventBitChannel(state, _provider, _eventBitCapaRestrictor);

                    // Even indices (0 and 2) become torque channels using only the rising bit, and
                    // odd indices (1 and 3) become speed channels using all three bits; the last
                    // argument is true only when not loading and initialize was requested.
                    if ((iTimeCounter % 2) == 0)
                    {
                        _channels.Add(new TALBEVIODigitalTorqueChannel(timerCounterChannel, bitChannel, _provider, _timercounterCapaRestrictor, !loading && initialize));
                    }
                    else
                    {
                        _channels.Add(new TALBEVIODigitalSpeedChannel(timerCounterChannel, bitChannel, falling2, state2, _provider, _timercounterCapaRestrictor, !loading && initialize));
                    }
                }
            }

            // find all event bit channels
            CtrlEventChannels eventChannels = _recorder.EventChannels;
            if (eventChannels != null)
            {
                foreach (CtrlEventChannel item in eventChannels)
                {
                    // An event channel with no bit collection is skipped.
                    CtrlEventBits bits = item?.EventBits;

                    if (bits != null)
                    {
                        foreach (CtrlEventBit item2 in bits)
                        {
                            if (false == loading)
                            {
                                if (initialize)
                                {
                                    item2.Enabled = false;
                                }
                            }
                            // Every bit of every event channel is wrapped, including the bits
                            // already handed to the timer-counter wrappers above.
                            _channels.Add(new TALBEVIOEventBitChannel(item2, _provider, _eventBitCapaRestrictor));
                        }
                    }

                }
            }

            // find all CAN Channels
            CtrlCANChannels ctrlCANChannels = _recorder.CANChannels;
            if (ctrlCANChannels != null)
            {
                foreach (CtrlCANChannel ctrlCANChannel in ctrlCANChannels)
                {
                    // CAN channels are wrapped without a restrictor and without changing Enabled.
                    _channels.Add(new TALBEVIONativeCANChannel(ctrlCANChannel, _provider));
                }
            }
            // Runs after every wrapper has been added, so all wrappers in _channels get
            // subscribed.
            HookChannels();
        }
        internal static bool SupportsVoltage(CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            // Get sensor listing for voltage-measuring thermocouple, or voltage-measuring strain gage
            AmplifierType amp = channel.GetSensorAmpType();
            // For example, an amp value of 513 (bits 1 and 512) passes this test and is also
            // treated as a temperature amplifier.
            if (((int)amp & VoltageAmplifierFlag) == VoltageAmplifierFlag)
            {
                return true;
            }

            return false;
        }
        internal static bool VoltageOnly(CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            // Only these three part numbers can produce a voltage-only channel; every other
            // recorder returns false.
            if ((channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1601)
                && (channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1601Isol)
                && (channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1604))
            {
                return false;
            }
            var channelCapability = Perception.ILO.Engine.Capabilities.NotSupported;
            channel?.GetCapabilities(CtrlChannelCapabilities.icChannelMode, out channelCapability);
            // True when the channel-mode capability does not allow current mode.
            return !channelCapability.IsListItemAllowed((int)CtrlChannelMode.icCurrent);
        }

        internal static bool CurrentOnly(CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            if ((channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1601)
                && (channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1601Isol)
                && (channel.Recorder.RecorderPartNumberEnum != CtrlRecorderPartNumberType.MX1604))
            {
                return false;
            }
            var channelCapability = Perception.ILO.Engine.Capabilities.NotSupported;
            channel?.GetCapabilities(CtrlChannelCapabilities.icChannelMode, out channelCapability);
            // This is the complement of VoltageOnly on the same part numbers, so on those
            // recorders exactly one of the two is true.
            return channelCapability.IsListItemAllowed((int)CtrlChannelMode.icCurrent);
        }
        internal static bool SupportsTemperature(CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            // Get sensor listing for voltage-measuring thermocouple, or voltage -measuring strain gage
            AmplifierType amp = channel.GetSensorAmpType();
            // Either the thermo flag (32) or the thermo-normalization flag (512) is enough; both
            // are checked separately.
            if (((int)amp & ThermoAmplifierFlag) == ThermoAmplifierFlag)
            {
                return true;
            }

            // Determine if amplifier type is TherNrmVo
            if (((int)amp & ThermoNormalizationAmplifierFlag) == ThermoNormalizationAmplifierFlag)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only wrappers that are in use are checked, and only torque and speed wrappers are asked
        /// whether they contain the counter; all other wrapper types are ignored.
        /// </summary>
        internal bool IsUsed(CtrlTimerCounterChannel item)
        {
            foreach (var channel in _channels)
            {
                if (channel.InUse)
                {
                    if (channel is TALBEVIODigitalTorqueChannel)
                    {
                        TALBEVIODigitalTorqueChannel torqueChannel = channel as TALBEVIODigitalTorqueChannel;
                        if (torqueChannel.ContainsChannel(item))
                        {
                            return true;
                        }
                    }
                    if (channel is TALBEVIODigitalSpeedChannel)
                    {
                        TALBEVIODigitalSpeedChannel speedChannel = channel as TALBEVIODigitalSpeedChannel;
                        if (speedChannel.ContainsChannel(item))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only wrappers that implement INotifyPropertyChanged are subscribed, and UnhookChannels
        /// detaches exactly the same set.
        /// </summary>
        private void HookChannels()
        {
            foreach (var channel in _channels)
            {
                var hook = channel as INotifyPropertyChanged;
                if (hook != null)
                {
                    hook.PropertyChanged += OnChannelPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Other property names are ignored, and InUse is raised only when UpdateInUse reports that
        /// the aggregate changed.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InUse")
            {
                if (UpdateInUse())
                {
                    NotifyPropertyChanged("InUse");
                }
            }
        }

        private void UnhookChannels()
        {
            foreach (var channel in _channels)
            {
                var hook = channel as INotifyPropertyChanged;
                if (hook != null)
                {
                    hook.PropertyChanged -= OnChannelPropertyChanged;
                }
            }
        }

        private void UnhookRecorder(CtrlRecorder recorder) { }

        private void HookRecorder(CtrlRecorder recorder) { }

        internal IReadOnlyList<IPWChannel> Channels
        {
            get { return _channels; }
        }

        /// <summary>
        /// Handlers are detached first so that wrappers being disposed cannot raise InUse back into
        /// this observer; the restrictors are disposed last, which unregisters them from the engine
        /// types. The casts are needed because two of the restrictors implement Dispose explicitly.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookChannels();
                UnhookRecorder(_recorder);

                _channels.Dispose();
                _channels.Clear();
                _recorder = null;
                ((System.IDisposable)_eventBitCapaRestrictor).Dispose();
                _eventBitCapaRestrictor = null;
                _timercounterCapaRestrictor.Dispose();
                _timercounterCapaRestrictor = null;
                ((System.IDisposable)_analogChannelCapaRestrictor).Dispose();
                _analogChannelCapaRestrictor = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Checks run in order: the WMT option, the A2009 and A2001 part numbers, Piston300, a CAN
        /// bus recorder type, and finally an unknown part number whose type string is exactly
        /// MX1609 or MX809. For example, an unknown part number with type MX809 is allowed, while
        /// one with any other type string is rejected.
        /// </summary>
        internal static bool IsRecorderAllowed(CtrlRecorder recorder)
        {
            if (CtrlRecorderOptionHelper.IsOptionEnabled(recorder, CtrlRecorderOption.icrcoWmt) == true)
            {
                return true;
            }
            else if (recorder.RecorderPartNumberEnum == CtrlRecorderPartNumberType.icNPN_A2009 ||
              recorder.RecorderPartNumberEnum == CtrlRecorderPartNumberType.icNPN_A2001)
            {
                // A2009 Recorder NPN 300320
                // A2001 Recorder NPN 300145
                // we always allow A20xx! since there is no online info we could take into account when looking at badelement
                return true;
            }
            else if (recorder.RecorderPartNumberEnum == CtrlRecorderPartNumberType.icNPN_Piston300)
            {
                return true;
            }
            else if (RecorderTypeHelper.IsCANBusRecorder(recorder.RecorderType) == true)
            {
                return true;
            }
            else if (recorder.RecorderPartNumberEnum == CtrlRecorderPartNumberType.icNPN_Unknown)
            {
                if (string.Compare(recorder.RecorderType, "MX1609") == 0 ||
                  string.Compare(recorder.RecorderType, "MX809") == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
