using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.NSS;

namespace Perception.Tests
{
    /// <summary>
    /// What the user stand-in does once the main window is up, and how it fills in a file dialog.
    /// Each step runs on the window's thread; a step that opens a modal box waits for the answer.
    /// </summary>
    internal static class Scenarios
    {
        internal static string FileToChoose;
        private static int s_Runs;

        public static void Run(string scenario, PrimaryWorkbook workbook)
        {
            Thread.Sleep(3000);
            // Opening a saved workbench brings a new main window, which must not start the scenario again.
            var steps = new System.Collections.Generic.Dictionary<string, Action<string>>
            {
                { "workbench", WorkbenchScenario.Steps }, { "merger", MergerScenario.Steps }, { "export", ExportScenario.Steps },
                // "window": the main window alone, closed once it shows.
                { "window", folder => { } },
            };
            if ((scenario != "main" && !steps.ContainsKey(scenario)) || Interlocked.Increment(ref s_Runs) > 1)
            {
                return;
            }

            string folder = Path.Combine(Path.GetTempPath(), "Perception.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                if (steps.ContainsKey(scenario))
                {
                    WorkbenchScenario.Run(folder, steps[scenario]);
                    return;
                }
                OnWindow(workbook, () => MainWindow(workbook));
                OnWindow(workbook, () => ProgramModes());
                OnWindow(workbook, () => Sheets());
                // File > Print settings > from the active settings: the engine's settings as tables (ProgramHost reads them).
                OnWindow(workbook, () => workbook.Menu_File_PrintSettingsFromActiveSettings(null));
                OnWindow(workbook, () => Workbench(folder));
                workbook = (PrimaryWorkbook)GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook;
                // Control > Run goes to the acquisition system; while it runs, File > New answers with the busy message.
                OnWindow(workbook, () =>
                {
                    ConnectMainframe();
                    workbook.Menu_Control_Run(null);
                });
                Thread.Sleep(2000);
                OnWindow(workbook, () =>
                {
                    int running, oneShot, stopping, paused, idle;
                    GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.GetAcquisitionState(out running, out oneShot, out stopping, out paused, out idle);
                    ProgramHost.Fact("control.run", running + "," + idle);
                    workbook.Menu_Control_Css(null);
                    workbook.Menu_File_New(null);
                    workbook.Menu_Control_Stop(null);
                });
                Thread.Sleep(1000);
                OnWindow(workbook, () =>
                {
                    // Control > Reboot: the chosen mainframe goes away and comes back connected.
                    var system = GlobalManager.Instance.AcquisitionSystem;
                    string name = system.MainFrames.First().Name;
                    var before = system.MainFrames[name];
                    RebootSystemsForm.Reboot(new[] { name });
                    ProgramHost.Fact("control.reboot", (system.MainFrames[name] != null) + "," + ReferenceEquals(before, system.MainFrames[name]));
                });
                OnWindow(workbook, () =>
                {
                    // Help > Update key with a key file: the dongle refuses it, the failure is shown.
                    FileToChoose = Path.Combine(folder, "update.key");
                    File.WriteAllText(FileToChoose, "not a key");
                    workbook.Menu_Help_UpdateKey(null);
                });
                OnWindow(workbook, () =>
                {
                    // A structured-storage file with none of the workbench regions in it.
                    FileToChoose = Path.Combine(folder, "empty.pvwb");
                    Nss.CreateNssFile(FileToChoose).Dispose();
                    GlobalManager.Instance.InternalWorkbench.Open(workbook);
                });
            }
            catch (Exception e)
            {
                ProgramHost.Fact("scenario.error", e);
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            // The window layout: a saved place off every screen is brought back to the screen; the close saves the bounds.
            OnWindow(workbook, () =>
            {
                Properties.Settings.Default.WindowLocation = new System.Drawing.Point(-5000, -5000);
                Properties.Settings.Default.WindowSize = new System.Drawing.Size(500, 400);
                Properties.Settings.Default.WindowMaximized = false;
                PrimaryWorkbook.RestoreWorkbookLayout(workbook);
                ProgramHost.Fact("layout.restored", workbook.Bounds);
                workbook.SetBounds(20, 10, 520, 380);
            });

            // The user closes the window: the exit prompt follows, and Application.Run ends.
            workbook.BeginInvoke(new Action(workbook.Close));
        }

        /// <summary>Behind the licence gate: the test connects a simulated mainframe itself (free mode connects none) and groups its recorders.</summary>
        public static void ConnectMainframe()
        {
            var system = GlobalManager.Instance.AcquisitionSystem;
            ILO.Engine.CtrlMainFrame connected = null;
            system.Configuration.CfgMainFrames.First().Connect(string.Empty, string.Empty, string.Empty, null, ref connected);
            foreach (ILO.Engine.CtrlRecorder recorder in connected.Recorders)
            {
                system.Groups.AddRecorderToGroup(recorder);
            }
        }

        public static void ChooseFile(Form dialog)
        {
            // The dialog's editable combo box takes the file name; its accept button opens it.
            ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList);
            if (name == null || FileToChoose == null || dialog.AcceptButton == null)
            {
                dialog.Close();
                return;
            }
            name.Text = FileToChoose;
            dialog.AcceptButton.PerformClick();
        }

