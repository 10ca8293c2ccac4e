/*
 * One order's amplitude and frequency for a trace, linked to the trace view model that owns it.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.ComponentModel;

	public interface IOrderItem : INotifyPropertyChanged
	{
		double Amplitude { get; }

		double Frequency { get; }

		IHarmonicsTraceDataViewModel Owner { get; }

		int Order { get; }
	}
}
