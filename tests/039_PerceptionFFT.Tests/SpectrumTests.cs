/*
 * Checks FFTFrame, FFTCalculator and SpectrumAverager against sines of known amplitude, offset and
 * frequency. Frame windows the samples, computes the auto power, and wraps it in an FFTFrame at
 * Rate. Changing SpectrumType or the y-axis style afterwards changes the values the frame reports.
 * Unless a test says otherwise, each tone frequency is a multiple of the line spacing Rate/size,
 * so the tone falls on a single line.
 */
using System;
using System.Linq;
using Perception.Components;
using Xunit;

namespace Perception.FFT.Tests
{
    public class SpectrumTests
    {
        const double Rate = 1024, Amplitude = 2, Offset = 0.5;

        /// <summary>A sine of Amplitude at frequency plus Offset, size samples at Rate.</summary>
        static double[] Sine(double frequency, int size) =>
            Enumerable.Range(0, size).Select(i => Offset + Amplitude * Math.Sin(2 * Math.PI * frequency * i / Rate)).ToArray();

        static FFTFrame Frame(double[] samples, FFTWindow window, SpectrumType type, SpectralDisplayYAxisStyle style = SpectralDisplayYAxisStyle.Linear)
        {
            // GetWindow builds a window as long as the samples, and AutoPower applies it before
            // transforming.
            var power = FFTCalculator.AutoPower(samples, FFTCalculator.GetWindow(window, samples.Length));
            return new FFTFrame(power, Rate, window, 1.5, "Active.Ch1", type, style);
        }

        [Fact]
        public void SineFrame_GivesItsAmplitudeAndDcInEachSpectrumType()
        {
            var frame = Frame(Sine(64, 256), FFTWindow.Hanning, SpectrumType.FFT_Spectrum);
            // 256 samples give 128 lines covering 0 to 127 × 4 = 508 Hz, and 64 Hz falls exactly
            // on a line.
            Assert.Equal(128, frame.BinCount);
            Assert.Equal(4.0, frame.LineSpacing);
            Assert.Equal(508.0, frame.MaximumFrequency);
            // FFT_Spectrum reports peak amplitude, 2. Linear_Spectrum reports RMS, 2/√2 ≈ 1.414.
            // AutoPower reports mean square, 2²/2 = 2.
            Assert.Equal(Amplitude, frame.MaximumValue, 6);
            Assert.Equal(64.0, frame.MaximumValuePosition);
            Assert.Equal(Offset, frame.Data[0], 6);
            Assert.True(frame.ValidData());

            frame.SpectrumType = SpectrumType.Linear_Spectrum;
            Assert.Equal(Amplitude / Math.Sqrt(2), frame.MaximumValue, 6);
            frame.SpectrumType = SpectrumType.AutoPower_Spectrum;
            Assert.Equal(Amplitude * Amplitude / 2, frame.MaximumValue, 6);
            // Hanning's noise bandwidth is 1.5 lines: 6 Hz here.
            frame.SpectrumType = SpectrumType.PowerDensity_Spectrum;
            Assert.Equal(Amplitude * Amplitude / 2 / 6.0, frame.MaximumValue, 6);
            frame.SpectrumType = SpectrumType.EnergyDensity_Spectrum;
            // The energy density is the power density times the record length: 256 samples / 1024
            // per second = 0.25 s.
            Assert.Equal(Amplitude * Amplitude / 2 / 6.0 * 0.25, frame.MaximumValue, 6);
            frame.SpectrumType = SpectrumType.RootHertz_Spectrum;
            Assert.Equal(Math.Sqrt(Amplitude * Amplitude / 2 / 6.0), frame.MaximumValue, 6);
        }

        [Fact]
        public void DecibelAxis_TakesTwentyOrTenTimesTheLogAndAWeighting()
        {
            var frame = Frame(Sine(1000, 1024), FFTWindow.Hanning, SpectrumType.FFT_Spectrum, SpectralDisplayYAxisStyle.Decibel);
            // Amplitude spectra use 20·log10, so 2 gives about 6.02 dB; power spectra use
            // 10·log10, so a power of 2 gives about 3.01 dB.
            Assert.Equal(20 * Math.Log10(Amplitude), frame.MaximumValue, 6);
            frame.SpectrumType = SpectrumType.AutoPower_Spectrum;
            Assert.Equal(10 * Math.Log10(Amplitude * Amplitude / 2), frame.MaximumValue, 6);
            // Lines of 1 (0 dB), 1 Hz apart: A weighting is about 0 dB at 1 kHz and -19.1 dB at 100 Hz.
            var flat = new FFTFrame(Enumerable.Repeat(1.0, 1024).ToArray(), 2048, FFTWindow.Rectangular, 0, "x",
                SpectrumType.AutoPower_Spectrum, SpectralDisplayYAxisStyle.AWeighted);
            Assert.Equal(0.0, flat.Data[1000], 1);
            Assert.Equal(-19.1, flat.Data[100], 1);
        }

