/*
 * Represents one component in a diagram: a named block with input and output connectors, images, a
 * location and a live layout setup holding display and meter data provider selections. The block
 * owns a data slicer, built from the hardware manager, which it starts and stops as the manager's
 * acquisition state changes. After deferred edits end, and whenever the manager's additional
 * providers change, it reconciles the slicer's registered notifiers against its enabled
 * measurement points and the manager's temperature, CAN and async calculated providers. It then
 * refreshes the selections. Names are kept unique among the diagram's blocks, and state is saved
 * and restored through ISerializable keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.DataHandling;
using d = Perception.PowerWizard.Interfaces.DataProviderHelper;

namespace Perception.PowerWizard.Data
{
	[Serializable]
	public class Block : PropertyChanged, IPWBlock, IPWBlockLocation, IPWDisplaySetup, IPWMeterSetup, IPWLiveLayoutSetup, IPWDataProvidersSource, ISerializable, IPWDisposing
	{
		private byte[] _smallImage;
		private byte[] _largeImage;
		private IPWDiagram _diagram;
		private string _name = string.Empty;
		private LiveLayoutSetup _setup;
		private Tuple<int, int> _location;
		private ObservableCollection<IPWBlockConnector> _inputs = new ObservableCollection<IPWBlockConnector>();
		private ObservableCollection<IPWBlockConnector> _outputs = new ObservableCollection<IPWBlockConnector>();
		private IPWDataSlicer _dataSlicer;
		private IPWHardwareManager _powerWizardHardwareManager;
		/// <summary>
		/// True means the meter selection should be seeded from its initial providers on the next
		/// UpdateDataProviders call with allowInit; it stays true while seeding selects nothing and
		/// is set back to true when both connector collections become empty.
		/// </summary>
		private bool _initMeterDataProvidersSetup = true;
		/// <summary>
		/// Same rule as _initMeterDataProvidersSetup, applied to the display selection.
		/// </summary>
		private bool _initDisplayDataProvidersSetup = true;

		// used on serialization
		private const string BLOCK_NAME = "Component";
		private const string serSmallImage = "Block.SmallImage";
		private const string serLargeImage = "Block.LargeImage";
		private const string serDiagram = "Block.Diagram";
		private const string serName = "Block.Name";
		private const string serInputs = "Block.Inputs";
		private const string serOutputs = "Block.Outputs";
		private const string serLocation = "Block.Location";
		private const string serPrefix = "Block.";
		private const string serPowerWizardHardwareManager = "Block.PowerWizardHardwareManager";
		private const string serInitMeterDataProvidersSetup = "Block.InitMeterDataProvidersSetup";
		private const string serInitDisplayDataProvidersSetup = "Block.InitDisplayDataProvidersSetup";

		/// <summary>
		/// Shared by every block and incremented once per block built by the public constructor, so
		/// default names run Component1, Component2 and so on; disposal never lowers it and
		/// deserialization does not touch it.
		/// </summary>
		internal static int s_NameCounter = 1;

		internal Block(IPWDiagram diagram, IPWHardwareManager powerWizardHardwareManager)
		{
			// The diagram must be set first, because SetName reads the diagram's hardware manager
			// and its block list to validate the name and make it unique.
			SetDiagram(diagram);
			SetName($"{BLOCK_NAME}{s_NameCounter++}");
			// this has to be done after the name is set
			_setup = new LiveLayoutSetup(this);
			// The manager is hooked before Construct runs, because Construct builds the slicer
			// from this field and applies the manager's current acquisition state.
			SetPowerWizardHardwareManager(powerWizardHardwareManager);
			Construct();
			HookConnectors();
		}

		#region IPWBlock implementation

		byte[] IPWBlock.LargeImage
		{
			get
			{
				return _largeImage;
			}

			set
			{
				_largeImage = value;
				NotifyPropertyChanged(nameof(IPWBlock.LargeImage));
			}
		}

		byte[] IPWBlock.SmallImage
		{
			get
			{
				return _smallImage;
			}

			set
			{
				_smallImage = value;
				NotifyPropertyChanged(nameof(IPWBlock.SmallImage));
			}
		}

		IPWDiagram IPWBlock.Diagram
		{
			get
			{
				return _diagram;
			}
		}

		string IPWBlock.Name
		{
			get
			{
				return _name;
			}

			set
			{
				// SetName can still alter the value through MakeValidName and the uniqueness
				// suffix, so the stored name may differ from the one assigned.
				if (_name != value)
				{
					SetName(value);
				}
			}
		}

		ObservableCollection<IPWBlockConnector> IPWBlock.Inputs
		{
			get
			{
				return _inputs;
			}
		}

		ObservableCollection<IPWBlockConnector> IPWBlock.Outputs
		{
			get
			{
				return _outputs;
			}
		}

		/// <summary>
		/// Builds a new list on each read, with inputs first and then outputs, so later changes to
		/// either collection do not show in the returned snapshot; after disposal both fields are
		/// null and this returns null.
		/// </summary>
		ReadOnlyCollection<IPWBlockConnector> IPWBlock.InAndOutputs
		{
			get
			{
				if (_inputs == null || _outputs == null)
				{
					return null;
				}
				List<IPWBlockConnector> tmp = new List<IPWBlockConnector>(_inputs);
				tmp.AddRange(_outputs);
				return tmp.AsReadOnly();
			}
		}
		#endregion

		#region IPWBlockLocation implementation
		Tuple<int, int> IPWBlockLocation.Location
		{
			get
			{
				return _location;
			}

			set
			{
				// Tuple does not overload !=, so this compares references; assigning a new tuple
				// with equal values still raises the notification.
				if (_location != value)
				{
					_location = value;
					NotifyPropertyChanged(nameof(IPWBlockLocation.Location));
				}
			}
		}
		#endregion

		IPWDataSlicer IPWBlock.DataSlicer
		{
			get
			{
				return _dataSlicer;
			}
		}

		void IPWBlock.BeginDefer()
		{
			foreach (IPWBlockConnector connector in _inputs)
			{
				connector?.MeasurementPoint?.BeginDefer();
			}
			foreach (IPWBlockConnector connector in _outputs)
			{
				if (connector == null) { continue; }
				connector.MeasurementPoint?.BeginDefer();
			}
		}

		/// <summary>
		/// Ends deferral on every measurement point, then reconciles providers with allowInit true,
		/// which is the only path shown here that can seed initial display and meter selections.
		/// </summary>
		void IPWBlock.EndDefer()
		{
			foreach (IPWBlockConnector connector in _inputs)
			{
				connector?.MeasurementPoint?.EndDefer();
			}
			foreach (IPWBlockConnector connector in _outputs)
			{
				if (connector == null) { continue; }
				connector.MeasurementPoint?.EndDefer();
			}
			UpdateDataProviders(true);
		}

		#region private
		private void Construct()
		{
			// Creates a new slicer on each call; if the manager does not implement
			// IPWAdditionalDataProvider, the slicer receives null.
			_dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);

			if (_powerWizardHardwareManager != null)
			{
				// Applying the current state here means a block created or restored while
				// acquisition is already running starts its slicer immediately.
				SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
			}
		}

		private IPWHardwareManager GetHardwareManager()
		{
			// Resolves the manager through the diagram's setup rather than the
			// _powerWizardHardwareManager field, and returns null when the diagram or its setup is
			// missing.
			return _diagram == null || _diagram?.PowerWizardSetup == null ? null : _diagram.PowerWizardSetup.PowerWizardHardwareManager;
		}

		private void SetName(string value)
		{
			// MakeValidName may rewrite value through ref before the uniqueness check, so the
			// suffix is added to the already validated name.
			IPWHardwareManager pwMgr = GetHardwareManager();
			if (pwMgr != null)
			{
				pwMgr.MakeValidName(ref value);
			}
			_name = GetUniqueName(value);
			NotifyPropertyChanged(nameof(IPWBlock.Name));
		}

		/// <summary>
		/// Example: if "Pump07" is taken, GetNameAndNumber yields base "Pump", number 7 and 2
		/// digits; the base becomes "Pump_" and the format "00", giving "Pump_08", or "Pump_09" and
		/// so on until a free name is found.
		/// </summary>
		private string GetUniqueName(string name)
		{
			// Blank or whitespace names fall back to "Component"; if that name is taken, it has no
			// digits, so the format is empty and the loop produces "Component_1", "Component_2"
			// and so on.
			if (string.IsNullOrWhiteSpace(name))
			{
				name = BLOCK_NAME;
			}
			ObservableCollection<IPWBlock> blocks = _diagram?.Blocks;
			if (blocks == null)
			{
				return name;
			}
			IReadOnlyList<IPWBlock> items = new List<IPWBlock>(blocks);
			if (items == null)
			{
				return name;
			}
			if (IsUniqueName(name, items))
			{
				return name;
			}
			GetNameAndNumber(name, out string baseName, out int seqNumber, out int digits);
			// A base that already ends in "_", such as "Pump_3", is not given a second underscore,
			// so the next candidate is "Pump_4".
			if (!baseName.EndsWith("_"))
			{
				baseName += "_";
			}
			int i = seqNumber;
			string format = string.Empty;
			for (int j = 0; j < digits; j++)
			{
				format += "0";
			}

			// The first test repeats the check already known to fail, so at least one increment
			// always happens before a candidate is accepted.
			while (!IsUniqueName(name, items))
			{
				i++;
				name = baseName + i.ToString(format);
			}
			return name;
		}

		/// <summary>
		/// Scans backward over the trailing run of digits. For an all-digit name such as "123", the
		/// loop never reaches the else branch, so baseName stays "123" and seqNumber is 123. If the
		/// digit run is too long to parse as int, seqNumber stays 0 while digits still counts the
		/// run.
		/// </summary>
		private void GetNameAndNumber(string fullName, out string baseName, out int seqNumber, out int digits)
		{
			seqNumber = 0;
			baseName = fullName;
			digits = 0;
			string number = string.Empty;
			for (int i = fullName.Length - 1; i >= 0; i--)
			{
				if (char.IsDigit(fullName[i]))
				{
					number = fullName[i].ToString() + number;
					digits++;
				}
				else
				{
					baseName = fullName.Substring(0, i + 1);
					break;
				}
			}
			if (int.TryParse(number, out int value))
			{
				seqNumber = value;
			}
		}

		/// <summary>
		/// Tests whether no other block in the list already uses the proposed name
		/// </summary>
		/// <param name="name">Proposed name to test</param>
		/// <param name="blocks">existing blocks</param>
		/// <returns>true if name is unique</returns>
		private bool IsUniqueName(string name, IReadOnlyList<IPWBlock> blocks)
		{
			foreach (IPWBlock block in blocks)
			{
				// The block itself is skipped, so keeping its current name counts as unique; the
				// comparison is ordinal and case-sensitive.
				if (block != this && string.Equals(block.Name, name))
				{
					return false;
				}
			}
			return true;
		}

		private void SetDiagram(IPWDiagram diagram)
		{
			_diagram = diagram;
		}

		private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			// Unhooking the old manager before storing the new one keeps handlers from being
			// attached twice; passing null only unhooks, and the existing slicer is not rebuilt
			// here.
			UnhookPowerWizardChannelManager(_powerWizardHardwareManager);
			_powerWizardHardwareManager = powerWizardHardwareManager;
			HookPowerWizardChannelManager(_powerWizardHardwareManager);
		}

		/// <summary>
		/// Idle halts the slicer. Preview, Record and Paused refresh its timeout from the averager
		/// preferences before starting it. Any other state leaves the slicer as it is.
		/// </summary>
		private void SetAcquisitionState(PWAcquisitionState acquisitionState)
		{
			switch (acquisitionState)
			{
				case PWAcquisitionState.Idle:
					{
						_dataSlicer?.Stop();
					}
					break;
				case PWAcquisitionState.Preview:
				case PWAcquisitionState.Record:
				case PWAcquisitionState.Paused:
					{
						if (_dataSlicer != null)
						{
							// The timeout is read from the averager preferences on each start, so
							// preference changes take effect at the next state change into an
							// active state.
							_dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
							_dataSlicer.Start();
						}
					}
					break;
			}
		}

		/// <summary>
		/// Reconciles the slicer's registrations in one pass: each candidate already registered
		/// goes into currentProviderNotifiers, and each unregistered candidate goes into
		/// newDataNotifiers. Anything registered that is not a current candidate is then removed.
		/// Example: with A and B registered and candidates A and C, C is registered and B is
		/// unregistered. Nothing happens when the slicer or its registered list is null.
		/// </summary>
		private void UpdateDataSlicerRegistration()
		{
			IReadOnlyList<IPWDataNotifier> registeredDataNotifiers = _dataSlicer?.RegisteredDataNotifiers;
			if (registeredDataNotifiers == null)
			{
				return;
			}
			List<IPWDataNotifier> currentProviderNotifiers = new List<IPWDataNotifier>();
			List<IPWDataNotifier> newDataNotifiers = new List<IPWDataNotifier>();

			// add all connections and the data slicers
			foreach (IPWBlockConnector connector in _inputs)
			{
				IPWMeasurementPoint mp = connector?.MeasurementPoint;
				// Disabled measurement points contribute no candidate, so a notifier registered
				// for one is unregistered on this pass.
				if (mp != null && mp.Enabled)
				{
					IPWDataSlicer dataSlicer = mp?.MeasurementMethod?.DataSlicer;
					if (dataSlicer is IPWDataNotifier notifier && dataSlicer != null)
					{
						// A connector's slicer counts only while it has notifiers of its own
						// registered; otherwise it is skipped and, if it was registered here,
						// removed.
						if (dataSlicer.RegisteredDataNotifiers?.Count > 0)
						{
							if (!d.PresentInList(notifier, registeredDataNotifiers))
							{
								newDataNotifiers.Add(notifier);
							}
							else
							{
								currentProviderNotifiers.Add(notifier);
							}
						}
					}
				}
			}
			// add all connections and the data slicers
			foreach (IPWBlockConnector connector in _outputs)
			{
				IPWMeasurementPoint mp = connector?.MeasurementPoint;
				if (mp != null && mp.Enabled)
				{
					IPWDataSlicer dataSlicer = mp?.MeasurementMethod?.DataSlicer;
					if (dataSlicer is IPWDataNotifier notifier && dataSlicer != null)
					{
						if (dataSlicer.RegisteredDataNotifiers?.Count > 0)
						{
							if (!d.PresentInList(notifier, registeredDataNotifiers))
							{
								newDataNotifiers.Add(notifier);
							}
							else
							{
								currentProviderNotifiers.Add(notifier);
							}
						}
					}
				}
			}
			IReadOnlyList<IPWDataProvider> tprovider = d.GetTemperatureDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
			if (tprovider != null)
			{
				foreach (IPWDataNotifier notifier in tprovider)
				{
					if (notifier != null)
					{
						if (!d.PresentInList(notifier, registeredDataNotifiers))
						{
							newDataNotifiers.Add(notifier);
						}
						else
						{
							currentProviderNotifiers.Add(notifier);
						}
					}
				}
			}

			IReadOnlyList<IPWDataProvider> cprovider = d.GetCANDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
			if (cprovider != null)
			{
				foreach (IPWDataNotifier notifier in cprovider)
				{
					if (notifier != null)
					{
						if (!d.PresentInList(notifier, registeredDataNotifiers))
						{
							newDataNotifiers.Add(notifier);
						}
						else
						{
							currentProviderNotifiers.Add(notifier);
						}
					}
				}
			}
			IReadOnlyList<IPWDataProvider> rprovider = d.GetRTFDBDataProviders(_powerWizardHardwareManager as IPWAdditionalDataProvider);
			if (rprovider != null)
			{
				foreach (IPWDataProvider pro in rprovider)
				{
					// Only RTFDB providers of type Calculated_async are candidates; other RTFDB
					// types are never registered by this method.
					if (pro.DataType == PWDataType.Calculated_async)
					{
						IPWDataNotifier notifier = pro as IPWDataNotifier;
						if (notifier != null)
						{
							if (!d.PresentInList(notifier, registeredDataNotifiers))
							{
								newDataNotifiers.Add(notifier);
							}
							else
							{
								currentProviderNotifiers.Add(notifier);
							}
						}
					}
				}
			}
			// toRemove is built before any registration runs, so notifiers added in this pass are
			// never also unregistered in it.
			List<IPWDataNotifier> toRemove = new List<IPWDataNotifier>();
			foreach(IPWDataNotifier x in registeredDataNotifiers)
			{
				if (!currentProviderNotifiers.Contains(x))
				{
					toRemove.Add(x);
				}
			}

			// add them to the data slicer
			foreach (IPWDataNotifier provider in newDataNotifiers)
			{
				_dataSlicer?.RegisterDataNotifier(provider);
			}

			//Remove them from the data slicer
			foreach (IPWDataNotifier provider in toRemove)
			{
				_dataSlicer?.UnregisterDataNotifier(provider);
			}
		}

		private IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
		{
			return d.GetAvailableAsyncPowerWizardDataProvidersFromSlicer(_dataSlicer);
		}

		private void UpdateMeterPowerWizardDataProviders(bool allowInit)
		{
			// Seeding runs only when allowed and still pending; if seeding leaves the selection
			// empty, the flag stays true so a later call tries again.
			if (allowInit && _initMeterDataProvidersSetup)
			{
				_setup.MeterDataProvidersSetup.SetInitialDataProviders();
				_initMeterDataProvidersSetup = _setup.MeterDataProvidersSetup.SelectedDataProviders.Count == 0;
			}
			d.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableMeterPowerWizardDataProviders());
            d.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());

        }

		private IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
		{
			return d.GetAvailableSignalPowerWizardDataProvidersFromSlicer(_dataSlicer);
		}

		private void UpdateDisplayPowerWizardDataProviders(bool allowInit)
		{
			if (allowInit && _initDisplayDataProvidersSetup)
			{
				_setup.DisplayDataProvidersSetup.SetInitialDataProviders();
				_initDisplayDataProvidersSetup = _setup.DisplayDataProvidersSetup.SelectedDataProviders.Count == 0;
			}
			d.UpdatePowerWizardDataProviders(_setup.DisplayDataProvidersSetup.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());
		}

		internal void UpdatePowerWizardDataProvidersGroup(string oldGroupName, string newGroupName, bool notifyParent)
		{
			// Renames the group in both selections; only when _diagram is the concrete Diagram
			// type, and notifyParent is set, is the diagram told about the rename.
			d.UpdatePowerWizardDataProvidersGroup(_setup.DisplayDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
			d.UpdatePowerWizardDataProvidersGroup(_setup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
			if (notifyParent)
			{
				(_diagram as Diagram)?.UpdatePowerWizardDataProvidersGroup(this, oldGroupName, newGroupName);
			}
		}

		private void UpdateDataProviders(bool allowInit)
		{
			// Registration is reconciled first, because the available display and meter lists are
			// read back from the slicer's state.
			UpdateDataSlicerRegistration();
			UpdateDisplayPowerWizardDataProviders(allowInit);
			UpdateMeterPowerWizardDataProviders(allowInit);
			// Both available lists are recomputed on read, so raising these notifications makes
			// bound views fetch fresh lists.
			NotifyPropertyChanged(nameof(IPWDataProvidersSource.AvailableAsyncDataProviders));
			NotifyPropertyChanged(nameof(IPWDataProvidersSource.AvailableSignalDataProviders));
		}
		#endregion private

		#region IPWDisplaySetup implementation

		bool IPWDisplaySetup.Overlapped
		{
			get
			{
				return _setup.SetupOverlapped;
			}

			set
			{
				if (_setup.SetupOverlapped != value)
				{
					_setup.SetupOverlapped = value;
					NotifyPropertyChanged(nameof(IPWDisplaySetup.Overlapped));
				}
			}
		}

		bool IPWDisplaySetup.ShowGrid
		{
			get
			{
				return _setup.SetupShowGrid;
			}

			set
			{
				if (_setup.SetupShowGrid != value)
				{
					_setup.SetupShowGrid = value;
					NotifyPropertyChanged(nameof(IPWDisplaySetup.ShowGrid));
				}
			}
		}

		IPWDataProvidersSetup IPWDisplaySetup.DataProvidersSetup
		{
			get
			{
				// _setup is null after disposal; this getter is the only setup accessor that
				// checks for that, and it returns null.
				return _setup?.DisplayDataProvidersSetup;
			}
		}
		#endregion

		#region IPWLiveLayoutSetup implementation

		double IPWLiveLayoutSetup.Splitter1Distance
		{
			get
			{
				return _setup.Splitter1Distance;
			}

			set
			{
				if (_setup.Splitter1Distance != value)
				{
					_setup.Splitter1Distance = value;
					NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter1Distance));
				}
			}
		}

		double IPWLiveLayoutSetup.Splitter2Distance
		{
			get
			{
				return _setup.Splitter2Distance;
			}

			set
			{
				if (_setup.Splitter2Distance != value)
				{
					_setup.Splitter2Distance = value;
					NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter2Distance));
				}
			}
		}

		PWLiveLayoutSetupType IPWLiveLayoutSetup.LiveLayoutSetup
		{
			get
			{
				return _setup.LiveLayoutSetupType;
			}

			set
			{
				if (_setup.LiveLayoutSetupType != value)
				{
					_setup.LiveLayoutSetupType = value;
					NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.LiveLayoutSetup));
				}
			}
		}
		#endregion

		#region IPWDisposing implementation
		/// <summary>
		/// Raised at the start of DisposeInternal, while the connectors, slicer and setup still
		/// exist, so handlers can still read the block.
		/// </summary>
		private event EventHandler _disposing;

		event EventHandler IPWDisposing.Disposing
		{
			add
			{
				_disposing += value;
			}

			remove
			{
				_disposing -= value;
			}
		}

		private void NotifyDisposing()
		{
			_disposing?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region IPWDataProvidersSource implementation
		/// <summary>
		/// Recomputed from the slicer on every read rather than cached.
		/// </summary>
		IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableAsyncDataProviders
		{
			get
			{
				return GetAvailableMeterPowerWizardDataProviders();
			}
		}

		IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableSignalDataProviders
		{
			get
			{
				return GetAvailableDisplayPowerWizardDataProviders();
			}
		}
		#endregion

		#region IPWMeterSetup implementation

		IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup
		{
			get
			{
				return _setup.MeterDataProvidersSetup;
			}
		}

		PWMeterStyles IPWMeterSetup.MeterStyle
		{
			get
			{
				return _setup.MeterStyle;
			}

			set
			{
				if (_setup.MeterStyle != value)
				{
					_setup.MeterStyle = value;
					NotifyPropertyChanged(nameof(IPWMeterSetup.MeterStyle));
				}
			}
		}

		int IPWMeterSetup.NumberOfColumns
		{
			get
			{
				return _setup.NumberOfColumns;
			}

			set
			{
				if (_setup.NumberOfColumns != value)
				{
					_setup.NumberOfColumns = value;
					NotifyPropertyChanged(nameof(IPWMeterSetup.NumberOfColumns));
				}
			}
		}

		bool IPWMeterSetup.ShowAll
		{
			get
			{
				return _setup.ShowAllMeters;
			}

			set
			{
				if (_setup.ShowAllMeters != value)
				{
					_setup.ShowAllMeters = value;
					NotifyPropertyChanged(nameof(IPWMeterSetup.ShowAll));
				}
			}
		}

		string IPWMeterSetup.LinkedDisplayName
		{
			get
			{
				return _setup.LinkedDisplayName;
			}

			set
			{
				if (_setup.LinkedDisplayName != value)
				{
					_setup.LinkedDisplayName = value;
					NotifyPropertyChanged(nameof(IPWMeterSetup.LinkedDisplayName));
				}
			}
		}
		#endregion
		#region Serialization
		/// <summary>
		/// Restores the name as stored, without MakeValidName, the uniqueness check or the name
		/// counter; the connector lists are read back as List values and wrapped in new observable
		/// collections.
		/// </summary>
		protected Block(SerializationInfo info, StreamingContext context)
		{
			_diagram = SerializationHelper.GetValue<IPWDiagram>(info, serDiagram, _diagram);
			_name = SerializationHelper.GetValue<string>(info, serName, _name);

			List<IPWBlockConnector> ins = SerializationHelper.GetValue<List<IPWBlockConnector>>(info, serInputs, new List<IPWBlockConnector>());
			_inputs = new ObservableCollection<IPWBlockConnector>(ins);
			List<IPWBlockConnector> outs = SerializationHelper.GetValue<List<IPWBlockConnector>>(info, serOutputs, new List<IPWBlockConnector>());
			_outputs = new ObservableCollection<IPWBlockConnector>(outs);

			_smallImage = SerializationHelper.GetValue<byte[]>(info, serSmallImage, null);
			_largeImage = SerializationHelper.GetValue<byte[]>(info, serLargeImage, null);
			_location = SerializationHelper.GetValue<Tuple<int, int>>(info, serLocation, new Tuple<int, int>(0, 0));

			// setup
			_setup?.Dispose();
			_setup = new LiveLayoutSetup(this);
			_setup.ShowAllMeters = false;
			_setup.Deserialize(serPrefix, info, context);

			// hardware manager and channels
			_powerWizardHardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serPowerWizardHardwareManager, _powerWizardHardwareManager);
			// Only the manager's events are hooked here; the manager is not replaced through
			// SetPowerWizardHardwareManager, since nothing is hooked yet on a fresh instance.
			HookPowerWizardChannelManager(_powerWizardHardwareManager);
			// The helper is given false as the fallback, so a block restored without these entries
			// does not seed initial selections.
			_initMeterDataProvidersSetup = SerializationHelper.GetValue<bool>(info, serInitMeterDataProvidersSetup, false);
			_initDisplayDataProvidersSetup = SerializationHelper.GetValue<bool>(info, serInitDisplayDataProvidersSetup, false);

			// Runs after the manager is restored, so the new slicer is built from the restored
			// manager and started when acquisition is active.
			Construct();
		}

		/// <summary>
		/// Keys and stored types must match those read by the serialization constructor; the
		/// connectors are written as List values because that constructor reads them back as List.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Use the AddValue method to specify serialized values.
			info.AddValue(serDiagram, _diagram, typeof(IPWDiagram));
			info.AddValue(serName, _name, typeof(string));

			List<IPWBlockConnector> ins = new List<IPWBlockConnector>(_inputs);
			info.AddValue(serInputs, ins, typeof(List<IPWBlockConnector>));
			List<IPWBlockConnector> outs = new List<IPWBlockConnector>(_outputs);
			info.AddValue(serOutputs, outs, typeof(List<IPWBlockConnector>));

			info.AddValue(serLocation, _location, typeof(Tuple<int, int>));

			info.AddValue(serSmallImage, _smallImage, typeof(byte[]));
			info.AddValue(serLargeImage, _largeImage, typeof(byte[]));

			// setup
			_setup.Serialize(serPrefix, info, context);

			// hardware manager and channels
			info.AddValue(serPowerWizardHardwareManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));
			info.AddValue(serInitMeterDataProvidersSetup, _initMeterDataProvidersSetup, typeof(bool));
			info.AddValue(serInitDisplayDataProvidersSetup, _initDisplayDataProvidersSetup, typeof(bool));
		}
		#endregion serialization

		#region IDispose implementation

		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				// Listeners are notified first, while the block is still intact; the rest of the
				// steps below rely on this order.
				NotifyDisposing();
				// Connector handlers are removed before the collections are cleared, so the Clear
				// calls cannot run OnBlockConnectorCollectionChanged on a block being torn down.
				UnhookConnectors();
				// Detaching the manager removes the acquisition and provider handlers before the
				// slicer is disposed, so no state change can restart it.
				SetPowerWizardHardwareManager(null);

				_inputs?.Dispose();
				_inputs?.Clear();
				_inputs = null;

				_outputs?.Dispose();
				_outputs?.Clear();
				_outputs = null;

				_dataSlicer?.Dispose();
				_dataSlicer = null;

				SetDiagram(null);
				_setup?.Dispose();
				_setup = null;
			}
			base.DisposeInternal(disposing);
		}
		#endregion IDispose implementation

		#region HardwareManager
		private void HookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged pwcm)
			{
				// The handler watches the acquisition state; the additional providers' collection
				// handler below triggers provider reconciliation.
				pwcm.PropertyChanged += new PropertyChangedEventHandler(OnPowerWizardHardwareManagerPropertyChanged);
			}
			INotifyCollectionChanged additionalDataProviders = (powerWizardHardwareManager as IPWAdditionalDataProvider)?.AdditionalDataProviders;
			if (additionalDataProviders != null)
			{
				additionalDataProviders.CollectionChanged += new NotifyCollectionChangedEventHandler(OnAdditionalDataProvidersCollectionChanged);
			}
		}

		private void UnhookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged pwcm)
			{
				// A new delegate over the same target and method compares equal, so this removes
				// the handler added in HookPowerWizardChannelManager.
				pwcm.PropertyChanged -= new PropertyChangedEventHandler(OnPowerWizardHardwareManagerPropertyChanged);
			}
			INotifyCollectionChanged additionalDataProviders = (powerWizardHardwareManager as IPWAdditionalDataProvider)?.AdditionalDataProviders;
			if (additionalDataProviders != null)
			{
				additionalDataProviders.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnAdditionalDataProvidersCollectionChanged);
			}
		}
		#endregion

		#region Connectors
		private void HookConnectors()
		{
			if (_inputs != null)
			{
				_inputs.CollectionChanged += new NotifyCollectionChangedEventHandler(OnBlockConnectorCollectionChanged);
			}
			if (_outputs != null)
			{
				_outputs.CollectionChanged += new NotifyCollectionChangedEventHandler(OnBlockConnectorCollectionChanged);
			}
		}

		private void UnhookConnectors()
		{
			if (_inputs != null)
			{
				_inputs.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnBlockConnectorCollectionChanged);
			}
			if (_outputs != null)
			{
				_outputs.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnBlockConnectorCollectionChanged);
			}
		}
		#endregion

		#region Events
		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every other manager property change is ignored.
			if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState) && _powerWizardHardwareManager != null)
			{
				SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
			}
		}

		private void OnAdditionalDataProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// allowInit is false, so a change in the manager's providers re-registers notifiers
			// and updates selections but never seeds initial ones.
			UpdateDataProviders(false);
		}

		private void OnBlockConnectorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only when both collections are empty are the flags reset, so the next EndDefer seeds
			// fresh selections; this handler does not itself update providers.
			if (_inputs?.Count == 0)
			{
				if (_outputs?.Count == 0)
				{
					_initMeterDataProvidersSetup = true;
					_initDisplayDataProvidersSetup = true;
				}
			}
		}
		#endregion
	}
}
