// Stand-in for the acquisition engine (Perception.ILO): the configuration: the mainframes available on this
// machine (the simulated hardware), connected or not, with events when they appear, disappear, are occupied
// or freed.
using System;
using System.Linq;
using Perception.ILO.Engine.Simulation;

namespace Perception.ILO.Engine
{
    public class CfgMainFrames : EngineCollection<CfgMainFrame>, IDisposable
    {
        public delegate void MainFrameAddedDelegate(object sender, CfgMainFrame MainFrame);
        public delegate void MainFrameRemovedDelegate(object sender, CfgMainFrame MainFrame);
        public delegate void MainframeChangedDelegate(object sender, CfgMainFrame MainFrame);
        public delegate void MainframeOccupiedDelegate(object sender, CfgMainFrame MainFrame, string UserName, string Workstation);

        public event MainFrameAddedDelegate MainFrameAdded;
        public event MainFrameRemovedDelegate MainFrameRemoved;
        public event MainFrameRemovedDelegate MainframeFree;
        public event MainframeOccupiedDelegate MainframeOccupied;
        public event MainframeChangedDelegate MainframeChanged;

        protected readonly CtrlAcquisitionSystem m_System;

        internal CfgMainFrames(CtrlAcquisitionSystem system)
        {
            m_System = system;
        }

        /// <summary>The configured mainframe of that name, null when there is none.</summary>
        public CfgMainFrame this[string Name] =>
            this.FirstOrDefault(m => string.Equals(m.Name, Name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Reads the simulated hardware again: mainframes new in it are added, those no longer in it and not
        /// connected are removed.
        /// </summary>
        public void ScanForMainframes()
        {
            var specs = SimulatedHardware.Read();
            foreach (var spec in specs)
            {
                var existing = this[spec.Name];
                if (existing == null)
                    AddMainFrame(new CfgMainFrame(m_System, spec));
                else if (!existing.InUse)
                    existing.Spec = spec;
            }
            foreach (var cfg in this.Where(c => c.Spec != null && !c.InUse && !specs.Any(s => s.Name == c.Name)).ToList())
                RemoveMainFrame(cfg);
        }

        internal void AddMainFrame(CfgMainFrame mainFrame)
        {
            if (Add(mainFrame))
                MainFrameAdded?.Invoke(this, mainFrame);
        }

        internal void RemoveMainFrame(CfgMainFrame mainFrame)
        {
            mainFrame.CommunicationStatus = CfgStatus.DeleteRequest;
            if (Remove(mainFrame))
                MainFrameRemoved?.Invoke(this, mainFrame);
        }

        internal void FireOccupied(CfgMainFrame mainFrame) =>
            MainframeOccupied?.Invoke(this, mainFrame, mainFrame.ActiveUser, mainFrame.ActiveWorkstation);

        internal void FireFree(CfgMainFrame mainFrame) => MainframeFree?.Invoke(this, mainFrame);

        internal void FireChanged(CfgMainFrame mainFrame) => MainframeChanged?.Invoke(this, mainFrame);

        public void Dispose()
        {
        }
    }
}