        [Fact]
        public void OffLineSine_IsMeasuredByTheFlatTopButNotByTheRectangle()
        {
            // 66 Hz lies half way between two 4 Hz lines.
            var samples = Sine(66, 256);
            // At 66 Hz, between two lines, the flat-top windows still read the amplitude within
            // 0.01 or 0.1. The rectangle loses about a third of the amplitude and reads between
            // 1.2 and 1.4.
            Assert.Equal(Amplitude, Frame(samples, FFTWindow.Flattop, SpectrumType.FFT_Spectrum).MaximumValue, 2);
            Assert.Equal(Amplitude, Frame(samples, FFTWindow.Flattop_HFT70, SpectrumType.FFT_Spectrum).MaximumValue, 1);
            Assert.InRange(Frame(samples, FFTWindow.Rectangular, SpectrumType.FFT_Spectrum).MaximumValue, 1.2, 1.4);
            foreach (FFTWindow window in Enum.GetValues(typeof(FFTWindow)))
            {
                // Every window kind returns exactly the requested length.
                Assert.Equal(256, FFTCalculator.GetWindow(window, 256).Length);
            }
        }

        [Fact]
        public void ValueAtFrequency_IsInterpolatedBetweenLinesAndLeftOutside()
        {
            // Four lines at rate 8 are 1 Hz apart (0, 1, 2, 3 Hz). 1.5 Hz lies in bin 1 with
            // offset 0.5, so linear interpolation gives 4 + 0.5 × (16 − 4) = 10.
            var frame = new FFTFrame(new[] { 0.0, 4.0, 16.0, 64.0 }, 8, FFTWindow.Rectangular, 0, "x", SpectrumType.AutoPower_Spectrum, SpectralDisplayYAxisStyle.Linear);
            Assert.Equal(1, frame.GetBinIndexAtFrequency(1.5, out double offset, false));
            Assert.Equal(0.5, offset);
            double value = double.NaN;
            frame.GetValueAtFrequency(1.5, ref value, false);
            Assert.Equal(10.0, value);
            // On a logarithmic axis 1.5 Hz lies at log(1.5)/log(2) of the way from 1 to 2 Hz.
            frame.GetValueAtFrequency(1.5, ref value, true);
            Assert.Equal(4 + 12 * Math.Log10(1.5) / Math.Log10(2), value, 9);
            value = -1;
            // 3.5 Hz lies past the last line, so value keeps the −1 the caller set. A NaN
            // frequency gives bin −1.
            frame.GetValueAtFrequency(3.5, ref value, false);
            Assert.Equal(-1, value);
            Assert.Equal(-1, frame.GetBinIndexAtFrequency(double.NaN, out offset, false));
        }

        [Fact]
        public void Averager_CombinesFramesByMethod()
        {
            double[] a = { 1, 8 }, b = { 3, 2 }, c = { 5, 5 };
            // Fixed with 2 frames returns the mean of the first two frames, (2, 5), and then
            // ignores further frames, so Count stays at 2.
            var fixedMean = new SpectrumAverager(AverageMethod.Fixed, 2);
            fixedMean.Add(a);
            Assert.Equal(new[] { 2.0, 5.0 }, fixedMean.Add(b));
            // Fixed holds once it has its frames.
            Assert.Equal(new[] { 2.0, 5.0 }, fixedMean.Add(c));
            Assert.Equal(2, fixedMean.Count);

            var exponential = new SpectrumAverager(AverageMethod.Exponential, 2);
            exponential.Add(a);
            // Each new frame weighs 1/n, n growing to the frame count: (1,8), (2,5), (3.5,5).
            exponential.Add(b);
            Assert.Equal(new[] { 3.5, 5.0 }, exponential.Add(c));

            var hold = new SpectrumAverager(AverageMethod.MaximumHold, 2);
            hold.Add(a);
            hold.Add(b);
            // MaximumHold keeps each line's largest value over all three frames, (5, 8), not just
            // over the last two.
            Assert.Equal(new[] { 5.0, 8.0 }, hold.Add(c));

            var none = new SpectrumAverager(AverageMethod.None, 5);
            none.Add(a);
            // None returns the newest frame as it is.
            Assert.Equal(b, none.Add(b));

            // A new method or frame count starts again.
            hold.FrameCount = 3;
            Assert.Null(hold.Average);
            Assert.Equal(c, hold.Add(c));
        }

        [Fact]
        public void OverlappedFrames_AreAveragedUpToTheLastWholeFrame()
        {
            var samples = Sine(64, 1000);
            var averager = new SpectrumAverager(AverageMethod.Fixed, 10);
            var power = FFTCalculator.AutoPower(samples, 256, 0.5, FFTWindow.Hanning, averager, out int last);
            // Frames start at 0, 128, ..., 640: six whole frames.
            Assert.Equal(640, last);
            Assert.Equal(6, averager.Count);
            Assert.Equal(Amplitude * Amplitude / 2, power[16], 6);
            // 100 samples are shorter than one frame, so no spectrum is made and last is −1.
            Assert.Null(FFTCalculator.AutoPower(new double[100], 256, 0, FFTWindow.Hanning, averager, out last));
            Assert.Equal(-1, last);
        }
    }
}
