using System;
using System.ComponentModel;
using System.Drawing;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.UserVariables;
using RecordingInterface;

namespace Perception.PowerWizard
{
	/// <summary>
	/// Provide the link between the meter and the client
	/// </summary>
	internal class DataConsumerMeterDataSource : PropertyChanged
	{
		#region PublicMembers
		/// <summary>
		/// events that are forwarded from the inner source
		/// </summary>
		internal event EventHandler DataSoureChanged;
		#endregion

		#region Constructors
		/// <summary>
		/// The value consumer is created before the user data source exists, which is why
		/// OnValuePropertyChanged checks for a null data source.
		/// </summary>
		public DataConsumerMeterDataSource(IPWDataAverager averager, IPWDataProvider dataProvider, string identifier,IPWFrozen powerWizardFrozen)
		{
			this._originalDataProvider = dataProvider; // the one from the UDS-Module
			this._identifier = identifier;

			// create the new data source interface
			this._value = new DataConsumerNumericalValue(averager, dataProvider, powerWizardFrozen);
            this._value.HookPropertyChanged(this.OnValuePropertyChanged);

			this.HookDataProvider(this._originalDataProvider);

			this.CreateDataSource(_originalDataProvider, _identifier);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Every change of the averaged value is copied into the user data source, so the published
		/// variable tracks the meter.
		/// </summary>
		private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this._dataSource != null)
			{
				this._dataSource.Value = this._value.Value;
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void DisposeInternal(bool disposing)
		{
			// The provider is unhooked first so that a Name or SignalType change during teardown
			// cannot recreate a data source after it has been deleted.
			if (disposing)
			{
				UnhookDataProvider(this._originalDataProvider);
				this._originalDataProvider = null;

				this._value.UnhookPropertyChanged(this.OnValuePropertyChanged);
				this._value.Dispose();
				this._value = null;

				// This removes the published user variable from UserDataSources.
				DeleteDataSource();

				this.DataSoureChanged = null;
			}

			base.DisposeInternal(disposing);
		}
		#endregion

		#region Properties
        /// <summary>
        /// database name of the wrapped data source
        /// </summary>
        internal string DataSourceName
        {
            get
            {
                return this._dataSource?.PoolName;
            }
        }


        /// <summary>
        /// UserName of the wrapped data source
        /// </summary>
        internal string Name
        {
            get { return this._dataSource?.Name; }
            set
            {
                if (this._dataSource != null)
                    this._dataSource.Name = value;
            }
        }


        /// <summary>
        /// the unit of measure
        /// </summary>
        internal string Units
        {
            get
            {
                return this._originalDataProvider?.Units;
            }
        }


        /// <summary>
        /// the name of the data provider
        /// </summary>
        internal string DataProviderName
        {
            get
            {
                return this._originalDataProvider?.Name;
            }
        }

		internal string Identifier
		{
			get
			{
				return _identifier;
			}
		}

		/// <summary>
		/// The current value of this meter
		/// </summary>
		internal double Value
		{
			get
			{
				// NaN is returned when no data source was created, which happens when the provider
				// has no name.
				if (this._dataSource == null)
				{
					return Double.NaN;
				}

				return this._dataSource.Value;
			}
		}

        internal IPWDataProvider DataProvider
        {
            get
            {
                return this._originalDataProvider;
            }
        }

		internal string NumberFormatting
        {
            get
            {
                return this._originalDataProvider?.NumberFormatting;
            }
            set
            {
                if (this._originalDataProvider != null)
                this._originalDataProvider.NumberFormatting = value;
            }
        }

		internal DataProviderProperties Properties
        {
            get
            {
                return this._originalDataProvider?.Properties;
            }
            set
            {
                if (this._originalDataProvider != null)
                this._originalDataProvider.Properties = value;
            }
        }

		/// <summary>
		/// the color(from the underlying data provider)
		/// </summary>
		internal Color Color
		{
			get 
			{ 
				if (this._originalDataProvider == null)
				{
					// Red is the fallback colour when there is no provider.
					return Color.Red;
				}
				return this._originalDataProvider.Color; 
			}
		}

		/// <summary>
		/// the data provider from the UDS-Module
		/// </summary>
		internal IPWDataProvider OriginalDataProvider
		{
			get { return this._originalDataProvider; }
		}
		#endregion

		#region Methods

		private void HookDataProvider(IPWDataProvider dataProvider)
		{
			INotifyPropertyChanged item = dataProvider as INotifyPropertyChanged;
			if (item != null)
			{
				item.PropertyChanged += OnDataProviderPropertyChanged;
			}
		}

		private void UnhookDataProvider(IPWDataProvider dataProvider)
		{
			INotifyPropertyChanged item = dataProvider as INotifyPropertyChanged;
			if (item != null)
			{
				item.PropertyChanged -= OnDataProviderPropertyChanged;
			}
		}


		private void OnDataProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// A Name or SignalType change rebuilds the data source under a new database ID.
				// DataSoureChanged tells listeners that Path and Name have changed.
				case "Name":
				case "SignalType":
					this.UpdateDataSource();
					if (this.DataSoureChanged != null)
					{
						this.DataSoureChanged(this, EventArgs.Empty);
					}
					break;

				case "NumberFormatting":
					if (this._dataSource != null && this._originalDataProvider != null)
					{
                        this._dataSource.SetNumberFormatting(this._originalDataProvider.NumberFormatting);
                        this.NotifyPropertyChanged("NumberFormatting");
					}
					break;

				case "Units":
					if (this._dataSource != null && this._originalDataProvider != null)
					{
						// copy the units
						this._dataSource.Units = this._originalDataProvider.Units;
                        this.NotifyPropertyChanged("Units");
					}
					break;

				case "Color":
					if (this._dataSource != null && this._originalDataProvider != null)
					{
						// copy the color
						this._dataSource.SetProperty("Color", this._originalDataProvider.Color);
						this.NotifyPropertyChanged("Color");
					}
					break;
			}
		}

