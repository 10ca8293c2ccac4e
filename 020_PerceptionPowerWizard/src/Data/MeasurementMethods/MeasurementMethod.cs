/*
 * Holds a measurement point's chosen configuration setup and builds that setup's formulas through
 * the subclass hook CreateFormulas. Only the formulas built for the RTFDB database are kept;
 * enabled, named ones are registered with a data slicer, which starts and stops with the hardware
 * manager's acquisition state. Channels are named from the parent point's identifier whenever the
 * setup, its setup info or the identifier changes. Harmonics channels are held as live channels
 * plus pending channel IDs, and the two are matched again whenever the hardware channel collection
 * changes. The normal constructor and OnDeserialization both run Construct, and CreateConfigSetup
 * must run before GenerateFormulas, because the formula database comes from the config setup.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Resources = Perception.PowerWizard.Data.Properties.Resources;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/// <summary>
	/// Abstract base for measurement methods. Subclasses must supply CreateFormulas and
	/// CleanupRTFDBFormulas, and may override the optional formulas, the connection diagram,
	/// voltage channel names and UpdateOperationProperties.
	/// </summary>
	internal abstract class MeasurementMethod : PropertyChanged, IPWMeasurementMethod, ISerializable, IDeserializationCallback, IPWDisposing
	{
		private IPWMeasurementMethodInfo       _measurementMethodInfo;
		private IPWConfigSetup                 _configSetup;
		private IPWHardwareManager             _powerWizardHardwareManager;
		private IPWConfigurationSetupRequirements _setupRequirements;
		private Control                        _connectionDiagram;
		private IPWMeasurementPoint            _parent;
		/// <summary>
		/// Formulas from the last GenerateFormulas call with rtfdb true. Only these are kept,
		/// registered with the slicer, disposed on regeneration and exposed as Formulas.
		/// </summary>
		private IReadOnlyList<IPWFormulaOperation>        _RTFDB_formulas;
		/// <summary>
		/// Starts as an empty list, so PossibleMainMeterConfigSetups is not null before formulas
		/// are first generated.
		/// </summary>
		private IReadOnlyList<IPWMainMeterConfigSetupInfo> _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
		private IPWFormulaInput                _activePower;
		private IPWDataSlicer                  _dataSlicer;
		private RangeObservableCollection<PWOptionalFormulas> _optionalFormulas;
		private RangeObservableCollection<IPWChannel>         _selectedHarmonicsChannels;
		private RangeObservableCollection<IPWFormulaInput>    _selectedHarmonicsFormulas;
		/// <summary>
		/// Harmonics channel IDs that do not yet match a hardware channel. They come from
		/// deserialization or from channels that disappeared. AttachChannels removes and disposes
		/// each one once it resolves.
		/// </summary>
		private List<IPWChannelID> _selectedHarmonicsChannelIDs = new List<IPWChannelID>();
		/// <summary>
		/// Used until a caller sets another value or a deserialized value replaces it.
		/// </summary>
		private double _harmonicsRatedFundamentalFrequency = 50d;

		/// <summary>
		/// Stores the dependencies, then Construct creates the data slicer and subscribes to
		/// events. No config setup exists until CreateConfigSetup is called.
		/// </summary>
		public MeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardHardwareManager, IPWMeasurementPoint parent, IPWConfigurationSetupRequirements setupRequirements)
		{
			_measurementMethodInfo     = measurementMethodInfo;
			_powerWizardHardwareManager      = powerWizardHardwareManager;
			_setupRequirements         = setupRequirements;
			_parent                    = parent;

			Construct();
		}

		protected abstract IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos);

		/// <summary>
		/// Queues removal of the database region keyed by the parent point's identifier. A null
		/// database is ignored.
		/// </summary>
		protected void RemoveFormulas(IPWFormulaDatabase database)
		{
			if (database != null)
			{
				database.AddRegionToRemove(Identifier);
			}
		}

		protected IPWFormulaInput GetCycleInputForBlock()
		{
			return null;
		}

		/// <summary>
		/// The base returns an empty list, and OptionalFormulas intersects the preference defaults
		/// with it, so the base selection starts empty.
		/// </summary>
		protected virtual IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
		{
			return new List<PWOptionalFormulas>();
		}

		protected IPWMeasurementPoint Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Walks point, parent, block and diagram. The result is null if any link is missing or the
		/// diagram is not the concrete Diagram type.
		/// </summary>
		protected Diagram Diagram
		{
			get{ return (_parent?.Parent?.Block?.Diagram as Diagram);}
		}

		protected IPWConfigurationSetupRequirements SetupRequirements
		{
			get { return _setupRequirements; }
		}
		
		/// <summary>
		/// Only a different reference triggers work. The current setup is dropped through
		/// CreateConfigSetup(null) because it was chosen under the old requirements. Listeners are
		/// then told that PossibleConfigSetups, which is computed from the requirements, has
		/// changed.
		/// </summary>
		internal void ChangeSetupRequirements(IPWConfigurationSetupRequirements setupRequirements)
		{
			if (_setupRequirements != setupRequirements)
			{
				_setupRequirements = setupRequirements;
				((IPWMeasurementMethod)this).CreateConfigSetup(null);
				NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.PossibleConfigSetups));
			}
		}

		protected IPWConfigSetup ConfigSetup
		{
			get { return _configSetup; }
		}

		protected virtual Control CreateConnectionDiagram()
		{
			return null;
		}

		/// <summary>
		/// Null when there is no parent. It serves both as the database region key and as the
		/// prefix of every channel name.
		/// </summary>
		protected string Identifier
		{
			get { return Parent?.Identifier; }
		}

		IPWMeasurementMethodInfo IPWMeasurementMethod.MeasurementMethodInfo
		{
			get { return _measurementMethodInfo; }
		}

		IPWConfigSetup IPWMeasurementMethod.ConfigSetup
		{
			get { return ConfigSetup; }
		}

		/// <summary>
		/// The control is created on first read and created again if the previous one has been
		/// disposed. Otherwise the same instance is returned.
		/// </summary>
		object IPWMeasurementMethod.ConnectionDiagram
		{
			get
			{
				if (_connectionDiagram == null
					|| _connectionDiagram.IsDisposed)
				{
					_connectionDiagram = CreateConnectionDiagram();
				}

				return _connectionDiagram;
			}
		}

		IReadOnlyList<IPWFormulaOperation> IPWMeasurementMethod.Formulas
		{
			get
			{
				return _RTFDB_formulas;
			}
		}

		/// <summary>
		/// The new setup is created before the old one is cleaned up. The old setup is unhooked so
		/// its events no longer reach this object, then channels are named and harmonics rebuilt
		/// for the new one. The old setup is disposed only at the end. Passing null leaves no
		/// setup: SetupChannels returns early and the harmonics list ends up empty.
		/// </summary>
		void IPWMeasurementMethod.CreateConfigSetup(IPWConfigSetupInfo configSetupInfo)
		{
			var oldSetup = _configSetup;
			_configSetup = (configSetupInfo != null ? configSetupInfo.CreateSetup(this) : null);
			oldSetup?.Cleanup();
			UnhookConfig(oldSetup);
			HookConfig(_configSetup);
			NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.ConfigSetup));
			SetupChannels(_configSetup);
			((IPWMeasurementMethod)this).InitializeHarmonicChannels();
			oldSetup?.Dispose();
		}

		/// <summary>
		/// Notifications are suspended so listeners see one change, not one per channel. Current
		/// channels come first, then voltage channels, and null entries are skipped. Without a
		/// setup or setup info the list is simply cleared.
		/// </summary>
		void IPWMeasurementMethod.InitializeHarmonicChannels()
		{
			SelectedHarmonicsChannels.SuspendNotifications();
			SelectedHarmonicsChannels.Clear();

			var channels = _configSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.Current);
			if (channels != null
				&& channels.Count > 0)
			{
				foreach (var channel in channels)
				{
					if (channel != null)
					{
						SelectedHarmonicsChannels.Add(channel);
					}
				}
			}
			
			channels = _configSetup?.ConfigSetupInfo?.GetChannels(PWChannelType.Voltage);
			if (channels != null
				&& channels.Count > 0)
			{
				foreach (var channel in channels)
				{
					if (channel != null)
					{
						SelectedHarmonicsChannels.Add(channel);
					}
				}
			}
			SelectedHarmonicsChannels.ResumeNotifications();
		}

		/// <summary>
		/// Asked from the hardware manager on every read for the current requirements; null when
		/// there is no manager.
		/// </summary>
		IReadOnlyList<IPWConfigSetupInfo> IPWMeasurementMethod.PossibleConfigSetups
		{
			get { return _powerWizardHardwareManager?.GetPossibleConfigurations(_setupRequirements); }
		}

		/// <summary>
		/// Assigns only when the helper reports IsRTFDB, so subclasses keep references only to
		/// RTFDB formulas. A null helper counts as not RTFDB and leaves the reference untouched.
		/// </summary>
		internal static void StoreFormula(ref IPWFormulaInput input, IPWFormulaInput value, GenericFormulaHelper formulaHelper)
		{
			if (formulaHelper?.IsRTFDB == true)
			{
				input = value;
			}
		}

		/// <summary>
		/// List form of the same rule: the list is replaced only for an RTFDB helper.
		/// </summary>
		internal static void StoreFormula(ref List<IPWFormulaInput> inputs, List<IPWFormulaInput> values, GenericFormulaHelper formulaHelper)
		{
			if (formulaHelper?.IsRTFDB == true)
			{
				inputs = values;
			}
		}

		/// <summary>
		/// The database is chosen by rtfdb, and nothing happens without one. For rtfdb false,
		/// CreateFormulas still writes into that database, but its results are not stored here. For
		/// rtfdb true, the previous formulas are unregistered, disposed and cleared from subclass
		/// caches first, so that two generations never stay registered at once.
		/// </summary>
		void IPWMeasurementMethod.GenerateFormulas(IPWCycleProvider cycleProvider, bool rtfdb)
		{
			IPWFormulaDatabase db = ConfigSetup?.GetDatabase(rtfdb);

			if (db == null)
			{
				return;
			}

			if (rtfdb)
			{
				UnregisterFormulas(_dataSlicer, _RTFDB_formulas);
				_RTFDB_formulas?.Dispose();
				_RTFDB_formulas = null;
				CleanupRTFDBFormulas();
			}

			// The channel inputs must match the requirement counts exactly. When they do not,
			// RTFDB state becomes empty lists and a null active power, so Formulas is empty, not
			// null.
			if (RequiredChannelsPresent())
			{
				IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos;
				IPWFormulaInput activePower = null;
				IReadOnlyList<IPWFormulaOperation> formulaOperations = CreateFormulas(db, cycleProvider, out activePower, out possibleMainMeterConfigSetupInfos);

				if (rtfdb)
				{
					_RTFDB_formulas = formulaOperations;
					_possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfos;
					_activePower = activePower;
				}
			}
			else
			{
				if (rtfdb)
				{
					_RTFDB_formulas = new List<IPWFormulaOperation>();
					_possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
					_activePower = null;
				}
			}

			// Registration happens after the new list is stored, so a later unregister or dispose
			// finds the same instances.
			if (rtfdb)
			{
				RegisterFormulas(_dataSlicer, _RTFDB_formulas);
				NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.Formulas));
			}
		}

		/// <summary>
		/// Returns early when there is no database or no stored RTFDB formulas. The region is
		/// removed from the chosen database either way, but the stored lists and active power are
		/// reset only for rtfdb true.
		/// </summary>
		void IPWMeasurementMethod.ClearFormulas(bool rtfdb)
		{
			var db = _configSetup?.GetDatabase(rtfdb);

			if (db == null
				|| _RTFDB_formulas == null
				|| _RTFDB_formulas.Count == 0)
			{
				return;
			}

			if (rtfdb)
			{
				UnregisterFormulas(_dataSlicer, _RTFDB_formulas);
			}
			// Runs after unregistering, so the slicer no longer holds providers whose region is
			// being removed.
			RemoveFormulas(db);

			if (rtfdb)
			{
				_RTFDB_formulas = new List<IPWFormulaOperation>();
				_possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
				_activePower = null;
				NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.Formulas));
			}
		}

		IPWDataSlicer IPWMeasurementMethod.DataSlicer
		{
			get { return _dataSlicer; }
		}

		IPWFormulaInput IPWMeasurementMethod.ActivePower
		{
			get { return _activePower; }
		}

		internal abstract void CleanupRTFDBFormulas();

		IReadOnlyList<PWOptionalFormulas> IPWMeasurementMethod.PossibleOptionalFormulas
		{
			get { return GetPossibleOptionalFormulas(); }
		}
		
		RangeObservableCollection<PWOptionalFormulas> IPWMeasurementMethod.OptionalFormulas
		{
			// Built on first read from the preferred defaults that this method supports. For
			// example, defaults {A, B} and possible {B, C} give {B}. Intersect also drops
			// duplicates. A list restored by deserialization sets the field, so this step is
			// skipped.
			get { return _optionalFormulas ?? (_optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault.Intersect(GetPossibleOptionalFormulas()))); }
		}

		double IPWMeasurementMethod.HarmonicsRatedFundamentalFrequency
		{
			get { return HarmonicsRatedFundamentalFrequency; }
			set { HarmonicsRatedFundamentalFrequency = value; }
		}

		/// <summary>
		/// The equality check suppresses notifications for an unchanged value. Setting 50 while it
		/// is 50 raises nothing; setting 60 raises HarmonicsRatedFundamentalFrequency.
		/// </summary>
		protected  double HarmonicsRatedFundamentalFrequency
		{
			get { return _harmonicsRatedFundamentalFrequency; }
			set
			{
				if (_harmonicsRatedFundamentalFrequency == value)
				{
					return;
				}

				_harmonicsRatedFundamentalFrequency = value;
				NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.HarmonicsRatedFundamentalFrequency));
			}
		}

		RangeObservableCollection<IPWFormulaInput> IPWMeasurementMethod.SelectedHarmonicsFormulas
		{
			get { return SelectedHarmonicsFormulas; }
		}

		RangeObservableCollection<IPWChannel> IPWMeasurementMethod.SelectedHarmonicsChannels
		{
			get { return SelectedHarmonicsChannels; }
		}

		/// <summary>
		/// When no collection is stored, a new one is built from the selected channels on every
		/// read and is not kept. A channel that is not an IPWFormulaInput contributes a null entry.
		/// </summary>
		protected RangeObservableCollection<IPWFormulaInput> SelectedHarmonicsFormulas
		{
			get
			{
				if (_selectedHarmonicsFormulas != null)
				{
					return _selectedHarmonicsFormulas;
				}
				else
				{
					var l = new RangeObservableCollection<IPWFormulaInput>();
					
					foreach (var c in SelectedHarmonicsChannels)
					{
						l.Add(c as IPWFormulaInput);
					}
					
					return l;
				}
			}
			// Written only by the AttachChannels overloads. Null switches reads back to the
			// collection built from the channels.
			private set
			{
				if (_selectedHarmonicsFormulas == value)
				{
					return;
				}

				_selectedHarmonicsFormulas = value;
			}
		}

		/// <summary>
		/// Created on first read, and AttachChannels then runs at once so pending IDs resolve. The
		/// field is assigned before that call, so AttachChannels' own reads of this property do not
		/// recurse.
		/// </summary>
		protected RangeObservableCollection<IPWChannel> SelectedHarmonicsChannels
		{
			get 
			{
				if (_selectedHarmonicsChannels == null)
				{
					_selectedHarmonicsChannels = new RangeObservableCollection<IPWChannel>();
					AttachChannels();
				}

				return _selectedHarmonicsChannels; 
			}
		}

		IPWHardwareManager IPWMeasurementMethod.PowerWizardChannelManager
		{
			get { return _powerWizardHardwareManager; }
		}

		IPWConfigurationSetupRequirements IPWMeasurementMethod.Requirements
		{
			get { return _setupRequirements; }
		}

		bool IPWMeasurementMethod.Valid
		{
			get { return Valid; }
		}

		/// <summary>
		/// True only when a setup exists and reports itself valid.
		/// </summary>
		private bool Valid
		{
			get
			{
				if (_configSetup == null)
				{
					return false;
				}

				if (!_configSetup.Valid)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Uses the same test as Valid, so the list is empty exactly when Valid is true and
		/// otherwise holds one reason.
		/// </summary>
		IReadOnlyCollection<string> IPWMeasurementMethod.InvalidReasons
		{
			get
			{
				var reasons = new List<string>();

				if (_configSetup == null
					|| !_configSetup.Valid)
				{
					reasons.Add(Resources.IDS_ERROR_NO_VALID_CHANNEL_SELECTION);
				}

				return reasons;
			}
		}

		IReadOnlyList<IPWMainMeterConfigSetupInfo> IPWMeasurementMethod.PossibleMainMeterConfigSetups
		{
			get { return _possibleMainMeterConfigSetupInfos; }
		}
		
		IPWMeasurementPoint IPWMeasurementMethod.MeasurementPoint
		{
			get {return Parent; }
		}

		/// <summary>
		/// The setup info re-attaches first. Harmonics formulas are then built from the pending IDs
		/// before AttachChannels runs, because AttachChannels removes resolved IDs and nulls the
		/// formulas once none are left.
		/// </summary>
		void IPWMeasurementMethod.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
		{
			ConfigSetup?.ConfigSetupInfo?.ReAttachChannels(channelConfig);
			AttachChannels(channelConfig);
			AttachChannels();
		}

		#region Serialization

		/// <summary>
		/// These keys name the stored values; changing one stops earlier saved data from being read
		/// back into that field.
		/// </summary>
		private const string serConfigSetup                        = "MeasurementMethod.ConfigSetup";
		private const string serPowerWizardChannelSetupManager     = "MeasurementMethod.PowerWizardChannelSetupManager";
		private const string serParent                             = "MeasurementMethod.Parent";
		private const string serSetupRequirements                  = "MeasurementMethod.SetupRequirements";
		private const string serOptionalFormulas                   = "MeasurementMethod.OptionalFormulas";
		private const string serSelectedHarmonicsChannels          = "MeasurementMethod.SelectedHarmonicsChannels";
		private const string serHarmonicsRatedFundamentalFrequency = "MeasurementMethod.HarmonicsRatedFundamentalFrequency";

		/// <summary>
		/// Each field is read with its current value, null here, as the fallback. Construct is not
		/// called, so the slicer and event subscriptions appear only in OnDeserialization.
		/// </summary>
		protected MeasurementMethod(SerializationInfo info, StreamingContext context)
		{
			_configSetup         = SerializationHelper.GetValue(info, serConfigSetup,                 _configSetup);
			_powerWizardHardwareManager  = SerializationHelper.GetValue(info, serPowerWizardChannelSetupManager, _powerWizardHardwareManager);
			_parent              = SerializationHelper.GetValue(info, serParent,                      _parent);
			_setupRequirements   = SerializationHelper.GetValue(info, serSetupRequirements,           _setupRequirements);
			var optionalFormulas = SerializationHelper.GetValue(info, serOptionalFormulas,            new List<PWOptionalFormulas>());
			// A missing entry yields the empty default, while an explicit null leaves the field
			// unset so OptionalFormulas builds defaults later.
			if (optionalFormulas != null)
			{
				_optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(optionalFormulas);
			}

			(_configSetup as ConfigSetup)?.SetMeasurementMethod(this);

			// Saved harmonics channels come back as pending IDs; they resolve to live channels
			// only when AttachChannels runs.
			_selectedHarmonicsChannelIDs         = ConfigSetupInfo.Deserialize(info, serSelectedHarmonicsChannels);
			_harmonicsRatedFundamentalFrequency = SerializationHelper.GetValue(info, serHarmonicsRatedFundamentalFrequency, _harmonicsRatedFundamentalFrequency);

			HookConfig(_configSetup);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		/// <summary>
		/// OptionalFormulas is read through the interface so lazily built defaults are saved too.
		/// Collections are copied into plain lists before writing. Harmonics channels are written
		/// through ConfigSetupInfo.Serialize, which Deserialize reads back as channel IDs.
		/// </summary>
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(serConfigSetup,                 _configSetup         , typeof(IPWConfigSetup));
			info.AddValue(serPowerWizardChannelSetupManager,  _powerWizardHardwareManager , typeof(IPWHardwareManager));
			info.AddValue(serParent,                      _parent              , typeof(IPWMeasurementPoint));
			info.AddValue(serSetupRequirements,           _setupRequirements   , typeof(IPWConfigurationSetupRequirements));
			info.AddValue(serOptionalFormulas,            new List<PWOptionalFormulas>(((IPWMeasurementMethod) this).OptionalFormulas), typeof(List<PWOptionalFormulas>));

			ConfigSetupInfo.Serialize(info, new List<IPWChannel>(SelectedHarmonicsChannels), serSelectedHarmonicsChannels);
			info.AddValue(serHarmonicsRatedFundamentalFrequency, _harmonicsRatedFundamentalFrequency, typeof(double));
		}

		#endregion Serialization
		
		#region IDisposable

		/// <summary>
		/// Raised during disposal so dependents can release references to this method.
		/// </summary>
		private event EventHandler _disposing;
		event EventHandler IPWDisposing.Disposing
		{
			add { _disposing += value; }
			remove { _disposing -= value; }
		}

		private void NotifyDisposing()
		{
			_disposing?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The RTFDB region is queued for removal before Disposing listeners run, and the non-RTFDB
		/// region after. Formulas are unregistered while the slicer still exists, and events are
		/// unhooked before their sources are disposed. Subclass RTFDB caches are cleared last.
		/// </summary>
		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				ConfigSetup?.GetDatabase(true)?.AddRegionToRemove(Identifier);
				NotifyDisposing();
				ConfigSetup?.GetDatabase(false)?.AddRegionToRemove(Identifier);
				UnregisterFormulas(_dataSlicer, _RTFDB_formulas);
				UnhookPowerWizardChannelManager(_powerWizardHardwareManager);
				UnhookMeasurementPoint(_parent);
				UnhookConfig(_configSetup);
				UnhookDataSlicer(_dataSlicer);
				_activePower?.Dispose();
				_activePower = null;
				_RTFDB_formulas?.Dispose();
				_RTFDB_formulas = null;
				_possibleMainMeterConfigSetupInfos = null;
				_configSetup?.Dispose();
				_configSetup = null;
				_setupRequirements?.Dispose();
				_setupRequirements = null;
				_measurementMethodInfo = null;
				_powerWizardHardwareManager = null;
				_connectionDiagram?.Dispose();
				_connectionDiagram = null;
				_dataSlicer?.Dispose();
				_dataSlicer = null;
				_selectedHarmonicsChannels?.Clear();
				_selectedHarmonicsChannelIDs?.Dispose();
				CleanupRTFDBFormulas();
			}

			base.DisposeInternal(disposing);
		}

		#endregion

		/// <summary>
		/// Finds the factory entry whose MeasurementMethodType is exactly this runtime type.
		/// Returns null when no factory is reachable or nothing matches. Deserialization uses this
		/// because the info itself is not saved.
		/// </summary>
		private IPWMeasurementMethodInfo FindInfoByType()
		{
			var factory = GetMeasurementMethodFactory();

			if (factory == null)
			{
				return null;
			}

			foreach (var info in factory.GetAvailableMeasurementMethodInfo())
			{
				if (info.MeasurementMethodType == GetType())
				{
					return info;
				}
			}

			return null;
		}

		/// <summary>
		/// Follows point, parent, block, diagram and setup, returning null at the first missing
		/// link.
		/// </summary>
		private IPWMeasurementMethodFactory GetMeasurementMethodFactory()
		{
			if (_parent == null)
			{
				return null;
			}

			var parent = _parent.Parent;

			if (parent == null)
			{
				return null;
			}

			var block = parent.Block;
			if (block == null)
			{
				return null;
			}

			var diagram = block.Diagram;
			if (diagram == null)
			{
				return null;
			}

			var setup = diagram.PowerWizardSetup;
			if (setup == null)
			{
				return null;
			}

			return setup.MeasurementMethodFactory;
		}
		
		/// <summary>
		/// Creates a new slicer fed by the hardware manager as an additional data provider. It is
		/// then synced to the current acquisition state, so the slicer starts at once if
		/// acquisition is already running.
		/// </summary>
		private void Construct()
		{
			_dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);
			HookDataSlicer(_dataSlicer);
			HookMeasurementPoint(_parent);
			HookPowerWizardChannelManager(_powerWizardHardwareManager);

			if ((_powerWizardHardwareManager != null))
			{
				SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
			}
		}

		/// <summary>
		/// Renames current, voltage, torque and speed channels in turn from the parent identifier.
		/// </summary>
		private void SetupChannels(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			SetupCurrentChannelNames(configSetup);
			SetupVoltageChannelNames(configSetup);
			SetupTorqueChannelNames(configSetup);
			SetupSpeedChannelNames(configSetup);
		}

		/// <summary>
		/// With identifier P1, one channel becomes P1.i, and three become P1.i_1, P1.i_2 and
		/// P1.i_3. The color is picked from the 1-based phase index and the channel count.
		/// </summary>
		private void SetupCurrentChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			var channels = configSetup.GetChannels(PWChannelType.Current, true);

			if (channels == null)
			{
				return;
			}

			if (channels.Count > 1)
			{
				for (int i = 0; i < channels.Count; i++)
				{
					IPWCurrentChannel channel = channels[i] as IPWCurrentChannel;
					if (channel != null)
					{
						string s = string.Format("{0}.i_{1}", _parent?.Identifier, i + 1);
						channel?.SetSettings(true, s, "A", PowerWizardColors.GetCurrentNPhase(i + 1, channels.Count));
					}
				}
			}
			else if (channels.Count == 1)
			{
				IPWCurrentChannel channel = channels[0] as IPWCurrentChannel;
				if (channel != null)
				{
					string s = _parent?.Identifier + ".i";
					channel?.SetSettings(true, s, "A", PowerWizardColors.GetCurrentNPhase(1, 1));
				}
			}
		}

		/// <summary>
		/// Index 0 gives u_1 and index 2 gives u_3. Subclasses may override it to name phases
		/// differently.
		/// </summary>
		protected virtual string GetVoltageChannelName(int index)
		{
			return String.Format("u_{0}", index + 1);
		}

		/// <summary>
		/// Same scheme as current channels with unit V: P1.u for one channel, P1.u_1 and up for
		/// several.
		/// </summary>
		private void SetupVoltageChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			var channels = configSetup.GetChannels(PWChannelType.Voltage, true);

			if (channels == null)
			{
				return;
			}

			if (channels.Count > 1)
			{
				for (int i = 0; i < channels.Count; i++)
				{
					IPWVoltageChannel channel = channels[i] as IPWVoltageChannel;
					if (channel != null)
					{
						string s = _parent?.Identifier + "." + GetVoltageChannelName(i);
						channel?.SetSettings(true, s, "V", PowerWizardColors.GetVoltageNPhase(i + 1, channels.Count));
					}
				}
			}
			else if (channels.Count == 1)
			{
				IPWVoltageChannel channel = channels[0] as IPWVoltageChannel;
				if (channel != null)
				{
					string s = _parent?.Identifier + ".u";
					channel?.SetSettings(true, s, "V", PowerWizardColors.GetVoltageNPhase(1, 1));
				}
			}
		}

		/// <summary>
		/// Digital and analog torque channels are counted separately. One digital channel gets P1.M
		/// and its raw pulse channel P1.Torque_Raw; with two, the first gets P1.M_1 and
		/// P1.Torque_Raw_1.
		/// </summary>
		private void SetupTorqueChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			var digitalTorqueChannels = configSetup.GetChannels(PWChannelType.DigitalTorque, true);

			for (int i = 0; digitalTorqueChannels != null && i < digitalTorqueChannels.Count; ++i)
			{
				IPWDigitalTorqueChannel channel = digitalTorqueChannels[i] as IPWDigitalTorqueChannel;
				if (channel != null)
				{
					string name;
					if (digitalTorqueChannels.Count == 1)
					{
						name = _parent?.Identifier + ".M";
					}
					else
					{
						name = string.Format("{0}.M_{1}", _parent?.Identifier, i+1);
					}

					channel?.SetSettings(true, name, "Nm", PowerWizardColors.TORQUE_1);

					if (digitalTorqueChannels.Count == 1)
					{
						name = _parent?.Identifier + ".Torque_Raw";
					}
					else
					{
						name = string.Format("{0}.Torque_Raw_{1}", _parent?.Identifier, i + 1);
					}
					
					channel?.Raw_Pulse_Channel?.SetSettings(true, name, PowerWizardColors.TORQUE_1);
				}
			}

			var analogTorqueChannels = configSetup.GetChannels(PWChannelType.AnalogTorque, true);

			for (int i = 0; analogTorqueChannels != null && i < analogTorqueChannels.Count; ++i)
			{
				IPWAnalogTorqueChannel channel = analogTorqueChannels[i] as IPWAnalogTorqueChannel;
				if (channel != null)
				{
					string name;
					if (analogTorqueChannels.Count == 1)
					{
						name = _parent?.Identifier + ".M";
					}
					else
					{
						name = string.Format("{0}.M_{1}", _parent?.Identifier, i + 1);
					}

					channel?.SetSettings(true, name, "Nm", PowerWizardColors.TORQUE_1);
				}
			}
		}

		/// <summary>
		/// Each digital speed channel gets an angle name in degrees (P1.y or P1.y_n) and names for
		/// its A, B and Ref pulse channels. Analog speed channels get P1.n or P1.n_n in RPM.
		/// </summary>
		private void SetupSpeedChannelNames(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			var digitalSpeedChannels = configSetup.GetChannels(PWChannelType.DigitalSpeed, true);

			for (int i = 0; digitalSpeedChannels != null && i < digitalSpeedChannels.Count; ++i)
			{
				IPWDigitalSpeedChannel channel = digitalSpeedChannels[i] as IPWDigitalSpeedChannel;
				if (channel != null)
				{
					string name;

					if (digitalSpeedChannels.Count == 1)
					{
						name = _parent?.Identifier + ".y";
					}
					else
					{
						name = string.Format("{0}.y_{1}", _parent?.Identifier, i + 1);
					}
					channel?.SetSettings(true, name, "degree", PowerWizardColors.ANGLE_1);
					if (digitalSpeedChannels.Count == 1)
					{
						name = _parent?.Identifier + ".rpm_A";
					}
					else
					{
						name = string.Format("{0}.rpm_A_{1}", _parent?.Identifier, i + 1);
					}
					channel?.A_Pulse_Channel?.SetSettings(true, name, PowerWizardColors.RPM_1);
					if (digitalSpeedChannels.Count == 1)
					{
						name = _parent?.Identifier + ".rpm_B";
					}
					else
					{
						name = string.Format("{0}.rpm_B_{1}", _parent?.Identifier, i + 1);
					}
					channel?.B_Pulse_Channel?.SetSettings(true, name, PowerWizardColors.RPM_1);
					if (digitalSpeedChannels.Count == 1)
					{
						name = _parent?.Identifier + ".rpm_Ref";
					}
					else
					{
						name = string.Format("{0}.rpm_Ref_{1}", _parent?.Identifier, i + 1);
					}
					channel?.Ref_Pulse_Channel?.SetSettings(true, name, PowerWizardColors.RPM_1);
				}
			}

			var analogSpeedChannels = configSetup.GetChannels(PWChannelType.AnalogSpeed, true);

			for (int i = 0; analogSpeedChannels != null && i < analogSpeedChannels.Count; ++i)
			{
				IPWAnalogSpeedChannel channel = analogSpeedChannels[i] as IPWAnalogSpeedChannel;
				if (channel != null)
				{
					string name;

					if (analogSpeedChannels.Count == 1)
					{
						name = _parent?.Identifier + ".n";
					}
					else
					{
						name = string.Format("{0}.n_{1}", _parent?.Identifier, i + 1);
					}

					channel?.SetSettings(true, name, "RPM", PowerWizardColors.RPM_1);
				}
			}
		}

		private void ResetChannels(IPWConfigSetup configSetup)
		{
			if (configSetup == null)
			{
				return;
			}

			foreach (PWChannelType type in Enum.GetValues(typeof(PWChannelType)))
			{
				var channels = configSetup.GetChannels(type);
				ResetChannels(channels);
			}
		}

		private void ResetChannels(IReadOnlyList<IPWChannel> channels)
		{
			if (channels == null)
			{
				return;
			}

			foreach (var channel in channels)
			{
				channel.SetDefaultSettings();
			}
		}

		/// <summary>
		/// Every formula that is a data provider is unregistered, whatever its name or enabled
		/// state, so anything RegisterFormulas added is removed.
		/// </summary>
		protected virtual void UnregisterFormulas(IPWDataSlicer dataSlicer, IReadOnlyList<IPWFormulaOperation> formulas)
		{
			if (formulas == null)
			{
				return;
			}

			foreach (var f in formulas)
			{
				var dp = f as IPWDataProvider;

				if (dp != null && dataSlicer != null)
				{
					dataSlicer.UnregisterDataNotifier(dp);
				}
			}
		}

		/// <summary>
		/// Only providers with a non-empty name that are enabled are registered, and nothing is
		/// registered without a slicer.
		/// </summary>
		private void RegisterFormulas(IPWDataSlicer dataSlicer, IReadOnlyList<IPWFormulaOperation> formulas)
		{
			if (formulas == null)
			{
				return;
			}

			foreach (var f in formulas)
			{
				var dp = f as IPWDataProvider;

				if (dp != null && !string.IsNullOrEmpty(dp.Name) && dp.Enabled && dataSlicer != null)
				{
					dataSlicer.RegisterDataNotifier(dp);
				}
			}
		}

		/// <summary>
		/// Only Idle stops the slicer and only the acquiring states (Preview, Record, Paused) start
		/// it. Every other state leaves it as it is. The timeout is taken from the averager preferences each time, before
		/// Start.
		/// </summary>
		private void SetAcquisitionState(PWAcquisitionState acquisitionState)
		{
			switch (acquisitionState)
			{
				case PWAcquisitionState.Idle:
				{
					_dataSlicer?.Stop();

					break;
				}

				case PWAcquisitionState.Preview:
				case PWAcquisitionState.Paused:
				case PWAcquisitionState.Record:
				{
					if (_dataSlicer != null)
					{
						_dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
						_dataSlicer.Start();
					}

					break;
				}
			}
		}

		/// <summary>
		/// Each count must match exactly, not merely be reached. With requirements of 3 current and
		/// 3 voltage channels and 0 of the others, a setup with 3 and 3 passes, but 2 current
		/// fails. A null input list fails even when its required count is 0.
		/// </summary>
		private bool RequiredChannelsPresent()
		{
			if (_setupRequirements == null
				|| _configSetup == null)
			{
				return false;
			}

			var currentCaps = _setupRequirements.GetCapability(PWCapsInt.CurrentChannelCount);
			var voltageCaps = _setupRequirements.GetCapability(PWCapsInt.VoltageChannelCount);
			var digitalSpeedCaps = _setupRequirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);
			var analogSpeedCaps = _setupRequirements.GetCapability(PWCapsInt.AnalogSpeedChannelCount);
			var digitalTorqueCaps = _setupRequirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);
			var analogTorqueCaps = _setupRequirements.GetCapability(PWCapsInt.AnalogTorqueChannelCount);

			// Each count is compared with the inputs of its own channel type.
			var currentChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.Current);
			var voltageChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.Voltage);
			var digitalSpeedChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed);
			var analogSpeedChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed);
			var digitalTorqueChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque);
			var analogTorqueChannels = _configSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque);

			if (currentChannels == null || currentChannels.Count != currentCaps)
			{
				return false;
			}

			if (voltageChannels == null || voltageChannels.Count != voltageCaps)
			{
				return false;
			}

			if (digitalSpeedChannels == null || digitalSpeedChannels.Count != digitalSpeedCaps)
			{
				return false;
			}

			if (analogSpeedChannels == null || analogSpeedChannels.Count != analogSpeedCaps)
			{
				return false;
			}

			if (digitalTorqueChannels == null || digitalTorqueChannels.Count != digitalTorqueCaps)
			{
				return false;
			}

			if (analogTorqueChannels == null || analogTorqueChannels.Count != analogTorqueCaps)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// First pass: a selected channel whose ID no longer resolves is removed from the view and
		/// its ID kept as pending, without duplicates. Second pass: each pending ID that now
		/// resolves brings its channel back if it is absent, and the ID is dropped and disposed.
		/// For example, an unplugged channel disappears, then returns when the hardware collection
		/// changes again.
		/// </summary>
		private void AttachChannels()
		{
			var viewChannelIDs = new List<IPWChannelID>();

			foreach (var channel in SelectedHarmonicsChannels)
			{
				if (channel != null)
				{
					var id = channel.Identification;
					if (id != null && GetChannelFromID(id) == null)
					{
						viewChannelIDs.Add(id);
						if (!_selectedHarmonicsChannelIDs.Contains(id))
						{
							_selectedHarmonicsChannelIDs.Add(id);
						}
					}
				}
			}

			RemoveRemovedChannels(SelectedHarmonicsChannels, viewChannelIDs);

			var removeFromLoaded = new List<IPWChannelID>();
			foreach (var pair in _selectedHarmonicsChannelIDs)
			{
				var channel = GetChannelFromID(pair);
				if (channel != null)
				{
					removeFromLoaded.Add(pair);
					if (!SelectedHarmonicsChannels.Contains(channel))
					{
						SelectedHarmonicsChannels.Add(channel);
					}
				}
			}

			RemoveLoadedChannelIDs(removeFromLoaded, ref _selectedHarmonicsChannelIDs);

			// With no pending IDs left, the stored formulas are cleared so reads rebuild them from
			// the channels.
			if (_selectedHarmonicsChannelIDs.Count == 0)
			{
				SelectedHarmonicsFormulas = null;
			}
		}

		/// <summary>
		/// Builds the formulas from pending IDs looked up by their Identifier in channelConfig,
		/// skipping IDs with no entry. A null config leaves the collection empty.
		/// </summary>
		private void AttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
		{
			SelectedHarmonicsFormulas = new RangeObservableCollection<IPWFormulaInput>();
			if (channelConfig != null)
			{
				foreach (var id in _selectedHarmonicsChannelIDs)
				{
					if (id != null)
					{
						string key = id.Identifier;
						if (channelConfig.ContainsKey(key))
						{
							SelectedHarmonicsFormulas.Add(channelConfig[key]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each resolved ID is taken out of the pending list and then disposed.
		/// </summary>
		private void RemoveLoadedChannelIDs(List<IPWChannelID> removeFromLoaded, ref List<IPWChannelID> removefrom)
		{
			foreach (var pair in removeFromLoaded)
			{
				removefrom.Remove(pair);
				pair?.Dispose();
			}
		}

		/// <summary>
		/// Notifications are suspended so removals arrive as one batch. The inner loop breaks right
		/// after removing, because changing the collection while enumerating it would throw.
		/// </summary>
		private void RemoveRemovedChannels(RangeObservableCollection<IPWChannel> powerWizardChannels, List<IPWChannelID> removeFromChannels)
		{
			if (powerWizardChannels == null
				|| removeFromChannels == null)
			{
				return;
			}

			powerWizardChannels.SuspendNotifications();
			foreach (var id in removeFromChannels)
			{
				foreach (var channel in powerWizardChannels)
				{
					if (channel != null
						&& channel?.Identification == id)
					{
						powerWizardChannels.Remove(channel);
						break;
					}
				}
			}
			powerWizardChannels.ResumeNotifications();
		}

		/// <summary>
		/// Returns null when the ID or the hardware manager is missing; otherwise the manager does
		/// the lookup.
		/// </summary>
		private IPWChannel GetChannelFromID(IPWChannelID id)
		{
			if (id == null)
			{
				return null;
			}

			var manager = _powerWizardHardwareManager;

			if (manager == null)
			{
				return null;
			}

			return manager.GetChannelFromID(id);
		}

		/// <summary>
		/// Every subscription made here must be matched by UnhookConfig, which CreateConfigSetup
		/// and DisposeInternal call before the setup is replaced.
		/// </summary>
		private void HookConfig(IPWConfigSetup setup)
		{
			if (setup == null)
			{
				return;
			}

			var inpc = setup as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged += OnConfigSetupPropertyChanged;
			}
		}

		private void UnhookConfig(IPWConfigSetup setup)
		{
			if (setup == null)
			{
				return;
			}

			var inpc = setup as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged -= OnConfigSetupPropertyChanged;
			}
		}
		
		private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			var inpc = measurementPoint as INotifyPropertyChanged;

			if (inpc != null)
			{
				inpc.PropertyChanged += OnMeasurementPointPropertyChanged;
			}
		}

		private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
		{
			var inpc = measurementPoint as INotifyPropertyChanged;

			if (inpc != null)
			{
				inpc.PropertyChanged -= OnMeasurementPointPropertyChanged;
			}
		}

		/// <summary>
		/// Listens both for property changes, to follow acquisition state, and for changes to the
		/// channel collection, to re-match harmonics channels.
		/// </summary>
		private void HookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			var inpc = powerWizardHardwareManager as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
			}

			var inccc = powerWizardHardwareManager?.Channels;
			if (inccc != null)
			{
				((INotifyCollectionChanged)inccc).CollectionChanged += OnHardwareManagerChannelCollectionChanged;
			}
		}

		private void UnhookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			var inpc = powerWizardHardwareManager as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
			}

			var inccc = powerWizardHardwareManager?.Channels;
			if (inccc != null)
			{
				((INotifyCollectionChanged)inccc).CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
			}
		}

		private void HookDataSlicer(IPWDataSlicer dataSlicer)
		{
			var inpc = dataSlicer as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged += OnDataSlicerPropertyChanged;
			}
		}

		private void UnhookDataSlicer(IPWDataSlicer dataSlicer)
		{
			var inpc = dataSlicer as INotifyPropertyChanged;
			if (inpc != null)
			{
				inpc.PropertyChanged -= OnDataSlicerPropertyChanged;
			}
		}

		/// <summary>
		/// Only AcquisitionState changes matter; they start or stop the slicer through
		/// SetAcquisitionState.
		/// </summary>
		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Reflector.GetMemberName<IPWHardwareManager>(i => i.AcquisitionState)
				&& _powerWizardHardwareManager != null)
			{
				SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
			}
		}

		/// <summary>
		/// Any add, remove or reset of hardware channels re-runs harmonics channel matching.
		/// </summary>
		private void OnHardwareManagerChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			AttachChannels();
		}

		/// <summary>
		/// Channel names embed the identifier, so renaming the point renames its channels.
		/// </summary>
		private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Reflector.GetMemberName<IPWMeasurementPoint>(mp => mp.Identifier))
			{
				SetupChannels(_configSetup);
			}
		}

		/// <summary>
		/// A changed setup info renames channels and re-raises ConfigSetup. Validity is forwarded
		/// as Valid. Range and span changes go to UpdateOperationProperties, and every other
		/// property name is ignored.
		/// </summary>
		private void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ConfigSetupInfo":
					SetupChannels(_configSetup);
					NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.ConfigSetup));
					break;

				case "Valid":
					NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.Valid));
					break;

				case "AutoRangeEnabled_Voltage":
				case "AutoRangeEnabled_Current":
				case "VoltageSpan":
				case "CurrentSpan":
				case "SpeedSpan":
				case "TorqueSpan":
				case "AutoRangeEnabled_Speed":
				case "AutoRangeEnabled_Torque":
					UpdateOperationProperties();
					break;
			}
		}

		protected virtual void UpdateOperationProperties()
		{
			//Nothing in base. To be overridden...
		}

		/// <summary>
		/// Forwards changes in the registered providers as a DataSlicer change on this method.
		/// </summary>
		private void OnDataSlicerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Reflector.GetMemberName<IPWDataSlicer>(i => i.RegisteredDataProviders))
			{
				NotifyPropertyChanged(Reflector.GetMemberName<IPWMeasurementMethod>(i => i.DataSlicer));
			}
		}

		/// <summary>
		/// Does nothing once disposal has begun. The info lookup needs the restored parent chain,
		/// Construct builds the slicer and subscriptions that deserialization skipped, then pending
		/// harmonics IDs are resolved and channels renamed.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (IsDisposed || IsDisposing)
			{
				return;
			}

			_measurementMethodInfo = FindInfoByType();
			Construct();
			AttachChannels();
			SetupChannels(_configSetup);
		}

		#region ToString

		/// <summary>
		/// Produces the method name line, a blank line and the setup text if there is any, then a
		/// blank line and the optional analysis label. Each formula follows on its own tab-prefixed
		/// line, or a tab and the none text when there are none.
		/// </summary>
		public override string ToString()
		{
			string s = string.Empty;

			string separator = "\t";

			s += Resources.IDS_MEASUREMENT_METHOD + ":" + separator + ((IPWMeasurementMethod)this).MeasurementMethodInfo?.Name;

			string configString = ((IPWMeasurementMethod)this)?.ConfigSetup?.ToString();

			if (!string.IsNullOrEmpty(configString))
			{
				s += Environment.NewLine;
				s += Environment.NewLine;
				s += configString;

			}

			var optionalFormulas = ((IPWMeasurementMethod)this)?.OptionalFormulas;
			string optionalString = Resources.IDS_OPTIONAL_ANALYSIS + ":";

			if (optionalFormulas?.Count > 0)
			{
				for (int i = 0; i < optionalFormulas.Count; i++)
				{
					if (i > 0)
					{
						optionalString += Environment.NewLine;
					}
					optionalString += separator + _optionalFormulasFormatter.Convert(optionalFormulas[i]);
				}
			}
			else
			{
				optionalString += (separator + Resources.IDS_NONE);
			}

			// The label alone makes optionalString non-empty, so this section is always appended.
			if (!string.IsNullOrEmpty(optionalString))
			{
				s += Environment.NewLine;
				s += Environment.NewLine;
				s += optionalString;
			}

			return s;
		}

		/// <summary>
		/// A single converter is shared by all instances and turns each enum value into its
		/// description text.
		/// </summary>
		private static EnumDescriptionTypeConverter<PWOptionalFormulas> _optionalFormulasFormatter 
			= new EnumDescriptionTypeConverter<PWOptionalFormulas>();
		#endregion ToString
	}
}
