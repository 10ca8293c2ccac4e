using System.Drawing;
using System.Runtime.Serialization;
using Perception.DataSrc.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Color = System.Windows.Media.Color;

namespace Perception.HarmonicAnalysis.Data.Model
{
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
