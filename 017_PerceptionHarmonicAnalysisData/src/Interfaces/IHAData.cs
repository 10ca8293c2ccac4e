/*
 * Read-only view of one harmonics frame: its time span, fundamental, counts, and spectrum as real
 * and imaginary arrays. DataRequest merges Time and EndTime into the span now shown.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    public interface IHAData
    {
        double Time { get; }

        double EndTime { get; }

        double FundamentalFrequency { get; }

        int NumberOfFrequencyComponents { get; }

        int NumberOfPeriods { get; }

        int NumberOfSamples { get; }

        double PitchFundamental { get; }

        double[] RealValues { get; }

        double[] ImaginaryValues { get; }
    }
}
