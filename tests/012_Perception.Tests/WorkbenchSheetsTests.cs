using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.NSS;
using Perception.Sheets;
using RecordingInterface;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// The workbench and its sheets through the program in free mode (one start, scenario "workbench"):
    /// new sheets, Save as / New / Open, Load recording, Export recording, and the menu walk of definer mode.
    /// </summary>
    public sealed class WorkbenchSheetsTests : IClassFixture<WorkbenchSheetsTests.Start>
    {
        private readonly Dictionary<string, List<string>> m_Facts;

        public WorkbenchSheetsTests(Start start)
        {
            m_Facts = start.Facts;
        }

        public sealed class Start
        {
            public readonly Dictionary<string, List<string>> Facts;

            public Start()
            {
                using (var tests = new ProgramTests())
                {
                    Facts = tests.Host("workbench", "/NoDirect3dTest");
                }
            }
        }

        private string Fact(string name)
        {
            Assert.False(m_Facts.ContainsKey("scenario.error"), string.Join(" ", m_Facts.ContainsKey("scenario.error") ? m_Facts["scenario.error"] : new List<string>()));
            return m_Facts[name].Single();
        }

        [Fact]
        public void NewSheet_ShowsAsTheActiveWindow()
        {
            Assert.Equal("True,True,True", Fact("new.shown"));
        }

        [Fact]
        public void NewSheets_AreNamedAfterTheirSheetInformation()
        {
            Assert.Equal("Sheet,Sheet_1", Fact("new.names"));
        }

        [Fact]
        public void SaveAsNewOpen_ReadsTheWorkbenchTheSaveWrote()
        {
            Assert.Equal("True", Fact("open.workbench"));
            Assert.Equal("Sheet,Sheet_1", Fact("open.names"));
        }

        [Fact]
        public void FileOpen_TakesAWorkbenchTheProgramSaved()
        {
            string[] noVwb = Properties.Resources.IDS_MSG_LOADWORKBENCH_NOVWB.Split(new[] { "{0}" }, StringSplitOptions.None);
            Assert.DoesNotContain(m_Facts["dialog"], d => d.Contains(noVwb[0]));
            Assert.Contains("LoadVWBProgressDialog", m_Facts["form"]);
        }

        [Fact]
        public void FileOpen_OfAWorkbenchThatFailsToLoad_LeavesNoFileForSaveToWriteOver()
        {
            Assert.Equal(string.Empty, Fact("failed.currentvwb"));
        }

        [Fact]
        public void LoadRecording_InAnEmptyWorkbench_ShowsItOnADisplayOnANewSheet()
        {
            Assert.Equal("ramp|True|ramp.A,ramp.B", Fact("load.sheet"));
            Assert.Equal("A[V],B[A]:12", Fact("load.channels"));
        }

        [Fact]
        public void ExportRecording_WritesTheTextLayoutThatLoadRecordingReadsBack()
        {
            Assert.Equal(Fact("load.channels"), Fact("reload.channels"));
            Assert.Equal(Fact("load.samples"), Fact("reload.samples"));
        }

        [Fact]
        public void DefinerMode_MenuWalk_ShowsARestrictedItemGreyed()
        {
            Assert.Equal("Never", Fact("restricted.visibility"));
            Assert.Equal("Always,Color [LightGray]", Fact("definer.item"));
        }
    }

    /// <summary>The steps of the "workbench" scenario, on the main window's thread.</summary>
    internal static class WorkbenchScenario
    {
        private static string s_ExportFile;

        /// <summary>The channel and part choices of the next export; none leaves the dialog's own.</summary>
        internal static string[] ExportChoices = new string[0];

        /// <summary>Runs the steps, then closes the main window of the moment.</summary>
        public static void Run(string folder, Action<string> steps)
        {
            try
            {
                steps(folder);
            }
            catch (Exception e)
            {
                ProgramHost.Fact("scenario.error", e);
            }
            var primary = (PrimaryWorkbook)GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook;
            primary.BeginInvoke(new System.Action(primary.Close));
        }

        public static void Steps(string folder)
        {
            Type userSheet = SheetManager.Instance.GetAllLoadedTypes<ISheet>().First(t => t.FullName == "Perception.Sheets.UserSheet");
            Step(workbook =>
            {
                // Sheets > New Sheet, twice.
                SheetManager.Instance.Create(userSheet);
                SheetManager.Instance.Create(userSheet);
                ProgramHost.Fact("new.names", Names());
                ProgramHost.Fact("new.shown", string.Join(",", Sheets().Select(s => ((UserControl)s).ParentForm.Visible)) + "," + (workbook.ActiveMdiChild != null));
            });

            // File > Load recording of a text recording in an empty workbench.
            string ramp = LoadRamp(folder);
            Step(workbook =>
            {
                ISheet sheet = SheetManager.Instance.GetActiveSheet();
                var display = ((IUserSheet)sheet).ActiveDisplay as Components.Display;
                var pages = display == null ? new TimeView.DPage[0] : ((TimeDisplayLib.TimeDisplayClass)display.ComInterface).Layout.Pages.Cast<TimeView.DPage>();
                string traces = string.Join(",", pages.SelectMany(p => p.Panes.Cast<TimeView.DPane>()).SelectMany(p => p.Traces.Cast<TimeView.DTrace>()).Select(t => t.TraceProp.DataSourceName));
                ProgramHost.Fact("load.sheet", sheet.UserName + "|" + ((UserControl)sheet).ParentForm.Visible + "|" + traces);
                Channels("load", ramp);
            });

            // File > Load experiment of a copy of it (the active recording), File > Export recording, and File > Load
            // recording of the export.
            Scenarios.FileToChoose = Path.Combine(folder, "run.txt");
            File.Copy(ramp, Scenarios.FileToChoose);
            Step(workbook => workbook.Menu_File_LoadExperiment(null));
            ExportRecording(Path.Combine(folder, "exported.txt"));
            if (File.Exists(s_ExportFile))
            {
                Scenarios.FileToChoose = s_ExportFile;
                Step(workbook => workbook.Menu_File_LoadRecording(null));
                Step(workbook => Channels("reload", s_ExportFile));
            }

            // Definer mode needs a licence option the refusing key never grants: the menu walk it runs on
            // DefinerModeChanged is run as MenuBars.UpdateMenusAndToolbarRestrictions runs it, with definer mode on.
            Step(workbook =>
            {
                BarItem releaseNotes = workbook.DXperience.MenuBars.GetMenuItem(Perception.Sheets.MenuItemType.MIT_Help_Release_Notes);
                var restrictions = PerceptionObjectManager.Instance.RestrictionsObjectManager;
                restrictions.SetRestriction(releaseNotes.Id, RestrictionsType.RESTRICTION_RESTRICTED);
                ProgramHost.Fact("restricted.visibility", releaseNotes.Visibility);
                typeof(DXperience.MenuBars).GetMethod("SetRestrictions", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(BarItemLinkReadOnlyCollection), typeof(bool) }, null)
                    .Invoke(workbook.DXperience.MenuBars, new object[] { workbook.DXperience.BarManager.MainMenu.ItemLinks, true });
                ProgramHost.Fact("definer.item", releaseNotes.Visibility + "," + releaseNotes.ItemInMenuAppearance.Normal.BackColor);
                restrictions.RemoveRestrictions(releaseNotes.Id, releaseNotes.Id);
            });

            // File > New, two new sheets, File > Save as, File > New, File > Open.
            Scenarios.FileToChoose = Path.Combine(folder, "recordings.pvwb");
            Step(workbook => workbook.Menu_File_New(null));
            Step(workbook =>
            {
                SheetManager.Instance.Create(userSheet);
                SheetManager.Instance.Create(userSheet);
            });
            Scenarios.FileToChoose = Path.Combine(folder, "bench.pvwb");
            Step(workbook => workbook.Menu_File_SaveAs(null));
            Step(workbook => workbook.Menu_File_New(null));
            Step(workbook =>
            {
                var read = new List<string>();
                EventHandler<XmlTools.ProgressEventArgs> progress = (sender, e) => read.Add(e.LocalizedActionInfo);
                Vwb.Instance.Initializing += progress;
                workbook.Menu_File_Open(null);
                Vwb.Instance.Initializing -= progress;
                ProgramHost.Fact("open.workbench", read.Contains(VwbProgress.Resources.IDS_OPEN_WORKBENCHV6));
            });
            Step(workbook => ProgramHost.Fact("open.names", Names()));

            // File > Open of a workbench saved with several workbooks, which the refusing key does not allow: the load
            // fails, and File > Save must not write what was loaded over the workbench opened before.
            Scenarios.FileToChoose = SeveralWorkbooks(Path.Combine(folder, "bench.pvwb"));
            Step(workbook => workbook.Menu_File_Open(null));
            Step(workbook => ProgramHost.Fact("failed.currentvwb", GlobalManager.Instance.InternalWorkbench.CurrentVwb));
        }

        /// <summary>A copy of the saved workbench whose options mark several workbooks, as a save with two of them writes.</summary>
        private static string SeveralWorkbooks(string saved)
        {
            string several = Path.Combine(Path.GetDirectoryName(saved), "several.pvwb");
            File.Copy(saved, several);
            using (Nss nss = Nss.OpenNssFile(several))
            {
                Stream stream;
                nss.Open(NssRegion.Settings, out stream);
                var options = new XmlDocument();
                options.Load(stream);
                stream.Close();
                options.DocumentElement.AppendChild(options.CreateElement("ContainsMultipleWorkbooks"));
                var changed = new MemoryStream();
                options.Save(changed);
                changed.Position = 0;
                nss.Save(NssRegion.Settings, changed);
            }
            return several;
        }

        /// <summary>File > New, then File > Load recording of a text recording of two channels (A, B) over 1.1 s at 10 Hz.</summary>
        internal static string LoadRamp(string folder)
        {
            string ramp = Path.Combine(folder, "ramp.txt");
            File.WriteAllLines(ramp, new[] { "File: " + ramp, "Created: now", "Sample rate: 10 Hz", "Start time: 2024 60 10:00:00", "Title: ramp", "Channel order:\t1\t2", "Time\tA\tB", "s\tV\tA" }
                .Concat(Enumerable.Range(0, 12).Select(i => (i * 0.1).ToString("R") + "\t" + i + "\t" + (-i * 0.5).ToString("R"))));
            Step(workbook => workbook.Menu_File_New(null));
            Scenarios.FileToChoose = ramp;
            Step(workbook => workbook.Menu_File_LoadRecording(null));
            return ramp;
        }

        /// <summary>File > Export recording into the file; waits for it a while.</summary>
        internal static void ExportRecording(string file)
        {
            s_ExportFile = file;
            Step(workbook => workbook.DXperience.MenuBars.GetMenuItem(Perception.Sheets.MenuItemType.MIT_File_ExportRecording).PerformClick());
            for (int i = 0; i < 50 && !File.Exists(s_ExportFile); i++)
            {
                Thread.Sleep(200);
            }
            Thread.Sleep(1000);
        }

        /// <summary>The export dialog: ASCII into the scenario's file, with the scenario's choices.</summary>
        public static void Export(ExportDialog dialog)
        {
            foreach (string choice in ExportChoices)
            {
                dialog.Controls.OfType<ComboBox>().First(c => c.Items.Contains(choice)).SelectedItem = choice;
            }
            dialog.Controls.OfType<ComboBox>().First(c => c.Items.Contains("ASCII")).SelectedItem = "ASCII";
            dialog.Controls.OfType<TextBox>().Single().Text = s_ExportFile;
            dialog.Controls.OfType<CheckBox>().Single().Checked = true;
            ((Button)dialog.AcceptButton).PerformClick();
        }

        internal static void Channels(string prefix, string file)
        {
            var recording = (IRecording)GlobalManager.Instance.RecordingManager.OpenRecordings.GetItemByPath(file).RecordingInterface;
            var channels = Enumerable.Range(1, recording.Channels.Count).Select(i => recording.Channels[i]).ToList();
            var sources = channels.Select(c => c.get_DataSource(DataSourceSelect.Active)).ToList();
            object data;
            sources[0].Data(sources[0].Sweeps.StartTime, sources[0].Sweeps.EndTime, out data);
            ProgramHost.Fact(prefix + ".channels", string.Join(",", channels.Select((c, i) => c.Name + "[" + sources[i].YUnit + "]")) + ":" + ((IDataSegments)data).Cast<IDataSegment>().Sum(s => s.NumberOfSamples));
            ProgramHost.Fact(prefix + ".samples", string.Join(";", sources.Select(s => string.Join(",", Enumerable.Range(0, 12).Select(i => s.GetValueAtTime(i * 0.1))))));
        }

        private static IEnumerable<ISheet> Sheets()
        {
            return SheetManager.Instance.GetAllOfType<ISheet>().Where(s => s.GetType().FullName == "Perception.Sheets.UserSheet");
        }

        private static string Names()
        {
            return string.Join(",", Sheets().Select(s => s.UserName));
        }

        /// <summary>A step on the main window of the moment, as the user would take it.</summary>
        internal static void Step(System.Action<PrimaryWorkbook> step)
        {
            var workbook = (PrimaryWorkbook)GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook;
            workbook.Invoke(new System.Action(() => step(workbook)));
            Thread.Sleep(500);
        }
    }
}
