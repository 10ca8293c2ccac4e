/*
 * Change-notifying spectral settings: spectral style and value type, a grouping for the spectrum
 * and for each of THD, PWHD and EDC, and the harmonic counts or range used by each.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    using System.ComponentModel;

    public interface IHASpectralSetup : INotifyPropertyChanged
    {
        HASpectralStyle SpectralStyle { get; set; }

        HAGrouping HarmonicsSpectrumGrouping { get; set; }

        HASpectralValue SpectralValue { get; set; }

        HAGrouping THDGrouping { get; set; }

        int NumberOfTHDHarmonics { get; set; }

        HAGrouping PWHDGrouping { get; set; }

        int PWHDLowestHarmonic { get; set; }

        int PWHDHighestHarmonic { get; set; }

        HAGrouping EDCGrouping { get; set; }

        int NumberOfEDCHarmonics { get; set; }

		RestrictionsType Restictions { get; set; }
	}
}
