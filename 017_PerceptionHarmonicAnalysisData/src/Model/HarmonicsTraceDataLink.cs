/*
 * Links a trace to the pool entry named by the trace's DataSourcePath, looking the entry up
 * through a provider. When the path changes, the old entry is disposed, and the new entry's events
 * are subscribed. The trace's name, units and colour are then refreshed from the entry's data
 * source. The data time range is cached and rebuilt from the sweeps when either end is unknown.
 * The live variant also subscribes to min-max data from the entry and prefers that subscription as
 * its entry and data source.
 */
using System.ComponentModel;
using System.Drawing;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core.Extensions;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;
using RecordingInterface;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Perception.HarmonicAnalysis.Data.Model
{
	/// <summary>
	/// A simple pair of times. DataTimeRange returns NaN ends while the range is unknown.
	/// </summary>
	public struct TimeRange
	{
		public double Start;
		public double End;

		public TimeRange(double start, double end)
		{
			Start = start;
			End = end;
		}
	}

	internal class HarmonicsTraceDataLink : PropertyChanged, IHarmonicsTraceDataLink
	{
		/// <summary>
		/// Hooks trace changes first, then resolves the entry; the PoolEntry setter then writes the
		/// source's name, units and colour into the trace.
		/// </summary>
		public HarmonicsTraceDataLink(IHATrace trace, IPoolEntryProvider poolEntryProvider)
		{
			_trace = trace;
			_poolEntryProvider = poolEntryProvider;

			HookPropertyChanged(_trace, OnPropertyChanged);
			PoolEntry = UpdatePoolEntry(_poolEntry, _trace.DataSourcePath);
		}

		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				UnhookPropertyChanged(_trace, OnPropertyChanged);
				Detach(ref _poolEntry);
			}

			base.DisposeInternal(disposing);
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// nameof yields "DataSourcePath", which is the name the trace raises when its path
			// changes.
			if (e.PropertyName == nameof(_trace.DataSourcePath))
				PoolEntry = UpdatePoolEntry(_poolEntry, _trace.DataSourcePath);
		}

		/// <summary>
		/// While the cached end is NaN, this only notifies, so the next read loads the range from
		/// the sweeps. Otherwise the end moves only forward: with a cached end of 5.0, an added end
		/// of 6.0 updates it and notifies, while 4.0 is ignored.
		/// </summary>
		private void PoolEntry_OnDataAdded(IPoolEntryEx Sender, double StartTime, double EndTime)
		{
			bool needToNotify = false;

			if (!double.IsNaN(_dataEndTime))
			{
				if (EndTime > _dataEndTime)
				{
					_dataEndTime = EndTime;
					needToNotify = true;
				}
			}
			else
			{
				needToNotify = true;
			}

			if (needToNotify)
			{
				NotifyPropertyChanged(nameof(IHarmonicsTraceDataLink.DataTimeRange));
			}
		}

		private void PoolEntry_OnDataChanged(IPoolEntryEx Sender)
		{
			// Clearing both ends forces the next DataTimeRange read to query the sweeps again.
			_dataStartTime = double.NaN;
			_dataEndTime = double.NaN;

			NotifyPropertyChanged(nameof(PoolEntry));
			NotifyPropertyChanged(nameof(IHarmonicsTraceDataLink.DataTimeRange));
			NotifyPropertyChanged(nameof(DataSource));
		}

		private void PoolEntry_OnInfoChanged(IPoolEntryEx Sender,
		                                     DataSrcManager.DataSourceInformationMaskItem Mask)
		{
			UpdateStaticInfo();
		}

		internal virtual void PoolEntry_OnDataSourceChanged(IPoolEntryEx Sender)
		{
			_dataStartTime = double.NaN;
			_dataEndTime = double.NaN;

			NotifyPropertyChanged(nameof(PoolEntry));
			NotifyPropertyChanged(nameof(IHarmonicsTraceDataLink.DataTimeRange));
			NotifyPropertyChanged(nameof(DataSource));

			UpdateStaticInfo();
		}

		private void PoolEntry_OnPropertiesChanged(IPoolEntryEx Sender)
		{
			UpdateStaticInfo();
		}

		private void PoolEntry_OnEntryRenamed(IPoolEntryEx Sender, string NewName)
		{
			// Writing the new name makes the trace raise a DataSourcePath change. UpdatePoolEntry
			// then returns the same entry because its Name already matches, so the entry is not
			// replaced.
			_trace.DataSourcePath = NewName;
			UpdateStaticInfo();
		}

		#region IHarmonicsTraceDataLink

		IHATrace IHarmonicsTraceDataLink.Trace => _trace;

		internal virtual IPoolEntryEx PoolEntry
		{
			get { return _poolEntry; }
			set
			{
				// Disposes the old entry through Detach before attaching the new one, so the link
				// holds only one entry at a time.
				if (_poolEntry != value)
				{
					Detach(ref _poolEntry);
					_poolEntry = value;
					Attach(_poolEntry);
					NotifyPropertyChanged(nameof(PoolEntry));
				}
			}
		}

		internal virtual IDataSrc DataSource => _poolEntry?.DataSource;

		IDataSrc IHarmonicsTraceDataLink.DataSource => DataSource;

		TimeRange IHarmonicsTraceDataLink.DataTimeRange
		{
			get
			{
				// The out arguments write straight into the cache fields. When no source or sweeps
				// are present, the range stays NaN.
				if ((double.IsNaN(_dataStartTime) || double.IsNaN(_dataEndTime)) && DataSource?.Sweeps is IDataSweeps sweeps)
					sweeps.GetStartAndEndTime(out _dataStartTime, out _dataEndTime);

				return new TimeRange(_dataStartTime, _dataEndTime);
			}
		}

		#endregion IHarmonicsTraceDataLink

		/// <summary>
		/// Takes the reference by ref, so the caller's field is cleared after the entry is
		/// disposed.
		/// </summary>
		internal void Detach(ref IPoolEntryEx poolEntry)
		{
			poolEntry?.Dispose();
			poolEntry = null;
		}

		internal void Attach(IPoolEntryEx poolEntry)
		{
			if (poolEntry != null)
			{
				poolEntry.OnEntryRenamed += PoolEntry_OnEntryRenamed;
				poolEntry.OnPropertiesChanged += PoolEntry_OnPropertiesChanged;
				poolEntry.OnDataSourceChanged += PoolEntry_OnDataSourceChanged;
				poolEntry.OnInfoChanged += PoolEntry_OnInfoChanged;
				poolEntry.OnDataChanged += PoolEntry_OnDataChanged;
				poolEntry.OnDataAdded += PoolEntry_OnDataAdded;
			}
			// Runs even for a null entry, which resets the trace to its default name, units and
			// colour.
			UpdateStaticInfo();
		}
		private IPoolEntryEx UpdatePoolEntry(IPoolEntryEx poolEntry, string dataSource)
		{
			// Reuses the current entry when its name matches. A null or empty path gives no entry,
			// and any other path is looked up through the provider's indexer.
			if (poolEntry?.Name == dataSource)
			{
				return poolEntry;
			}

			IPoolEntryEx poolEntryRetVal = null;
			if (!string.IsNullOrEmpty(dataSource))
			{
				poolEntryRetVal = _poolEntryProvider[dataSource];
			}

			return poolEntryRetVal;
		}
		private void UpdateStaticInfo()
		{
			// Reads the virtual PoolEntry, so a live link takes its values from the subscription
			// when one exists.
			var dataSrc = PoolEntry?.DataSource;

			if (dataSrc != null)
			{
				_trace.Name = dataSrc.Name;
				_trace.Units = dataSrc.YUnit;
				if (dataSrc.GetPrimaryColor(out var dataColor))
				{
					// Copies the ARGB components from the System.Drawing colour into a WPF colour.
					_trace.Color = Color.FromArgb(dataColor.A, dataColor.R, dataColor.G, dataColor.B);
				}
			}
			else
			{
				_trace.Name = DataSourceActive.No;
				_trace.Units = string.Empty;
				_trace.Color = Colors.Red;
			}
		}

		private IHATrace _trace;
		private IPoolEntryProvider _poolEntryProvider;
		private IPoolEntryEx _poolEntry;
		private double _dataStartTime = double.NaN;
		private double _dataEndTime = double.NaN;
	}

	internal class HarmonicsTraceLiveDataLink : HarmonicsTraceDataLink
	{
		public HarmonicsTraceLiveDataLink(IHATrace trace, IPoolEntryProvider poolEntryProvider)
			: base(trace, poolEntryProvider)
		{ }

		protected override void DisposeInternal(bool disposing)
		{
			if (disposing)
			{
				// Setting the subscription to null cancels the current one and disposes it.
				Subscription = null;
			}
			base.DisposeInternal(disposing);
		}

		internal override IDataSrc DataSource => Subscription?.DataSource;

		internal IPoolEntryMinMaxSubscription Subscription
		{
			get { return _sub; }
			set
			{
				if (_sub != value)
				{
					// Keeps the old reference because _sub is overwritten next. The old
					// subscription is cancelled, the new one is stored, the old one is disposed,
					// and then the new one is attached.
					IPoolEntryEx oldSub = _sub;

					_sub?.CancelSubscription();
					_sub = value;

					Detach(ref oldSub);
					Attach(_sub);
				}
			}
		}

		internal override IPoolEntryEx PoolEntry
		{
			// A subscription, when present, takes priority over the entry held by the base class.
			get { return _sub ?? base.PoolEntry; }
			set
			{
				// The base setter attaches the entry first, and the min-max subscription is then
				// made on that same entry. A null entry clears the subscription.
				base.PoolEntry = value;
				if (value != null)
				{
					Subscription =
						value.SubscribeMinMax(ResultCount: 1, TimePerBuffer: 0.1, TgMode: MonitorTriggerMode.No, TriggerPosition: 0, History: 10);
				}
				else
				{
					Subscription = null;
				}
			}
		}

		private IPoolEntryMinMaxSubscription _sub;
	}
}
