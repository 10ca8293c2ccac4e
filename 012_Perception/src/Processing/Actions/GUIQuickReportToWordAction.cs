using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Processing.Actions
{
    /// <summary>
    /// Quick report (menu Word reporting > Quick report): writes the report without asking, into
    /// the report folder (kept in the workbench; the user's documents by default) under a name with
    /// the date and time, and tells where.
    /// </summary>
    [Serializable]
    public class GUIQuickReportToWordAction : ISerializable
    {
        private static readonly GUIQuickReportToWordAction s_Instance = new GUIQuickReportToWordAction();

        public static GUIQuickReportToWordAction Instance { get { return s_Instance; } }

        private GUIQuickReportToWordAction() { }

        protected GUIQuickReportToWordAction(SerializationInfo info, StreamingContext context)
        {
            s_Instance.ReportFolder = Tools.GetValue(info, "ReportFolder", s_Instance.ReportFolder);
        }

        public string ReportFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>Writes the quick report; returns its file name.</summary>
        public string ExecuteDialog(IWin32Window owner)
        {
            Directory.CreateDirectory(ReportFolder);
            string file = Path.Combine(ReportFolder, "QuickReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".docx");
            WordReportWriter.Write(file, "Perception quick report");
            PerceptionMessageBox.Show(owner, file, "Quick report", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return file;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ReportFolder", ReportFolder);
        }
    }
}
