using System;
using System.Diagnostics;
using System.IO;
using Perception.Core.FileSystem;
using Perception.Win32;

namespace Perception.BELROFENMigration
{
    /// <summary>
    /// Brings the data of the older-named program folders (the common application data folder of
    /// the program's earlier names, the same folders PreferenceHelper searches) over into
    /// Folders.CommonApplicationData. Files already in the new folder are kept.
    /// </summary>
    internal static class Migration
    {
        private static readonly string[][] s_OldLocations =
        {
            new[] { "MISADEX Test and Measurement", "MISADEX Veltara Perception" },
            new[] { "MISADEX_Test_and_Measurement", "Perception" },
        };

        /// <summary>
        /// Copies every file of each old folder that exists to the same place below the new
        /// folder. Runs for /MIGRATE and at a start that finds no program data folder.
        /// </summary>
        public static void MigrateToBELROFEN()
        {
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            foreach (string[] oldLocation in s_OldLocations)
            {
                string oldFolder = Path.Combine(commonData, Path.Combine(oldLocation));
                if (!Directory.Exists(oldFolder))
                {
                    continue;
                }

                Trace.TraceInformation("Migrating {0} to {1}", oldFolder, Folders.CommonApplicationData);
                CopyFolder(oldFolder, Folders.CommonApplicationData);
            }
        }

        private static void CopyFolder(string source, string destination)
        {
            try
            {
                Directory.CreateDirectory(destination);
                foreach (string file in Directory.GetFiles(source))
                {
                    string target = Path.Combine(destination, Path.GetFileName(file));
                    if (!File.Exists(target))
                    {
                        File.Copy(file, target);
                    }
                }

                foreach (string folder in Directory.GetDirectories(source))
                {
                    CopyFolder(folder, Path.Combine(destination, Path.GetFileName(folder)));
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }
    }
}
