namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>An export format.</summary>
    public interface IExporter
    {
        /// <summary>The format's name (e.g. ASCII).</summary>
        string FormatName { get; }

        /// <summary>The file extension it writes, with the dot.</summary>
        string Extension { get; }
    }
}
