using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Processing.Actions
{
    /// <summary>
    /// Word reporting (menu Word reporting): asks for the report file and writes the report into
    /// it. The last file and title are kept in the workbench (the primary workbook saves the
    /// instance; a loaded one hands its values to it).
    /// </summary>
    [Serializable]
    public class GUIReportToWordAction : ISerializable
    {
        private static readonly GUIReportToWordAction s_Instance = new GUIReportToWordAction();

        public static GUIReportToWordAction Instance { get { return s_Instance; } }

        private GUIReportToWordAction() { }

        protected GUIReportToWordAction(SerializationInfo info, StreamingContext context)
        {
            s_Instance.ReportFile = Tools.GetValue(info, "ReportFile", string.Empty);
            s_Instance.Title = Tools.GetValue(info, "Title", s_Instance.Title);
        }

        /// <summary>The last report written.</summary>
        public string ReportFile { get; set; } = string.Empty;

        public string Title { get; set; } = "Perception report";

        /// <summary>A report can be written while a sheet is active.</summary>
        public bool IsReportEnabled()
        {
            return SheetManager.Instance.GetActiveSheet() != null;
        }

        /// <summary>Asks for the file and writes the report; the file name, or null on Cancel.</summary>
        public string ExecuteDialog(IWin32Window owner)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Word document (*.docx)|*.docx", DefaultExt = "docx", FileName = Path.GetFileName(ReportFile) })
            {
                if (!string.IsNullOrEmpty(ReportFile)) dialog.InitialDirectory = Path.GetDirectoryName(ReportFile);
                if (dialog.ShowDialog(owner) != DialogResult.OK) return null;
                ReportFile = dialog.FileName;
            }
            WordReportWriter.Write(ReportFile, Title);
            return ReportFile;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ReportFile", ReportFile);
            info.AddValue("Title", Title);
        }
    }
}
