/*
 * Holds a trace's time range, its display modes and a visibility flag. Writes to the visibility
 * flag are dropped while a cloning flag is set. That flag is read and written under a lock shared
 * by every trace instance. The serialization key constants take their text from the field names,
 * so stored keys follow those names.
 */
using System.Windows.Media;
using Perception.Core.Extensions;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model
{
	#region HarmonicsTrace

	internal sealed partial class HarmonicsTrace : Core.Property.PropertyChanged, IHATrace
	{
		/// <summary>
		/// Plain auto properties; setting them raises no change notification.
		/// </summary>
		public double StartTime { get; set; }
		public double EndTime { get; set; }

		#region IHATrace private data

		private bool _isVisibleBuffer;
		private bool _cloning;
		private Core.Math.MeasurementSystem _frequencyDisplayMode = Core.Math.MeasurementSystem.European;
		private DisplayMode _yAxisDisplayMode = DisplayMode.Auto;
		private DisplayMode _barDisplayMode = DisplayMode.Auto;
		#endregion // IHATrace private data
	}
	#endregion HarmonicsTrace

	#region HarmonicsTrace

	internal sealed partial class HarmonicsTrace
	{
		#region Private fields

		/// <summary>
		/// Static, so a single lock object serves every trace instance.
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
				// While Cloning is true, the assignment is ignored and the field keeps its current
				// value.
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
		/// nameof makes each key equal to its field name, so renaming a field changes the stored
		/// key.
		/// </summary>
		private const string c_dataSource = nameof(_datasourcePath);
		private const string c_frequencyDisplayMode = nameof(_frequencyDisplayMode);
		private const string c_yAxisDisplayMode = nameof(_yAxisDisplayMode);
		private const string c_barDisplayMode = nameof(_barDisplayMode);
		private const string c_Color = nameof(_color);
		private const string c_IsVisible = "IsVisible";

		#endregion Private constants
	}
	#endregion Serialization

	/// <summary>
	/// How a trace's y axis and bars are scaled.
	/// </summary>
	internal enum DisplayMode
	{
		/// <summary>
		/// The only member, so every display mode holds the value 0.
		/// </summary>
		Auto
	}
}
