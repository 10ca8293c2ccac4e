using System;
using Perception.ManagedExport.ExportFramework.Helpers;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Creates an exporter by format name; null for an unknown format.</summary>
    public static class ExportFactory
    {
        public static IExporter Create(string formatName)
        {
            if (string.Equals(ExportToHelper.CreateExportFormatName(formatName), "ASCII", StringComparison.OrdinalIgnoreCase))
                return new AsciiExporter();
            return null;
        }
    }
}
