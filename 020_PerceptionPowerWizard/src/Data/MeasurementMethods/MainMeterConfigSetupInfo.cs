using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/**
	 * <summary>Holds data pertaining to a main meter configuration setup.</summary>
	 * 
	 * <remarks>This needs to be added to the DataSourceManager when it runs
	 * DataSource.Validate() to make sure that if there is a change in the
	 * channel configuration in the DataSource then there is a chance to do
	 * something about it.</remarks>
	 */
	internal class MainMeterConfigSetupInfo : IPWMainMeterConfigSetupInfo, IPWMainMeterConfigSetup, IComparable
	{
		// INNER CLASSES, ENUMERATORS, DELEGATES

		// STATIC MEMBERS
		internal static MainMeterConfigSetupInfo Empty => _empty;

		/// <summary>
		/// The shared Empty instance uses the Collective id and ignores every add, so it stays with
		/// no providers.
		/// </summary>
		static MainMeterConfigSetupInfo _empty = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Collective);

		// FIELDS
		PWConfigSetupInfoId _id;
		List<IPWDataProvider> _dataProviders = new List<IPWDataProvider>();
		List<(IPWDataProvider DataProvider, string Name)> _loadIndicators = new List<(IPWDataProvider DataProvider, string Name)>();

		// PUBLIC CONSTRUCTORS
		public MainMeterConfigSetupInfo(PWConfigSetupInfoId id) { _id = id; }

		// PROPERTIES
		PWConfigSetupInfoId IPWMainMeterConfigSetupInfo.Id => _id;


		/// <summary>
		/// Ids not listed are taken as phase setups numbered from 1000; for example id 1002 gives
		/// phase 3.
		/// </summary>
		string IPWMainMeterConfigSetupInfo.Name
			=>
				_id switch
				{
					PWConfigSetupInfoId.Collective => Properties.Resources.IDS_MAINMETER_COLLECTIVE,
					PWConfigSetupInfoId.MechanicalA => Properties.Resources.IDS_MAINMETER_MECH_A,
					PWConfigSetupInfoId.MechanicalB => Properties.Resources.IDS_MAINMETER_MECH_B,
					PWConfigSetupInfoId.DC => Properties.Resources.IDS_MAINMETER_DC,
					PWConfigSetupInfoId.SinglePhase => Properties.Resources.IDS_MAINMETER_SINGLE_PHASE,
					PWConfigSetupInfoId.Efficiency => Properties.Resources.IDS_MAINMETER_EFF,
					// Anything else is the phase setup and our enumerated id value is 1000+ number
					_ => string.Format(Properties.Resources.IDS_MAINMETER_PHASE, (int)_id - (int)PWConfigSetupInfoId.Phase1 + 1)
				};

		IPWMainMeterConfigSetupInfo IPWMainMeterConfigSetup.ConfigSetupInfo => this;

		IReadOnlyList<IPWDataProvider> IPWMainMeterConfigSetupInfo.DataProviders => _dataProviders;
		/// <summary>
		/// Returns a fresh copy each call so callers cannot see later additions; DataProviders
		/// instead exposes the live list.
		/// </summary>
		IReadOnlyList<(IPWDataProvider DataProvider, string Name)> IPWMainMeterConfigSetupInfo.LoadIndicatorDataProviders => new List<(IPWDataProvider DataProvider, string Name)>(_loadIndicators);

		// PUBLIC METHODS
		internal void AddDataProvider(IPWDataProvider dataProvider) { if (this == _empty) return;  _dataProviders.Add(dataProvider); }
		/// <summary>
		/// The check is by reference via the Equals override, so any instance with the Collective
		/// id also counts as empty here.
		/// </summary>
		internal void AddLoadIndicator(IPWDataProvider dataProvider, string name) { if (this == _empty) return; _loadIndicators.Add((dataProvider, name)); }

		// PRIVATE METHODS
		// IMPLEMENTED INTERFACES
		int IComparable.CompareTo(object obj)
		{
			var rld = 0;
			// Anything that is not this type, including null, sorts before this one.
			if (obj is MainMeterConfigSetupInfo other)
			{
				rld = _id.CompareTo(other._id);
			}
			else
			{
				rld = -1;
			}
			return rld;
		}

		/// <summary>
		/// The null-conditional never triggers since this is never null; the result comes entirely
		/// from the IComparable implementation.
		/// </summary>
		private int CompareTo(MainMeterConfigSetupInfo other) { IComparable thisAsIComparable = this; return thisAsIComparable?.CompareTo(other) ?? -1; }

		/// <summary>
		/// Equality depends only on the id, so two setups with different providers but the same id
		/// are equal.
		/// </summary>
		public override bool Equals(object obj) =>
			CompareTo(obj as MainMeterConfigSetupInfo) == 0;

		/// <summary>
		/// Hashes the id alone to stay consistent with Equals.
		/// </summary>
		public override int GetHashCode() =>
			_id.GetHashCode();
	}
}