        private static void MainWindow(PrimaryWorkbook workbook)
        {
            DXperience.DXperience dx = workbook.DXperience;
            ProgramHost.Fact("mainmenu", string.Join(",", dx.BarManager.MainMenu.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Select(link => link.Caption)));
            ProgramHost.Fact("statusbar", string.Join(",", dx.BarManager.StatusBar.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Select(link => link.Caption)));
            ProgramHost.Fact("panes", string.Join(",", dx.DockingPanes.Panels.Select(p => p.PaneType + ":" + p.Text)));
            ProgramHost.Fact("title", workbook.Text);
        }

        private static void ProgramModes()
        {
            GlobalManager program = GlobalManager.Instance;
            ProgramHost.Fact("program.provided", ReferenceEquals(ProgramProvider.Program, program));
            ProgramHost.Fact("applicationmode", GlobalManager.ApplicationMode);
            ProgramHost.Fact("usermode", program.UserMode);
            ProgramHost.Fact("option2", SecurityKeyHelper.Instance.OptionAllowed(2));
            ProgramHost.Fact("option4", SecurityKeyHelper.Instance.OptionAllowed(4));

            string changes = string.Empty;
            UserModeChangeDelegate handler = (oldMode, newMode) => changes += oldMode + ">" + newMode + ";";
            program.UserModeChanged += handler;
            program.UserMode = UserMode.Review;
            ProgramHost.Fact("engine.usermode", program.AcquisitionSystem.UserMode);
            program.UserMode = UserMode.Advanced;
            ProgramHost.Fact("engine.usermode.advanced", program.AcquisitionSystem.UserMode);
            program.UserMode = UserMode.FreeMode;
            program.UserModeChanged -= handler;
            ProgramHost.Fact("usermode.changes", changes);

            string calls = string.Empty;
            var failing = new ResetCallback(() => { calls += "failing;"; throw new InvalidOperationException(); });
            var working = new ResetCallback(() => calls += "working;");
            program.RegisterResetCallback(failing);
            program.RegisterResetCallback(working);
            program.PreReset();
            program.PreReset();
            ProgramHost.Fact("resetcallbacks", calls);
            // The recording settings reach the recording manager; rollover only with split recordings.
            Properties.Settings settings = Properties.Settings.Default;
            settings.SplitRecording = true;
            settings.UseContinuousRollover = true;
            program.UpdateStorageFlags();
            ProgramHost.Fact("storage.split", program.RecordingManager.CreateRecordingOptions);
            settings.SplitRecording = false;
            program.UpdateStorageFlags();
            ProgramHost.Fact("storage.nosplit", program.RecordingManager.CreateRecordingOptions);
            settings.UseContinuousRollover = false;
            program.UpdateStorageFlags();

            ProgramHost.Fact("resetcallbacks.unregister", ((IProgram)program).UnregisterResetCallback(failing) + "," + ((IProgram)program).UnregisterResetCallback(working));
        }

