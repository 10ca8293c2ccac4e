/*
 * A displayed channel. DataRequest sets its Data when it applies a loaded frame, or sets
 * HarmonicsData.Empty when there is none.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Media;

    public interface IHATrace : INotifyPropertyChanged
    {
		string Name { get; set; }

		string DataSourcePath { get; set; }

		Color Color { get; set; }

		string Units { get; set; }

		IHAData Data { get; set; }
    }
}
