namespace Perception.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Perception.Common;
    using Perception.Components;
    using Perception.Core.Diagnostics;
    using Perception.ILO.Engine;
    using Perception.Sheets;
    using RecordingInterface;

    /// <summary>
    /// File > Load Recording: the user picks recording files of the kinds the recording manager opens (its
    /// own and those of the registered recording loaders); they open in the recording manager, each under
    /// its file name without extension, and show on a new display on a new sheet.
    /// </summary>
    public class LoadRecording : Component
    {
        /// <summary>The reference name a recording opens under in the recording manager.</summary>
        public enum InternalName
        {
            /// <summary>The file's name without folder and extension.</summary>
            FileName,
        }

        /// <summary>Where the opened recordings are shown.</summary>
        public enum RecordingDestination
        {
            /// <summary>On the given display, which was put on a new sheet for them.</summary>
            NewSheet,
        }

        /// <summary>
        /// Lets the user pick recording files and opens them on a new display on a new sheet of the
        /// program's primary workbook.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, IProgram program)
        {
            RecordingManager manager = RecordingManagerFactory.Create();
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Load Recording";
                dialog.Multiselect = true;
                dialog.CheckFileExists = true;
                dialog.Filter = Filter(manager);
                if (Directory.Exists(manager.RemoteStorageLocation))
                {
                    dialog.InitialDirectory = manager.RemoteStorageLocation;
                }
                DialogResult result = dialog.ShowDialog(owner);
                if (result != DialogResult.OK || dialog.FileNames.Length == 0)
                {
                    return result;
                }

                List<string> files = dialog.FileNames.ToList();
                string name = Path.GetFileNameWithoutExtension(files[0]);
                IWorkbook workbook = program == null || program.Workbench == null ? null : program.Workbench.PrimaryWorkbook;
                IDisplay display = workbook == null ? null : AddNewDisplayToNewSheet(workbook, name);
                OpenRecording(display, InternalName.FileName, name, files, RecordingDestination.NewSheet);
                return result;
            }
        }

        /// <summary>
        /// Puts a new sheet (of the program's first plain user sheet type) in the workbook, named after
        /// the recording, with a display on it; null when the program has no such sheet.
        /// </summary>
        public static IDisplay AddNewDisplayToNewSheet(IWorkbook workbook, string name)
        {
            IProgram program = ProgramProvider.Program;
            if (program == null || program.SheetManager == null || program.Workbench == null || workbook == null)
            {
                return null;
            }

            Type sheetType = program.SheetManager.GetAllLoadedTypes<ISheet>()
                .FirstOrDefault(t => typeof(IUserSheet).IsAssignableFrom(t) && !typeof(IActiveSheet).IsAssignableFrom(t));
            IUserSheet sheet = sheetType == null ? null : program.Workbench.NewSheet(workbook, sheetType) as IUserSheet;
            if (sheet == null)
            {
                return null;
            }
            sheet.UserName = program.SheetManager.CreateUniqueName(name);
            IDisplay display = sheet.AddComponent<IDisplay>() as IDisplay;
            if (display != null && program.ComponentManager != null)
            {
                display.UserName = program.ComponentManager.CreateUniqueName(name);
            }
            if (display != null)
            {
                // The new sheet's one display is its active display (what File > Export recording exports from).
                display.IsActive = true;
            }
            return display;
        }

        /// <summary>
        /// Opens the files in the recording manager (under the reference name InternalName gives) and shows
        /// them on the display (the recording named Name is the reference); files that fail are listed to
        /// the user. True when at least one recording opened.
        /// </summary>
        public static bool OpenRecording(IDisplay display, InternalName internalName, string name, List<string> files, RecordingDestination destination)
        {
            if (files == null)
            {
                return false;
            }

            RmOpenRecordings openRecordings = RecordingManagerFactory.Create().OpenRecordings;
            List<string> opened = new List<string>();
            StringBuilder failed = new StringBuilder();
            foreach (string file in files)
            {
                try
                {
                    RmOpenRecording openRecording;
                    openRecordings.OpenRecording(file, Path.GetFileNameWithoutExtension(file), out openRecording);
                    opened.Add(file);
                }
                catch (Exception ex)
                {
                    DiagnosticsLogger.ReportException(ex);
                    failed.AppendLine(file + ": " + ex.Message);
                }
            }

            if (failed.Length > 0)
            {
                PerceptionMessageBox.Show("These recordings could not be opened:" + Environment.NewLine + failed, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (display != null && opened.Count > 0)
            {
                bool showSetupWarning = false;
                display.LoadRecordings(opened, name, false, ref showSetupWarning);
            }
            return opened.Count > 0;
        }

        /// <summary>
        /// One entry for all the kinds the recording manager opens, then one for its own kind (the first) and one
        /// for each registered loader (its description and extensions).
        /// </summary>
        private static string Filter(RecordingManager manager)
        {
            Array extensions;
            int count;
            manager.GetSupportedExtensions(out extensions, out count);
            string[] patterns = extensions.Cast<string>().Select(e => "*" + e).ToArray();
            StringBuilder filter = new StringBuilder();
            filter.Append("Recordings (").Append(string.Join(";", patterns)).Append(")|").Append(string.Join(";", patterns));
            filter.Append('|').Append(patterns[0].Substring(2).ToUpperInvariant()).Append(" files (").Append(patterns[0]).Append(")|").Append(patterns[0]);
            foreach (IRecordingLoader loader in manager.FileLoaders.Loaders)
            {
                string kinds = string.Join(";", (loader.Extension ?? string.Empty).Split(new[] { '|', ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => "*." + e.Trim().TrimStart('*', '.')));
                filter.Append('|').Append(loader.Description).Append(" (").Append(kinds).Append(")|").Append(kinds);
            }
            filter.Append("|All files (*.*)|*.*");
            return filter.ToString();
        }
    }
}
