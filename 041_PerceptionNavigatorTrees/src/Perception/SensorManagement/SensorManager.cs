namespace Perception.SensorManagement
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using Perception.Core.Diagnostics;
    using Perception.Core.FileSystem;

    /// <summary>
    /// The sensor databases of this machine: every *.xml file (see SensorDatabase for the format) in the
    /// SensorDatabases folder of the program's common data folder. The first use starts loading them on a
    /// pool thread (LoadingDB is true meanwhile); when all are loaded DatabaseCollectionChanged is raised
    /// for each database, and ErrorOccurred for a file that could not be read.
    /// </summary>
    public class SensorManager
    {
        /// <summary>Joins the group names and the sensor name of a sensor's unique name.</summary>
        public const char SENSORNAMEPARTSPLITTER = '\t';

        private static readonly object s_Lock = new object();
        private static SensorManager s_Instance;

        private readonly List<ISensorDatabase> m_Databases = new List<ISensorDatabase>();
        private volatile bool m_Loading = true;

        private SensorManager()
        {
            ThreadPool.QueueUserWorkItem(delegate { Load(); });
        }

        public static SensorManager Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new SensorManager();
                    }
                    return s_Instance;
                }
            }
        }

        /// <summary>The folder the sensor databases are read from.</summary>
        public static string DatabaseFolder
        {
            get { return Path.Combine(Folders.CommonApplicationData, "SensorDatabases"); }
        }

        /// <summary>Raised for each database once all are loaded.</summary>
        public event Action<ISensorDatabase> DatabaseCollectionChanged;

        /// <summary>Raised when a database file could not be read.</summary>
        public event Action ErrorOccurred;

        /// <summary>True while the databases are being loaded.</summary>
        public bool LoadingDB
        {
            get { return m_Loading; }
        }

        /// <summary>The loaded databases.</summary>
        public IList<ISensorDatabase> DatabaseCollections
        {
            get
            {
                lock (m_Databases)
                {
                    return m_Databases.ToArray();
                }
            }
        }

        /// <summary>The sensor of that unique name from the first database that holds it, null when none does.</summary>
        public ISensor GetSensorByUniqueName(string uniqueName)
        {
            foreach (ISensorDatabase database in DatabaseCollections)
            {
                ISensor sensor = database.GetSensorByUniqueName(uniqueName);
                if (sensor != null)
                {
                    return sensor;
                }
            }
            return null;
        }

        private void Load()
        {
            List<ISensorDatabase> loaded = new List<ISensorDatabase>();
            int errors = 0;
            try
            {
                if (Directory.Exists(DatabaseFolder))
                {
                    string[] files = Directory.GetFiles(DatabaseFolder, "*.xml");
                    Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                    foreach (string file in files)
                    {
                        try
                        {
                            loaded.Add(new SensorDatabase(file));
                        }
                        catch (Exception ex)
                        {
                            errors++;
                            DiagnosticsLogger.LogWarning("Sensor database " + file + " not loaded: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errors++;
                DiagnosticsLogger.ReportException(ex);
            }

            lock (m_Databases)
            {
                m_Databases.AddRange(loaded);
            }
            m_Loading = false;

            foreach (ISensorDatabase database in loaded)
            {
                DatabaseCollectionChanged?.Invoke(database);
            }
            if (errors > 0)
            {
                ErrorOccurred?.Invoke();
            }
        }
    }
}
