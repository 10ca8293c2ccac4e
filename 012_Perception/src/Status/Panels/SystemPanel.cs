/*
 * Shows whether the acquisition system has any connected mainframes as a green or red status
 * panel. Initialize subscribes to the connect and disconnect events of the mainframe collection
 * and draws the first state straight away. Every event re-runs HandleMainFrameEvents, which moves
 * itself to the UI thread when needed and checks only the collection's count.
 */
using System.Windows.Forms;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.Properties;
using Perception.Status.Enumerations;

namespace Perception.Status.Panels
{
    internal class SystemPanel : StatusPanel
    {
        private static readonly Leds LedConnected       = Leds.Green;
        private static readonly Leds LedNotConnected    = Leds.Red;

        private GlobalManager          m_IProgram;
        CtrlMainFrames                 m_MainFrames;

        public override void Initialize(Perception.GlobalManager IProgram)
        {
            HeaderText                  = PanelResources.IDS_SYSTEM_HEADER;
            m_IProgram                  = IProgram;
            // With no program there is no collection to watch, so the panel keeps only its header.
            if (IProgram == null) return;
            m_MainFrames                = IProgram.AcquisitionSystem.MainFrames;
            m_MainFrames.MainFrameConnected     += MainFrames_MainFrameConnected;
            m_MainFrames.MainFrameDisconnected  += MainFrames_MainFrameDisconnected;

            HandleMainFrameEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Initialize may have returned before assigning the collection, so the unsubscribe
                // is guarded.
                if (m_MainFrames != null)
                {
                    m_MainFrames.MainFrameConnected     -= MainFrames_MainFrameConnected;
                    m_MainFrames.MainFrameDisconnected  -= MainFrames_MainFrameDisconnected;
                }
                m_MainFrames                    = null;
                m_IProgram                      = null;
            }
            base.Dispose(disposing);
        }

        // For thread safety.
        delegate void EmptyDelegate();

        void HandleMainFrameEvents()
        {
            // Events can be raised off the UI thread; BeginInvoke re-runs this method on the
            // control's thread without blocking the caller.
            if (InvokeRequired)
            {
                this.BeginInvoke(new EmptyDelegate(HandleMainFrameEvents));
                return;
            }
            // One or more mainframes counts as connected; a null collection is treated the same as
            // an empty one.
            if (m_MainFrames != null && m_MainFrames.Count > 0)
            {
                StatusText = PanelResources.IDS_SYSTEM_STATUS_CONNECTED;
                ActiveLed  = LedConnected;
            }
            else
            {
                StatusText = PanelResources.IDS_SYSTEM_STATUS_NOTCONNECTED;
                ActiveLed  = LedNotConnected;
            }
        }

        void MainFrames_MainFrameConnected(object sender, CtrlMainFrame MainFrame)
        {
            HandleMainFrameEvents();
        }

        void MainFrames_MainFrameDisconnected(object sender, CtrlMainFrame MainFrame)
        {
            HandleMainFrameEvents();
        }
    }
}
