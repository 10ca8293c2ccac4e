using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// What every wizard channel over an engine object shares: its identity (the engine object's
    /// physical name and the kind of channel), the setup it is used in (InUse), its provider,
    /// mainframe and recorder, the timebase group it samples in, its filter, and its names as a
    /// formula input: the real-time formula source of the mainframe and the data pool entry
    /// ("Active.mainframe.recorder.channel").
    /// </summary>
    internal abstract class TALBEVIOChannelBase : PropertyChanged, IPWChannel, IPWFormulaInput, IGHSItem
    {
        private static readonly List<PWFilterTypes> s_filterTypes = new List<PWFilterTypes> { PWFilterTypes.Off };

        private readonly IPWHardwareProvider _provider;
        private readonly CtrlRecorder _recorder;
        private readonly string _physicalName;
        private IPWConfigSetup _setup;
        private string _userName;
        private IPWChannelGroup _channelGroup;
        private PWFilterTypes _filterType = PWFilterTypes.Off;
        private double _filterFrequency = double.NaN;

        protected TALBEVIOChannelBase(CtrlRecorder recorder, string physicalName, IPWHardwareProvider provider)
        {
            _recorder = recorder;
            _physicalName = physicalName;
            _provider = provider;
            UpdateChannelGroup();
        }

        #region For the derived channels

        /// <summary>
        /// The name of the engine object: the source name formulas and the pool use.
        /// </summary>
        protected abstract string EngineName { get; }

        /// <summary>
        /// True while the channel belongs to a setup of the wizard.
        /// </summary>
        protected virtual bool InUse => _setup != null;

        /// <summary>
        /// Called when the channel comes into use or goes out of use: the derived channels lock or
        /// free the engine settings they stand for.
        /// </summary>
        protected virtual void OnInUseChanged(bool inUse)
        {
        }

        internal CtrlMainFrame Mainframe => _recorder?.MainFrame;

        internal CtrlRecorder Recorder => _recorder;

        /// <summary>
        /// Takes the sample rate of the recorder's timebase group (the whole system when it has
        /// none) into the channel's group and tells the channel's users.
        /// </summary>
        internal void UpdateChannelGroup()
        {
            CtrlGroup group = _recorder?.Group ?? _recorder?.MainFrame?.AcquisitionSystem?.Groups?.GroupAll;
            _channelGroup = new TALBEVIOChannelGroup(group != null ? group.SampleRate : double.NaN, _recorder?.Name ?? string.Empty);
            NotifyPropertyChanged(nameof(IPWChannel.ChannelGroup));
        }

        /// <summary>
        /// The name real-time formulas of the mainframe know the engine object by (its source in
        /// the mainframe's RTFSources), else the engine name made a formula name.
        /// </summary>
        protected string RealTimeFormulaSourceName
        {
            get
            {
                RTFSources sources = Mainframe?.RTFSources;
                if (sources != null && _recorder != null)
                {
                    int recorderIndex = Mainframe.Recorders.ToList().IndexOf(_recorder) + 1;
                    int channelIndex = ChannelIndex;
                    for (int i = 1; i <= sources.Count; i++)
                    {
                        RTFSource source = sources[i]?.Source;
                        if (source != null && source.Type == RTFSourceType.InstrumentChannel
                            && source.RecorderIndex == recorderIndex && source.ChannelIndex == channelIndex)
                        {
                            return source.Name;
                        }
                    }
                }
                return (EngineName ?? string.Empty).Replace(' ', '_');
            }
        }

        /// <summary>
        /// The 1-based position of an analog channel on its recorder, 0 for other channels.
        /// </summary>
        protected virtual int ChannelIndex => 0;

        /// <summary>
        /// The pool entry of the channel in the active recording.
        /// </summary>
        internal string DataSourceName
        {
            get
            {
                if (_recorder == null || string.IsNullOrEmpty(EngineName))
                    return string.Empty;
                return "Active." + _recorder.MainFrame.Name + "." + _recorder.Name + "." + EngineName.Replace(' ', '_');
            }
        }

        #endregion

        #region IPWChannel

        public virtual string Name => EngineName;

        string IPWChannel.UserName => _userName ?? Name;

        /// <summary>
        /// The name the user gave the channel in the wizard.
        /// </summary>
        protected void SetUserName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == _userName)
                return;
            _userName = name;
            NotifyPropertyChanged(nameof(IPWChannel.UserName));
        }

        string IPWChannel.Description => GetType().Name.Replace("TALBEVIO", string.Empty).Replace("Channel", " channel");

        IPWChannelID IPWChannel.Identification => new TALBEVIOChannelID(Mainframe?.Name + "~" + _recorder?.Name + "~" + EngineName);

        void IPWChannel.SetDefaultSettings()
        {
            SetDefaults();
        }

        protected virtual void SetDefaults()
        {
            ((IPWChannel)this).FilterType = PWFilterTypes.Off;
        }

        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
        {
            bool serves;
            switch (capability)
            {
                case PWCapsInt.VoltageChannelCount: serves = this is IPWVoltageChannel; break;
                case PWCapsInt.CurrentChannelCount: serves = this is IPWCurrentChannel; break;
                case PWCapsInt.DigitalSpeedChannelCount: serves = this is IPWDigitalSpeedChannel; break;
                case PWCapsInt.DigitalTorqueChannelCount: serves = this is IPWDigitalTorqueChannel; break;
                case PWCapsInt.AnalogSpeedChannelCount: serves = this is IPWAnalogSpeedChannel; break;
                case PWCapsInt.AnalogTorqueChannelCount: serves = this is IPWAnalogTorqueChannel; break;
                default: serves = false; break;
            }
            // One channel gives one of each kind it serves.
            return requiredValue <= (serves ? 1 : 0);
        }

        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
        {
            if (capability == PWCapsDouble.SamplRate)
                return _channelGroup.SampleRate >= requiredValue;
            double highest = ((IPWChannel)this).HighestSpan;
            return !double.IsNaN(highest) && highest >= requiredValue;
        }

        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            return !requiredValue || capability == PWCapsBool.RTFDBRequired || capability == PWCapsBool.AllTuplesRelated;
        }

        /// <summary>
        /// Another channel may take this one's slot unless both stand for the same engine object.
        /// </summary>
        bool IPWChannel.CanCombineWith(IPWChannel other)
        {
            return !((IPWChannel)this).IsLogicalCombinationWith(other);
        }

        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
        {
            TALBEVIOChannelBase channel = other as TALBEVIOChannelBase;
            return channel != null && channel._recorder == _recorder && channel._physicalName == _physicalName;
        }

        IPWConfigSetup IPWChannel.Setup
        {
            get { return _setup; }
            set
            {
                if (_setup == value)
                    return;
                bool wasInUse = InUse;
                _setup = value;
                NotifyPropertyChanged(nameof(IPWChannel.Setup));
                if (wasInUse != InUse)
                {
                    OnInUseChanged(InUse);
                    NotifyPropertyChanged(nameof(IPWChannel.InUse));
                }
            }
        }

        IPWHardwareProvider IPWChannel.Provider => _provider;

        string IPWChannel.Sensor => SensorName;

        protected virtual string SensorName => string.Empty;

        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return AvailableSensors(channelType, sensorRequirement) ?? new List<Tuple<string, string>>();
        }

        protected virtual IReadOnlyList<Tuple<string, string>> AvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWChannel.Units => ChannelUnits;

        protected virtual string ChannelUnits => string.Empty;

        PWFilterTypes IPWChannel.FilterType
        {
            get { return _filterType; }
            set
            {
                if (_filterType == value || !s_filterTypes.Contains(value))
                    return;
                _filterType = value;
                NotifyPropertyChanged(nameof(IPWChannel.FilterType));
            }
        }

        double IPWChannel.FilterFrequency
        {
            get { return _filterFrequency; }
            set
            {
                if (_filterFrequency.Equals(value))
                    return;
                _filterFrequency = value;
                NotifyPropertyChanged(nameof(IPWChannel.FilterFrequency));
            }
        }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes => s_filterTypes;

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies => new List<double>();

        double IPWChannel.HighestSpan => Spans.Count > 0 ? Spans.Max() : double.NaN;

        double IPWChannel.LowestSpan => Spans.Count > 0 ? Spans.Min() : double.NaN;

        /// <summary>
        /// The spans the engine offers for the channel.
        /// </summary>
        protected virtual IReadOnlyList<double> Spans => new List<double>();

        bool IPWChannel.InUse => InUse;

        string IPWChannel.MainframeName => Mainframe?.Name ?? string.Empty;

        IPWChannelGroup IPWChannel.ChannelGroup => _channelGroup;

        #endregion

        #region IPWFormulaInput

        string IPWFormulaInput.RealTimeExpression => RealTimeFormulaSourceName;

        string IPWFormulaInput.PostProcessingExpression => DataSourceName;

        PWSignalType IPWFormulaInput.SignalType
        {
            get { return SignalType; }
            set { SignalType = value; }
        }

        internal virtual PWSignalType SignalType { get; set; }

        #endregion

        #region IGHSItem

        CtrlRecorder IGHSItem.Recorder => _recorder;

        CtrlMainFrame IGHSItem.Mainframe => Mainframe;

        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            return !string.IsNullOrEmpty(poolEntryPath) && string.Equals(poolEntryPath, DataSourceName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        public override string ToString()
        {
            return GetType().Name + " " + _physicalName;
        }

        /// <summary>
        /// The handle a saved setup finds the channel by: "mainframe~recorder~engine name", the
        /// form the channel assignment list splits into mainframe, card and channel.
        /// </summary>
        [Serializable]
        private class TALBEVIOChannelID : IPWChannelID
        {
            internal TALBEVIOChannelID(string identifier)
            {
                Identifier = identifier;
            }

            public string Identifier { get; }

            public override bool Equals(object obj) => (obj as IPWChannelID)?.Identifier == Identifier;

            public override int GetHashCode() => Identifier?.GetHashCode() ?? 0;
        }

        private class TALBEVIOChannelGroup : IPWChannelGroup
        {
            internal TALBEVIOChannelGroup(double sampleRate, string recorderName)
            {
                SampleRate = sampleRate;
                RecorderName = recorderName;
            }

            public double SampleRate { get; }

            public string RecorderName { get; }
        }
    }
}
