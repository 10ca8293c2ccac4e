using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// Base of the demo channels ("manualscreenshots" on the command line): a channel that holds
    /// its settings in memory, named Demo_1, Demo_2, ... in the order of creation within its owner (one owner per
    /// channel set), so every set a provider generates, also after loading, has the same names
    /// and the identifiers of a saved setup find their channels again. Its name is its
    /// formula expression, so the formulas of a diagram on demo channels refer to them by name.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class DemoPowerWizardChannel : PropertyChanged, IPWChannel, IPWFormulaInput
    {
        private static readonly ConditionalWeakTable<DemoPowerWizardChannelOwner, StrongBox<int>> s_channelCounters = new ConditionalWeakTable<DemoPowerWizardChannelOwner, StrongBox<int>>();
        private static readonly List<PWFilterTypes> s_filterTypes = new List<PWFilterTypes> { PWFilterTypes.Off, PWFilterTypes.Bessel, PWFilterTypes.Butterworth };
        private static readonly List<double> s_filterFrequencies = new List<double> { 100, 1000, 10000 };

        private readonly IPWHardwareProvider _provider;
        private readonly string _name;
        private readonly IPWChannelID _identification;
        private IPWConfigSetup _setup;
        private PWFilterTypes _filterType = PWFilterTypes.Off;
        private double _filterFrequency = 1000;
        private PWSignalType _signalType;

        protected DemoPowerWizardChannel(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
        {
            _provider = provider;
            StrongBox<int> counter = s_channelCounters.GetValue(owner ?? new DemoPowerWizardChannelOwner(), o => new StrongBox<int>(0));
            lock (counter)
            {
                _name = "Demo_" + ++counter.Value;
            }
            _identification = new DemoChannelID(this);
        }

        public string Name => _name;

        string IPWChannel.UserName => _name;

        string IPWChannel.Description => GetType().Name.Replace("DemoPowerWizardChannel", "Demo ");

        IPWChannelID IPWChannel.Identification => _identification;

        /// <summary>
        /// Filters off again.
        /// </summary>
        void IPWChannel.SetDefaultSettings()
        {
            ((IPWChannel)this).FilterType = PWFilterTypes.Off;
            ((IPWChannel)this).FilterFrequency = 1000;
        }

        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue) => true;

        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue) => true;

        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue) => true;

        /// <summary>
        /// A demo channel serves one slot of a setup at a time.
        /// </summary>
        bool IPWChannel.CanCombineWith(IPWChannel other) => other != this;

        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other) => other == this;

        IPWConfigSetup IPWChannel.Setup
        {
            get => _setup;
            set
            {
                if (_setup != value)
                {
                    _setup = value;
                    NotifyPropertyChanged(nameof(IPWChannel.Setup));
                    NotifyPropertyChanged(nameof(IPWChannel.InUse));
                }
            }
        }

        IPWHardwareProvider IPWChannel.Provider => _provider;

        /// <summary>
        /// The sensor of whichever typed face the channel has.
        /// </summary>
        string IPWChannel.Sensor => (this as IPWVoltageChannel)?.Sensor ?? (this as IPWCurrentChannel)?.Sensor
            ?? (this as IPWDigitalSpeedChannel)?.Sensor ?? (this as IPWDigitalTorqueChannel)?.Sensor
            ?? (this as IPWAnalogSpeedChannel)?.Sensor ?? (this as IPWAnalogTorqueChannel)?.Sensor ?? string.Empty;

        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement) => new List<Tuple<string, string>>();

        string IPWChannel.Units => this is IPWVoltageChannel ? "V" : this is IPWCurrentChannel ? "A" : string.Empty;

        PWFilterTypes IPWChannel.FilterType
        {
            get => _filterType;
            set
            {
                if (_filterType != value)
                {
                    _filterType = value;
                    NotifyPropertyChanged(nameof(IPWChannel.FilterType));
                }
            }
        }

        double IPWChannel.FilterFrequency
        {
            get => _filterFrequency;
            set
            {
                if (_filterFrequency != value)
                {
                    _filterFrequency = value;
                    NotifyPropertyChanged(nameof(IPWChannel.FilterFrequency));
                }
            }
        }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes => s_filterTypes;

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies => s_filterFrequencies;

        double IPWChannel.HighestSpan => 1000;

        double IPWChannel.LowestSpan => 0.01;

        bool IPWChannel.InUse => _setup != null;

        string IPWChannel.MainframeName => "Demo";

        IPWChannelGroup IPWChannel.ChannelGroup => DemoChannelGroup.Instance;

        #region IPWFormulaInput

        string IPWFormulaInput.RealTimeExpression => _name;

        string IPWFormulaInput.PostProcessingExpression => _name;

        PWSignalType IPWFormulaInput.SignalType
        {
            get => _signalType;
            set => _signalType = value;
        }

        #endregion

        /// <summary>
        /// The one group of the demo channels.
        /// </summary>
        private class DemoChannelGroup : IPWChannelGroup
        {
            internal static readonly DemoChannelGroup Instance = new DemoChannelGroup();

            public double SampleRate => 10000;

            public string RecorderName => "Demo";
        }
    }
}
