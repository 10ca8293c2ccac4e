// Stand-in for the acquisition engine (Perception.ILO): the recording loaders the program registers; a file the
// engine cannot read itself goes to the loader whose CanLoadRecording answers highest (above 0).
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.ILO.Engine
{
    public class FileLoaders
    {
        readonly List<IRecordingLoader> m_Loaders = new List<IRecordingLoader>();

        internal FileLoaders()
        {
        }

        public void RegisterLoader(IRecordingLoader Loader)
        {
            lock (m_Loaders)
                if (Loader != null && !m_Loaders.Contains(Loader))
                    m_Loaders.Add(Loader);
        }

        /// <summary>The registered loaders, in the order they were registered.</summary>
        public IList<IRecordingLoader> Loaders
        {
            get
            {
                lock (m_Loaders)
                    return m_Loaders.ToList();
            }
        }

        /// <summary>The extensions of the registered loaders ("uff|unv" gives uff and unv).</summary>
        internal IEnumerable<string> Extensions
        {
            get
            {
                lock (m_Loaders)
                    return m_Loaders.SelectMany(l => (l.Extension ?? string.Empty).Split('|', ';', ','))
                        .Select(e => e.Trim().TrimStart('*')).Where(e => e.Length > 0)
                        .Select(e => e.StartsWith(".") ? e : "." + e).ToList();
            }
        }

        /// <summary>The recording the best loader makes of the file, null when no loader answers above 0.</summary>
        internal IRecording Load(string path)
        {
            IRecordingLoader best = null;
            int bestScore = 0;
            lock (m_Loaders)
            {
                foreach (var loader in m_Loaders)
                {
                    int score = loader.CanLoadRecording(path);
                    if (score > bestScore)
                    {
                        best = loader;
                        bestScore = score;
                    }
                }
            }
            return best?.LoadRecording(path);
        }
    }
}