		/// <summary>
		/// A data source is created only when the provider has a non-empty name. Otherwise
		/// _dataSource stays null, and the accessors return null or NaN.
		/// </summary>
		private void CreateDataSource(IPWDataProvider dataProvider, string identifier)
		{
			string dataProviderName = dataProvider?.Name;
			if (!string.IsNullOrEmpty(dataProviderName))
			{
				// The new GUID makes every creation unique, so rebuilding never collides with an
				// earlier ID. Example: "PowerWizard.Number_Torque_<guid>".
				string databaseID = string.Format("{0}_{1}_{2}",
					"PowerWizard.Number",
					dataProviderName,
					Guid.NewGuid());

				// The identifier prefix and one following dot are stripped from the user name.
				// Example: identifier "PW1" and provider "PW1.Torque" give "Torque". A name
				// without that prefix is kept unchanged.
				string cleanName = dataProviderName;
				if (!string.IsNullOrEmpty(identifier))
				{
					if (cleanName.StartsWith(identifier))
					{
						cleanName = cleanName.Remove(0, identifier.Length);
						if (cleanName.StartsWith("."))
						{
							cleanName = cleanName.Remove(0, 1);
						}
					}
				}

				// create the new item
				this._dataSource = UserDataSources.Instance.CreateNumber(databaseID, cleanName, true);
				// set some initial things for this item
				this._dataSource.Units = dataProvider.Units;
				this._dataSource.SetNumberFormatting(dataProvider.NumberFormatting);
			}
		}

		private void DeleteDataSource()
		{
			UserDataSources.Instance.RemoveDatasource(this._dataSource);
			this._dataSource = null;
		}

		private void UpdateDataSource()
		{
			// To update the data source it just means we clear it and set it up again.
			// The reason for this is because the name of the data source map to the meter's name.
			// Since the original name has changed we need to create a completely new name because 
			// we can't change the name of a user data source (this is by design).
			this.DeleteDataSource();
			this.CreateDataSource(this._originalDataProvider, this._identifier);
		}

		#endregion

		#region Members
		private IPWDataProvider _originalDataProvider;   // this is the old one from the UDSM
		private NumericalDataSource _dataSource;
		private DataConsumerNumericalValue _value;
		private string _identifier = String.Empty;
		#endregion
	}
}
