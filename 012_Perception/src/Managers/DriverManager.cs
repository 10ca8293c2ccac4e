using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Perception.ILO.Engine;
using Perception.Win32;
using PerceptionDriver;

namespace Perception.Managers
{
    /// <summary>
    /// Hands the acquisition drivers to the engine: every public configuration monitor
    /// (IDrvConfigurationMonitor) in the assemblies of the Drivers folder beside the program is
    /// created once and registered with the acquisition system, which polls it for mainframes and
    /// disposes it when it goes away. A driver that cannot be loaded is logged and left out.
    /// </summary>
    internal sealed class DriverManager : IDisposable
    {
        private const string s_DriversFolder = "Drivers";
        private readonly List<IDrvConfigurationMonitor> m_Monitors = new List<IDrvConfigurationMonitor>();

        private DriverManager()
        {
        }

        /// <summary>
        /// The manager after Init, else null.
        /// </summary>
        public static DriverManager Instance { get; private set; }

        public static void Init()
        {
            if (Instance != null)
            {
                return;
            }

            Instance = new DriverManager();
            string folder = Path.Combine(Path.GetDirectoryName(typeof(DriverManager).Assembly.Location), s_DriversFolder);
            if (!Directory.Exists(folder))
            {
                return;
            }

            CtrlAcquisitionSystem acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Instance.LoadDrivers(file, acquisitionSystem);
            }
        }

        private void LoadDrivers(string file, CtrlAcquisitionSystem acquisitionSystem)
        {
            try
            {
                // Only a driver references the driver contracts. The libraries beside it are not looked into: their types
                // need assemblies that only their driver's resolve hook finds, and a type that failed to load stays failed.
                Assembly assembly = Assembly.LoadFrom(file);
                if (!assembly.GetReferencedAssemblies().Any(name => name.Name == typeof(IDrvConfigurationMonitor).Assembly.GetName().Name))
                {
                    return;
                }

                foreach (Type type in assembly.GetExportedTypes())
                {
                    if (type.IsAbstract || !typeof(IDrvConfigurationMonitor).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        continue;
                    }

                    IDrvConfigurationMonitor monitor = (IDrvConfigurationMonitor)Activator.CreateInstance(type);
                    m_Monitors.Add(monitor);
                    acquisitionSystem.RegisterDriver(monitor);
                    Trace.TraceInformation("Driver {0} registered from {1}", type.FullName, file);
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning("No driver loaded from {0}: {1}", file, e.Message);
                percLib32.PERC_LOG("Driver load failed: " + file + ": " + e, percLib32.PercLogCategory.Information);
            }
        }

        public void Dispose()
        {
            m_Monitors.Clear();
            Instance = null;
        }
    }
}
