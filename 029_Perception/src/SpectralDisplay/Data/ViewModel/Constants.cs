/*
 * Lookup tables that pair values of three FFT enums (spectrum type, window and averaging method)
 * with strings from the project's resources, so a chosen setting can be shown as a label.
 */
using Perception.FFT;
using System.Collections.Generic;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    internal class SpectralConstants
    {
        /// <summary>
        /// Only these six spectrum types have entries. Reading any other value with the indexer
        /// throws KeyNotFoundException, so other values need TryGetValue.
        /// </summary>
        public static readonly Dictionary<SpectrumType,string> SpectrumTypes = new Dictionary<SpectrumType, string>()
        {
            {SpectrumType.FFT_Spectrum, Properties.Resources.IDS_FFTANALYSIS_FFT_SPECTRUM},
            {SpectrumType.Linear_Spectrum, Properties.Resources.IDS_FFTANALYSIS_LINEAR},
            {SpectrumType.AutoPower_Spectrum, Properties.Resources.IDS_FFTANALYSIS_AUTO_POWER},
            {SpectrumType.PowerDensity_Spectrum, Properties.Resources.IDS_FFTANALYSIS_POWER_DENSITY},
            {SpectrumType.EnergyDensity_Spectrum, Properties.Resources.IDS_FFTANALYSIS_ENERGY_DENSITY},
            {SpectrumType.RootHertz_Spectrum, Properties.Resources.IDS_FFTANALYSIS_ROOT_HERTZ},
        };

        /// <summary>
        /// Only these five windows have a label.
        /// </summary>
        public static Dictionary<FFTWindow, string> WindowTypes = new Dictionary<FFTWindow, string>()
        {
            {FFTWindow.Rectangular, Properties.Resources.IDS_SpectralDisplayWINDOW_RECTANGULAR},
            {FFTWindow.Hanning, Properties.Resources.IDS_SpectralDisplayWINDOW_HANNING },
            {FFTWindow.Flattop, Properties.Resources.IDS_SpectralDisplayWINDOW_FLATTOP},
            {FFTWindow.Blackman, Properties.Resources.IDS_SpectralDisplayWINDOW_BLACKMAN},
            {FFTWindow.KaiserBessel, Properties.Resources.IDS_SpectralDisplayWINDOW_KAISER_BESSEL},
        };

        /// <summary>
        /// Fixed averaging uses the linear label and MaximumHold uses the peak-hold label, so for
        /// those two the enum name and the shown text differ.
        /// </summary>
        public static readonly Dictionary<AverageMethod, string> AverageMthods = new Dictionary<AverageMethod, string>()
        {
            {AverageMethod.Fixed, Properties.Resources.IDS_FFTAVERAGING_LINEAR},
            {AverageMethod.Exponential, Properties.Resources.IDS_FFTAVERAGING_EXPONENTIAL},
            {AverageMethod.MaximumHold, Properties.Resources.IDS_FFTAVERAGING_PEAKHOLD},
        };

    }
}
