namespace Perception.Interfaces
{
    using System;
    using System.IO;
    using Perception.Sheets;

    /// <summary>
    /// The workbench: the open workbooks and the workbench file (.pvwb) they are saved in.
    /// </summary>
    public interface IWorkbench
    {
        IWorkbook PrimaryWorkbook { get; }

        IWorkbook ActiveWorkbook { get; }

        /// <summary>
        /// The file of the open workbench; empty when none.
        /// </summary>
        string CurrentVwb { get; }

        /// <summary>
        /// The file of the default (quick start) workbench.
        /// </summary>
        string DefaultVwb { get; }

        /// <summary>
    /// Opens a workbench file.
    /// </summary>
    void Open(string Filename);

    void OpenDefault();

        void SaveAsDefault();

        /// <summary>
        /// Saves the workbench into a file, with all its regions.
        /// </summary>
        void SaveInto(string FileName);

        /// <summary>
        /// Reads one region of a workbench file; false when the file or region is missing.
        /// </summary>
        bool LoadData(string FileName, NssRegion Region, out Stream Data);

        bool SaveData(string FileName, NssRegion Region, Stream Data);

    /// <summary>
    /// Reads the named data of a workbench file; false when the file or data is missing.
    /// </summary>
    bool LoadData(string FileName, string DataName, out Stream Data);

    bool SaveData(string FileName, string DataName, Stream Data);

    /// <summary>
    /// Creates a sheet of that type next to Neighbour (in its workbook).
    /// </summary>
    ISheet NewSheet(ISheet Neighbour, Type NewSheetType);

        /// <summary>
        /// Creates a sheet of that type in the workbook.
        /// </summary>
        ISheet NewSheet(IWorkbook Parent, Type NewSheetType);

        void DuplicateSheet(ISheet Sheet, IWorkbook Parent);

        void ToggleTabVisibility(ISheet Sheet, bool Visible);
    }
}
