/*
 * One y-axis scale value with change notification.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.ComponentModel;

	public interface IYScaleItem : INotifyPropertyChanged
	{
		double Value { get; }
	}
}
