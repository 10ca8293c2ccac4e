/*
 * Runs the program inside this test assembly and reports what happens, for tests that start it as
 * a separate process. Main reads the scenario from the first argument: two scenarios only read or
 * write a setting, and all others start Program.RealMain on an STA thread with the remaining
 * arguments. Meanwhile the Answer thread polls the open forms every 200 ms, reports each new one,
 * and answers or closes it, starting the scenario steps once the main window shows. When the
 * program ends, s_Done stops the polling loops, and the saved settings are reloaded and printed as
 * facts. Every fact goes through Fact, which writes whole lines under a lock.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.UserControls.CustomDialog_UserControls;
using Perception.Hasp.KeyErrorDialogControls;

namespace Perception.Tests
{
    /// <summary>
    /// The test assembly as a program: "Perception.Tests.exe scenario [program arguments]" runs
    /// Program.RealMain with the process's own command line (the program reads its switches from
    /// there) on an STA thread, while a user stand-in answers the dialogs as the scenario says and,
    /// once the main window is up, carries out the scenario's steps on it. What it sees is written
    /// to the standard output as "FACT name=value" lines for the tests to check.
    /// </summary>
    public static class ProgramHost
    {
        /// <summary>
        /// Serialises Fact, which several threads call, so lines do not interleave.
        /// </summary>
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Forms already reported, so each window is handled only once; only the answering thread
        /// uses it.
        /// </summary>
        private static readonly HashSet<Form> s_Answered = new HashSet<Form>();
        private static string s_Scenario;
        /// <summary>
        /// Volatile because the main thread sets it while the answering and closing threads poll
        /// it.
        /// </summary>
        private static volatile bool s_Done;

        public static int Main(string[] args)
        {
            // The scenario is the first argument; the program gets the arguments after it.
            s_Scenario = args.Length > 0 ? args[0] : string.Empty;
            if (s_Scenario == "userconfig")
            {
                // Prints the path of the per-user config file.
                Fact("userconfig", ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
                return 0;
            }
            if (s_Scenario == "printer-off")
            {
                // A user who turned threaded printing off (Mono's settings provider keeps it in a user.config of
                // another name than the configuration manager's).
                Properties.Settings.Default.UsePrinterThreaded = false;
                Properties.Settings.Default.Save();
                return 0;
            }

            // Both threads are background threads, so a hung program or answerer does not keep the
            // process alive after Main returns.
            Thread answerer = new Thread(Answer) { IsBackground = true };
            answerer.Start();
            Thread program = new Thread(() => new Program().RealMain(args.Skip(1).ToArray())) { IsBackground = true };
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            // A run over three minutes is reported as a timeout with exit code 2.
            if (!program.Join(TimeSpan.FromMinutes(3)))
            {
                Fact("timeout", "true");
                return 2;
            }
            s_Done = true;
            // Reload reads the settings back from disk, so the facts show what the program saved,
            // not values held in memory.
            Properties.Settings.Default.Reload();
            Fact("setting.AskStartInFreeModeWhenNoLicense", Properties.Settings.Default.AskStartInFreeModeWhenNoLicense);
            Fact("setting.UsePrinterThreaded", Properties.Settings.Default.UsePrinterThreaded);
            Fact("setting.AskForUserMode", Properties.Settings.Default.AskForUserMode);
            Fact("setting.WindowBounds", new System.Drawing.Rectangle(Properties.Settings.Default.WindowLocation, Properties.Settings.Default.WindowSize));
            Fact("ended", "true");
            return 0;
        }

        internal static void Fact(string name, object value)
        {
            lock (s_Lock)
            {
                // Line breaks become spaces so each fact stays on one line.
                Console.WriteLine("FACT " + name + "=" + Convert.ToString(value).Replace(Environment.NewLine, " ").Replace("\n", " "));
            }
        }

        /// <summary>
        /// The user stand-in: every new window is reported once; message boxes are answered as the
        /// scenario says, the workbench load progress window is closed, and the main window gets the
        /// scenario's steps on a thread of their own.
        /// </summary>
        private static void Answer()
        {
            while (!s_Done)
            {
                Thread.Sleep(200);
                Form[] forms;
                try
                {
                    // The form list can change while this thread copies it, which throws; that
                    // pass is skipped and retried after the next pause.
                    forms = Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    continue;
                }

                foreach (Form form in forms)
                {
                    // Forms without a handle or not yet visible are left for a later pass; Add
                    // returns false for forms already handled.
                    if (!form.IsHandleCreated || !form.Visible || !s_Answered.Add(form))
                    {
                        continue;
                    }

                    Fact("form", form.GetType().Name);
                    PerceptionMessageBox box = form as PerceptionMessageBox;
                    if (box != null)
                    {
                        string text = box.TitleControl is LabelControl ? ((LabelControl)box.TitleControl).LabelText : string.Empty;
                        Fact("dialog", box.Text + "|" + text);
                        DialogResult answer = Choose(box, text);
                        // The answer is chosen here but set on the form's own thread, which ends
                        // the modal message box.
                        form.BeginInvoke(new Action(() =>
                        {
                            NoLicenseContent noLicence = box.ContentControl as NoLicenseContent;
                            // Only the "main" scenario ticks "don't show again" on the no-licence
                            // box.
                            if (noLicence != null && s_Scenario == "main")
                            {
                                noLicence.DontShowAgain = true;
                            }
                            box.DialogResult = answer;
                        }));
                    }
                    else if (form.GetType().Name == "SystemPerformanceTestDialog")
                    {
                        // The first start's performance tests: Close is offered once they have run.
                        new Thread(() => CloseWhenDone(form)) { IsBackground = true }.Start();
                    }
                    else if (form is Controls.Dialogs.PrintSettings.PrintSettings)
                    {
                        new Thread(() => ReadPrintSettings((Controls.Dialogs.PrintSettings.PrintSettings)form)) { IsBackground = true }.Start();
                    }
                    else if (form is ConditionalStartStopForm)
                    {
                        form.BeginInvoke(new Action(() =>
                        {
                            ListView settings = form.Controls.OfType<ListView>().Single();
                            Fact("css", string.Join(";", settings.Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text)));
                            form.Close();
                        }));
                    }
                    else if (form.GetType().Name == "LoadVWBProgressDialog")
                    {
                        // The progress window stays open half a second before it is closed.
                        Thread.Sleep(500);
                        form.BeginInvoke(new Action(form.Close));
                    }
                    else if (form is PrimaryWorkbook)
                    {
                        // The steps get their own thread so this loop keeps answering the dialogs
                        // they open.
                        new Thread(() => Scenarios.Run(s_Scenario, (PrimaryWorkbook)form)) { IsBackground = true }.Start();
                    }
                    else if (form is ManagedExport.ExportFramework.Interfaces.ExportDialog)
                    {
                        form.BeginInvoke(new Action(() => WorkbenchScenario.Export((ManagedExport.ExportFramework.Interfaces.ExportDialog)form)));
                    }
                    else if (form.GetType().Name == "DialogForm")
                    {
                        form.BeginInvoke(new Action(() => Scenarios.ChooseFile(form)));
                    }
                }
            }
        }

        private static void ReadPrintSettings(Controls.Dialogs.PrintSettings.PrintSettings form)
        {
            // Gives the print settings dialog 1.5 s to fill its tables before they are read on its
            // thread.
            Thread.Sleep(1500);
            form.Invoke(new Action(() =>
            {
                Fact("printsettings.tables", string.Join(",", form.SelectionItems.Keys));
                Fact("printsettings.lines", form.GetPrintLines().Count);
                form.Close();
            }));
        }

        private static void CloseWhenDone(Form form)
        {
            // Polls every 500 ms and clicks the accept button once it is enabled, until the
            // program ends or the form is gone.
            while (!s_Done && !form.IsDisposed)
            {
                Thread.Sleep(500);
                try
                {
                    form.Invoke(new Action(() =>
                    {
                        Button close = form.AcceptButton as Button;
                        if (close != null && close.Enabled)
                        {
                            close.PerformClick();
                        }
                    }));
                }
                catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // The form closed between the check and the Invoke, so there is nothing left
                    // to click.
                    return;
                }
            }
        }

        private static DialogResult Choose(PerceptionMessageBox box, string text)
        {
            if (box.ContentControl is NoLicenseContent)
            {
                // The no-licence box is cancelled only in the "licence-cancel" scenario; otherwise
                // the answer is Yes.
                return s_Scenario == "licence-cancel" ? DialogResult.Cancel : DialogResult.Yes;
            }
            // The exit confirmation is recognised by the first 20 characters of its resource text
            // and answered No.
            if (text.StartsWith(Properties.Resources.IDS_CONFIRM_EXIT_PERCEPTION.Substring(0, 20)))
            {
                return DialogResult.No;
            }
            // Every other box gets Yes if it asks yes or no, and OK otherwise.
            return box.PerceptionMessageBoxButtons == PerceptionMessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
        }
    }
}
