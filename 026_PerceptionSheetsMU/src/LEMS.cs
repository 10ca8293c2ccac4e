/*
 * Builds the list of LEM sensors at construction by reading every file in the Sheets/MUSetup/LEMS
 * folder beside the executable. Each file gets a LEM named by its position, LEM0, LEM1 and so on,
 * and only files that read successfully are kept. Callers then take the whole list or look a
 * sensor up by name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Perception.Sheets.MU
{
    public class LEMS
    {
        List<LEM> _lems = new List<LEM>();

        public LEMS()
        {
            InitLemsFromSetupFiles();
        }

        private bool InitLemsFromSetupFiles()
        {
            string appPath = Path.GetDirectoryName(Application.ExecutablePath);
            string path = Path.Combine(appPath, "Sheets", "MUSetup");

            if (!string.IsNullOrEmpty(path))
            {
                path = Path.Combine(path, "LEMS");
                if (Directory.Exists(path))
                {
                    string msg;
                    var fileNames = MUHelper.GetFileNames(path, out msg);
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        for (int i = 0; i < fileNames.Length; i++)
                        {
                            // The name follows the file index, not the count of kept sensors, so
                            // if file 1 fails the kept sensors are LEM0 and LEM2.
                            LEM lem = new LEM(string.Format("LEM{0}", i));
                            string msg1;
                            if (lem.ReadFromFile("LEM", fileNames[i], out msg1))
                            {
                                _lems.Add(lem);
                            }
                        }
                    }
                }
            }

            // The constructor ignores this result, so an empty Sensors list is the only sign that
            // nothing loaded.
            return _lems.Count > 0;
        }

        public List<LEM> Sensors
        {
            get { return _lems; }
        }
        /// <summary>
        /// Linear search with exact, case-sensitive name comparison; returns the first match, or
        /// null when none matches.
        /// </summary>
        public LEM GetLEMByName(string lemName)
        {
            for (int i = 0; i < _lems.Count; i++)
            {
                if (_lems[i].Name == lemName)
                {
                    return _lems[i];
                }
            }
            return null;
        }
    }
}
