namespace Perception.Controls.Disk_Performance
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// A drive recordings can be stored on, with the write speed measured on it (MB/s; NaN until
    /// it has been measured).
    /// </summary>
    public class StorageDevice
    {
        private const int c_BlockSize = 1024 * 1024;
        private const int c_TestBlocks = 64;

        private readonly StorageDeviceProvider m_Provider;

        internal StorageDevice(StorageDeviceProvider provider, string rootDirectory, double performance)
        {
            m_Provider = provider;
            RootDirectory = rootDirectory;
            Performance = performance;
        }

        /// <summary>
        /// The drive's root folder.
        /// </summary>
        public string RootDirectory { get; }

        /// <summary>
        /// Write speed in MB/s; NaN while not measured.
        /// </summary>
        public double Performance { get; private set; }

        /// <summary>
        /// Measures the write speed by writing a 64 MB test file into the folder (created when
        /// missing) and deleting it; keeps the result and tells the provider. A folder that cannot
        /// be written leaves the performance unknown.
        /// </summary>
        public void DoPerformanceTest(string path)
        {
            string file = Path.Combine(path, "PerceptionDiskTest_" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                Directory.CreateDirectory(path);
                byte[] block = new byte[c_BlockSize];
                new Random(1).NextBytes(block);
                Stopwatch watch = Stopwatch.StartNew();
                using (FileStream stream = new FileStream(file, FileMode.CreateNew, FileAccess.Write, FileShare.None, c_BlockSize, FileOptions.WriteThrough))
                {
                    for (int i = 0; i < c_TestBlocks; i++)
                        stream.Write(block, 0, block.Length);
                    stream.Flush(true);
                }
                watch.Stop();
                double seconds = Math.Max(watch.Elapsed.TotalSeconds, 1e-6);
                Performance = c_TestBlocks / seconds;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Trace.TraceWarning("Disk performance test in {0} failed: {1}", path, ex.Message);
                return;
            }
            finally
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Trace.TraceWarning("Disk performance test file {0} not deleted: {1}", file, ex.Message);
                }
            }
            m_Provider.OnPerformanceMeasured(this);
        }

        public override string ToString()
        {
            return RootDirectory;
        }
    }
}
