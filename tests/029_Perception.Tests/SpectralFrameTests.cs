/*
 * Each test instance removes the PERCEPTION_SIMULATED_HARDWARE variable, connects every configured
 * mainframe and pauses GroupAll. Dispose stops GroupAll again. Source looks up a pool entry's data
 * source and waits until more than 0.6 s of sweeps exist. The tests then read time data with
 * TimeDataReader and compute averaged auto-power spectra with FFTCalculator. They wrap the results
 * in an FFTFrame and check its peak and lines.
 */
using System;
using System.Threading;
using Perception.Components;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.FFT;
using Perception.ILO.Engine;
using Perception.SpectralDisplay.Data.Model;
using RecordingInterface;
using Xunit;

namespace Perception.SpectralDisplay.Data.Tests
{
    /// <summary>
    /// The spectra of a trace as SpectralTraceModel computes them, over the time data of the engine
    /// stand-in's preview (its built-in system: U1 a 325 V, 50 Hz sine, Temperature a constant 25 °C,
    /// both at 1 kHz).
    /// </summary>
    public class SpectralFrameTests : IDisposable
    {
        readonly CtrlAcquisitionSystem m_System;

        public SpectralFrameTests()
        {
            // Setting the variable to null removes it from the process environment before the
            // system is created.
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", null);
            m_System = CtrlAcquisitionSystemFactory.Create();
            foreach (CfgMainFrame cfg in m_System.Configuration)
            {
                CtrlMainFrame mf = null;
                cfg.Connect("", "", "", null, ref mf);
            }
            m_System.Groups.GroupAll.Pause();
        }

        public void Dispose()
        {
            m_System.Groups.GroupAll.Stop();
        }

        static IDataSrc Source(string entry)
        {
            IPoolEntryProvider pool = new PoolEntryProvider();
            Assert.True(pool.Exists(entry));
            IDataSrc source = pool[entry].DataSource;
            // SpinUntil gives up after 5000 ms and returns false, which fails the test; 0.6 s
            // covers the 0.1 to 0.5 s window read later.
            Assert.True(SpinWait.SpinUntil(() => source.Sweeps.EndTime > 0.6, 5000));
            return source;
        }

        [Fact]
        public void PoolEntrysTimeData_GivesTheSpectrumOfItsSignal()
        {
            IDataSrc u1 = Source("Active.SimGEN3i.Card 1.U1");
            Assert.Equal(1000.0, TimeDataReader.SampleRate(u1), 6);

            // 0.1 to 0.5 s inclusive at 1 ms intervals gives 0.4 / 0.001 + 1 = 401 samples.
            var samples = TimeDataReader.Read(u1, 0.1, 0.5, out double first, out double interval);
            Assert.Equal(0.1, first, 9);
            Assert.Equal(0.001, interval, 9);
            Assert.Equal(401, samples.Length);

            // Four frames of 256 samples, half overlapping, averaged as a display with averaging does.
            var averager = new SpectrumAverager(AverageMethod.Exponential, 4);
            // With 256-sample frames and a step of 128, frames start at 0 and 128 (128 + 256 = 384
            // ≤ 401). A frame at 256 would need 512 samples, so last, the start of the last frame,
            // is 128.
            var power = FFTCalculator.AutoPower(samples, 256, 0.5, FFTWindow.Flattop, averager, out int last);
            Assert.Equal(128, last);
            var frame = new FFTFrame(power, 1 / interval, FFTWindow.Flattop, first + last * interval, "Active.SimGEN3i.Card 1.U1",
                SpectrumType.FFT_Spectrum, SpectralDisplayYAxisStyle.Linear);
            // The frame's time is 0.1 + 128 × 0.001 = 0.228 s.
            Assert.Equal(0.228, frame.StartTime, 9);
            // 50 Hz lies nearest the line at 13 × 1000/256 = 50.78 Hz; the flat top measures its peak.
            Assert.Equal(50.78125, frame.MaximumValuePosition, 5);
            Assert.Equal(325.0, frame.MaximumValue, 0);
            Assert.InRange(frame.Data[0], 0, 1);
        }

        [Fact]
        public void ConstantSignal_HasOnlyItsDcLine()
        {
            IDataSrc temperature = Source("Active.SimGEN3i.Card 2.Temperature");
            // NaN bounds read all available data, which starts at 0.
            var samples = TimeDataReader.Read(temperature, double.NaN, double.NaN, out double first, out double interval);
            Assert.Equal(0.0, first);
            var power = FFTCalculator.AutoPower(samples, 512, 0, FFTWindow.Hanning, new SpectrumAverager(AverageMethod.None, 1), out int last);
            var frame = new FFTFrame(power, 1 / interval, FFTWindow.Hanning, last * interval, "T", SpectrumType.Linear_Spectrum, SpectralDisplayYAxisStyle.Linear);
            Assert.Equal(25.0, frame.Data[0], 6);
            Assert.Equal(0.0, frame.MaximumValuePosition);
            Assert.Equal(0.0, frame.Data[10], 6);
            // A null source yields an empty array rather than an exception.
            Assert.Empty(TimeDataReader.Read(null, 0, 1, out first, out interval));
        }
    }
}
