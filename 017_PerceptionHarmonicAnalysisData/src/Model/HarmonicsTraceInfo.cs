using System.Drawing;
using System.Runtime.Serialization;
using Perception.DataSrc.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Color = System.Windows.Media.Color;

namespace Perception.HarmonicAnalysis.Data.Model
{
	#region HarmonicsTrace

	internal sealed partial class HarmonicsTrace : PropertyChanged, IHATrace, ISerializable
	{
		#region ISerializable implementation

		/// <summary>
		/// What this file adds to the stored trace: display modes, colour and visibility, read by the
		/// serialization constructor and written by GetObjectData in HarmonicsTrace.cs beside the
		/// data-source path. Name and units are not stored; they are filled in again from the data
		/// source once a link is made.
		/// </summary>
		private void ReadDisplaySettings(SerializationInfo info)
		{
			_frequencyDisplayMode = info.GetValue(c_frequencyDisplayMode, _frequencyDisplayMode);
			_yAxisDisplayMode = info.GetValue(c_yAxisDisplayMode, _yAxisDisplayMode);
			_barDisplayMode = info.GetValue(c_barDisplayMode, _barDisplayMode);
			_color = info.GetValue(c_Color, _color);
			IsVisible = info.GetValue(c_IsVisible, IsVisible);
		}

		private void WriteDisplaySettings(SerializationInfo info)
		{
			// Enums are written as int and converted back on read, so their numeric values must stay
			// stable.
			info.AddValue(c_frequencyDisplayMode, (int)_frequencyDisplayMode);
			info.AddValue(c_yAxisDisplayMode, (int)_yAxisDisplayMode);
			info.AddValue(c_barDisplayMode, (int)_barDisplayMode);
			info.AddValue(c_Color, _color);
			info.AddValue(c_IsVisible, IsVisible);
		}

		#endregion ISerializable implementation
	}
	#endregion HarmonicsTrace

	#region Copy
	internal partial class HarmonicsTrace
	{
		/// <summary>
		/// Copy-constructor.
		/// </summary>
		/// <param name="source"></param>
		private HarmonicsTrace(HarmonicsTrace source)
		{
			// While Cloning is set, the IsVisible setter returns early, so visibility is not
			// copied by this line.
			Cloning = true;
			_datasourcePath = source._datasourcePath;
			_frequencyDisplayMode = source._frequencyDisplayMode;
			_yAxisDisplayMode = source._yAxisDisplayMode;
			_barDisplayMode = source._barDisplayMode;
			_color = source._color;

			IsVisible = source.IsVisible;
			Cloning = false;
		}
	}
	#endregion // Copy
}
