using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception.Sheets;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// File > Export recording through the program in free mode (scenario "export"): a text recording loaded and
    /// shown on a display, exported with the channels and part chosen in the export dialog.
    /// </summary>
    public sealed class ExportRecordingTests
    {
        [Fact]
        public void ExportRecording_WritesTheChannelsAndThePartChosenInTheDialog()
        {
            Dictionary<string, List<string>> facts;
            using (var tests = new ProgramTests())
            {
                facts = tests.Host("export", "/NoDirect3dTest");
            }
            Assert.False(facts.ContainsKey("scenario.error"), string.Join(" ", facts.ContainsKey("scenario.error") ? facts["scenario.error"] : new List<string>()));

            // All channels on the display between the cursors, in the text layout that loads again.
            Assert.Equal("Time\tA\tB|s\tV\tA|0.3\t3\t-1.5|0.4\t4\t-2|0.5\t5\t-2.5|0.6\t6\t-3", facts["export.display"].Single());
            Assert.Equal("A[V],B[A]:4", facts["reload.channels"].Single());

            // The selected channel: the active trace alone, the complete recording.
            string[] lines = facts["export.selected"].Single().Split('|');
            Assert.Equal(new[] { "Time\tB", "s\tA", "0\t0" }, lines.Take(3));
            Assert.Equal(14, lines.Length);

            // The zoomed segment of a display without zoom: the script action's message, no file.
            Assert.Equal("none", facts["export.zoomed"].Single());
            Assert.Contains(facts["dialog"], d => d.EndsWith("|" + Properties.Resources.USERKEY_EXPORT_No_ZoomedDisplayFound));
        }
    }

    /// <summary>The steps of the "export" scenario.</summary>
    internal static class ExportScenario
    {
        public static void Steps(string folder)
        {
            WorkbenchScenario.LoadRamp(folder);
            // The cursors at 0.25 s and 0.65 s, cursor 1 on the right; the user selects the trace of channel B.
            WorkbenchScenario.Step(workbook =>
            {
                var display = (TimeDisplayLib.TimeDisplay)((Components.IComComponent)((IUserSheet)SheetManager.Instance.GetActiveSheet()).ActiveDisplay).ComInterface;
                display.Cursors[1].time = 0.65;
                display.Cursors[2].time = 0.25;
                display.Layout.Pages["ramp"].Panes[1].Traces[2].Activate();
            });
            Export(folder, "display", "AllChannelsOnTheSelectedDisplay", "BetweenCursors");
            Export(folder, "selected", "SelectedChannel", "CompleteRecording");
            Export(folder, "zoomed", "SelectedChannel", "ZoomedSegment");

            // File > Load recording of the first export.
            Scenarios.FileToChoose = Path.Combine(folder, "display.txt");
            if (File.Exists(Scenarios.FileToChoose))
            {
                WorkbenchScenario.Step(workbook => workbook.Menu_File_LoadRecording(null));
                WorkbenchScenario.Step(workbook => WorkbenchScenario.Channels("reload", Scenarios.FileToChoose));
            }
        }

        /// <summary>File > Export recording with the choices; the file's lines below its header, or "none".</summary>
        private static void Export(string folder, string name, params string[] choices)
        {
            string file = Path.Combine(folder, name + ".txt");
            WorkbenchScenario.ExportChoices = choices;
            WorkbenchScenario.ExportRecording(file);
            ProgramHost.Fact("export." + name, File.Exists(file) ? string.Join("|", File.ReadAllLines(file).Skip(6)) : "none");
        }
    }
}
