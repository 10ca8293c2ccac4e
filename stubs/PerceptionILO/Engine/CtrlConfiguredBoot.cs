// Stand-in for the acquisition engine (Perception.ILO): the settings a mainframe boots with; applying a settings
// blob changes the connected mainframe's recorders and channels.
namespace Perception.ILO.Engine
{
    public class CtrlConfiguredBoot
    {
        readonly CtrlMainFrame m_MainFrame;

        internal CtrlConfiguredBoot(CtrlMainFrame mainFrame)
        {
            m_MainFrame = mainFrame;
        }

        public void ApplySettings(byte[] Settings)
        {
            m_MainFrame.ApplySettings(Settings);
        }
    }
}
