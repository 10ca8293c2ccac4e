/*
 * Tests the tray program: copying the installed exe into ProgramData and starting that copy, and
 * updating it only for a newer file version or else scheduling a move at reboot. They also cover
 * signalling an already running copy, the main window's tray behaviour, the watchdog checkbox,
 * polling of the board and ESW watchdogs, and the expiry dialog. The constructor moves any
 * existing ProgramData folder aside, and Dispose deletes the test's folder and moves the saved one
 * back, disabling the watchdog at both ends. PERCEPTION_WIN32_RECORDS points to a temporary folder
 * whose SystemActions.log records reboots and delayed moves. Install sets
 * PERCEPTION_MSI_COMPONENTS to name the installed exe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TALBEVIO.IntegratedSystem.KTApi;
using Xunit;

// The installed file of the update tests, newer than the program's own 0.0.0.0.
[assembly: AssemblyFileVersion("1.0.0.0")]
// The tests share the ProgramData folder, the simulated watchdog and the named events.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TALBEVIO.IntegratedSystem.Control.Tests
{
    /// <summary>
    /// The tray program's jobs. Each test runs on an empty ProgramData folder (a kept one is put aside and
    /// given back); reboots and delayed moves are recorded in a temporary folder.
    /// </summary>
    public sealed class TrayProgramTests : IDisposable
    {
        /// <summary>
        /// Paired with a path in PERCEPTION_MSI_COMPONENTS by Install.
        /// </summary>
        private const string c_szComponentCode = "{77D72379-6464-0282-BBAA-2B6F0E8172EA}";
        /// <summary>
        /// The ProgramData folder is the folder of the copy's run path; each test starts with it
        /// absent.
        /// </summary>
        private static readonly string s_szFolder = Path.GetDirectoryName(RealProcessSupport.RunPath);
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own random temporary
        /// folder.
        /// </summary>
        private readonly string m_szTemp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string m_szSaved;

        public TrayProgramTests()
        {
            Directory.CreateDirectory(m_szTemp);
            // The saved name combines the folder with the temporary folder's random name, so it
            // cannot clash with an earlier test's saved folder.
            m_szSaved = s_szFolder + "." + Path.GetFileName(m_szTemp);
            if (Directory.Exists(s_szFolder))
                Directory.Move(s_szFolder, m_szSaved);
            Environment.SetEnvironmentVariable("PERCEPTION_WIN32_RECORDS", m_szTemp);
            KTAPI.DisableWatchDog();
        }

        public void Dispose()
        {
            KTAPI.DisableWatchDog();
            // Cleared so that a later test does not see an installed exe it did not set up.
            Environment.SetEnvironmentVariable("PERCEPTION_MSI_COMPONENTS", null);
            if (Directory.Exists(s_szFolder))
                Directory.Delete(s_szFolder, true);
            if (Directory.Exists(m_szSaved))
                Directory.Move(m_szSaved, s_szFolder);
            Directory.Delete(m_szTemp, true);
        }

        [Fact]
        public void InstalledStart_CopiesTheExeToProgramDataAndStartsTheCopyWithTheArguments()
        {
            // The installed "exe" is a script that writes the arguments it is started with.
            var szInstalled = Path.Combine(m_szTemp, "installed.exe");
            var szArgs = Path.Combine(m_szTemp, "args.txt");
            // The script needs execute permission from chmod before it can be started as a
            // process.
            File.WriteAllText(szInstalled, "#!/bin/sh\necho \"$@\" > " + szArgs + "\n");
            Process.Start("chmod", "+x " + szInstalled).WaitForExit();
            Install(szInstalled);

            // With no copy present, UpdateProcess copies the installed file into the run path byte
            // for byte.
            Assert.True(RealProcessSupport.UpdateProcess());
            Assert.Equal(File.ReadAllText(szInstalled), File.ReadAllText(RealProcessSupport.RunPath));
            // The copy is started with the arguments, and the loop waits up to 50 × 100 ms = 5 s
            // for the script to write them.
            Assert.Equal(RealProcessSupport.SOAResult.Started, RealProcessSupport.StartOrActivate(new[] { "-AUTORUN", "x" }));
            for (var i = 0; i < 50 && !File.Exists(szArgs); i++)
                Thread.Sleep(100);
            Assert.Equal("-AUTORUN x", File.ReadAllText(szArgs).Trim());
        }

        [Fact]
        public void Update_ReplacesTheCopyOnlyWithAStrictlyNewerFileVersion()
        {
            var szNewer = typeof(TrayProgramTests).Assembly.Location;
            Install(szNewer);
            Directory.CreateDirectory(s_szFolder);
            File.Copy(typeof(MainForm).Assembly.Location, RealProcessSupport.RunPath);
            RealProcessSupport.UpdateProcess();
            Assert.Equal(File.ReadAllBytes(szNewer), File.ReadAllBytes(RealProcessSupport.RunPath));

            // The same version (a copy one byte longer) stays.
            File.AppendAllText(RealProcessSupport.RunPath, " ");
            RealProcessSupport.UpdateProcess();
            Assert.Equal(new FileInfo(szNewer).Length + 1, new FileInfo(RealProcessSupport.RunPath).Length);
        }

        [Fact]
        public void Update_WhenTheCopyCannotBeOverwritten_SchedulesACopyOfTheInstalledExeForTheNextReboot()
        {
            // A link to itself: every open of the copy fails.
            var szInstalled = typeof(TrayProgramTests).Assembly.Location;
            Install(szInstalled);
            Directory.CreateDirectory(s_szFolder);
            // The relative link target is the link's own file name, so it points to itself.
            Process.Start("ln", "-s " + Path.GetFileName(RealProcessSupport.RunPath) + " " + RealProcessSupport.RunPath).WaitForExit();

            // The failed overwrite leaves the installed file next to the copy as ".new" and
            // records a MoveFileEx for the next reboot.
            RealProcessSupport.UpdateProcess();
            var szPending = RealProcessSupport.RunPath + ".new";
            Assert.Equal(File.ReadAllBytes(szInstalled), File.ReadAllBytes(szPending));
            Assert.Contains("MoveFileEx at the next reboot: \"" + szPending + "\" -> \"" + RealProcessSupport.RunPath + "\"", Records);
        }

        [Fact]
        public void SecondStart_SignalsTheRunningCopyWhoseWindowShowsOnTheNextTick()
        {
            // The ProgramData copy, loaded in this process: the named event works only within one process here.
            Directory.CreateDirectory(s_szFolder);
            File.Copy(typeof(MainForm).Assembly.Location, RealProcessSupport.RunPath);
            var copy = Assembly.LoadFile(RealProcessSupport.RunPath);
            var support = copy.GetType(typeof(RealProcessSupport).FullName);
            // The copy's types are distinct from this project's compiled ones, so its non-public
            // static methods are reached by reflection, each called with an empty argument array.
            Func<string, object> call = name => support.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });

            // No copy is running yet, so the first start continues.
            Assert.Equal("Continue", call("StartOrActivate").ToString());
            using (var form = (Form)Activator.CreateInstance(copy.GetType(typeof(MainForm).FullName)))
            {
                support.GetMethod("Activate", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                form.Show();
                Tick(form, "timerWatchDog_Tick");
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                form.Hide();
                Tick(form, "timerWatchDog_Tick");
                Assert.False(form.Visible);
                // A second start finds the running copy and returns Activated. The hidden window
                // reappears only when the next watchdog tick runs.
                Assert.Equal("Activated", call("StartOrActivate").ToString());
                Tick(form, "timerWatchDog_Tick");
                Assert.True(form.Visible);
            }
        }

        [Fact]
        public void MainWindow_HidesToTheTrayOnCloseShowsFromSettingsAndExitDisablesTheWatchdog()
        {
            using (var form = new MainForm())
            {
                form.Show();
                var tabs = form.Controls.OfType<TabControl>().Single();
                Assert.Equal(new[] { "WatchDog", "About" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));

                // Closing hides the window to the tray without disposing it, and the Settings item
                // shows it again.
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
                Field<ToolStripMenuItem>(form, "toolStripSettings").PerformClick();
                Assert.True(form.Visible);

                KTAPI.EnableWatchDog();
                // Exit disables the board watchdog and disposes the form.
                Field<ToolStripMenuItem>(form, "toolStripExit").PerformClick();
                Assert.False(KTAPI.Enabled);
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void WatchdogBox_SwitchesTheBoardWatchdogAndTheChoiceComesBackAfterARestart()
        {
            using (var form = new MainForm())
            {
                form.Show();
                WatchdogBox(form).Checked = true;
                Assert.True(KTAPI.Enabled);
                // Ticking the box enables the board watchdog with a count of 240 and seconds as
                // the interval unit.
                Assert.Equal(240, KTAPI.TimerCount);
                Assert.Equal(KTAPI.WatchDogTimerInterval.Seconds, KTAPI.Interval);
            }

            // The watchdog is switched off between the forms, so the ticked box and the enabled
            // watchdog in the second form must come from the saved choice.
            KTAPI.DisableWatchDog();
            using (var form = new MainForm())
            {
                form.Show();
                Assert.True(WatchdogBox(form).Checked);
                Assert.True(KTAPI.Enabled);
                WatchdogBox(form).Checked = false;
                Assert.False(KTAPI.Enabled);
            }
        }

        [Fact]
        public void Poll_RefreshesTheBoardTimerAndRaisesExpiredOnceWhenTheEswStopsKicking()
        {
            // Enabled is set so that Poll acts on the watchdog.
            var watchdog = new ProcessWatchDog(null) { Enabled = true };
            var nExpired = 0;
            watchdog.Expired += (sender, e) => nExpired++;

            // No ESW event: the system counts as OK.
            KTAPI.SetWatchDogTimer(5);
            watchdog.Poll();
            Assert.Equal(0, nExpired);
            Assert.Equal(240, KTAPI.TimerCount);

            // The ESW is not in this code base: this process kicks its event; the observer times out after 1 s.
            var esw = WatchDog.Create<IntegratedSystemWatchDog>();
            using ((IDisposable)esw)
            {
                // An observer with a 1 s timeout replaces the watchdog's private ESW field by
                // reflection.
                var observer = WatchDog.Open<IntegratedSystemWatchDog>(1);
                typeof(ProcessWatchDog).GetField("m_eswWatchDog", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(watchdog, observer);
                watchdog.Poll();
                Assert.Equal(0, nExpired);

                // After 1.2 s without a kick the observer has timed out. Poll raises Expired once
                // and still refreshes the board timer, and a second Poll does not raise it again.
                Thread.Sleep(1200);
                KTAPI.SetWatchDogTimer(5);
                watchdog.Poll();
                Assert.Equal(1, nExpired);
                Assert.Equal(240, KTAPI.TimerCount);
                watchdog.Poll();
                Assert.Equal(1, nExpired);

                // A kick from the created side is seen by the observer.
                esw.Kick();
                Assert.True(observer.Kicked());
            }
        }

        [Fact]
        public void ExpiryDialog_CountsDownRefreshesTheWatchdogOkRebootsCancelDisables()
        {
            var watchdog = new ProcessWatchDog(null) { Enabled = true };
            using (var form = new WatchdogExpiredForm(watchdog))
            {
                form.Show();
                // The countdown starts at 120 seconds and may already show 119 if a second passed
                // before the check.
                Assert.Matches(@"^1(19|20) second\(s\)$", Field<Label>(form, "lblCountdown").Text);
                KTAPI.SetWatchDogTimer(5);
                // Each countdown tick refreshes the board timer to 240.
                Tick(form, "timerCountdown_Tick");
                Assert.Equal(240, KTAPI.TimerCount);

                // OK records a reboot in the log, and Cancel disables the board watchdog.
                Field<Button>(form, "btnOK").PerformClick();
                Assert.Contains("User32.Reboot", Records);
                Field<Button>(form, "btnCancel").PerformClick();
                Assert.False(KTAPI.Enabled);
            }
        }

        private string Records
        {
            get { return File.ReadAllText(Path.Combine(m_szTemp, "SystemActions.log")); }
        }

        private static void Install(string szPath)
        {
            Environment.SetEnvironmentVariable("PERCEPTION_MSI_COMPONENTS", c_szComponentCode + "=" + szPath);
        }

        private static CheckBox WatchdogBox(Form form)
        {
            return form.Controls.Find("checkWatchDogEnabled", true).OfType<CheckBox>().Single();
        }

        /// <summary>
        /// Reads a private instance field by name; Tick invokes a private handler with the object
        /// itself as sender and empty event arguments.
        /// </summary>
        private static T Field<T>(object o, string szName)
        {
            return (T)o.GetType().GetField(szName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static void Tick(object o, string szHandler)
        {
            o.GetType().GetMethod(szHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, EventArgs.Empty });
        }
    }
}
