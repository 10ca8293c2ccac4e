// Stand-in for the acquisition engine (Perception.ILO): hosts one acquisition driver the program hands the engine
// through the driver contracts (PerceptionDriver). It polls the driver's configuration monitor for mainframes
// (every PollSeconds), lists each mainframe the monitor reports as available in the configuration, builds a
// connected mainframe from the driver's mainframe, recorders and channels, tells the driver the recording state,
// and pulls the recorders' data blocks into the acquisition. Disposing the host disposes the monitor.
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using PerceptionDriver;

namespace Perception.ILO.Engine.Drivers
{
    internal class DriverHost : _IDrvConfigurationMonitorEvents, IDisposable
    {
        const int PollSeconds = 5;

        readonly CtrlAcquisitionSystem m_System;
        readonly IConnectionPoint m_Point;
        readonly int m_Cookie;
        readonly Timer m_Poll;
        DrvRecordingState m_State = DrvRecordingState.Off;
        int m_Polling;

        internal DriverHost(CtrlAcquisitionSystem system, IDrvConfigurationMonitor monitor)
        {
            m_System = system;
            Monitor = monitor;
            if (monitor is IConnectionPointContainer container)
            {
                var riid = typeof(_IDrvConfigurationMonitorEvents).GUID;
                container.FindConnectionPoint(ref riid, out m_Point);
                m_Point?.Advise(this, out m_Cookie);
            }
            m_Poll = new Timer(_ => Poll(), null, 0, PollSeconds * 1000);
        }

        internal IDrvConfigurationMonitor Monitor { get; }

        /// <summary>One scan of the driver; overlapping scans are skipped.</summary>
        internal void Poll()
        {
            if (Interlocked.Exchange(ref m_Polling, 1) == 1)
                return;
            try
            {
                Monitor.PollForMainframes();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Driver poll failed: " + ex.Message);
            }
            finally
            {
                m_Polling = 0;
            }
        }

        /// <summary>Tells the driver the acquisition state of its mainframes when it changed.</summary>
        internal void SetRecordingState(DrvRecordingState state)
        {
            if (state == m_State)
                return;
            m_State = state;
            Monitor.UpdateRecordingState(state);
        }

        public void NewMainframe(string ArgumentsXML, string Name)
        {
            if (m_System.Configuration[Name] == null)
                m_System.Configuration.AddMainFrame(new DriverCfgMainFrame(m_System, this, Name, ArgumentsXML));
        }

        public void MainframeDisconnected(string ArgumentsXML, string Name)
        {
            var configured = m_System.Configuration[Name];
            if (configured is DriverCfgMainFrame && !configured.InUse)
                m_System.Configuration.RemoveMainFrame(configured);
        }

        public void Dispose()
        {
            m_Poll.Dispose();
            if (m_Point != null && m_Cookie != 0)
                m_Point.Unadvise(m_Cookie);
            (Monitor as IDisposable)?.Dispose();
        }
    }
}
