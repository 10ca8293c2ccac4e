using System.IO;
using System.Threading;
using Perception.Win32;

namespace Perception
{
    /// <summary>
    /// Opens a workbench file on a separate thread. The arguments pass through static fields, so
    /// each call overwrites the values the thread reads.
    /// </summary>
    class OpenVWBThreadLoader
    {
        public static string VWBFile = "";
        public static IProgram ProgramInt = null;

        /// <summary>
        /// The entry point to pass to Thread objects at creation.
        /// </summary>
        public static void Load()
        {
            // A blank name or a missing file is skipped without any message.
            if(!string.IsNullOrEmpty(VWBFile) && File.Exists(VWBFile))
            {
                ProgramInt.Workbench.Open(VWBFile);
            }
        }

        /// <summary>
        /// Loads the specified VWB file.
        /// </summary>
        public static void LoadVWBFile(IProgram iProgram, string strVWBFile)
        {
            ProgramInt = iProgram;
            VWBFile = strVWBFile;

            Thread thread = new Thread(new ThreadStart(OpenVWBThreadLoader.Load));
            thread.Start();
        }

    }
}
