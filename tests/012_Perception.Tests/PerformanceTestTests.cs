/*
 * Runs the system performance tests the way Help > Performance tests and the first start do. It
 * also checks each test's verdict for chosen inputs. RunTests starts the helper on its own STA
 * thread with a WinForms timer that plays the user: once the dialog reports Finished, the timer
 * reads the list rows as "name|result" and closes it. If no dialog appears, nothing is read and
 * the result is null. The tests delete results.xml before and after, because its presence makes
 * the next start skip the tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.Common;
using Perception.Dialogs;
using Perception.SystemPerformanceTests.Enumerations;
using Perception.SystemPerformanceTests.Logger;
using Perception.SystemPerformanceTests.Resources;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Help > Performance tests (and the first start): the RAM, CPU, page file and OS tests run, show their results and write results.xml.</summary>
    public class PerformanceTestTests
    {
        /// <summary>
        /// The results file sits under the common application data folder, in the results directory
        /// the resources name.
        /// </summary>
        private static readonly string s_Results = Path.Combine(Folders.CommonApplicationData, PerformanceTestResources.IDS_DIR_RESULTS, "results.xml");

        private static string[] RunTests(bool testAlways)
        {
            string[] shown = null;
            // WinForms dialogs need an STA thread with their own message loop, so the tests run on
            // a new thread.
            var ui = new Thread(() =>
            {
                // The user closes the dialog once it offers Close.
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<SystemPerformanceTestDialog>().FirstOrDefault();
                    if (dialog == null || !dialog.Finished) return;
                    // Each row becomes "name|result" from its first two columns.
                    shown = dialog.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text).ToArray();
                    dialog.Close();
                };
                timer.Start();
                new SystemPerformanceTestHelper().PerformTests(null, testAlways);
                timer.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The run must end within a minute; shown stays null if no dialog appeared.
            Assert.True(ui.Join(TimeSpan.FromMinutes(1)));
            return shown;
        }

        [Fact]
        public void PerformanceTests_RunShowTheirResultsAndWriteResultsXml_WhichSkipsThemAtTheNextStart()
        {
            // Deleted first so the run does not skip the tests.
            if (File.Exists(s_Results)) File.Delete(s_Results);
            try
            {
                string[] shown = RunTests(false);
                Assert.Equal(new[] { PerformanceTestResources.IDS_RAM_NAME, Win2KResources.IDS_WINDOWS2K_NAME, PerformanceTestResources.IDS_CPU_NAME, PerformanceTestResources.IDS_PAGEFILE_NAME },
                    shown.Select(s => s.Split('|')[0]));
                Assert.True(File.Exists(s_Results));
                var stored = TestResultLogger.Instance.Deserialize();
                // The stored names and results must match the rows shown, in the same order.
                Assert.Equal(shown, stored.Select(t => t.Name + "|" + t.Result));

                // With results.xml there, the start does not run them again.
                Assert.Null(RunTests(false));
            }
            finally
            {
                if (File.Exists(s_Results)) File.Delete(s_Results);
            }
        }

        [Fact]
        public void Tests_GiveAdviceOrFailBelowTheirLimits()
        {
            var ram = new RamTest();
            // Values below, between and above the RAM limits give Failed, Advice and Succeeded.
            ram.Evaluate(1.5);
            Assert.Equal(TestResults.Failed, ram.Result.Result);
            ram.Evaluate(3);
            Assert.Equal(TestResults.Advice, ram.Result.Result);
            ram.Evaluate(16);
            Assert.Equal(TestResults.Succeeded, ram.Result.Result);

            var os = new Win2KTest();
            // Version 5.0 fails, 6.1 gets the Windows 7 description, and a non-Windows platform
            // gets only advice.
            os.Evaluate(new OperatingSystem(PlatformID.Win32NT, new Version(5, 0)));
            Assert.Equal(TestResults.Failed, os.Result.Result);
            os.Evaluate(new OperatingSystem(PlatformID.Win32NT, new Version(6, 1)));
            Assert.Equal(Win2KResources.IDS_WINDOWS2K_CHECK_SUCCES_WIN7, os.ResultDescription);
            os.Evaluate(new OperatingSystem(PlatformID.Unix, new Version(6, 8)));
            Assert.Equal(TestResults.Advice, os.Result.Result);

            var pageFile = new PageFileTest();
            // Low inputs to the page file and CPU tests give advice rather than failure.
            pageFile.Evaluate(2, 8);
            Assert.Equal(TestResults.Advice, pageFile.Result.Result);
            var cpu = new CPUTest();
            cpu.Evaluate(1, 100);
            Assert.Equal(TestResults.Advice, cpu.Result.Result);
        }
    }
}
