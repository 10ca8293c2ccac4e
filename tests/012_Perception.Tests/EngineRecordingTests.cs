/*
 * Records real runs through the control menu's asynchronous command handler into a temporary
 * folder and then checks the files. Each test instance gets its own folder, engine, recording
 * manager and control handler, and it connects every configured mainframe before anything is
 * recorded. Record starts a run and stops it after half a second unless it has already ended, then
 * returns the active recording's path. Open reads a file back through the recording manager. The
 * tests merge two recordings, read settings back from one, and check the sweeps of a
 * multiple-sweeps run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Perception.AutoMerge;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PNRF.Settings;
using RecordingInterface;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// Recordings the engine makes on Control > Run (the control menu's command handler): two of them merged into
    /// one file, a recording's settings read back, the sweeps of a multiple-sweeps recording.
    /// </summary>
    public sealed class EngineRecordingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates the class once per test, so each test gets a new folder under a fresh
        /// GUID.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Perception.Tests.EngineRecording." + Guid.NewGuid().ToString("N"));
        private readonly CtrlAcquisitionSystem m_System = CtrlAcquisitionSystemFactory.Create();
        private readonly RecordingManager m_Recordings = RecordingManagerFactory.Create();
        private readonly AsynchCommandHandler m_Control;

        public EngineRecordingTests()
        {
            Directory.CreateDirectory(m_Folder);
            // The engine's recordings go into the temporary folder, which Dispose deletes.
            m_Recordings.RemoteStorageLocation = m_Folder;
            foreach (CfgMainFrame cfg in m_System.Configuration)
            {
                CtrlMainFrame mainframe = null;
                // Every mainframe must be connected before Control > Run can record from it.
                cfg.Connect(string.Empty, string.Empty, string.Empty, null, ref mainframe);
            }
            // The handler controls GroupAll, the group of all recorders.
            m_Control = new AsynchCommandHandler(null, m_System.Groups.GroupAll);
        }

        public void Dispose()
        {
            // Stops any run still going so the folder is no longer being written when it is
            // deleted.
            m_Control.Stop();
            m_Control.Dispose();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>Control > Run until the acquisition stops by itself, or for half a second and then Control > Stop.</summary>
        private string Record()
        {
            m_Control.Run();
            // SpinUntil gives up after 500 ms. A continuous run is then stopped by hand, while a
            // run that ends by itself (as in the sweeps test) needs no Stop.
            if (!SpinWait.SpinUntil(() => m_System.Groups.GroupAll.AcquisitionIdle, 500))
                m_Control.Stop();
            return m_Recordings.OpenRecordings.ActiveRecording.FullPath;
        }

        private IRecording Open(string file, string reference)
        {
            // reference is the name under which the file is opened; the open recording's interface
            // is returned.
            m_Recordings.OpenRecordings.OpenRecording(file, reference, out RmOpenRecording open);
            return (IRecording)open.RecordingInterface;
        }

        [Fact]
        public void TwoRunsAreMergedIntoOneFile_AndTheSettingsOfARecordingComeBack()
        {
            // Each Record lasts about half a second, which the EndTime check below relies on.
            string first = Record(), second = Record(), merged = Path.Combine(m_Folder, "merged.pnrf");
            var merger = new RecordingsMerger { RecordingName = "merged", SingleFile = true };
            AutoMergeProgressEventArgs finished = null;
            using (var done = new ManualResetEventSlim())
            {
                // finished is assigned before done is set, so it holds the result when Wait
                // returns.
                merger.MergeFinished += (s, e) => { finished = e; done.Set(); };
                merger.Merge(new List<string> { first, second }, merged);
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            }
            Assert.True(finished.MergeSucceeded);
            IDataChannels channels = Open(merged, "Merged").Channels;
            // The merged file holds the channels of both runs, so twice as many as one run.
            Assert.Equal(2 * Open(first, "First").Channels.Count, channels.Count);
            // Collections here are indexed from 1, so channels.Count is the last channel; its
            // sweeps must reach beyond 0.4 s of the half-second run.
            Assert.True(channels[channels.Count].get_DataSource(DataSourceSelect.Active).Sweeps.EndTime > 0.4);

            // Workbench > Load from a recording: the engine's settings and the mainframe's settings blob.
            IReadOnlyList<ISettingsInfo> settings = new PNRFSettingsProvider(first).Settings;
            // The settings list starts with the engine's entry, and every entry after it is a
            // mainframe blob.
            Assert.Equal(SettingsInfoType.Engine, settings[0].SettingsType);
            Assert.All(settings.Skip(1), s => Assert.Equal(SettingsInfoType.MainframeBlob, s.SettingsType));
            CtrlGroup group = m_System.Groups.First();
            double rate = group.SampleRate;
            // Moves the group to a different rate so that applying the stored blob has a visible
            // effect.
            group.SampleRate = group.SampleRates.First(r => r != rate);
            string mainframe = group.Recorders.Cast<CtrlRecorder>().First().MainFrame.Name;
            // Picks the blob whose first mainframe name matches the group's first recorder's
            // mainframe; applying it must bring the recorded rate back.
            m_System.MainFrames[mainframe].CtrlConfiguredBoot.ApplySettings(settings.Single(s => s.SettingsType == SettingsInfoType.MainframeBlob && s.MainframeNames[0] == mainframe).Settings);
            Assert.Equal(rate, group.SampleRate);
        }

        [Fact]
        public void AMultipleSweepsRecordingHoldsItsSweeps()
        {
            IAcquisitionSetup setup = m_System.AcquisitionSetup;
            // Three sweeps of 0.1 s each, with no pre-trigger time, and the run ends by itself
            // once the count is reached.
            setup.DataStorageMode = CtrlDataStorageMode.MultipleSweeps;
            setup.PreTriggerInSeconds = 0;
            setup.PostTriggerInSeconds = 0.1;
            setup.SweepCount = 3;
            setup.StopFlags = CtrlRecordingStopMode.OnRecordingCountReached;
            try
            {
                IDataSweeps sweeps = Open(Record(), "Sweeps").Channels[1].get_DataSource(DataSourceSelect.Active).Sweeps;
                Assert.Equal(3, sweeps.Count);
                // Back-to-back sweeps of 0.1 s start at 0, 0.1 and 0.2, so the third starts at
                // 0.2, compared to 9 decimals.
                Assert.Equal(0.2, sweeps[3].StartTime, 9);
            }
            finally
            {
                // Puts back continuous storage and manual stop for any later test that uses the
                // same setup.
                setup.DataStorageMode = CtrlDataStorageMode.Continuous;
                setup.StopFlags = CtrlRecordingStopMode.OnManualStop;
            }
        }
    }
}
