namespace Perception.EngineCommon.EventSubscribers
{
    using System;
    using Perception.EngineCommon.EventSubscribers.Delegates;
    using Perception.ILO.Engine;

    /// <summary>
    /// Stands for one connected mainframe in the lists of the program's mainframe manager until
    /// disposed. A mainframe's name is fixed while it is connected, so NameChanged is never raised.
    /// </summary>
    public class CtrlMainframeEventSubscriber : IDisposable
    {
        private CtrlMainFrame m_Mainframe;

        public CtrlMainframeEventSubscriber(CtrlMainFrame mainframe)
        {
            m_Mainframe = mainframe;
        }

        public event EngineComponentNameChangedEventHandler NameChanged;

        /// <summary>
        /// The mainframe; null once disposed.
        /// </summary>
        public CtrlMainFrame Component
        {
            get { return m_Mainframe; }
        }

        public void Dispose()
        {
            m_Mainframe = null;
        }
    }
}
