/*
 * Change-notifying y-axis settings: axis style, number of divisions, and a scale mode with fixed
 * top and bottom values.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.ComponentModel;

	public interface IHADisplayYAxisSetup : INotifyPropertyChanged
	{
		HAYAxisStyle Style { get; set; }

		int NumberOfDivisions { get; set; }

		HAYAxisScale Scale { get; set; }

		double FixedScaleTop { get; set; }

		double FixedScaleBottom { get; set; }
	}
}
