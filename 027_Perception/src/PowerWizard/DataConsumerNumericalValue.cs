/*
 * Turns the data an averager hands to a viewer-type consumer into one numeric Value that raises a
 * property change whenever it changes. The constructor registers with the averager and keeps the
 * provider it returns. DataAvailable reads that provider for each slice unless the frozen flag is
 * set, and Started and Stopped reset Value to NaN. Dispose unregisters from the averager.
 */
using Perception.PowerWizard.Interfaces;
using Perception.Core.Property;

namespace Perception.PowerWizard
{
	/// <summary>
	/// A value producer for a numerical value
	/// </summary>
	internal class DataConsumerNumericalValue : PropertyChanged, IPWDataConsumer
	{
		#region Constructors

		internal DataConsumerNumericalValue(IPWDataAverager dataAverager, IPWDataProvider originalDataProvider, IPWFrozen powerWizardFrozen)
		{
			this._averager = dataAverager;
			// With no averager the provider stays null, so each slice sets Value to NaN.
			this._dataProvider = this._averager?.RegisterConsumer(originalDataProvider, this);
			this._powerWizardFrozen = powerWizardFrozen;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				this._averager?.UnregisterConsumer(this);
				this._averager = null;
			}

			base.DisposeInternal(disposing);
		}

		#endregion

		#region IPWDataConsumer Members

		PWConsumerType IPWDataConsumer.ConsumerType
		{
			get
			{
				return PWConsumerType.Viewer;
			}
		}

		void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
		{
			// While frozen, incoming slices are ignored and the last Value stays shown.
			if (this._powerWizardFrozen != null && this._powerWizardFrozen.Frozen)
				return;

			double value = double.NaN;

			IPWDataProvider dataProvider = this._dataProvider;

			if (dataProvider != null)
			{
				double[] times, values, dummy;
				dataProvider.GetData(start, end, out times, out values, out dummy);

				// When the first read returns no samples, the other GetData overload is tried for
				// the same range.
				if (times == null || times.Length == 0)
				{
					double itemCount = 0;
					dataProvider.GetData(start, end, false, out times, out itemCount, out dummy);
				}

				if(times != null && times.Length >= 1)
				{
					value = times[times.Length-1];
				}
			}

			this.Value = value;
		}

		internal double Value
		{
			get { return this._value; }
			set
			{
				// NaN never equals NaN, so it is tested apart: NaN to NaN and 2.5 to 2.5 raise
				// nothing, while NaN to 2.5 raises a Value change.
				if (double.IsNaN(this._value))
				{
					if (double.IsNaN(value))
					{
						return;
					}
				}
				else
				{
					if (value == this._value)
					{
						return;
					}
				}

				this._value = value;
				this.NotifyPropertyChanged("Value");
			}
		}

		void IPWDataConsumer.Started()
		{
			this.Value = double.NaN;
		}

		void IPWDataConsumer.Stopped()
		{
			this.Value = double.NaN;
		}

		#endregion

		#region Members
		private double _value = double.NaN;
		private readonly IPWDataProvider _dataProvider;
		private IPWDataAverager _averager;
		private IPWFrozen _powerWizardFrozen;
		#endregion
	}
}
