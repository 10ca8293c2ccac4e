using System;
using System.Collections.Generic;
using Perception.ManagedExport.ExportFramework.Interfaces;

namespace Perception.ManagedExport.ExportFramework.Helpers
{
    /// <summary>
    /// The program's export formats: one exporter per format, holding its current setup.
    /// </summary>
    public class ExportToHelper
    {
        private static ExportToHelper s_Instance;
        private static readonly object s_Lock = new object();
        private readonly Dictionary<string, IExporter> m_Exporters = new Dictionary<string, IExporter>(StringComparer.OrdinalIgnoreCase);

        public static ExportToHelper Instance
        {
            get { lock (s_Lock) return s_Instance ?? (s_Instance = new ExportToHelper()); }
        }

        public static void DisposeInstance()
        {
            lock (s_Lock) s_Instance = null;
        }

        /// <summary>The formats offered.</summary>
        public static readonly string[] FormatNames = { "ASCII" };

        /// <summary>
        /// The current name of a stored format name: older names ("ASCII Export", "ascii", ...) map
        /// to the format they start with; an unknown name stays as it is.
        /// </summary>
        public static string CreateExportFormatName(string storedName)
        {
            string name = (storedName ?? string.Empty).Trim();
            foreach (string format in FormatNames)
                if (name.StartsWith(format, StringComparison.OrdinalIgnoreCase)) return format;
            return name;
        }

        /// <summary>The format's exporter (created once), or null for an unknown format.</summary>
        public IExporter GetExporter(string formatName)
        {
            string name = CreateExportFormatName(formatName);
            lock (m_Exporters)
            {
                IExporter exporter;
                if (!m_Exporters.TryGetValue(name, out exporter))
                {
                    exporter = ExportFactory.Create(name);
                    if (exporter != null) m_Exporters[name] = exporter;
                }
                return exporter;
            }
        }
    }
}
