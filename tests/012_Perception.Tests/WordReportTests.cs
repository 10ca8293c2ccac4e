/*
 * Checks that the quick report singleton keeps its report folder through an XML save and load. It
 * also checks that running the action in silent mode writes a .docx into that folder, whose
 * paragraphs are read back with NPOI. The field initializers capture the folder and silent mode,
 * and Dispose restores both and deletes the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using NPOI.XWPF.UserModel;
using Perception.Common;
using Perception.Processing.Actions;
using Perception.Serialization;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Word reporting: the quick report writes its document into the report folder, which the workbench keeps.</summary>
    public sealed class WordReportTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Perception.Tests.Report." + Guid.NewGuid().ToString("N"));
        private readonly string m_OldFolder = GUIQuickReportToWordAction.Instance.ReportFolder;
        private readonly bool m_Silent = ProgramProvider.SilentMode;

        public void Dispose()
        {
            GUIQuickReportToWordAction.Instance.ReportFolder = m_OldFolder;
            ProgramProvider.SilentMode = m_Silent;
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void QuickReport_WritesTheDocumentIntoTheReportFolderKeptWithTheWorkbench()
        {
            ProgramProvider.SilentMode = true;
            GUIQuickReportToWordAction.Instance.ReportFolder = m_Folder;
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, GUIQuickReportToWordAction.Instance);
            // The folder is changed after saving, so the assert after loading proves the value
            // came from the stream; loading writes into the existing singleton, and the returned
            // object is not used.
            GUIQuickReportToWordAction.Instance.ReportFolder = Path.GetTempPath();
            stream.Position = 0;
            new XmlFormatter().Deserialize(stream);
            Assert.Equal(m_Folder, GUIQuickReportToWordAction.Instance.ReportFolder);

            // ExecuteDialog returns the path of the written document, which must sit directly in
            // the configured folder.
            string file = GUIQuickReportToWordAction.Instance.ExecuteDialog(null);

            Assert.Equal(m_Folder, Path.GetDirectoryName(file));
            Assert.EndsWith(".docx", file);
            using (var document = new XWPFDocument(File.OpenRead(file)))
            {
                string[] lines = document.Paragraphs.Select(p => p.Text).ToArray();
                Assert.Equal("Perception quick report", lines[0]);
                // The second paragraph is not checked; the third names the workbench.
                Assert.StartsWith("Workbench: ", lines[2]);
            }
        }
    }
}
