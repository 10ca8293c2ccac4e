// Stand-in for the acquisition engine (Perception.ILO): one available mainframe of the configuration; Connect
// builds the connected mainframe with its recorders and channels and adds the recorders to the groups.
using System;
using Perception.ILO.Engine.Simulation;

namespace Perception.ILO.Engine
{
    public class CfgMainFrame
    {
        protected readonly CtrlAcquisitionSystem m_System;

        internal CfgMainFrame(CtrlAcquisitionSystem system, MainframeSpec spec)
        {
            m_System = system;
            Spec = spec;
            Name = spec.Name;
            Type = spec.Type;
        }

        internal MainframeSpec Spec { get; set; }

        public string Name { get; }
        public string Type { get; }
        public CfgStatus CommunicationStatus { get; internal set; } = CfgStatus.Available;

        /// <summary>True while a program (this one) is connected to the mainframe.</summary>
        public bool InUse => Connected != null;

        public string ActiveUser => InUse ? Environment.UserName : string.Empty;
        public string ActiveWorkstation => InUse ? Environment.MachineName : string.Empty;

        internal CtrlMainFrame Connected { get; private set; }

        /// <summary>
        /// Connects the mainframe (when not yet connected) and applies stored settings (a settings blob the
        /// engine wrote, may be null or empty). MainFrame receives the connected mainframe.
        /// </summary>
        public void Connect(string UserName, string Password, string Options, byte[] Settings, ref CtrlMainFrame MainFrame)
        {
            if (Connected == null)
            {
                var mainFrame = CreateMainFrame();
                Connected = mainFrame;
                CommunicationStatus = CfgStatus.Connected;
                m_System.MainFrames.Connect(mainFrame);
                foreach (CtrlRecorder recorder in mainFrame.Recorders)
                    m_System.Groups.AddRecorderToGroup(recorder);
                m_System.Configuration.FireOccupied(this);
            }
            if (Settings != null && Settings.Length > 0)
                Connected.ApplySettings(Settings);
            MainFrame = Connected;
        }

        /// <summary>Builds the connected mainframe; a driver's mainframe overrides this.</summary>
        internal virtual CtrlMainFrame CreateMainFrame() => new CtrlMainFrame(m_System, this, Spec);

        internal void Disconnected()
        {
            Connected = null;
            CommunicationStatus = CfgStatus.Available;
            m_System.Configuration.FireFree(this);
        }

        public override string ToString() => Name;
    }
}
