// Stand-in for the acquisition engine (Perception.ILO): hands out the one acquisition system of the process.
namespace Perception.ILO.Engine
{
    public static class CtrlAcquisitionSystemFactory
    {
        static readonly object s_Lock = new object();
        static CtrlAcquisitionSystem s_System;

        /// <summary>The acquisition system; a new one after the previous one was disposed.</summary>
        public static CtrlAcquisitionSystem Create()
        {
            lock (s_Lock)
            {
                if (s_System == null || s_System.IsDisposed)
                    s_System = new CtrlAcquisitionSystem();
                return s_System;
            }
        }
    }
}
