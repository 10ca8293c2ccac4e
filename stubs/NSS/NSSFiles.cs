// Part of the NSS stand-in: opens, creates and deletes structured-storage files, which are
// compound files written and read by OpenMcdf.
using System;
using System.IO;
using OpenMcdf;

namespace Perception.NSS
{
    public class NSSFiles
    {
        /// <summary>Root is null when the file is missing or is no compound file.</summary>
        public void OpenStorage(string FileName, nssFlags Flags, out INSSStorage Root)
        {
            Root = null;
            if (!File.Exists(FileName))
                return;
            // Access flags do not bind the elements (the program writes into storages it opened
            // read-only), so the file is opened for writing wherever it may be written; where it
            // may not (no rights, or another reader shares it only for reading) it is opened for reading.
            FileStream fs;
            try { fs = new FileStream(FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete); }
            catch (Exception e) when (e is UnauthorizedAccessException || e is IOException) { fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete); }
            try
            {
                Root = new NssStorage(RootStorage.Open(fs));
            }
            catch (Exception)
            {
                fs.Dispose();
            }
        }

        /// <summary>Creates the file, replacing one of that name.</summary>
        public void CreateStorage(string FileName, nssFlags Flags, out INSSStorage Root)
        {
            FileStream fs = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            OpenMcdf.Version v = (Flags & nssFlags.nssSIZE_64) != 0 ? OpenMcdf.Version.V4 : OpenMcdf.Version.V3;
            Root = new NssStorage(RootStorage.Create(fs, v));
        }

        public void DeleteStorage(string FileName)
        {
            File.Delete(FileName);
        }
    }
}
