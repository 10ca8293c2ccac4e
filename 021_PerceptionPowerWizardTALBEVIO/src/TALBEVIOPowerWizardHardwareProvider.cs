/*
 * Builds a hardware provider, exported through MEF as IPWHardwareProvider, by joining several
 * observers and keeping read-only views of their results. The constructor creates the observers,
 * hooks their change events, then runs the mainframes handler once per collection so channels and
 * additional data providers are filled from the start. Later change notifications from the
 * mainframes, group, acquisition-state and realtime formula objects are mirrored into the local
 * collections or re-raised as this provider's own property names. Interface members mostly pass
 * straight through to those observers, and disposal unhooks every handler before disposing and
 * clearing each observer. A dictionary helper for reverse lookup by value is also included.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using DataSrcManager;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.TALBEVIO.AcquisitionSystem;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO 
{
    [Export(typeof(IPWHardwareProvider))]
    public class TALBEVIOPowerWizardHardwareProvider
		: PropertyChanged
		, IPWHardwareProvider
		, IPWAdditionalDataProvider
	{
		/// <summary>
		/// Read-only view over _channels, so consumers see its updates but cannot change the list
		/// themselves.
		/// </summary>
		private ReadOnlyObservableCollection<IPWChannel> _publicChannels;

		private MainframesObserver _mainframes;
		private TALBEVIOFormulaDatabase _FDB;
		private TALBEVIOGroupObserver _groupObserver;
		private TALBEVIOAcquisitionStateObserver _acquisitionStateObserver;
		private DataManager _dataManager;
		/// <summary>
		/// Created as a field initializer, so it exists before the constructor body hooks its
		/// PropertyChanged.
		/// </summary>
		private TALBEVIORealtimeFormulaDatabase _realtimeFDB = new TALBEVIORealtimeFormulaDatabase();
		private RangeObservableCollection<IPWDataProvider> _additionalDataProviders = new RangeObservableCollection<IPWDataProvider>();
		private ReadOnlyObservableCollection<IPWDataProvider> _publicAdditionalDataProviders;

		private RangeObservableCollection<IPWChannel> _channels = new RangeObservableCollection<IPWChannel>();

		public TALBEVIOPowerWizardHardwareProvider()
		{
			_FDB = new TALBEVIOFormulaDatabase(this);

			_publicChannels = new ReadOnlyObservableCollection<IPWChannel>(_channels);

			_acquisitionStateObserver = new TALBEVIOAcquisitionStateObserver(this);
			// The mainframes observer takes the acquisition-state observer as an argument, so that
			// observer must be created on the line above.
			_mainframes = new MainframesObserver(this, _acquisitionStateObserver); // _acquisitionStateObserver has to be initialized first
			_groupObserver = new TALBEVIOGroupObserver(this);
			_publicAdditionalDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_additionalDataProviders);

			if (_mainframes != null) _mainframes.HookPropertyChanged(OnMainframesPropertyChanged);

			// Calls the handler directly so both collections hold the mainframes' current contents
			// right away, not only after a later change notification.
			OnMainframesPropertyChanged(null, new PropertyChangedEventArgs("Channels"));
			OnMainframesPropertyChanged(null, new PropertyChangedEventArgs("AdditionalDataProviders"));

			if (_groupObserver != null) _groupObserver.HookPropertyChanged(OnGroupObserverPropertyChanged);
			if (_acquisitionStateObserver != null) _acquisitionStateObserver.HookPropertyChanged(OnTALBEVIOAcquisitionStateObserverPropertyChanged);

			if (_realtimeFDB != null) _realtimeFDB.HookPropertyChanged(OnFormulasPropertyChanged);
		}

		/// <summary>
		/// Linear search that returns the first channel which is an IGHSItem containing the given
		/// data source; channels of any other type are skipped, and null is returned when nothing
		/// matches.
		/// </summary>
		internal IPWChannel GetChannelFromDataSource(string pe)
		{
			foreach (var channel in _channels)
			{
				var talbevioChannel = channel as IGHSItem;
				if (talbevioChannel != null && talbevioChannel.ContainsDatasource(pe))
				{
					return channel;
				}
			}

			return null;
		}

		/// <summary>
		/// "Initialized" is re-raised as RealTimeFormulaDatabaseInitialized; every other name,
		/// including a null name, becomes a general RealTimeFormulaDatabase notification.
		/// </summary>
		void OnFormulasPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Initialized":
					NotifyPropertyChanged("RealTimeFormulaDatabaseInitialized");
					break;

				default:
					NotifyPropertyChanged("RealTimeFormulaDatabase");
					break;
			}
		}

		void OnMainframesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Channels":
					// Notifications are suspended around the sync and resumed after it in the same
					// case.
					_channels.SuspendNotifications();

					// Copies the mainframes' channels into a new list before syncing, so the sync
					// works from a fixed snapshot.
					var latestChannels = new List<IPWChannel>(_mainframes.Channels);
					_channels.SyncRange(latestChannels);

					_channels.ResumeNotifications();
					NotifyPropertyChanged("Channels");
					break;

				case "AdditionalDataProviders":
					_additionalDataProviders.SuspendNotifications();

					// Merges by hand so that existing items keep their place and new ones are
					// appended. For example, current [A,B,C] and latest [B,D] becomes [A,B,C,D]
					// after adding, then [B,D] after removing.
					var latestAdditionalDataProviders = new List<IPWDataProvider>(_mainframes.AdditionalDataProviders);
					
					// Add new items that's not already contained.
					foreach (var additionalDataProvider in latestAdditionalDataProviders)
					{
						if (!_additionalDataProviders.Contains(additionalDataProvider))
						{
							_additionalDataProviders.Add(additionalDataProvider);
						}
					}

					// Remove item no longer present in the new list.
					var itemsToRemove = new List<IPWDataProvider>(_additionalDataProviders);
					// Iterates a copy because removing from _additionalDataProviders while
					// enumerating it directly would throw.
					foreach (var additionalDataProvider in itemsToRemove)
					{
						if (!latestAdditionalDataProviders.Contains(additionalDataProvider))
						{
							_additionalDataProviders.Remove(additionalDataProvider);
						}
					}

					_additionalDataProviders.ResumeNotifications();
					break;
			}
		}

		/// <summary>
		/// Re-raises only the four sample-rate names under the same names; any other name is
		/// ignored.
		/// </summary>
		void OnGroupObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "AcquisitionSampleRateFast":
					NotifyPropertyChanged("AcquisitionSampleRateFast");
					break;

				case "AvailableAcquisitionSampleRatesFast":
					NotifyPropertyChanged("AvailableAcquisitionSampleRatesFast");
					break;

				case "AcquisitionSampleRateSlow":
					NotifyPropertyChanged("AcquisitionSampleRateSlow");
					break;

				case "AvailableAcquisitionSampleRatesSlow":
					NotifyPropertyChanged("AvailableAcquisitionSampleRatesSlow");
					break;
			}
		}

		void OnTALBEVIOAcquisitionStateObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "AcquisitionState":
					// When the state is Idle, group settings are pushed to every channel before
					// AcquisitionState is raised, so listeners already see the updated groups.
					if (_acquisitionStateObserver.AcquisitionState == PWAcquisitionState.Idle)
					{
						if (_groupObserver != null) _groupObserver.UpdateGroupOnAllChannels();
					}

					NotifyPropertyChanged("AcquisitionState");
					break;
			}
		}

		#region IPWHardwareProvider implementations
		/// <summary>
		/// Does nothing once disposal has cleared _mainframes.
		/// </summary>
		void IPWHardwareProvider.GenerateTrigger()
		{
			if (_mainframes != null) _mainframes.GenerateTrigger();
		}

		ReadOnlyObservableCollection<IPWChannel> IPWHardwareProvider.Channels
		{
			get { return _publicChannels; }
		}

		/// <summary>
		/// Returns a fixed string whatever hardware is connected.
		/// </summary>
		string IPWHardwareProvider.Description
		{
			get { return "TALBEVIO"; }
		}

		IPWFormulaDatabase IPWHardwareProvider.PostProcessingFormulaDatabase
		{
			get
			{
				return _FDB;
			}
		}

		IPWFormulaDatabase IPWHardwareProvider.RealTimeFormulaDatabase
		{
			get
			{
				return _realtimeFDB;
			}
		}
		
		PWAcquisitionState IPWHardwareProvider.AcquisitionState
		{
			get
			{
				return _acquisitionStateObserver.AcquisitionState;
			}

			set
			{
				_acquisitionStateObserver.AcquisitionState = value;
			}
		}

		double IPWHardwareProvider.AcquisitionSampleRateFast
		{
			get { return _groupObserver.AcquisitionSampleRateFast; }
			set { _groupObserver.AcquisitionSampleRateFast = value; }
		}

		IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesFast
		{
			get { return _groupObserver.AvailableAcquisitionSampleRatesFast; }
		}

		double IPWHardwareProvider.AcquisitionSampleRateSlow
		{
			get { return _groupObserver.AcquisitionSampleRateSlow; }
			set { _groupObserver.AcquisitionSampleRateSlow = value; }
		}

		IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesSlow
		{
			get { return _groupObserver.AvailableAcquisitionSampleRatesSlow; }
		}

		/// <summary>
		/// The DataManagerClass is created on the first call and reused afterwards; if the field is
		/// still null, the name is returned unchanged.
		/// </summary>
		void IPWHardwareProvider.MakeValidName(ref string name)
		{
			if (_dataManager == null)
				_dataManager = new DataManagerClass();

			if (_dataManager == null)
				return;

			_dataManager.MakeValidName(ref name, DataManagerValidateName.dmvnNone);
		}

		/// <summary>
		/// Reports false when the realtime database is null, as it is after disposal.
		/// </summary>
		bool IPWHardwareProvider.RealTimeFormulaDatabaseInitialized
		{
			get
			{
				if(_realtimeFDB != null)
					return ((IPWFormulaDatabase)_realtimeFDB).Initialized;

				return false;
			}
		}

		/// <summary>
		/// Handlers are unhooked before the observers are disposed, so a disposed observer cannot
		/// call back into this provider; each field is then set to null.
		/// </summary>
		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				if (_mainframes != null) _mainframes.UnhookPropertyChanged(OnMainframesPropertyChanged);
				if (_groupObserver != null) _groupObserver.UnhookPropertyChanged(OnGroupObserverPropertyChanged);
				if (_acquisitionStateObserver != null) _acquisitionStateObserver.UnhookPropertyChanged(OnTALBEVIOAcquisitionStateObserverPropertyChanged);
				if (_realtimeFDB != null) _realtimeFDB.UnhookPropertyChanged(OnFormulasPropertyChanged);

				_mainframes?.Dispose(); _mainframes = null;
				_groupObserver?.Dispose(); _groupObserver = null;
				_acquisitionStateObserver?.Dispose(); _acquisitionStateObserver = null;
				_realtimeFDB?.Dispose(); _realtimeFDB = null;
				_FDB?.Dispose(); _FDB = null;
			}

			base.DisposeInternal(disposing);
		}
		#endregion

		#region IPWAdditionalDataProvider
		ReadOnlyObservableCollection<IPWDataProvider> IPWAdditionalDataProvider.AdditionalDataProviders
		{
			get
			{
				return _publicAdditionalDataProviders;
			}
		}
		#endregion
	}

	public static class DicionaryExtensions
	{
		/// <summary>
		/// Returns the key of the first pair, in dictionary enumeration order, whose value equals
		/// val by string equality, or default(TKey) when none does. With {1:"a",2:"b"}, "b" gives 2
		/// and "z" gives 0, which cannot be told apart from a real key of 0.
		/// </summary>
		public static TKey KeyByValue<TKey>(this Dictionary<TKey, string> dict, string val)
		{
			TKey key = default(TKey);

			foreach (KeyValuePair<TKey, string> pair in dict)
			{
				if (pair.Value == val)
				{
					key = pair.Key;
					break;
				}
			}

			return key;
		}
	}
}
