// Stand-in for the acquisition engine (Perception.ILO): the clock of the simulated hardware. While any recorder
// acquires, it computes every 50 ms the samples each acquiring recorder has taken since its start (its sample
// rate times the elapsed time) and hands them to the recorder's channels and, while the recorder stores, to the
// recording.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Perception.ILO.Engine.Simulation
{
    internal class Acquisition : IDisposable
    {
        const int TickMilliseconds = 50;

        readonly CtrlAcquisitionSystem m_System;
        readonly Stopwatch m_Clock = Stopwatch.StartNew();
        readonly object m_Lock = new object();
        Timer m_Timer;

        internal Acquisition(CtrlAcquisitionSystem system)
        {
            m_System = system;
        }

        /// <summary>Seconds on the simulated hardware's clock.</summary>
        internal double Now => m_Clock.Elapsed.TotalSeconds;

        /// <summary>Serialises the acquisition with the commands that change recorder states.</summary>
        internal object Lock => m_Lock;

        /// <summary>Starts the clock's ticks when a recorder acquires and stops them when none does.</summary>
        internal void Update()
        {
            lock (m_Lock)
            {
                bool acquiring = Recorders().Any(r => r.RunState != RecorderRunState.Idle);
                if (acquiring && m_Timer == null)
                    m_Timer = new Timer(_ => OnTimer(), null, TickMilliseconds, TickMilliseconds);
                else if (!acquiring && m_Timer != null)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
        }

        /// <summary>Takes the samples of every acquiring recorder up to now (also called before storage stops).</summary>
        internal void Tick()
        {
            lock (m_Lock)
            {
                double now = Now;
                var acquiring = Recorders().Where(r => r.RunState != RecorderRunState.Idle).ToList();
                foreach (var host in acquiring.Select(r => r.MainFrame.DriverHost).Where(h => h != null).Distinct())
                    host.Monitor.PrepareData();
                foreach (var recorder in acquiring)
                    recorder.Acquire(now);
            }
        }

        /// <summary>
        /// The clock's tick: a recording that reached its length then ends the acquisition, as a stop command would
        /// (which takes the samples up to now itself).
        /// </summary>
        void OnTimer()
        {
            Tick();
            var recording = RecordingManagerFactory.Create().Writing;
            if (recording != null && recording.StopAfterSeconds > 0 && recording.Duration >= recording.StopAfterSeconds)
                recording.Group.Stop();
        }

        System.Collections.Generic.IEnumerable<CtrlRecorder> Recorders() =>
            m_System.MainFrames.SelectMany(m => m.Recorders);

        public void Dispose()
        {
            lock (m_Lock)
            {
                m_Timer?.Dispose();
                m_Timer = null;
            }
        }
    }
}
