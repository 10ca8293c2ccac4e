namespace Perception.Controls.Disk_Performance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Perception.Common;

    /// <summary>
    /// The drives of this machine as storage devices, with the write speeds measured on them.
    /// The speeds are kept in StoragePerformance.xml in the program's common data folder, so a
    /// drive is measured once.
    /// </summary>
    public class StorageDeviceProvider
    {
        public delegate void StorageDevicePerformanceChangedDelegate();

        private const string c_FileName = "StoragePerformance.xml";

        private static readonly object s_Lock = new object();
        private static StorageDeviceProvider s_Instance;

        private readonly Dictionary<string, StorageDevice> m_Devices = new Dictionary<string, StorageDevice>(StringComparer.OrdinalIgnoreCase);

        public event StorageDevicePerformanceChangedDelegate StorageDevicePerformanceChanged;

        private StorageDeviceProvider()
        {
            Dictionary<string, double> stored = Load();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string root = drive.RootDirectory.FullName;
                if (!m_Devices.ContainsKey(root))
                    m_Devices.Add(root, new StorageDevice(this, root, stored.TryGetValue(root, out double performance) ? performance : double.NaN));
            }
        }

        public static StorageDeviceProvider Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new StorageDeviceProvider();
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// The number of storage devices whose speed is known.
        /// </summary>
        public int StorageDevicesCount
        {
            get
            {
                lock (s_Lock)
                    return m_Devices.Values.Count(d => !double.IsNaN(d.Performance));
            }
        }

        /// <summary>
        /// All drives, in root order.
        /// </summary>
        internal IList<StorageDevice> StorageDevices
        {
            get
            {
                lock (s_Lock)
                    return m_Devices.Values.OrderBy(d => d.RootDirectory, StringComparer.OrdinalIgnoreCase).ToList();
            }
        }

        /// <summary>
        /// The drive the path lies on (the longest matching root); null for none.
        /// </summary>
        public StorageDevice GetStorageDevice(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string full;
            try
            {
                full = Path.GetFullPath(path);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                return null;
            }
            lock (s_Lock)
            {
                return m_Devices.Values
                    .Where(d => full.StartsWith(d.RootDirectory, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(d => d.RootDirectory.Length)
                    .FirstOrDefault();
            }
        }

        internal void OnPerformanceMeasured(StorageDevice device)
        {
            Save();
            StorageDevicePerformanceChanged?.Invoke();
        }

        private static string FilePath
        {
            get { return Path.Combine(Folders.CommonApplicationData, c_FileName); }
        }

        private static Dictionary<string, double> Load()
        {
            Dictionary<string, double> stored = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (!File.Exists(FilePath))
                    return stored;
                foreach (XElement device in XDocument.Load(FilePath).Root.Elements("Device"))
                {
                    if (double.TryParse((string)device.Attribute("Performance"), NumberStyles.Float, CultureInfo.InvariantCulture, out double performance))
                        stored[(string)device.Attribute("Root") ?? string.Empty] = performance;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
                System.Diagnostics.Trace.TraceWarning("{0} not read: {1}", FilePath, ex.Message);
            }
            return stored;
        }

        private void Save()
        {
            XElement root = new XElement("StoragePerformance");
            lock (s_Lock)
            {
                foreach (StorageDevice device in m_Devices.Values.Where(d => !double.IsNaN(d.Performance)))
                    root.Add(new XElement("Device", new XAttribute("Root", device.RootDirectory), new XAttribute("Performance", device.Performance.ToString("R", CultureInfo.InvariantCulture))));
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                new XDocument(root).Save(FilePath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                System.Diagnostics.Trace.TraceWarning("{0} not written: {1}", FilePath, ex.Message);
            }
        }
    }
}
