/*
 * Change-notifying display settings: name, linked display, layout style, order range and
 * selection, control areas, chart colors and grid, panel sizes, y-axis setup and restrictions.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.ComponentModel;
	using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;

	public interface IHADisplaySetup : INotifyPropertyChanged
	{
		string HADisplayName{ get; set; }

		string LinkedDisplay{ get; set;}

		/// <summary>
		/// The value can be a flag combination such as BarChartAndTableBelow.
		/// </summary>
		HADisplayStyle DisplayStyle{ get; set; }

		int StartOrder { get; set; }

		int NumberOfOrdersToDisplay { get; set; }

		HAAcquisitionView AcquisitionView{ get; set; }

		HAControlAreaStyle ControlAreaStyle{ get; set; }

        Color ChartBackgroundColor { get; set; }

        bool ShowChartGrid { get; set; }

        Color ChartGridColor { get; set; }

		bool InformationWindowCollapsed { get; set; }

		GridLength TableWidth { get; set; }

		GridLength TableHeight{ get; set; }

		GridLength BarChartWidth{ get; set; }

		GridLength BarChartHeight{ get; set; }

		int SelectedOrder { get; set; }

		IHADisplayYAxisSetup YScale { get;}

		RestrictionsType Restictions { get; set; }

		bool ShowFundamentalBar { get; set; }

		/// <summary>
		/// FrameCursorColor is a System.Drawing.Color, unlike the WPF colors above, and
		/// XmlSerializer skips it because of XmlIgnore.
		/// </summary>
		[XmlIgnore]
		System.Drawing.Color FrameCursorColor { get; set; }
	}
}
