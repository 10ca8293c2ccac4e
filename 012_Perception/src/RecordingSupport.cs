using Perception.ILO.Engine;

namespace Perception
{
    /// <summary>
    /// The program's recording manager (engine), for the copy jobs of auto-merge.
    /// </summary>
    internal static class RecordingSupport
    {
        public static RecordingManager Manager
        {
            get { return GlobalManager.Instance?.RecordingManager; }
        }
    }
}
