/*
 * One order's amplitude and frequency, together with a separate RawAmplitude value.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	public interface IOrderInfo
	{
		double Amplitude { get; }

		double Frequency { get; }

		double RawAmplitude { get; }
	}
}
