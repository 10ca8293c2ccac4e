/*
 * Deletes *.dmp and *.tgz files from the diagnostics folder once their creation time is more than
 * 30 days before now. Errors from listing or deleting are not caught.
 */
using Perception.Common;
using System;
using System.IO;

namespace Perception
{
    internal class DiagnosticsFolderCleaner
    {
        public static void Clean()
        {
            RemoveOldDumpFiles("*.dmp", 30);
            RemoveOldDumpFiles("*.tgz", 30);
        }

        private static void RemoveOldDumpFiles( string searchPattern, int removeAfterDays)
        {
            String[] dumpFiles = System.IO.Directory.GetFiles(Perception.Common.Folders.Diagnostics, searchPattern);
            foreach (String dumpFile in dumpFiles)
            {
                FileSystemInfo file = new FileInfo(dumpFile);
                // Fractional days count: a file 30.5 days old is removed, and one exactly 30 days
                // old is kept.
                if ((System.DateTime.Now - file.CreationTime).TotalDays > removeAfterDays)
                {
                    System.IO.File.Delete(file.FullName);
                }
            }
        }
    }
}
