/*
 * Checks the version stamped on the program and two of its assemblies, then runs the update check
 * against a temporary folder named by the PERCEPTION_UPDATE_FOLDER environment variable. The
 * update test creates a release folder one major version above the running program and runs the
 * manual check on an STA thread. It then polls from the test thread for the update dialog, reads
 * its controls and closes it so the check can return. Dispose clears the variable and deletes the
 * folder, which each test instance keeps unique through a GUID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Perception.Cloud.SoftwareUpdate;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// The version the program and its parts carry, and the update check that compares the running
    /// program's version with the update service's packages (a folder here).
    /// </summary>
    public sealed class VersionTests : IDisposable
    {
        private static readonly string s_Folder = Path.GetDirectoryName(typeof(VersionTests).Assembly.Location);
        private readonly string m_Updates = Path.Combine(Path.GetTempPath(), "Perception.Tests.Updates." + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PERCEPTION_UPDATE_FOLDER", null);
            if (Directory.Exists(m_Updates))
            {
                Directory.Delete(m_Updates, true);
            }
        }

        [Fact]
        public void ProgramAndParts_CarryTheStampOfTheirVersionClasses()
        {
            foreach (string file in new[] { "Perception.exe", "Perception.PNRF.dll", "Perception.DataSrc.Core.dll" })
            {
                string path = Path.Combine(s_Folder, file);
                // The assembly version and the file version are checked separately because their
                // last parts differ (1307 against 001).
                Assert.Equal(new Version(8, 64, 24113, 1307), AssemblyName.GetAssemblyName(path).Version);
                Assert.Equal("8.64.24113.001", FileVersionInfo.GetVersionInfo(path).FileVersion);
            }
        }

        [Fact]
        public void CheckForUpdates_WithTheShippedSettings_ListsTheNewerRelease()
        {
            // A release one major version above the running program.
            string release = (FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileMajorPart + 1) + ".00.0001";
            // Lays out updates/perception/<release>/PerceptionSetup.exe, the folder shape the
            // check is expected to read as a package.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(m_Updates, "perception", release)).FullName, "PerceptionSetup.exe"), "setup");
            Environment.SetEnvironmentVariable("PERCEPTION_UPDATE_FOLDER", m_Updates);
            string shown = null;
            // The check runs on its own STA thread because it shows a Windows Forms dialog; while
            // that thread has not finished, the loop looks for the dialog every 200 ms.
            var check = new Thread(() => UpdateHelper.Update(RunType.Manual, null));
            check.SetApartmentState(ApartmentState.STA);
            check.Start();
            while (!check.Join(200))
            {
                // Help > Check for updates: the user reads the dialog and closes it.
                Form dialog = Application.OpenForms.Cast<Form>().ToArray().OfType<SELDAVIKUpdateInterface>().FirstOrDefault(f => f.IsHandleCreated);
                dialog?.Invoke(new Action(() =>
                {
                    // Each control contributes its Text, or a list box its items joined by commas,
                    // so the asserts can search a single string.
                    shown = string.Join("|", dialog.Controls.Cast<Control>().Select(c => c is ListBox ? string.Join(",", ((ListBox)c).Items.Cast<object>()) : c.Text));
                    dialog.Close();
                }));
            }
            Assert.Contains("Updates are available", shown);
            Assert.Contains("Perception " + release, shown);
        }
    }
}
