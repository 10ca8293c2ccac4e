/*
 * Checks the spectral display's conversions between frequency, amplitude, percentage and pixel
 * position on linear, logarithmic and decibel scales. It also checks the range rules and change
 * notifications of the spectral setup, XML round-trips of setups, the FFT name tables, DisplayName
 * ordering and the Douglas-Peucker point reduction. RoundTrip writes a model with XmlFormatter to
 * memory and reads it back with a new formatter. A copy therefore keeps only what its XML holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception.Components;
using Perception.FFT;
using Perception.Serialization;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel;
using Xunit;

namespace Perception.SpectralDisplay.Data.Tests
{
    public class DisplayModelTests
    {
        static T RoundTrip<T>(T model)
        {
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, model);
            // Rewinds the stream before reading back; otherwise Deserialize would start at the end
            // of the written data.
            stream.Position = 0;
            return (T)new XmlFormatter().Deserialize(stream);
        }

        [Fact]
        public void PixelConversions_FollowLinearLogarithmicAndDecibelScales()
        {
            // 250 Hz is a quarter of 0 to 1000 Hz, so it lies 0.25 × 400 = 100 pixels in, and the
            // inverse call gives 250 back.
            Assert.Equal(100.0, Calculations.ConvertFrequencyToPosition(250, 0, 1000, SpectralDisplayXAxisStyle.Linear, 400));
            Assert.Equal(250.0, Calculations.ConvertPositionToFrequency(100, 400, 0, 1000, SpectralDisplayXAxisStyle.Linear));
            // 500 pixels over 10 to 1000 Hz on a logarithmic axis: 250 a decade.
            Assert.Equal(250.0, Calculations.ConvertFrequencyToPosition(100, 10, 1000, SpectralDisplayXAxisStyle.Logarithmic, 500), 9);
            // Half-way on a logarithmic 10 to 1000 Hz axis is 10^(1 + 0.5 × 2) = 100 Hz.
            Assert.Equal(100.0, Calculations.ConvertPercentageToFrequency(0.5, 10, 1000, SpectralDisplayXAxisStyle.Logarithmic), 9);
            // 1.5 would give 10^4 Hz but is held at the 1000 Hz maximum.
            Assert.Equal(1000.0, Calculations.ConvertPercentageToFrequency(1.5, 10, 1000, SpectralDisplayXAxisStyle.Logarithmic), 9);
            // A NaN frequency maps to position 0 instead of propagating NaN.
            Assert.Equal(0.0, Calculations.ConvertFrequencyToPosition(double.NaN, 10, 1000, SpectralDisplayXAxisStyle.Linear, 500));

            // Amplitudes count from the top: the minimum lies at the bottom edge.
            Assert.Equal(50.0, Calculations.ConvertAmplitudeToPosition(7.5, 0, 10, 200, SpectralDisplayYAxisStyle.Linear));
            Assert.Equal(7.5, Calculations.ConvertPositionToAmplitude(50, 200, 0, 10, SpectralDisplayYAxisStyle.Linear));
            // −30 dB on −120 to 0 is 90/120 = 75 % up, so on 80 pixels it lies at 80 − 60 = 20.
            Assert.Equal(20.0, Calculations.ConvertAmplitudeToPosition(-30, -120, 0, 80, SpectralDisplayYAxisStyle.Decibel));
            // Half-way on a logarithmic 1 to 100 axis is 10^1 = 10.
            Assert.Equal(10.0, Calculations.ConvertPercentageToAmplitude(0.5, 1, 100, SpectralDisplayYAxisStyle.Logarithmic), 9);
            // On a logarithmic axis a value of 0 or less counts as 1.
            Assert.Equal(200.0, Calculations.ConvertAmplitudeToPosition(0, 1, 100, 200, SpectralDisplayYAxisStyle.Logarithmic));

            // The instance keeps the axis ranges, sizes and styles in the order min/max frequency,
            // min/max amplitude, width, height; 100 Hz lands at 250 of 500 pixels and amplitude 10
            // at 100 of 200.
            var plot = new Calculations(10, 1000, 1, 100, 500, 200, SpectralDisplayXAxisStyle.Logarithmic, SpectralDisplayYAxisStyle.Logarithmic);
            Assert.Equal(250.0, plot.ConvertFrequencyToPosition(100), 9);
            Assert.Equal(100.0, plot.ConvertAmplitudeToPosition(10), 9);
        }

        [Fact]
        public void SpectralSetup_KeepsItsAveragingWithinRange()
        {
            // Range(8, 13) gives exponents 8 to 20, so the allowed frame sizes are the powers of
            // two from 256 to 1048576.
            Assert.Equal(Enumerable.Range(8, 13).Select(i => 1 << i), SpectralSetupDataModel.AllowedFrameSizes);

            ISpectralDisplaySpectralSetup setup = new SpectralSetupDataModel();
            var changed = new List<string>();
            setup.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // An overlap of 1.0 is refused and 0.5 stays; only the changes that are accepted raise
            // PropertyChanged.
            setup.Averaging_Overlap = 0.5;
            setup.Averaging_Overlap = 1.0;
            Assert.Equal(0.5, setup.Averaging_Overlap);
            // A frame count of 0 is stored as 1. The later −4 and the NaN end time raise no
            // further notification, so changed lists each property once.
            setup.AverageFrameCount = 0;
            Assert.Equal(1, setup.AverageFrameCount);
            setup.AverageFrameCount = -4;
            setup.Averaging_EndTime = double.NaN;
            Assert.Equal(new[] { "Averaging_Overlap", "AverageFrameCount" }, changed);
            // Without a layout nothing is derived.
            Assert.True(double.IsNaN(setup.FrequencySpan));
            Assert.True(double.IsNaN(setup.Averaging_EndTime));
        }

        [Fact]
        public void Setups_AreRestoredFromTheirXml()
        {
            ISpectralDisplaySpectralSetup setup = new SpectralSetupDataModel();
            setup.SpectrumType = SpectrumType.PowerDensity_Spectrum;
            setup.WindowType = FFTWindow.Flattop;
            setup.Averaging = AverageMethod.MaximumHold;
            setup.AveragingEnabled = true;
            setup.Averaging_Overlap = 0.25;
            setup.AverageFrameCount = 7;
            // NumberOfLines is never set here, yet the copy must report 2048.
            var copy = RoundTrip(setup);
            Assert.Equal(SpectrumType.PowerDensity_Spectrum, copy.SpectrumType);
            Assert.Equal(FFTWindow.Flattop, copy.WindowType);
            Assert.Equal(AverageMethod.MaximumHold, copy.Averaging);
            Assert.True(copy.AveragingEnabled);
            Assert.Equal(0.25, copy.Averaging_Overlap);
            Assert.Equal(7, copy.AverageFrameCount);
            Assert.Equal(2048, copy.NumberOfLines);

            ISpectralDisplaySetup display = new DisplaySetupDataModel();
            display.XScale.Style = SpectralDisplayXAxisStyle.Linear;
            display.XScale.MaximumFrequencyFixed = 5000;
            display.YScale.Style = SpectralDisplayYAxisStyle.Decibel;
            display.YScale.AutoScale = false;
            display.FrameCursorColor = System.Drawing.Color.FromArgb(1, 2, 3);
            var displayCopy = RoundTrip(display);
            Assert.Equal(SpectralDisplayXAxisStyle.Linear, displayCopy.XScale.Style);
            Assert.Equal(5000.0, displayCopy.XScale.MaximumFrequencyFixed);
            // Values that were not set come back as 1.0 for the minimum frequency and as −120 for
            // the minimum amplitude.
            Assert.Equal(1.0, displayCopy.XScale.MinimumFrequencyFixed);
            Assert.Equal(SpectralDisplayYAxisStyle.Decibel, displayCopy.YScale.Style);
            Assert.False(displayCopy.YScale.AutoScale);
            Assert.Equal(-120.0, displayCopy.YScale.MinimumValueFixed);
            // Compares ARGB values, because Color equality also looks at how the color was
            // created, not only its components.
            Assert.Equal(System.Drawing.Color.FromArgb(1, 2, 3).ToArgb(), displayCopy.FrameCursorColor.ToArgb());
        }

        [Fact]
        public void FFTNames_AreLocalisedAndDisplayNamesCompareByName()
        {
            // Every SpectrumType value needs a text, so a new value without one fails here.
            Assert.All(Enum.GetValues(typeof(SpectrumType)).Cast<SpectrumType>(), type => Assert.True(SpectralConstants.SpectrumTypes.ContainsKey(type)));
            Assert.Equal("FFT-based time domain power measurements", SpectralConstants.SpectrumTypes[SpectrumType.Linear_Spectrum]);
            // The key order is part of the check, not only the set of keys.
            Assert.Equal(new[] { FFTWindow.Rectangular, FFTWindow.Hanning, FFTWindow.Flattop, FFTWindow.Blackman, FFTWindow.KaiserBessel }, SpectralConstants.WindowTypes.Keys.ToArray());
            Assert.Equal(new[] { AverageMethod.Fixed, AverageMethod.Exponential, AverageMethod.MaximumHold }, SpectralConstants.AverageMthods.Keys.ToArray());
            Assert.All(SpectralConstants.WindowTypes.Values.Concat(SpectralConstants.AverageMthods.Values), name => Assert.False(string.IsNullOrEmpty(name)));

            // A null name and an empty one are equal and both print as "None".
            Assert.Equal(new DisplayName((string)null), new DisplayName(""));
            Assert.Equal("None", new DisplayName("").ToString());
            var names = new List<DisplayName> { new DisplayName("Display 2"), new DisplayName(""), new DisplayName("Display 1") };
            // Sorting puts the empty ("None") name first and orders the rest by their text.
            names.Sort();
            Assert.Equal(new[] { "None", "Display 1", "Display 2" }, names.Select(n => n.ToString()));
        }

        [Fact]
        public void DouglasPeuckerReduction_KeepsASpikeInEverySlice_AndThinsAFlatLine()
        {
            // A flat signal with one spike three quarters in, which lies in a later worker's slice.
            var points = new float[4000];
            // Index 3001 of 4000 lies three quarters in; every other point is 0.
            points[3001] = 1000f;
            float[] reduced = Perception.SpectralDisplay.Data.ViewModel.LinePlot.FilterUtils.DouglasPeuckerReduction(points, 100);
            Assert.Contains(1000f, reduced);
            // The result must keep the spike and drop more than nine tenths of the points, fewer
            // than 400 remaining.
            Assert.True(reduced.Length < points.Length / 10, "kept " + reduced.Length);
        }
    }
}
