// Stand-in for the acquisition engine (Perception.ILO): hands out the one recording manager of the process.
using Perception.ILO.Engine.Recording;

namespace Perception.ILO.Engine
{
    public static class RecordingManagerFactory
    {
        static readonly object s_Lock = new object();
        static RecordingManager s_Manager;

        public static RecordingManager Create()
        {
            lock (s_Lock)
            {
                if (s_Manager == null || s_Manager.IsDisposed)
                    s_Manager = new RecordingManager();
                return s_Manager;
            }
        }
    }
}
