/*
 * Wraps a library channel of a given device, exposing its name, unit, TEDS mode and signals; every
 * access takes the shared API lock and is logged. The constructor fixes the synchronous flag once
 * from the first signal and builds a WSignals collection. That collection exposes at most one
 * signal, at index 0. It creates the signal eagerly when the channel has signals, and otherwise
 * lazily through GetSignal. WAnalogInSignals is the analog-input variant and wraps the first
 * signal as a WAnalogInSignal. Unit is stored on the Device, keyed by the channel, not on the
 * channel itself.
 */
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;

using ValvaTia;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.Win32.Helpers;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.QuantumX;


namespace Perception.CommonApi.APIWrapper
{
    internal class WChannel : IChannel
    {
        /// <summary>
        /// Kept so that signal wrappers built by the nested collections share the same facade and
        /// device as the channel.
        /// </summary>
        protected ICommonApiFacade _facade;
        protected Hbm.Api.Common.Entities.Device _device;
        protected Channel _channel;

        WSignals _signals;

        /// <summary>
        /// Cached at construction and never refreshed, so a later mode change on the library signal
        /// is not reflected here.
        /// </summary>
        bool _bIsSynchronous;

        public WChannel(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Channel channel)
        {
            _facade = facade;
            _device = device;
            _channel = channel;

            // Runs after _channel is assigned, because WSignals reads apiChannel.Signals in its
            // constructor.
            _signals = new WSignals(this);

            // Only the first signal decides the mode. For example, signals [Synchronous,
            // Asynchronous] give true, and a channel with no signals also counts as synchronous.
            if (apiChannel.Signals.Count > 0)
            {
                SynchronousMode synchronMode = apiChannel.Signals[0].SynchronousMode;
                _bIsSynchronous = (synchronMode == SynchronousMode.Synchronous);
                Logger.LogAPICall("GET: Channel.Signals[0].SynchronMode = ", synchronMode);
            }
            else
            {
                // For channel types with no signals (e.g. QX2DAC1)
                _bIsSynchronous = true;
            }
            
        }

        public string Name
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = apiChannel.Name;
                    Logger.LogAPICall("GET: Channel.Name = ", value);
                    return value;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    apiChannel.Name = value;
                    Logger.LogAPICall("SET: Channel.Name = ", value);
                }
            }
        }

        public string Unit
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // The unit belongs to the device and is looked up by passing this channel.
                    var value = _device.GetUnit(_channel);
                    Logger.LogAPICall("Device.GetUnit = ", value);
                    return value;
                }
            }
            // This setter is private, so only this class can change the unit. Problems reported by
            // the device are logged but not returned to the caller.
            private set
            {
                using (APILockingHelper.Lock)
                {
                    Logger.LogAPICall("Device.SetUnit = ", value);
                    _device.SetUnit(_channel, value, out List<Problem> problems);
                    Logger.LogProblems(problems);
                }
            }
        }


        public ETedsUsageMode TEDSUsageMode
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // A null channel yields the UNKNOWN sentinel instead of touching the library.
                    if (_channel == null)
                        return ETedsUsageMode.CommonApi_END_UNKNOWN;
                    Hbm.Api.Common.Enums.TedsUsageMode usageMode = _channel.TedsUsageMode;
                    Logger.LogAPICall("GET: Channel.TedsUsageMode = ", usageMode);
                    // The cast converts by numeric value, so ETedsUsageMode must keep the library
                    // enum's underlying values.
                    return (ETedsUsageMode)usageMode;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    _channel.TedsUsageMode = (Hbm.Api.Common.Enums.TedsUsageMode)value;
                    Logger.LogAPICall("SET: Channel.TedsUsageMode = ", value);
                }
            }
        }

        public bool IsSynchronous
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Returns the value fixed in the constructor, not a fresh query of the signal.
                    return _bIsSynchronous;
                }
            }
        }

        /// <summary>
        /// Base channels always report enabled; it is virtual so derived channel types can answer
        /// otherwise.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return true;
                }
            }
        }

        public ISignals Signals
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return _signals;
                }
            }
        }

        internal class WSignals : ISignals
        {
            WChannel _channel;

            WSignal _signal;

            public WSignals(WChannel chan)
            {
                _channel = chan;
                // The signal is wrapped eagerly only when one exists; otherwise _signal stays null
                // until the indexer asks for it.
                if (chan.apiChannel.Signals.Count > 0)
                {
                    _signal = new WSignal(chan._facade, chan._device, chan.apiChannel.Signals[0]);
                }
            }


            public ISignal this[int index]
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        // Only index 0 is supported; any other index returns null rather than
                        // throwing.
                        if (index != 0)
                        {
                            return null;
                        }
                        // This is reached only when the constructor found no signal; the result is
                        // then cached for later calls.
                        if (_signal == null)
                        {
                            _signal = _channel.GetSignal(index);
                        }
                        return _signal;
                    }
                }
            }

            public int Count
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        // Count is capped at one to match the indexer. For example, 3 library
                        // signals give 1, and 0 give 0.
                        return _channel.SignalCount > 0 ? 1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// The base constructor runs first and wraps the signal as a plain WSignal. This
        /// constructor then wraps it again as a WAnalogInSignal in its own hiding fields.
        /// </summary>
        internal class WAnalogInSignals : WSignals, IAnalogInSignals
        {
            IAnalogInChannel _channel;

            IAnalogInSignal _signal;

            public WAnalogInSignals(WAnalogInChannel chan) : base(chan)
            {
                _channel = chan;

                // Signals[0] is read unconditionally, so an analog-input channel must have at
                // least one signal when this is constructed.
                Signal apiSignal = chan.apiChannel.Signals[0];
                Logger.LogAPICall("INDEXER: Channel.Signals[0] = ");

                _signal = new WAnalogInSignal(chan._facade, chan._device, apiSignal);
            }


            /// <summary>
            /// This indexer hides the base one by return type. Calls through a WSignals or ISignals
            /// reference still reach the base indexer and its plain WSignal.
            /// </summary>
            public IAnalogInSignal this[int index]
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        if (index != 0)
                        {
                            return null;
                        }
                        if (_signal == null)
                        {
                            _signal = _channel.AnalogInSignal;
                        }
                        return _signal;
                    }
                }
            }

            /// <summary>
            /// Hides the base Count; the cast to IChannel reaches SignalCount through the channel
            /// interface.
            /// </summary>
            public new int Count
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        return ((IChannel)_channel).SignalCount > 0 ? 1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the raw library channel that the nested collections and derived channel types
        /// read from.
        /// </summary>
        public Channel apiChannel
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return _channel;
                }
            }
        }

        

        public int SignalCount
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = this.apiChannel.Signals.Count;
                    Logger.LogAPICall("GET: Channel.Signals.Count = ", value);
                    return value;
                }
            }
        }

        /// <summary>
        /// Creates a new wrapper on every call; caching is left to WSignals, which stores the
        /// result.
        /// </summary>
        protected WSignal GetSignal(int signalIndex)
        {
            using (APILockingHelper.Lock)
            {
                Signal signal = this.apiChannel.Signals[signalIndex];
                Logger.LogAPICall("GET: Channel.Signals.[index] = ", signalIndex, signal);
                return new WSignal(_facade, _device, signal);
            }
        }
    }
}
