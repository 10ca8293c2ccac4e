/*
 * Tests PerFilter's IIR design and filtering at a 10 kHz sampling rate, using cut-offs of 500 Hz
 * and, for band shapes, an upper 1500 Hz, with 1 dB ripple. Design configures a filter and
 * generates its coefficients, Tone builds offset sine inputs, and MagnitudeAt reads the computed
 * response at the first grid frequency at or above a target. The tests cover pole and zero counts
 * and stability, pass- and stop-band levels, the phaseless double pass, in-place FilterData, how a
 * kernel-state call is refused for phaseless filters, coefficient files, edge padding and exact
 * agreement with OriginalPerFilter. Trace output is captured with a listener that is removed again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Perception.MathSupport;
using Xunit;

namespace Perception.Filtering.Tests
{
    public class PerFilterTests
    {
        /// <summary>
        /// Every design and every tone uses this rate, so Nyquist is 5000 Hz and a 2500 Hz tone has
        /// four samples per period.
        /// </summary>
        private const double Fs = 10000;

        /// <summary>
        /// Band shapes also use CutOffUpperFrequency; 866 Hz in the theory is their geometric
        /// centre, √(500·1500) ≈ 866.
        /// </summary>
        private static PerFilter Design(perFilterType type, perFilterShape shape, int order = 3, bool phaseless = false)
        {
            var filter = new PerFilter
            {
                Filtertype = type,
                FiterShape = shape,
                FilterOrder = order,
                SamplingFrequency = Fs,
                CutOffFrequency = 500,
                CutOffUpperFrequency = 1500,
                Ripple = 1,
                Phaseless = phaseless,
            };
            // Produces the Gain, Zeros, Poles and z-domain roots that the asserts read.
            filter.GenerateCoefficients();
            return filter;
        }

        private static double[] Tone(double frequency, double offset, int count = 4000)
        {
            // Sample i is taken at time i/Fs; the default 4000 samples span 0.4 s.
            return Enumerable.Range(0, count).Select(i => offset + Math.Sin(2 * Math.PI * frequency * i / Fs)).ToArray();
        }

        private static double MagnitudeAt(PerFilter filter, double frequency)
        {
            filter.CalcFreqAndPhaseResponse(out double[] frequencies, out double[] magnitudes, out double[] phases);
            // Takes the first grid point at or above the target, so 501 lands on the first point
            // past 500 Hz; a target above the last point gives index −1 and throws.
            return magnitudes[Array.FindIndex(frequencies, f => f >= frequency)];
        }

        /// <summary>
        /// Stop points are 4000 Hz for low-pass, 50 Hz for high-pass and 866 Hz for band-stop;
        /// Bessel band-pass is checked at 4000 Hz.
        /// </summary>
        [Theory]
        [InlineData(perFilterType.Butterworth, perFilterShape.LowPass, 50, 4000)]
        [InlineData(perFilterType.Butterworth, perFilterShape.HighPass, 4000, 50)]
        [InlineData(perFilterType.Butterworth, perFilterShape.BandPass, 866, 50)]
        [InlineData(perFilterType.Butterworth, perFilterShape.BandStop, 50, 866)]
        [InlineData(perFilterType.Bessel, perFilterShape.LowPass, 50, 4000)]
        [InlineData(perFilterType.Bessel, perFilterShape.HighPass, 4000, 50)]
        [InlineData(perFilterType.Bessel, perFilterShape.BandPass, 866, 4000)]
        [InlineData(perFilterType.Bessel, perFilterShape.BandStop, 4000, 866)]
        [InlineData(perFilterType.Chebyshev_I, perFilterShape.LowPass, 50, 4000)]
        [InlineData(perFilterType.Chebyshev_I, perFilterShape.HighPass, 4000, 50)]
        [InlineData(perFilterType.Chebyshev_I, perFilterShape.BandPass, 866, 50)]
        [InlineData(perFilterType.Chebyshev_I, perFilterShape.BandStop, 50, 866)]
        public void Design_StableWithPassAndStopBands(perFilterType type, perFilterShape shape, double pass, double stop)
        {
            PerFilter filter = Design(type, shape);

            // Order 3; band filters have twice as many poles.
            int poles = shape == perFilterShape.LowPass || shape == perFilterShape.HighPass ? 3 : 6;
            // Coefficient counts are one more than the number of roots; for order 3, low and high
            // shapes have 3 roots and 4 coefficients, band shapes 6 and 7.
            Assert.Equal(poles + 1, filter.NumberOfZeros);
            Assert.Equal(poles + 1, filter.NumberOfPoles);
            Assert.Equal(poles, filter.Poles_Z_Domain.Length);
            Assert.Equal(poles, filter.Zeros_Z_Domain.Length);
            // Every pole inside the unit circle keeps the recursion stable.
            Assert.All(filter.Poles_Z_Domain, p => Assert.True(Complex.Hypot(p) < 1));
            Assert.True(filter.Gain > 0);
            // Monic denominator in the order the filter runs it (newest output first).
            Assert.Equal(1, filter.Poles[0], 12);

            // Chebyshev I keeps its passband within the 1 dB ripple.
            Assert.InRange(MagnitudeAt(filter, pass), 0.88, 1.0001);
            // At least about 26 dB down at the stop point.
            Assert.InRange(MagnitudeAt(filter, stop), 0, 0.05);
        }

        [Fact]
        public void Design_CutOffAndPhaseless()
        {
            // A Butterworth filter is 3 dB down at its cut-off.
            Assert.InRange(MagnitudeAt(Design(perFilterType.Butterworth, perFilterShape.LowPass, 4), 501), 0.69, 0.72);

            // Phaseless runs the filter twice: half the order, the magnitude squared.
            PerFilter phaseless = Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, true);
            // An order-4 phaseless design has 3 coefficients, the count of an order-2 filter.
            Assert.Equal(3, phaseless.NumberOfPoles);
            // Squaring 1/√2 gives 0.5.
            Assert.InRange(MagnitudeAt(phaseless, 501), 0.48, 0.51);
            phaseless.CalcFreqAndPhaseResponse(out double[] frequencies, out double[] magnitudes, out double[] phases);
            // The forward and backward passes cancel the phase at every frequency.
            Assert.All(phases, p => Assert.Equal(0, p));
        }

        [Fact]
        public void FilterData_LowPassPassesDcAndDampsAFarTone()
        {
            PerFilter filter = Design(perFilterType.Butterworth, perFilterShape.LowPass, 4);
            double[] samples = Tone(3000, 2.0);

            filter.FilterData(samples);

            // The first 1000 samples are skipped for settling; after that the 3000 Hz tone is gone
            // and only the offset of 2 remains, to three decimals.
            Assert.All(samples.Skip(1000), s => Assert.Equal(2.0, s, 3));
        }

        [Fact]
        public void FilterData_HighPassOfOddOrderKeepsAToneInPhase()
        {
            PerFilter filter = Design(perFilterType.Butterworth, perFilterShape.HighPass);
            double[] input = Tone(2500, 0);
            double[] samples = (double[])input.Clone();

            filter.FilterData(samples);

            // At fs/4, far above the cut-off, the output follows the input (a phase lead of a few degrees).
            double correlation = samples.Skip(1000).Zip(input.Skip(1000), (a, b) => a * b).Sum() / 3000;
            // A sine times itself averages 0.5, so 0.5·gain·cos(shift) lands in this range only
            // for gain near one and a small shift; an inverted output would give about −0.5.
            Assert.InRange(correlation, 0.45, 0.51);
        }

        [Fact]
        public void FilterData_PhaselessHasNoDelay()
        {
            // A Gaussian pulse peaking at sample 1000, about 40 samples wide.
            double[] Pulse() => Enumerable.Range(0, 2000).Select(i => Math.Exp(-Math.Pow((i - 1000) / 40.0, 2))).ToArray();
            double[] minimumPhase = Pulse();
            double[] phaseless = Pulse();

            Design(perFilterType.Butterworth, perFilterShape.LowPass, 4).FilterData(minimumPhase);
            Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, true).FilterData(phaseless);

            // The phaseless peak stays within one sample of 1000, while the single forward pass
            // moves it more than five samples later.
            Assert.InRange(Array.IndexOf(phaseless, phaseless.Max()), 999, 1001);
            Assert.True(Array.IndexOf(minimumPhase, minimumPhase.Max()) > 1005);
        }

        [Fact]
        public void FilterDataWithKernelState_RefusedForAPhaselessFilter()
        {
            var listener = new RecordingListener();
            // Trace.Listeners is process-wide, so the listener is removed in finally even when an
            // assert fails.
            Trace.Listeners.Add(listener);
            try
            {
                // A normal filter takes the external kernel state without tracing the phaseless
                // message.
                Design(perFilterType.Butterworth, perFilterShape.LowPass, 2).FilterDataWithKernelState(new double[3], Tone(100, 0));
                Assert.DoesNotContain(listener.Messages, m => m.Contains("phaseless"));

                Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, true).FilterDataWithKernelState(new double[3], Tone(100, 0));
                // The phaseless filter reports the refusal through Trace and throws nothing, since
                // the test would fail on an exception.
                Assert.Contains(listener.Messages, m => m.Contains("Not allowed to apply external kernel to phaseless filter"));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void Responses_LogSpacedFrequenciesAndScaledTimeResponses()
        {
            PerFilter filter = Design(perFilterType.Bessel, perFilterShape.LowPass, 4);

            filter.CalcFreqAndPhaseResponse(out double[] frequencies, out double[] magnitudes, out double[] phases);
            Assert.Equal(1, frequencies[0]);
            Assert.Equal(10, frequencies[20], 9);
            // The grid starts at 1 Hz with 20 points per decade (index 20 is 10 Hz) and ends below
            // 5000 Hz but within one step of it, since 10^(1/20) ≈ 1.122 < 1.13.
            Assert.True(frequencies.Last() < Fs / 2 && frequencies.Last() * 1.13 > Fs / 2);
            Assert.Equal(magnitudes.Length, frequencies.Length);

            var impulse = new double[201];
            filter.ComputeImpulseStepResponse(impulse, 200, false);
            // The impulse response is scaled so its largest magnitude is exactly 1, and it has
            // died out by sample 200.
            Assert.Equal(1, impulse.Max(Math.Abs), 12);
            Assert.Equal(0, impulse[200], 3);

            var step = new double[201];
            filter.ComputeImpulseStepResponse(step, 200, true);
            // The step response is scaled to a peak of 1 as well.
            Assert.Equal(1, step.Max(), 12);
            // A Bessel filter settles with hardly any overshoot.
            Assert.InRange(step[200], 0.98, 1);
        }

        [Fact]
        public void ReadCoefficients_RecursiveAndNonRecursiveFiles()
        {
            string file = Path.GetTempFileName();
            try
            {
                var filter = new PerFilter();
                // Each value list is stored reversed: zeros 1, 2, 3 become 3, 2, 1, and poles
                // −0.25, 0.5, −1 become 1, −0.5, 0.25, reversed and negated.
                File.WriteAllLines(file, new[] { "Smooth", "Gain=2", "Zeros=2", "1", "2", "3", "Poles=2", "-0.25", "0.5", "-1" });
                Assert.True(filter.ReadCoefficients(file));
                Assert.Equal(2, filter.Gain);
                Assert.Equal(new double[] { 3, 2, 1 }, filter.Zeros);
                Assert.Equal(new double[] { 1, -0.5, 0.25 }, filter.Poles);

                // No poles: a moving average of three samples.
                File.WriteAllLines(file, new[] { "Average", "3", "2", "1", "1", "1", "0" });
                Assert.True(filter.ReadCoefficients(file));
                // A file with no pole values leaves a pole array of three zeros.
                Assert.Equal(new double[3], filter.Poles);
                // The input repeats 0, 1, 2, whose average is 1.
                double[] samples = Enumerable.Range(0, 20).Select(i => (double)(i % 3)).ToArray();
                filter.FilterData(samples);
                // After the start-up samples, which begin from the average of the first ten.
                Assert.All(samples.Skip(5), s => Assert.Equal(1, s, 12));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FilterData_FileWithMorePolesThanZeros()
        {
            string file = Path.GetTempFileName();
            try
            {
                // y = (x + x[-1])/8 + y[-1]/2 + y[-2]/4: a smoothing with a gain of one at DC.
                File.WriteAllLines(file, new[] { "Smooth", "Gain=1", "Zeros=1", "0.125", "0.125", "Poles=2", "0.25", "0.5", "-1" });
                var filter = new PerFilter();
                Assert.True(filter.ReadCoefficients(file));
                double[] samples = Enumerable.Repeat(1.0, 20).ToArray();
                filter.FilterData(samples);
                // DC gain is (0.125+0.125)/(1−0.5−0.25) = 1, so a constant 1 stays 1 from the
                // first sample on, start-up included.
                Assert.All(samples, s => Assert.Equal(1, s, 12));

                var original = new OriginalPerFilter();
                Assert.True(original.ReadCoefficients(file));
                samples = Enumerable.Repeat(1.0, 20).ToArray();
                original.FilterData(samples);
                Assert.All(samples, s => Assert.Equal(1, s, 12));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadCoefficients_MissingFileOrUnreadableValue()
        {
            string file = Path.GetTempFileName();
            try
            {
                // "two" does not parse, so both readers return false.
                File.WriteAllLines(file, new[] { "Broken", "1", "2", "1", "two", "1" });
                Assert.False(new PerFilter().ReadCoefficients(file));
                Assert.False(new OriginalPerFilter().ReadCoefficients(file));
                // The file is closed again, also when the read ends early.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
            finally
            {
                File.Delete(file);
            }
            // A deleted file also gives false and no exception.
            Assert.False(new PerFilter().ReadCoefficients(file));
        }

        [Fact]
        public void EdgePadding_MirrorsHoldsAndSkipsNaN()
        {
            var begin = new double[4];
            // Filled back to front: 2·1−2 = 0 in the last slot, 2·1−4 = −2 before it, then −2 is
            // held.
            PerFilter.FillBeginSamplesArrayByMirroring(new double[] { 1, 2, 4 }, begin);
            // Mirrored through the first sample, then held where the input runs out.
            Assert.Equal(new double[] { -2, -2, -2, 0 }, begin);

            PerFilter.FillBeginSamplesArrayByMirroring(new double[] { 1, double.NaN, 4, 5 }, begin);
            Assert.Equal(new double[] { -3, -3, -2, 0 }, begin);

            var end = new double[4];
            PerFilter.FillEndSamplesArrayByMirroring(new double[] { 1, 2, 4 }, end);
            // Filled front to back through the last sample: 2·4−2 = 6, 2·4−1 = 7, then 7 is held.
            Assert.Equal(new double[] { 6, 7, 7, 7 }, end);

            // A NaN last sample is replaced by the one before it.
            PerFilter.FillEndSamplesArrayByMirroring(new double[] { 1, 2, 4, double.NaN }, end);
            // With the NaN replaced by 4: 2·4−4 = 4, 2·4−2 = 6, 2·4−1 = 7, then held.
            Assert.Equal(new double[] { 4, 6, 7, 7 }, end);

            PerFilter.FillEndSamplesArrayByMirroring(new double[0], end);
            Assert.Equal(new double[4], end);

            // The extra count is half the length for 1000 samples but a twenty-fifth at ten
            // million, so it grows more slowly than the length.
            Assert.Equal(500, PerFilter.GetNumberofExtraPoints(1000));
            Assert.Equal(400000, PerFilter.GetNumberofExtraPoints(10000000));
        }

        [Fact]
        public void OriginalPerFilter_GivesTheSameResults()
        {
            PerFilter filter = Design(perFilterType.Chebyshev_I, perFilterShape.BandPass);
            var original = new OriginalPerFilter
            {
                Filtertype = perFilterType.Chebyshev_I,
                FiterShape = perFilterShape.BandPass,
                FilterOrder = 3,
                SamplingFrequency = Fs,
                CutOffFrequency = 500,
                CutOffUpperFrequency = 1500,
                Ripple = 1,
            };
            original.GenerateCoefficients();

            // Equality here is exact, with no tolerance, for coefficients, filtered data,
            // responses and the step.
            Assert.Equal(filter.Gain, original.Gain);
            Assert.Equal(filter.Zeros, original.Zeros);
            Assert.Equal(filter.Poles, original.Poles);
            Assert.Equal(filter.Poles_Z_Domain, original.Poles_Z_Domain);

            double[] samples = Tone(1000, 1);
            double[] originalSamples = Tone(1000, 1);
            filter.FilterData(samples);
            original.FilterData(originalSamples);
            Assert.Equal(samples, originalSamples);

            filter.CalcFreqAndPhaseResponse(out _, out double[] m1, out double[] p1);
            original.CalcFreqAndPhaseResponse(out _, out double[] m2, out double[] p2);
            Assert.Equal(m1, m2);
            Assert.Equal(p1, p2);

            var step = new double[51];
            var originalStep = new double[51];
            filter.ComputeImpulseStepResponse(step, 50, true);
            original.ComputeImpulseStepResponse(originalStep, 50, true);
            Assert.Equal(step, originalStep);
        }

        /// <summary>
        /// Write and WriteLine are recorded alike, one entry per call.
        /// </summary>
        private sealed class RecordingListener : TraceListener
        {
            public List<string> Messages { get; } = new List<string>();

            public override void Write(string message)
            {
                Messages.Add(message);
            }

            public override void WriteLine(string message)
            {
                Messages.Add(message);
            }
        }
    }
}
