namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Texts of the system performance tests (RAM, CPU, page file) and their dialog.
    /// </summary>
    internal class PerformanceTestResources
    {
        private static global::System.Resources.ResourceManager s_ResourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return s_ResourceManager ?? (s_ResourceManager = new global::System.Resources.ResourceManager("Perception.SystemPerformanceTests.Resources.PerformanceTestResources", typeof(PerformanceTestResources).Assembly));
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>PerformanceTests</summary>
        internal static string IDS_DIR_RESULTS { get { return ResourceManager.GetString("IDS_DIR_RESULTS", Culture); } }
        /// <summary>Memory (RAM)</summary>
        internal static string IDS_RAM_NAME { get { return ResourceManager.GetString("IDS_RAM_NAME", Culture); } }
        /// <summary>Checks the physical memory of this computer.</summary>
        internal static string IDS_RAM_DESCRIPTION { get { return ResourceManager.GetString("IDS_RAM_DESCRIPTION", Culture); } }
        /// <summary>{0:0.0} GB of memory is installed.</summary>
        internal static string IDS_RAM_SUCCEEDED { get { return ResourceManager.GetString("IDS_RAM_SUCCEEDED", Culture); } }
        /// <summary>{0:0.0} GB of memory is installed; at least {1:0.0} GB is advised.</summary>
        internal static string IDS_RAM_ADVICE { get { return ResourceManager.GetString("IDS_RAM_ADVICE", Culture); } }
        /// <summary>Only {0:0.0} GB of memory is installed; at least {1:0.0} GB is needed.</summary>
        internal static string IDS_RAM_FAILED { get { return ResourceManager.GetString("IDS_RAM_FAILED", Culture); } }
        /// <summary>Processor</summary>
        internal static string IDS_CPU_NAME { get { return ResourceManager.GetString("IDS_CPU_NAME", Culture); } }
        /// <summary>Checks the processor cores and their speed.</summary>
        internal static string IDS_CPU_DESCRIPTION { get { return ResourceManager.GetString("IDS_CPU_DESCRIPTION", Culture); } }
        /// <summary>{0} processor cores; {1:0} million operations per second.</summary>
        internal static string IDS_CPU_SUCCEEDED { get { return ResourceManager.GetString("IDS_CPU_SUCCEEDED", Culture); } }
        /// <summary>Only {0} processor core(s); {1:0} million operations per second. A processor wit</summary>
        internal static string IDS_CPU_ADVICE { get { return ResourceManager.GetString("IDS_CPU_ADVICE", Culture); } }
        /// <summary>Page file</summary>
        internal static string IDS_PAGEFILE_NAME { get { return ResourceManager.GetString("IDS_PAGEFILE_NAME", Culture); } }
        /// <summary>Checks the size of the page file (swap space).</summary>
        internal static string IDS_PAGEFILE_DESCRIPTION { get { return ResourceManager.GetString("IDS_PAGEFILE_DESCRIPTION", Culture); } }
        /// <summary>The page file holds {0:0.0} GB.</summary>
        internal static string IDS_PAGEFILE_SUCCEEDED { get { return ResourceManager.GetString("IDS_PAGEFILE_SUCCEEDED", Culture); } }
        /// <summary>The page file holds {0:0.0} GB; at least {1:0.0} GB (the size of the memory) is </summary>
        internal static string IDS_PAGEFILE_ADVICE { get { return ResourceManager.GetString("IDS_PAGEFILE_ADVICE", Culture); } }
        /// <summary>System performance tests</summary>
        internal static string IDS_DIALOG_TITLE { get { return ResourceManager.GetString("IDS_DIALOG_TITLE", Culture); } }
        /// <summary>Running: {0}</summary>
        internal static string IDS_DIALOG_RUNNING { get { return ResourceManager.GetString("IDS_DIALOG_RUNNING", Culture); } }
        /// <summary>The tests have finished. The results are kept in {0}.</summary>
        internal static string IDS_DIALOG_FINISHED { get { return ResourceManager.GetString("IDS_DIALOG_FINISHED", Culture); } }
        /// <summary>Close</summary>
        internal static string IDS_DIALOG_CLOSE { get { return ResourceManager.GetString("IDS_DIALOG_CLOSE", Culture); } }
    }
}
