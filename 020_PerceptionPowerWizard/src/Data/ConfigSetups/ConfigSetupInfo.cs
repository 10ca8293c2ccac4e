using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// The channels a config setup uses: one slot a phase for each channel type that the
    /// requirements ask for (voltage and current channels per phase for electrical requirements,
    /// digital or analog torque and speed channels for mechanical ones), filled from the channels
    /// of one hardware provider. Valid once every slot holds a channel. Channels are stored by
    /// their identification and found again through the hardware manager after loading.
    /// </summary>
    [Serializable]
    internal class ConfigSetupInfo : PropertyChanged, IPWConfigSetupInfo, ISerializable, IDeserializationCallback
    {
        private const string serParent = "ConfigSetupInfo.Parent";
        private const string serRequirements = "ConfigSetupInfo.Requirements";
        private const string serProvider = "ConfigSetupInfo.Provider";
        private const string serSlots = "ConfigSetupInfo.Slots.";

        /// <summary>
        /// The channel types a setup can hold, with the requirement that gives their number and
        /// the channel interface they take.
        /// </summary>
        private static readonly Tuple<PWChannelType, PWCapsInt, Type>[] s_slotTypes =
        {
            Tuple.Create(PWChannelType.Voltage, PWCapsInt.VoltageChannelCount, typeof(IPWVoltageChannel)),
            Tuple.Create(PWChannelType.Current, PWCapsInt.CurrentChannelCount, typeof(IPWCurrentChannel)),
            Tuple.Create(PWChannelType.DigitalSpeed, PWCapsInt.DigitalSpeedChannelCount, typeof(IPWDigitalSpeedChannel)),
            Tuple.Create(PWChannelType.DigitalTorque, PWCapsInt.DigitalTorqueChannelCount, typeof(IPWDigitalTorqueChannel)),
            Tuple.Create(PWChannelType.AnalogSpeed, PWCapsInt.AnalogSpeedChannelCount, typeof(IPWAnalogSpeedChannel)),
            Tuple.Create(PWChannelType.AnalogTorque, PWCapsInt.AnalogTorqueChannelCount, typeof(IPWAnalogTorqueChannel)),
        };

        private IPWHardwareManager _parent;
        private IPWHardwareProvider _provider;
        private IPWConfigurationSetupRequirements _requirements;
        private Dictionary<PWChannelType, IPWChannel[]> _slots = new Dictionary<PWChannelType, IPWChannel[]>();
        private Dictionary<PWChannelType, IPWChannelID[]> _pendingIDs = new Dictionary<PWChannelType, IPWChannelID[]>();
        private Dictionary<string, IPWChannelFormulaInput> _channelConfig;
        [NonSerialized]
        private string _providerTypeName;

        public ConfigSetupInfo(IPWHardwareManager parent, IPWHardwareProvider provider, IPWConfigurationSetupRequirements requirements)
        {
            _parent = parent;
            _provider = provider;
            _requirements = requirements;
            CreateSlots();
            HookParent();
        }

        protected ConfigSetupInfo(SerializationInfo info, StreamingContext context)
        {
            _parent = SerializationHelper.GetValue(info, serParent, (IPWHardwareManager)null);
            _requirements = SerializationHelper.GetValue(info, serRequirements, (IPWConfigurationSetupRequirements)null);
            _providerTypeName = SerializationHelper.GetValue(info, serProvider, (string)null);
            foreach (var slotType in s_slotTypes)
            {
                List<IPWChannelID> ids = SerializationHelper.GetValue(info, serSlots + slotType.Item1, (List<IPWChannelID>)null);
                if (ids != null)
                {
                    _pendingIDs[slotType.Item1] = ids.ToArray();
                }
            }
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            CreateSlots();
            HookParent();
            if (ResolveChannels())
            {
                NotifyChannelsChanged();
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serParent, _parent, typeof(IPWHardwareManager));
            info.AddValue(serRequirements, _requirements, typeof(IPWConfigurationSetupRequirements));
            info.AddValue(serProvider, _provider?.GetType().AssemblyQualifiedName ?? _providerTypeName, typeof(string));
            foreach (var slot in _slots)
            {
                IPWChannelID[] pending;
                _pendingIDs.TryGetValue(slot.Key, out pending);
                List<IPWChannelID> ids = new List<IPWChannelID>();
                for (int i = 0; i < slot.Value.Length; i++)
                {
                    ids.Add(slot.Value[i]?.Identification ?? (pending != null && i < pending.Length ? pending[i] : null));
                }
                info.AddValue(serSlots + slot.Key, ids, typeof(List<IPWChannelID>));
            }
        }

        private void CreateSlots()
        {
            foreach (var slotType in s_slotTypes)
            {
                int count = Math.Max(0, _requirements?.GetCapability(slotType.Item2) ?? 0);
                if (count > 0 && !_slots.ContainsKey(slotType.Item1))
                {
                    _slots[slotType.Item1] = new IPWChannel[count];
                }
            }
        }

        #region Hardware manager

        private void HookParent()
        {
            if (_parent?.Channels is INotifyCollectionChanged channels)
            {
                channels.CollectionChanged -= OnHardwareChannelsChanged;
                channels.CollectionChanged += OnHardwareChannelsChanged;
            }
        }

        private void UnhookParent()
        {
            if (_parent?.Channels is INotifyCollectionChanged channels)
            {
                channels.CollectionChanged -= OnHardwareChannelsChanged;
            }
        }

        /// <summary>
        /// Channels that appear later (a provider registers after loading) fill the slots still
        /// waiting for them; channels that go away leave their slots waiting again.
        /// </summary>
        private void OnHardwareChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool changed = false;
            if (e.OldItems != null)
            {
                foreach (IPWChannel channel in e.OldItems.OfType<IPWChannel>())
                {
                    foreach (var slot in _slots)
                    {
                        int index = Array.IndexOf(slot.Value, channel);
                        if (index >= 0)
                        {
                            GetPending(slot.Key)[index] = channel.Identification;
                            slot.Value[index] = null;
                            changed = true;
                        }
                    }
                }
            }
            if (ResolveChannels() || changed)
            {
                NotifyChannelsChanged();
            }
        }

        private IPWChannelID[] GetPending(PWChannelType type)
        {
            IPWChannelID[] pending;
            if (!_pendingIDs.TryGetValue(type, out pending) || pending.Length < _slots[type].Length)
            {
                IPWChannelID[] grown = new IPWChannelID[_slots[type].Length];
                pending?.CopyTo(grown, 0);
                _pendingIDs[type] = pending = grown;
            }
            return pending;
        }

        /// <summary>
        /// Fills the slots whose channel is known by identification only; true when one was found.
        /// </summary>
        private bool ResolveChannels()
        {
            bool found = false;
            foreach (var pending in _pendingIDs)
            {
                IPWChannel[] slot;
                if (!_slots.TryGetValue(pending.Key, out slot))
                {
                    continue;
                }
                for (int i = 0; i < pending.Value.Length && i < slot.Length; i++)
                {
                    if (pending.Value[i] == null || slot[i] != null)
                    {
                        continue;
                    }
                    IPWChannel channel = _parent?.GetChannelFromID(pending.Value[i]);
                    if (channel != null)
                    {
                        slot[i] = channel;
                        pending.Value[i] = null;
                        if (_provider == null)
                        {
                            _provider = channel.Provider;
                        }
                        found = true;
                    }
                }
            }
            if (_provider == null && !string.IsNullOrEmpty(_providerTypeName))
            {
                Type providerType = Type.GetType(_providerTypeName);
                _provider = providerType == null ? null : _parent?.GetProviderByType(providerType);
            }
            return found;
        }

        #endregion

        /// <summary>
        /// The hardware provider whose channels this setup uses (null before the first channel
        /// when none was given).
        /// </summary>
        internal IPWHardwareProvider Provider => _provider;

        internal IPWConfigurationSetupRequirements Requirements => _requirements;

        internal IPWHardwareManager Parent => _parent;

        internal bool Valid => IsValid();

        /// <summary>
        /// True when every slot that the requirements ask for holds a channel.
        /// </summary>
        internal bool IsValid()
        {
            return _slots.Count > 0 && _slots.Values.All(slot => slot.All(channel => channel != null));
        }

        /// <summary>
        /// The channels of a type, by phase; with includeIfNull the empty slots too (as null).
        /// </summary>
        internal IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool includeIfNull)
        {
            IPWChannel[] slot;
            if (!_slots.TryGetValue(channelType, out slot))
            {
                return new List<IPWChannel>();
            }
            return includeIfNull ? slot.ToList() : slot.Where(channel => channel != null).ToList();
        }

        internal IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType) => GetChannels(channelType, false);

        internal IPWChannel GetFirstChannel(PWChannelType channelType) => GetChannels(channelType, false).FirstOrDefault();

        /// <summary>
        /// The formula inputs of the assigned channels of a type, in phase order: the input a
        /// channel configuration gives for the channel (post-processing), else the channel itself.
        /// Empty slots give none, so the count equals the slot count only when every slot is
        /// filled (the methods' check before they generate).
        /// </summary>
        internal IReadOnlyList<IPWFormulaInput> GetChannelFormulaInputs(PWChannelType channelType)
        {
            List<IPWFormulaInput> inputs = new List<IPWFormulaInput>();
            foreach (IPWChannel channel in GetChannels(channelType, false))
            {
                string id = channel?.Identification?.Identifier;
                if (id != null && _channelConfig != null && _channelConfig.TryGetValue(id, out IPWChannelFormulaInput configured))
                {
                    inputs.Add(configured);
                }
                else
                {
                    inputs.Add(channel as IPWFormulaInput);
                }
            }
            return inputs;
        }

        /// <summary>
        /// Lets the channels go: they no longer belong to a setup and the slots are empty.
        /// </summary>
        internal void ReleaseChannels()
        {
            foreach (IPWChannel[] slot in _slots.Values)
            {
                for (int i = 0; i < slot.Length; i++)
                {
                    slot[i] = null;
                }
            }
            _pendingIDs.Clear();
            UnhookParent();
            NotifyChannelsChanged();
        }

        private bool SetChannel(PWChannelType channelType, IPWChannel channel, int phase)
        {
            IPWChannel[] slot;
            // Phases count from 1, as the connection-diagram panels pass them.
            int index = phase - 1;
            if (!_slots.TryGetValue(channelType, out slot) || index < 0 || index >= slot.Length)
            {
                return false;
            }
            if (slot[index] == channel)
            {
                return true;
            }
            if (channel != null && _provider != null && channel.Provider != null && channel.Provider != _provider)
            {
                return false;
            }
            if (_pendingIDs.TryGetValue(channelType, out IPWChannelID[] pending) && index < pending.Length)
            {
                pending[index] = null;
            }
            slot[index] = channel;
            if (channel != null && _provider == null)
            {
                _provider = channel.Provider;
            }
            NotifyChannelsChanged();
            return true;
        }

        private void NotifyChannelsChanged()
        {
            NotifyPropertyChanged(nameof(IPWConfigSetupInfo.Channels));
            NotifyPropertyChanged(nameof(IPWConfigSetupInfo.Valid));
        }

        /// <summary>
        /// One line a channel: "Voltage 1:\tU1".
        /// </summary>
        public override string ToString()
        {
            List<string> lines = new List<string>();
            foreach (var slot in _slots)
            {
                for (int i = 0; i < slot.Value.Length; i++)
                {
                    lines.Add(slot.Key + " " + (i + 1) + ":\t" + (slot.Value[i]?.Name ?? string.Empty));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        #region Channel lists in a stream

        /// <summary>
        /// Stores the identifications of channels under name.
        /// </summary>
        internal static void Serialize(SerializationInfo info, List<IPWChannel> channels, string name)
        {
            List<IPWChannelID> ids = new List<IPWChannelID>();
            foreach (IPWChannel channel in channels ?? new List<IPWChannel>())
            {
                if (channel?.Identification != null)
                {
                    ids.Add(channel.Identification);
                }
            }
            info.AddValue(name, ids, typeof(List<IPWChannelID>));
        }

        /// <summary>
        /// The identifications Serialize stored under name; an empty list when there are none.
        /// </summary>
        internal static List<IPWChannelID> Deserialize(SerializationInfo info, string name)
        {
            return SerializationHelper.GetValue(info, name, new List<IPWChannelID>()) ?? new List<IPWChannelID>();
        }

        #endregion

        #region IPWConfigSetupInfo

        /// <summary>
        /// An electrical setup for electrical requirements, a mechanical one for mechanical ones.
        /// </summary>
        IPWConfigSetup IPWConfigSetupInfo.CreateSetup(IPWMeasurementMethod measurementMethod)
        {
            if (_requirements is MechanicalConfigurationSetupRequirements)
            {
                return new MechanicalConfigSetup(this, _provider, measurementMethod);
            }
            return new ElectricalConfigSetup(this, _provider, measurementMethod);
        }

        bool IPWConfigSetupInfo.Valid => IsValid();

        string IPWConfigSetupInfo.Name => _provider?.Description ?? string.Empty;

        IPWHardwareManager IPWConfigSetupInfo.Parent => _parent;

        IReadOnlyList<IPWChannel> IPWConfigSetupInfo.Channels => _slots.Values.SelectMany(slot => slot).Where(channel => channel != null).ToList();

        IReadOnlyList<IPWChannel> IPWConfigSetupInfo.GetChannels(PWChannelType channelType) => GetChannels(channelType, false);

        bool IPWConfigSetupInfo.SetChannel(IPWCurrentChannel channel, int phase) => SetChannel(PWChannelType.Current, channel, phase);

        bool IPWConfigSetupInfo.SetChannel(IPWVoltageChannel channel, int phase) => SetChannel(PWChannelType.Voltage, channel, phase);

        bool IPWConfigSetupInfo.SetChannel(IPWDigitalSpeedChannel channel, int phase) => SetChannel(PWChannelType.DigitalSpeed, channel, phase);

        bool IPWConfigSetupInfo.SetChannel(IPWDigitalTorqueChannel channel, int phase) => SetChannel(PWChannelType.DigitalTorque, channel, phase);

        bool IPWConfigSetupInfo.SetChannel(IPWAnalogSpeedChannel channel, int phase) => SetChannel(PWChannelType.AnalogSpeed, channel, phase);

        bool IPWConfigSetupInfo.SetChannel(IPWAnalogTorqueChannel channel, int phase) => SetChannel(PWChannelType.AnalogTorque, channel, phase);

        IPWConfigurationSetupRequirements IPWConfigSetupInfo.Requirements => _requirements;

        /// <summary>
        /// A channel configuration (identifier to input) replaces the channels' own inputs in the
        /// formulas; null restores them.
        /// </summary>
        void IPWConfigSetupInfo.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            _channelConfig = channelConfig;
        }

        PWChannelType IPWConfigSetupInfo.GetChannelType(IPWChannel channel)
        {
            foreach (var slot in _slots)
            {
                if (channel != null && slot.Value.Contains(channel))
                {
                    return slot.Key;
                }
            }
            return PWChannelType.None;
        }

        #endregion

        /// <summary>
        /// The channel interface a channel type takes (null for None).
        /// </summary>
        internal static Type GetChannelInterface(PWChannelType channelType)
        {
            return s_slotTypes.FirstOrDefault(slotType => slotType.Item1 == channelType)?.Item3;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookParent();
            }
            base.DisposeInternal(disposing);
        }
    }
}
