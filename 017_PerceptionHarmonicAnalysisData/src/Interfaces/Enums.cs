/*
 * Option enums for the harmonic analysis display. Most of them start at 1, so their default value
 * of 0 is not a named member. HAControlAreaStyle and HAAcquisitionView use 0 for their "none"
 * values, and HADisplayStyle and HAControlAreaStyle combine bit flags.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    public enum HAYAxisStyle
    {
        Linear_TechnicalUnits = 1,
        Logarithmic_TechnicalUnits = 2,
        Decibel = 3,
        Linear_Percentage = 4,
        Logarithmic_Percentage = 5
    }

	public enum HASpectralValue
    {
        RMS = 1,
        Amplitude = 2
    }

    public enum HAYAxisScale
    {
        AutomaticRounded = 1,

        Fixed = 2
    }

    public enum HAGrouping
    {
        None = 1,
        Sideband = 2,
        Full = 3
    }

    public enum HASpectralStyle
    {
        Harmonics = 1
    }

    /// <summary>
    /// Sets how the component will appear
    /// </summary>
    public enum HADisplayStyle
    {
        BarChart = 1,
        Table = 2,
        HorizontalSplit = 4,
        VerticalSplit = 8,
        /// <summary>
        /// The combined styles are flag unions: BarChartAndTableBelow is 1|4|2 = 7 and
        /// BarChartAndTableRight is 1|8|2 = 11.
        /// </summary>
        BarChartAndTableBelow = BarChart | HorizontalSplit | Table,
        BarChartAndTableRight = BarChart | VerticalSplit | Table
    }

    public enum HAControlAreaStyle
    {
        NoControls = 0x00000000,
        DisplayStyleControls = 0x00000001,
        ReplayControls = 0x00000002,
        /// <summary>
        /// AllControls is 1|2 = 3.
        /// </summary>
        AllControls = DisplayStyleControls | ReplayControls
    }

    public enum HAAcquisitionView
    {
        NoSwitchToLive = 0x00000000,
        SwitchToLive = (0x00000002)
    }
}
