/*
 * Sorts the five y-axis styles into groups. Decibel counts as linear, so IsLinear and IsLogaritmic
 * together cover all five styles. Decibel is neither technical units nor percentage, so only
 * IsDecibel identifies it.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	public static class EnumExtentions
	{
		public static bool IsLogaritmic(this HAYAxisStyle axisStyle)
		{
			return axisStyle == HAYAxisStyle.Logarithmic_TechnicalUnits || axisStyle == HAYAxisStyle.Logarithmic_Percentage;
		}

		public static bool IsLinear(this HAYAxisStyle axisStyle)
		{
			return axisStyle == HAYAxisStyle.Linear_TechnicalUnits || axisStyle == HAYAxisStyle.Linear_Percentage
				|| axisStyle == HAYAxisStyle.Decibel;
		}

		public static bool IsTechnicalUnits(this HAYAxisStyle axisStyle)
		{
			return axisStyle == HAYAxisStyle.Linear_TechnicalUnits || axisStyle == HAYAxisStyle.Logarithmic_TechnicalUnits;
		}

		public static bool IsPercentage(this HAYAxisStyle axisStyle)
		{
			return axisStyle == HAYAxisStyle.Linear_Percentage || axisStyle == HAYAxisStyle.Logarithmic_Percentage;
		}

		public static bool IsDecibel(this HAYAxisStyle axisStyle)
		{
			return axisStyle == HAYAxisStyle.Decibel;
		}
	}
}