        private static void Sheets()
        {
            SheetManager sheets = SheetManager.Instance;
            ProgramHost.Fact("sheets.loaded", string.Join(",", sheets.GetAllLoadedTypes<Perception.Sheets.ISheet>().Select(t => t.FullName)));
            ProgramHost.Fact("sheets.open", string.Join(",", sheets.GetAllOfType<Perception.Sheets.ISheet>().Select(t => t.GetType().Name)));

            // The PowerWizard assemblies stand once in Sheets\: the program's reference and the sheet load meet in one copy.
            ProgramHost.Fact("sheets.powerwizardcopies", string.Join(",", new[] { "Perception.PowerWizard", "Perception.PowerWizard.Data" }
                .Select(n => AppDomain.CurrentDomain.GetAssemblies().Count(a => a.GetName().Name == n))));
            ProgramHost.Fact("sheets.powerwizardfolder", Path.GetFileName(Path.GetDirectoryName(typeof(Perception.PowerWizard.GenericSettingsDefault).Assembly.Location)));

            // Two new sheets of one type get names of their own.
            Type userSheet = sheets.GetAllLoadedTypes<Perception.Sheets.ISheet>().First(t => t.FullName == "Perception.Sheets.UserSheet");
            sheets.Create(userSheet);
            sheets.Create(userSheet);
            var names = sheets.GetAllOfType<Perception.Sheets.ISheet>().Where(s => s.GetType() == userSheet).Select(s => s.UserName).ToList();
            ProgramHost.Fact("sheets.usersheets", names.Count + "," + names.Distinct().Count());

            // A sheet type's startup behaviour is kept in SheetStartupSettings.xml.
            sheets.SetStartupBehavior(userSheet, SheetStartupBehavior.DontLoad);
            ProgramHost.Fact("sheets.startupfile", File.ReadAllText(Path.Combine(Folders.CommonApplicationData, "SheetStartupSettings.xml")).Contains(userSheet.FullName));
            sheets.SetStartupBehavior(userSheet, SheetStartupBehavior.Default);
        }

        private static void Workbench(string folder)
        {
            string file = Path.Combine(folder, "saved.pvwb");
            GlobalManager.Instance.InternalWorkbench.SaveAs(file);
            using (Nss nss = Nss.OpenNssFile(file))
            {
                ProgramHost.Fact("saved.regions", string.Join(",", new[] { NssRegion.Workbench, NssRegion.Settings, NssRegion.Restrictions, NssRegion.Recording, NssRegion.Acquisition }
                    .Where(region => { Stream s; bool found = nss.Open(region, out s); s?.Close(); return found; })));
            }
            ProgramHost.Fact("currentvwb", Path.GetFileName(GlobalManager.Instance.InternalWorkbench.CurrentVwb));

            // A new workbench forgets the file; opening it again brings it back.
            GlobalManager.Instance.InternalWorkbench.New();
            ProgramHost.Fact("new.currentvwb", Path.GetFileName(GlobalManager.Instance.InternalWorkbench.CurrentVwb));
            GlobalManager.Instance.InternalWorkbench.Open(file);
            ProgramHost.Fact("reopened.currentvwb", Path.GetFileName(GlobalManager.Instance.InternalWorkbench.CurrentVwb));
            ProgramHost.Fact("reopened.workbooks", GlobalManager.Instance.InternalWorkbench.Count);
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static void OnWindow(Form form, Action step)
        {
            form.Invoke(step);
        }

        private sealed class ResetCallback : IResetCallback
        {
            private readonly Action m_Action;

            public ResetCallback(Action action)
            {
                m_Action = action;
            }

            public void PreReset()
            {
                m_Action();
            }

            public void PostReset()
            {
            }
        }
    }
}
