/*
 * Keeps a copy of the last saved and last loaded workbench in the diagnostics folder, each under
 * its own fixed name that a later copy overwrites.
 */
using System;
using System.IO;
using Perception.Core.Diagnostics;
using Perception.Core.FileSystem;


namespace Perception
{
    internal class VwbBackup
    {
        internal static void Saved (Vwb vwb, String fileName) =>
            MakeCopy (vwb, fileName, "LastSaved.workbench");

        internal static void Loaded (Vwb vwb, String fileName) =>
            MakeCopy (vwb, fileName, "LastLoaded.workbench");

        static Boolean IsWorkbench(String fileName)=>
            fileName.EndsWith("vwb", StringComparison.OrdinalIgnoreCase);

        static void MakeCopy (Vwb vwb, String fileName, String backup)
        {
            try
            {
                var destinationFileName =
                    Path.Combine (Folders.Diagnostics, backup);
                // A name ending in vwb is copied as is; otherwise the in-memory vwb is saved to
                // the backup with Save_All.
                if(IsWorkbench(fileName))
                    File.Copy(fileName, destinationFileName, true);
                else
                    vwb.SaveVwbAs (destinationFileName, NssRegionEx.Save_All);

            }
            catch(Exception e)
            {
                // Any failure is only logged, not rethrown.
                DiagnosticsLogger.ReportException(e);
            }
        }
    }
}
