// Stand-in for the acquisition engine (Perception.ILO): the connected mainframes, with events when one connects
// or disconnects.
using System;
using System.Linq;

namespace Perception.ILO.Engine
{
    public class CtrlMainFrames : EngineCollection<CtrlMainFrame>
    {
        public delegate void MainFrameConnectedDelegate(object sender, CtrlMainFrame MainFrame);
        public delegate void MainFrameDisconnectedDelegate(object sender, CtrlMainFrame MainFrame);

        public event MainFrameConnectedDelegate MainFrameConnected;
        public event MainFrameDisconnectedDelegate MainFrameDisconnected;

        internal CtrlMainFrames()
        {
        }

        /// <summary>The connected mainframe of that name, null when there is none.</summary>
        public CtrlMainFrame this[string Name] =>
            this.FirstOrDefault(m => string.Equals(m.Name, Name, StringComparison.OrdinalIgnoreCase));

        internal void Connect(CtrlMainFrame mainFrame)
        {
            if (Add(mainFrame))
                MainFrameConnected?.Invoke(this, mainFrame);
        }

        internal void Disconnect(CtrlMainFrame mainFrame)
        {
            if (Remove(mainFrame))
                MainFrameDisconnected?.Invoke(this, mainFrame);
        }
    }
}
