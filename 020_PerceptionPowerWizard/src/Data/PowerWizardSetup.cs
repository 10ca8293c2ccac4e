/*
 * Holds one power-analysis setup: it owns a diagram, a hardware manager, a cycle-provider manager,
 * a measurement-method factory, a comment handler, a data source manager and a setpoint collector,
 * and exposes them only through explicit IPWSetup members. The constructors point the shared
 * SetpointManager singleton at the diagram's data slicer and the hardware manager, load plugins,
 * and then subscribe to two sources. Hardware-manager property changes regenerate formulas, and
 * cycle-provider collection changes clear a vanished acquisition provider. Serialization stores
 * the setup's own fields together with values from the global Preferences and SetpointManager
 * singletons, so restoring a setup writes those values back into them. DisposeInternal unhooks the
 * events and disposes and nulls the owned components.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// The stored form is defined by the serialization constructor and GetObjectData, keyed by the
    /// ser* constants below; a key changed on one side no longer matches data written or read by
    /// the other.
    /// </summary>
    [Serializable]
    public class PowerWizardSetup : PropertyChanged, IPWSetup, ISerializable
    {
        private IPWDiagram _diagram;
        private IPWMeasurementMethodFactory _measurementMethodFactory;
        private IPWCycleProviderManager _cycleDetectorManager;
        private IPWHardwareManager _powerWizardHardwareManager;
        private IPWCommentHandler _powerWizardCommentHandler;
        private PluginsHelper _plugins;
        private SetpointCollector _setpointCollector;
        private IPWAveragerSettings _averagerSettings;
        /// <summary>
        /// Cleared to null by OnExistingCycleProvidersCollectionChanged once the cycle-provider
        /// manager no longer lists it.
        /// </summary>
        private IPWCycleProvider _acquisitionCycleProvider;
        /// <summary>
        /// Only when this is true does the start/stop trigger flag reach the diagram in
        /// GenerateFormulas.
        /// </summary>
        private bool _useAcquisitionCyclesSetup;
        /// <summary>
        /// Remembers the flag last passed through IPWSetup.GenerateFormulas, so a regeneration
        /// triggered by the hardware manager reuses it.
        /// </summary>
        private bool _useStartStopTrigger;
		private IPWDataSourceManager _powerWizardDataSourceManager;
        /// <summary>
        /// Used when nothing else sets it; the serialization constructor passes this value as the
        /// default when reading.
        /// </summary>
        private int _acquisitionNrOfCycles = 3;
        private double _canvasLiveControlSplitterDistance = 50;

        /// <summary>
        /// The same constant must be used for writing and reading each value; note that this key
        /// carries the hardware manager.
        /// </summary>
        private const string serDiagram = "PowerWizardSetup.Diagram";
        private const string serPowerWizardChannelManager = "PowerWizardSetup.PowerWizardChannelManager";
        private const string serCycleDetectorManager = "PowerWizardSetup.CycleDetectorManager";
        private const string serPowerWizardComment = "PowerWizardSetup.PowerWizardComment";
        private const string serPowerWizardAveraging = "PowerWizardSetup.PowerWizardAveraging";
        private const string serAveragerSettings = "PowerWizardSetup.AveragerSettings";

        /// <summary>
        /// The value lives on the SetpointManager singleton, not on this object, but is saved with
        /// each setup.
        /// </summary>
        private const string serSetPointEnabled = "PowerWizardSetup.SetPointEnabled";

        /// <summary>
        /// These keys persist fields of the global Preferences singleton inside the setup, so
        /// loading any setup overwrites application-wide preferences.
        /// </summary>
        private const string serUseGreekCharactersInFormulaNames = "PowerWizardSetup.UseGreekCharactersInFormulaNames";
        private const string serUseVoltageTransducers = "PowerWizardSetup.UseVoltageTransducers";
        private const string serUseUniqueTransducers = "PowerWizardSetup.UseUniqueTransducers";
        private const string serUseIndependentFilters = "PowerWizardSetup.UseIndependentFilters";
        private const string serShowResourceUsage = "PowerWizardSetup.ShowResourceUsage";
        private const string serOptionalFormulas = "PowerWizardSetup.OptionalFormulas";
        private const string serPowerWizardSetpointOutputFileType = "PowerWizardSetup.SetpointOutputFileType";
        private const string serShowReferencePulseAndPositionSettings = "PowerWizardSetup.ShowReferencePulseAndPositionSettings";
        private const string serUseColoredMeters = "PowerWizardSetup.UseColoredMeters";
        private const string serShowSetupOnDoubleClick = "PowerWizardSetup.ShowSetupOnDoubleClick";
        private const string serUseDigitalMeters = "PowerWizardSetup.UseDigitalMeters";
        private const string serUseShortenedMeterNames = "PowerWizardSetup.UseShortenedMeterNames";

        private const string serAcquisitionNrOfCycles = "PowerWizardSetup.AcquisitionNrOfCycles";
        private const string serAcquisitionCycleProvider = "PowerWizardSetup.AcquisitionCycleProvider";
        private const string serUseStartStopTrigger = "PowerWizardSetup.UseStartStopTrigger";
        private const string serUseAcquisitionCyclesSetup = "PowerWizardSetup.UseAcquisitionCyclesSetup";

        private const string serSelectedTimeFormat = "PowerWizardSetup.SelectedTimeFormat";
        private const string serInstantaneousTimeConstant = "PowerWizardSetup.InstantaneousTimeConstant";
        private const string serCanvasLiveControlSplitterDistance = "PowerWizardSetup.CanvasLiveControlSplitterDistance";
        private const string serPowerWizardFluctuation = "PowerWizardSetup.PowerWizardFluctuation";

        /// <summary>
        /// Builds default components, then runs InitPowerWizardSetup; the diagram and the hardware
        /// manager must exist first, because the init reads _diagram?.DataSlicer and registers
        /// providers on the hardware manager.
        /// </summary>
        public PowerWizardSetup()
        {
            _powerWizardHardwareManager = new PowerWizardHardwareManager();
            // Created before the init so that HookPowerWizardCycleProviderManager has a collection
            // to subscribe to.
            _cycleDetectorManager = new CycleProviderManager(this);
            _diagram = new Diagram(this);
            _averagerSettings = new AveragerSettings(PWAveragingMode.Interval, 0.2, 1);
            
            InitPowerWizardSetup();
        }

        /// <summary>
        /// Uses the injected components and does not run InitPowerWizardSetup, so no plugins are
        /// loaded and _plugins stays null; the setpoint wiring is repeated inline instead.
        /// </summary>
        public PowerWizardSetup(IPWHardwareManager powerWizardHardwareManager, IPWCycleProviderManager cycleDetectorManager, IPWMeasurementMethodFactory measurementMethodFactory, IPWCommentHandler powerWizardCommentHandler, IPWDataSourceManager powerWizardDataSourceManager)
        {
            _powerWizardHardwareManager = powerWizardHardwareManager;
            _cycleDetectorManager = cycleDetectorManager;
            _measurementMethodFactory = measurementMethodFactory;
            _powerWizardCommentHandler = powerWizardCommentHandler;
            _powerWizardDataSourceManager = powerWizardDataSourceManager;
            _diagram = new Diagram(this);
            // SetpointManager.Instance is a shared singleton; this points its output at this
            // setup's data slicer and hardware manager, and DisposeInternal resets both to null.
            SetpointManager.Instance.SetupOutput(_diagram?.DataSlicer, _powerWizardHardwareManager);
            _setpointCollector = new SetpointCollector(SetpointManager.Instance);
            _setpointCollector.SetupControl(_diagram?.DataSlicer, _powerWizardHardwareManager);
            // The singleton is both the collector's constructor argument and a registered
            // processor; DisposeInternal removes it again before disposing the collector.
            _setpointCollector.SetpointProcessors.Add(SetpointManager.Instance);

            // This path uses the parameterless AveragerSettings, not the Interval/0.2/1 settings
            // of the other constructors.
            _averagerSettings = new AveragerSettings();

            // check hw events subscr
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
            // A null cycle-provider manager is tolerated; the hook then subscribes to nothing.
            HookPowerWizardCycleProviderManager(_cycleDetectorManager);
        }

        /// <summary>
        /// Shared by the default and the serialization constructors: it wires setpoints, builds a
        /// new measurement-method factory from plugins, registers hardware providers, hooks events
        /// and picks a comment handler and a data source manager.
        /// </summary>
        private void InitPowerWizardSetup()
        {
            SetpointManager.Instance.SetupOutput(_diagram?.DataSlicer, _powerWizardHardwareManager);

            // A new collector on each call; both callers reach this with _setpointCollector still
            // null.
            _setpointCollector = new SetpointCollector(SetpointManager.Instance);
            _setpointCollector.SetupControl(_diagram?.DataSlicer, _powerWizardHardwareManager);
            _setpointCollector.SetpointProcessors.Add(SetpointManager.Instance);

            _plugins = new PluginsHelper();

            // The factory is always rebuilt here, including after deserialization, because it is
            // never serialized.
            _measurementMethodFactory = new MeasurementMethodFactory(this);

            // load MeasurementMethodFactory

            foreach (IPWMeasurementMethodInfo info in _plugins.MeasurementMethods)
            {
                _measurementMethodFactory.Add(info);
            }

            // load HardwareProvider

            if (Environment.CommandLine.ToLower().Contains("manualscreenshots"))
            {
                DemoPowerWizardChannelProvider hardwareProvider = new DemoPowerWizardChannelProvider();

                hardwareProvider.GenerateDemoChannels();

                _powerWizardHardwareManager.RegisterChannelProvider(hardwareProvider);
            }

            foreach (IPWHardwareProvider hardwareProvider in _plugins.HardwareProviders)
            {
                _powerWizardHardwareManager.RegisterChannelProvider(hardwareProvider);
            }

            // check hw events subscr
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
            HookPowerWizardCycleProviderManager(_cycleDetectorManager);

            // Both callers reach this with the handler still null, so the first plugin handler is
            // taken; with no plugin handlers it stays null.
            if (_powerWizardCommentHandler == null)
            {
                List<IPWCommentHandler> commentHandlers = new List<IPWCommentHandler>(_plugins.CommentHandler);

                if (commentHandlers.Count > 0)
                {
                    _powerWizardCommentHandler = commentHandlers[0];
                }
            }

            // The same first-plugin rule holds here: with no data source manager plugins, the
            // field stays null.
            if (_powerWizardDataSourceManager == null)
            {
                List<IPWDataSourceManager> dataHandlers = new List<IPWDataSourceManager>(_plugins.DataSourceManagers);

                if (dataHandlers.Count > 0)
                {
                    _powerWizardDataSourceManager = dataHandlers[0];
                }
            }
        }

        /// <summary>
        /// Subscribes only if the manager implements INotifyPropertyChanged; otherwise formulas are
        /// never regenerated from this path.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;

            if (npc != null)
            {
                npc.PropertyChanged += OnHardwareManagerPropertyChanged;
            }
        }

		/// <summary>
		/// Only the "RealTimeFormulaDatabase" property triggers regeneration, with rtfdb true, the
		/// remembered start/stop flag and no channel configuration.
		/// </summary>
		private void OnHardwareManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "RealTimeFormulaDatabase")
			{
				GenerateFormulas(true, _useStartStopTrigger, null);
			}
		}

		/// <summary>
		/// Must detach the same handler that HookPowerWizardHardwareManager attached.
		/// </summary>
		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;

            if (npc != null)
            {
				npc.PropertyChanged -= OnHardwareManagerPropertyChanged;
            }
        }

        /// <summary>
        /// A null manager or a null ExistingCycleProviders collection leaves nothing subscribed.
        /// </summary>
        private void HookPowerWizardCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            var collection = cycleProviderManager?.ExistingCycleProviders;

            if (collection != null)
            {
                collection.CollectionChanged += OnExistingCycleProvidersCollectionChanged;
            }
        }

        /// <summary>
        /// Any collection change re-checks membership instead of reading e. For example, with
        /// provider A selected, removing A makes Contains return false and the selection is
        /// cleared.
        /// </summary>
        private void OnExistingCycleProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_acquisitionCycleProvider == null)
            {
                return; // nothing to do
            }

            // This is null when the manager or its collection is null, and the selection is then
            // kept.
            bool? acquisitionCyclesProviderStillExists =
                _cycleDetectorManager?.ExistingCycleProviders?.Contains(_acquisitionCycleProvider);

            // The reset goes through the interface setter so that PropertyChanged fires for
            // listeners.
            if (acquisitionCyclesProviderStillExists != null && acquisitionCyclesProviderStillExists == false)
            {
                ((IPWSetup)this).AcquisitionCycleProvider = null;
            }
        }

        /// <summary>
        /// Mirrors HookPowerWizardCycleProviderManager so that the handler is detached from the
        /// same collection.
        /// </summary>
        private void UnhookPowerWizardCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            var collection = cycleProviderManager?.ExistingCycleProviders;

            if (collection != null)
            {
                collection.CollectionChanged -= OnExistingCycleProvidersCollectionChanged;
            }
        }

        /// <summary>
        /// Static, so formula generation is serialized across all setup instances, whether it is
        /// started by an explicit call or by a hardware-manager event.
        /// </summary>
        private static readonly object _generateFormulaLock = new object();

        /// <summary>
        /// Wraps generation in BeginDefer/EndDefer with (rtfdb, !rtfdb), so true passes (true,
        /// false) and false passes (false, true). With useStartStopTrigger true but
        /// _useAcquisitionCyclesSetup false, the diagram receives false.
        /// </summary>
        private void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            lock (_generateFormulaLock)
            {
                _diagram?.BeginDefer(rtfdb, !rtfdb);
                _diagram?.GenerateFormulas(rtfdb, useStartStopTrigger && _useAcquisitionCyclesSetup, channelConfig);
                _diagram?.EndDefer(rtfdb, !rtfdb);
            }
        }

        #region IPWSetup members

        /// <summary>
        /// Explicit interface implementations, reachable only through an IPWSetup reference.
        /// </summary>
        IPWMeasurementMethodFactory IPWSetup.MeasurementMethodFactory => _measurementMethodFactory;

		[XmlIgnore]
        IPWHardwareManager IPWSetup.PowerWizardHardwareManager => _powerWizardHardwareManager;

        IPWCommentHandler IPWSetup.PowerWizardCommentHandler => _powerWizardCommentHandler;

        IPWCycleProviderManager IPWSetup.CycleDetectorManager => _cycleDetectorManager;

        IPWDiagram IPWSetup.Diagram => _diagram;

        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        IPWAveragerSettings IPWSetup.AveragerSettings {
            get => _averagerSettings;
            set
            {
                _averagerSettings = value;
                NotifyPropertyChanged(nameof(IPWSetup.AveragerSettings));
            }
        }

        /// <summary>
        /// Stores the trigger flag before generating, so later hardware-triggered regenerations use
        /// the same value; the flag is also serialized.
        /// </summary>
        void IPWSetup.GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            _useStartStopTrigger = useStartStopTrigger;
            GenerateFormulas(rtfdb, _useStartStopTrigger, channelConfig);
        }

        /// <summary>
        /// Changing this does not regenerate formulas; it takes effect at the next GenerateFormulas
        /// call.
        /// </summary>
        bool IPWSetup.UseAcquisitionCycleSetup
        {
            get => _useAcquisitionCyclesSetup;
            set
            {
                if (_useAcquisitionCyclesSetup != value)
                {
                    _useAcquisitionCyclesSetup = value;
                    NotifyPropertyChanged(nameof(IPWSetup.UseAcquisitionCycleSetup));
                }
            }
        }

        double IPWSetup.CanvasLiveControlSplitterDistance
        {
            get => _canvasLiveControlSplitterDistance;
            set
            {
                // An exact double comparison, so any differing value, however small the
                // difference, raises the notification.
                if (_canvasLiveControlSplitterDistance != value)
                {
                    _canvasLiveControlSplitterDistance = value;
                    NotifyPropertyChanged(nameof(IPWSetup.CanvasLiveControlSplitterDistance));
                }
            }
        }

        /// <summary>
        /// Any int is accepted; there is no range check.
        /// </summary>
        int IPWSetup.AcquisitionNrOfCycles
        {
            get => _acquisitionNrOfCycles;
            set
            {
                if (_acquisitionNrOfCycles != value)
                {
                    _acquisitionNrOfCycles = value;
                    NotifyPropertyChanged(nameof(IPWSetup.AcquisitionNrOfCycles));
                }
            }
        }

        /// <summary>
        /// The operands are interface-typed, so != compares references; the same provider object
        /// assigned again raises nothing.
        /// </summary>
        IPWCycleProvider IPWSetup.AcquisitionCycleProvider
        {
            get => _acquisitionCycleProvider;
            set
            {
                if (_acquisitionCycleProvider != value)
                {
                    _acquisitionCycleProvider = value;
                    NotifyPropertyChanged(nameof(IPWSetup.AcquisitionCycleProvider));
                }
            }
        }

        [XmlIgnore]
		IPWDataSourceManager IPWSetup.PowerWizardDataSourceManager => _powerWizardDataSourceManager;

		#endregion IPWSetup members

		/// <summary>
		/// Restores fields first, then global singleton settings, then runs InitPowerWizardSetup,
		/// and restores the comment last because the comment handler only exists after the init.
		/// </summary>
		protected PowerWizardSetup(SerializationInfo info, StreamingContext context)
		{
			// The diagram is read first because ApplyOptionalFormulas below calls into it.
			_diagram = info.GetValue(serDiagram, _diagram);
			_canvasLiveControlSplitterDistance = info.GetValue(serCanvasLiveControlSplitterDistance, _canvasLiveControlSplitterDistance);
			_powerWizardHardwareManager = info.GetValue(serPowerWizardChannelManager, _powerWizardHardwareManager);
			_cycleDetectorManager = info.GetValue(serCycleDetectorManager, _cycleDetectorManager);

            _acquisitionNrOfCycles = info.GetValue(serAcquisitionNrOfCycles, _acquisitionNrOfCycles);
            _acquisitionCycleProvider = info.GetValue(serAcquisitionCycleProvider, _acquisitionCycleProvider);
            _useStartStopTrigger = info.GetValue(serUseStartStopTrigger, _useStartStopTrigger);
            _useAcquisitionCyclesSetup = info.GetValue(serUseAcquisitionCyclesSetup, _useAcquisitionCyclesSetup);

            // Writes straight into the SetpointManager singleton, with false as the fallback.
            SetpointManager.Instance.Enabled = info.GetValue(serSetPointEnabled, false);

            _averagerSettings = info.GetValue(serAveragerSettings, new AveragerSettings(PWAveragingMode.Interval, 0.2, 1));

            // Each value is written into the Preferences singleton, using that singleton's own
            // defaults or literal fallbacks.
            Preferences.Instance.UseGreekCharacters = info.GetValue(serUseGreekCharactersInFormulaNames, Preferences.Instance.UseGreekCharactersDefault);
            Preferences.Instance.UseVoltageTransducers = info.GetValue(serUseVoltageTransducers, true);
            Preferences.Instance.UseUniqueTransducers = info.GetValue(serUseUniqueTransducers, true);
            Preferences.Instance.UseIndependentFilters = info.GetValue(serUseIndependentFilters, true);
            Preferences.Instance.ShowResourceUsage = info.GetValue(serShowResourceUsage, true);
            Preferences.Instance.ShowReferencePulseAndPositionSettings = info.GetValue(serShowReferencePulseAndPositionSettings, Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault);
            Preferences.Instance.UseColoredMeters = info.GetValue(serUseColoredMeters, true);
            Preferences.Instance.ShowSetupOnDoubleClick = info.GetValue(serShowSetupOnDoubleClick, false);
            Preferences.Instance.UseDigitalMeters = info.GetValue(serUseDigitalMeters, true);
            Preferences.Instance.UseShortenedMeterNames = info.GetValue(serUseShortenedMeterNames, true);

            // Enums are stored as int and cast back, with 0 as the fallback.
            Preferences.Instance.SelectedTimeFormat = (TimeFormat)info.GetValue(serSelectedTimeFormat, 0);
            Preferences.Instance.InstantaneousTimeConstant = info.GetValue(serInstantaneousTimeConstant, Preferences.Instance.InstantaneousTimeConstantDefault);

            // This is the global averager preference, separate from the setup's own
            // _averagerSettings restored above.
            Preferences.Instance.AveragerSettings = info.GetValue<IPWAveragerSettings>(serPowerWizardAveraging, Preferences.Instance.AveragerSettingsDefault);
			Preferences.Instance.FluctuationSettings = info.GetValue<IPWFluctuationSettings>(serPowerWizardFluctuation, Preferences.Instance.FluctuationSettingsDefault);

            // Optional formulas are applied only when the key yields a list.
            List<PWOptionalFormulas> optionalFormulas = info.GetValue(serOptionalFormulas, (List<PWOptionalFormulas>)null);
            if (optionalFormulas != null)
            {
                _diagram.ApplyOptionalFormulas(optionalFormulas);
            }

            SetpointManager.Instance.OutputFileType = (PWSetpointManagerOutputFileType)info.GetValue(serPowerWizardSetpointOutputFileType, 0);
            
            // Runs after the restored diagram and managers are in place, so the setpoint wiring
            // and the event hooks attach to the restored objects.
            InitPowerWizardSetup();

            // The handler's current comment, or null, is passed as the default.
            var savedComment = info.GetValue(serPowerWizardComment, _powerWizardCommentHandler?.Comment);

            if (_powerWizardCommentHandler != null)
            {
                _powerWizardCommentHandler.Comment = savedComment;
            }
		}

		/// <summary>
		/// Writes every key that the serialization constructor reads except the optional formulas;
		/// the comment is written as null when there is no handler.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(serDiagram, _diagram, typeof(IPWDiagram));
			info.AddValue(serCanvasLiveControlSplitterDistance, _canvasLiveControlSplitterDistance, typeof(double));
			info.AddValue(serPowerWizardChannelManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));
			info.AddValue(serCycleDetectorManager, _cycleDetectorManager, typeof(IPWCycleProviderManager));

            info.AddValue(serAcquisitionNrOfCycles, _acquisitionNrOfCycles, typeof(int));
            info.AddValue(serAcquisitionCycleProvider, _acquisitionCycleProvider, typeof(IPWCycleProvider));
            info.AddValue(serUseStartStopTrigger, _useStartStopTrigger, typeof(bool));
            info.AddValue(serUseAcquisitionCyclesSetup, _useAcquisitionCyclesSetup, typeof(bool));

            info.AddValue(serSetPointEnabled, SetpointManager.Instance.Enabled, typeof(bool));

            // Declared with the concrete AveragerSettings type, while the constructor reads it
            // back into the interface-typed field.
            info.AddValue(serAveragerSettings, _averagerSettings, typeof(AveragerSettings));

            info.AddValue(serPowerWizardComment, _powerWizardCommentHandler?.Comment, typeof(string));
            info.AddValue(serUseGreekCharactersInFormulaNames, Preferences.Instance.UseGreekCharacters, typeof(bool));
            info.AddValue(serUseVoltageTransducers, Preferences.Instance.UseVoltageTransducers, typeof(bool));
			info.AddValue(serUseUniqueTransducers, Preferences.Instance.UseUniqueTransducers, typeof(bool));
            info.AddValue(serUseIndependentFilters, Preferences.Instance.UseIndependentFilters, typeof(bool));
            info.AddValue(serShowResourceUsage, Preferences.Instance.ShowResourceUsage, typeof(bool));
            // Enums are written as int, matching the casts in the serialization constructor.
            info.AddValue(serPowerWizardSetpointOutputFileType, (int)SetpointManager.Instance.OutputFileType, typeof(int));
            info.AddValue(serShowReferencePulseAndPositionSettings, Preferences.Instance.ShowReferencePulseAndPositionSettings, typeof(bool));
            info.AddValue(serUseColoredMeters, Preferences.Instance.UseColoredMeters, typeof(bool));
            info.AddValue(serShowSetupOnDoubleClick, Preferences.Instance.ShowSetupOnDoubleClick, typeof(bool));
            info.AddValue(serUseDigitalMeters, Preferences.Instance.UseDigitalMeters, typeof(bool));
            info.AddValue(serUseShortenedMeterNames, Preferences.Instance.UseShortenedMeterNames, typeof(bool));

            info.AddValue(serSelectedTimeFormat, (int)Preferences.Instance.SelectedTimeFormat, typeof(int));
            info.AddValue(serInstantaneousTimeConstant, Preferences.Instance.InstantaneousTimeConstant, typeof(double));

            // The preference averager and the setup averager go under two different keys.
            info.AddValue(serPowerWizardAveraging, Preferences.Instance.AveragerSettings, typeof(AveragerSettings));
            info.AddValue(serPowerWizardFluctuation, Preferences.Instance.FluctuationSettings, typeof(FluctuationSettings));
        }

		/// <summary>
		/// Tears down in order: it first releases the shared setpoint output and the collector,
		/// then unhooks events while the manager fields still hold references, then disposes and
		/// nulls each component. The base is called whether or not disposing is true.
		/// </summary>
		protected override void DisposeInternal(bool disposing)
        {
			if (disposing)
            {
                // Resets the singleton so that it no longer refers to this setup's data slicer or
                // hardware manager.
                SetpointManager.Instance.SetupOutput(null, null);

                _setpointCollector?.SetpointProcessors.Remove(SetpointManager.Instance);
                _setpointCollector?.Dispose();
                _setpointCollector = null;

                // Must run before the fields are nulled below, since both unhook methods read the
                // manager references.
                UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
                UnhookPowerWizardCycleProviderManager(_cycleDetectorManager);

                _cycleDetectorManager?.Dispose();
                _cycleDetectorManager = null;

                _measurementMethodFactory?.Dispose();
                _measurementMethodFactory = null;
                _powerWizardHardwareManager?.Dispose();
                _powerWizardHardwareManager = null;
                _averagerSettings?.Dispose();
                _averagerSettings = null;
                _powerWizardCommentHandler?.Dispose();
                _powerWizardCommentHandler = null;
                _powerWizardDataSourceManager?.Dispose();
                _powerWizardDataSourceManager = null;

                // The diagram, created with this setup as its argument, is disposed last.
                _diagram?.Dispose();
                _diagram = null;
            }

			base.DisposeInternal(disposing);
        }

    }
}
