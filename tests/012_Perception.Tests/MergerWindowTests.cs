using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.PNRF_Merger;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// Automation > Merge recordings through the program in free mode (scenario "merger"): two recordings of
    /// Control > Run and Stop are added to the merge window, merged into one file, and the merged file is loaded.
    /// </summary>
    public sealed class MergerWindowTests
    {
        [Fact]
        public void MergeWindow_MergesTwoEngineRecordings_AndTheMergedFileOpens()
        {
            Dictionary<string, List<string>> facts;
            using (var tests = new ProgramTests())
            {
                facts = tests.Host("merger", "/NoDirect3dTest");
            }
            Assert.False(facts.ContainsKey("scenario.error"), string.Join(" ", facts.ContainsKey("scenario.error") ? facts["scenario.error"] : new List<string>()));

            Assert.Equal(Merger_Resource.IDS_STATUS_MERGING_COMPLETE, facts["merge.status"].Single());
            int recorded = facts["recorded.channels"].Single().Split(':')[0].Split(',').Length;
            Assert.Equal(2 * recorded, facts["merged.channels"].Single().Split(':')[0].Split(',').Length);
        }
    }

    /// <summary>The steps of the "merger" scenario.</summary>
    internal static class MergerScenario
    {
        public static void Steps(string folder)
        {
            var recordings = new List<string>();
            WorkbenchScenario.Step(workbook => Scenarios.ConnectMainframe());
            for (int i = 0; i < 2; i++)
            {
                WorkbenchScenario.Step(workbook => workbook.Menu_Control_Run(null));
                Thread.Sleep(1000);
                WorkbenchScenario.Step(workbook => workbook.Menu_Control_Stop(null));
                Thread.Sleep(1000);
                recordings.Add(GlobalManager.Instance.RecordingManager.OpenRecordings.ActiveRecording.FullPath);
            }
            WorkbenchScenario.Step(workbook => WorkbenchScenario.Channels("recorded", recordings[1]));

            // The merge window is modal: it opens from a message of its own, and the steps go to it while it shows.
            Merger merger = null;
            WorkbenchScenario.Step(workbook => workbook.BeginInvoke(new Action(() => workbook.Menu_Merge_Files(null))));
            WorkbenchScenario.Step(workbook => merger = Application.OpenForms.OfType<Merger>().Single());
            foreach (string recording in recordings)
            {
                Scenarios.FileToChoose = recording;
                merger.Invoke(new Action(() => ((Button)merger.Controls.Find("btnAddFile", true)[0]).PerformClick()));
            }
            string merged = Path.Combine(folder, "merged.pnrf");
            merger.Invoke(new Action(() =>
            {
                merger.Controls.Find("edtOutputFile", true)[0].Text = merged;
                ((Button)merger.Controls.Find("btnMerge", true)[0]).PerformClick();
            }));
            string status = null;
            for (int i = 0; i < 60 && status != Merger_Resource.IDS_STATUS_MERGING_COMPLETE; i++)
            {
                Thread.Sleep(500);
                merger.Invoke(new Action(() => status = merger.Controls.Find("lblMergeStatus", true)[0].Text));
            }
            ProgramHost.Fact("merge.status", status);
            merger.Invoke(new Action(() => ((Button)merger.Controls.Find("btnClose", true)[0]).PerformClick()));

            // File > Load recording of the merged file.
            if (File.Exists(merged))
            {
                Scenarios.FileToChoose = merged;
                WorkbenchScenario.Step(workbook => workbook.Menu_File_LoadRecording(null));
                WorkbenchScenario.Step(workbook => WorkbenchScenario.Channels("merged", merged));
            }
        }
    }
}
