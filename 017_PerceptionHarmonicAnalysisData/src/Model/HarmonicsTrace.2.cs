using System.Windows.Media;
using Perception.Core.Extensions;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model
{
	#region HarmonicsTrace

	internal sealed partial class HarmonicsTrace : Core.Property.PropertyChanged, IHATrace
	{
		public double StartTime { get; set; }
		public double EndTime { get; set; }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="datasource">Data source path.</param>
		public HarmonicsTrace(string datasource)
		{
			// A null path is rejected here; an empty path is allowed and gives a trace with no
			// pool entry.
			_dataSource = datasource ?? throw new System.ArgumentNullException(nameof(datasource));
		}

		#region IHATrace implemenantion

		string IHATrace.DataSourcePath { get => _dataSource; set => SetProperty(ref _dataSource, value); }

		bool IHATrace.IsVisible { get => IsVisible; set => IsVisible = value; }

		Core.Math.MeasurementSystem IHATrace.FrequencyDisplayMode { get => _frequencyDisplayMode; set => SetProperty(ref _frequencyDisplayMode, value); }

		DisplayMode IHATrace.YAxisDisplayMode { get => _yAxisDisplayMode; set => SetProperty(ref _yAxisDisplayMode, value); }

		DisplayMode IHATrace.BarDisplayMode { get => _barDisplayMode; set => SetProperty(ref _barDisplayMode, value); }

		string IHATrace.Name { get => _name; set => SetProperty(ref _name, value); }

		string IHATrace.DataSource { get => _dataSource; }

		string IHATrace.Units { get => _units; set => SetProperty(ref _units, value); }

		Color IHATrace.Color { get => _color; set => SetProperty(ref _color, value); }

		#endregion IHATrace implemenantion

		#region IHATrace private data

		private string _dataSource;
		private bool _isVisibleBuffer;
		private bool _cloning;
		private Core.Math.MeasurementSystem _frequencyDisplayMode = Core.Math.MeasurementSystem.European;
		private DisplayMode _yAxisDisplayMode = DisplayMode.Auto;
		private DisplayMode _barDisplayMode = DisplayMode.Auto;
		private string _name;
		private string _units;
		private Color _color;
		#endregion // IHATrace private data
	}
	#endregion HarmonicsTrace

	#region HarmonicsTrace

	internal sealed partial class HarmonicsTrace
	{
		#region Private fields

		/// <summary>
		/// One lock shared by every instance; it guards only the Cloning flag.
		/// </summary>
		private static readonly object Locker = new object();

		private bool Cloning
		{
			get { lock (Locker) { return _cloning; } }
			set { lock (Locker) { _cloning = value; } }
		}

		private bool IsVisible
		{
			get { return _isVisibleBuffer; }
			set
			{
				// Writes made during copy construction are dropped without a change notification.
				if (Cloning) return;
				SetProperty(ref _isVisibleBuffer, value);
			}
		}

		#endregion Private fields
	}
	#endregion HarmonicsTrace

	#region Serialization

	internal sealed partial class HarmonicsTrace
	{
		#region Private constants

		/// <summary>
		/// Keys come from field names, so renaming a field changes the stored key and old files
		/// lose that value.
		/// </summary>
		private const string c_dataSource = nameof(_dataSource);
		private const string c_frequencyDisplayMode = nameof(_frequencyDisplayMode);
		private const string c_yAxisDisplayMode = nameof(_yAxisDisplayMode);
		private const string c_barDisplayMode = nameof(_barDisplayMode);
		private const string c_Color = nameof(_color);
		/// <summary>
		/// Kept as a literal so this key does not depend on the backing field's name.
		/// </summary>
		private const string c_IsVisible = "IsVisible";

		#endregion Private constants
	}
	#endregion Serialization
}
