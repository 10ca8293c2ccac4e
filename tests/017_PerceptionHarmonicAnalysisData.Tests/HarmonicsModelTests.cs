/*
 * Tests HarmonicsData and SpectralSetupDataModel. Blob writes the binary layout that HarmonicsData
 * parses, so the decoding tests depend on it matching that layout byte for byte. The remaining
 * tests check how the spectral setup clamps harmonic counts, raises PropertyChanged, and comes
 * back from an XmlFormatter round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Model;
using Perception.Serialization;
using Xunit;

namespace Perception.HarmonicAnalysis.Data.Tests
{
    public class HarmonicsModelTests
    {
        /// <summary>
        /// Metadata ids that Blob writes as keys; Unknown is passed to the decoder alongside the
        /// known ids, and nothing is asserted about it.
        /// </summary>
        const long Fundamental = 302332671302L, Periods = 20558L, Samples = 21326L, Components = 17998L, Unknown = 42L;

        /// <summary>
        /// A harmonics blob: time, total size, offset to data 32, columns, rows, metadata count, the
        /// metadata (id, value as double) and then the real and the imaginary spectrum.
        /// </summary>
        static byte[] Blob(double time, (long id, double value)[] metadata, double[] real, double[] imaginary, long totalSize = -1)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(time);
            w.Write(totalSize);
            // The header is 8+8+4·4 = 32 bytes (time, size, then four Int32 values), so the data
            // starts at the offset of 32 written here; 32 and 2 go out as Int32.
            w.Write(32);
            w.Write(2);
            w.Write(real.Length);
            w.Write(metadata.Length);
            // Each metadata entry takes 16 bytes: a long id and a double value.
            foreach (var (id, value) in metadata)
            {
                w.Write(id);
                w.Write(value);
            }
            foreach (var v in real) w.Write(v);
            foreach (var v in imaginary) w.Write(v);
            var bytes = stream.ToArray();
            // The default of -1 means the real length is used, and it is patched into bytes 8 to
            // 15 once everything has been written.
            if (totalSize == -1)
            {
                BitConverter.GetBytes((long)bytes.Length).CopyTo(bytes, 8);
            }
            return bytes;
        }

        [Fact]
        public void Blob_IsDecodedWithItsMetadataAndSpectrum()
        {
            var data = new HarmonicsData(Blob(2.5,
                new[] { (Fundamental, 50.0), (Periods, 10.0), (Samples, 2000.0), (Unknown, 7.0), (Components, 3.0) },
                new[] { 1.0, 2.0, 3.0 }, new[] { -1.0, -2.0, -3.0 }));

            Assert.Equal(2.5, data.Time);
            Assert.Equal(50.0, data.FundamentalFrequency);
            Assert.Equal(10, data.NumberOfPeriods);
            Assert.Equal(2000, data.NumberOfSamples);
            // Ten periods of 50 Hz last 0.2 s.
            Assert.Equal(2.7, data.EndTime, 12);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, data.RealValues);
            Assert.Equal(new[] { -1.0, -2.0, -3.0 }, data.ImaginaryValues);
            // GetStartTime reads only the time, here from a blob with no metadata or spectrum.
            Assert.Equal(2.5, HarmonicsData.GetStartTime(Blob(2.5, new (long, double)[0], new double[0], new double[0])));
        }

        [Fact]
        public void BlobWithoutFundamental_EndsAtZero_AndEmptyHasNoSpectrum()
        {
            // A wrong total size is only logged.
            var data = new HarmonicsData(Blob(1.0, new[] { (Periods, 10.0) }, new double[0], new double[0], totalSize: 5));
            // With no fundamental frequency, the end time is 0 instead of the time plus the
            // duration of the periods.
            Assert.Equal(0.0, data.EndTime);
            Assert.Empty(data.RealValues);

            // The shared Empty instance ends at 0.2 and carries empty spectra.
            Assert.Equal(0.2, HarmonicsData.Empty.EndTime);
            Assert.Empty(HarmonicsData.Empty.RealValues);
            Assert.Empty(HarmonicsData.Empty.ImaginaryValues);
        }

        [Fact]
        public void SpectralSetup_ClampsHarmonicRangesAndNotifiesChanges()
        {
            IHASpectralSetup setup = new SpectralSetupDataModel();
            var changed = new List<string>();
            setup.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            setup.PWHDLowestHarmonic = 50;
            // 50 comes back as 40 and, below, 0 comes back as 1, so the lowest harmonic stays
            // within 1 to 40.
            Assert.Equal(40, setup.PWHDLowestHarmonic);
            setup.PWHDHighestHarmonic = 10;
            Assert.Equal(40, setup.PWHDHighestHarmonic);
            setup.PWHDLowestHarmonic = 0;
            Assert.Equal(1, setup.PWHDLowestHarmonic);
            setup.NumberOfEDCHarmonics = 75;
            // EDC harmonics are capped at 60, and THD harmonics are raised to at least 1.
            Assert.Equal(60, setup.NumberOfEDCHarmonics);
            setup.NumberOfTHDHarmonics = -3;
            Assert.Equal(1, setup.NumberOfTHDHarmonics);
            setup.THDGrouping = HAGrouping.Sideband;
            // The second identical write raises nothing, so THDGrouping appears only once in the
            // list.
            setup.THDGrouping = HAGrouping.Sideband;
            // The equality test runs before the clamp: a clamped write still notifies.
            Assert.Equal(new[] { "PWHDLowestHarmonic", "PWHDHighestHarmonic", "PWHDLowestHarmonic", "NumberOfEDCHarmonics", "NumberOfTHDHarmonics", "THDGrouping" }, changed);
        }

        [Fact]
        public void SpectralSetup_IsRestoredFromItsXml()
        {
            IHASpectralSetup setup = new SpectralSetupDataModel();
            setup.HarmonicsSpectrumGrouping = HAGrouping.Full;
            setup.SpectralValue = HASpectralValue.Amplitude;
            setup.PWHDGrouping = HAGrouping.Sideband;
            setup.PWHDLowestHarmonic = 5;
            setup.NumberOfEDCHarmonics = 12;
            setup.Restictions = RestrictionsType.ReadOnly;

            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, setup);
            stream.Position = 0;
            var copy = (IHASpectralSetup)new XmlFormatter().Deserialize(stream);

            Assert.Equal(HAGrouping.Full, copy.HarmonicsSpectrumGrouping);
            Assert.Equal(HASpectralValue.Amplitude, copy.SpectralValue);
            Assert.Equal(HAGrouping.Sideband, copy.PWHDGrouping);
            Assert.Equal(5, copy.PWHDLowestHarmonic);
            // PWHDHighestHarmonic and THDGrouping were never set, so they come back with the
            // values of a fresh model, 40 and None.
            Assert.Equal(40, copy.PWHDHighestHarmonic);
            Assert.Equal(12, copy.NumberOfEDCHarmonics);
            Assert.Equal(HAGrouping.None, copy.THDGrouping);
            Assert.Equal(RestrictionsType.ReadOnly, copy.Restictions);
        }
    }
}
