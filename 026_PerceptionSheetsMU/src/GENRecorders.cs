/*
 * Loads a recorder description from each setup file in the Recorders folder under Sheets\MUSetup
 * when constructed, keeps the files that parse, and finds recorders by name. If none parse, a
 * message box tells the user the application can't be used, but construction still completes with
 * an empty list.
 */
using Perception.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class GENRecorders
    {
        private List<GENRecorder> _recorders = new List<GENRecorder>();

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        public GENRecorders()
        {
            this.InitRecorders();
        }

        public System.Collections.Generic.List<GENRecorder> Recs
        {
            get { return _recorders; }
        }

        private void InitRecorders()
        {
            bool res = this.InitRecordersFromSetupFiles();
            // Only the outcome of the whole scan is reported; individual files that fail to parse
            // produce no message.
            if (res == false)
            {
                string directory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sheets", "MUSetup");
                string text = "No acquisition card information found at the location: '" + directory + "'.";
                text = text + Environment.NewLine + Environment.NewLine + "Therefore you can not use this application";
                PerceptionMessageBox.Show(null, text, "Registering", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private bool InitRecordersFromSetupFiles()
        {
            string directory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sheets", "MUSetup");
            if (!string.IsNullOrEmpty(directory))
            {
                directory = Path.Combine(directory, "Recorders");
                if (Directory.Exists(directory))
                {
                    string[] fiNames;
                    string errorMsg;
                    fiNames = MUHelper.GetFileNames(directory, out errorMsg);
                    if (fiNames != null && fiNames.Length > 0)
                    {
                        for (int i = 0; i < fiNames.Length; i++)
                        {
                            // The placeholder name never reaches the list, because every
                            // successful read replaces it with the file's non-empty Name field.
                            GENRecorder recorder = new GENRecorder(string.Format("GN{0}", i));
                            {
                                string msg;
                                if (recorder.ReadFromFile(fiNames[i], out msg))
                                {
                                    _recorders.Add(recorder);
                                }
                            }
                        }
                    }
                }
            }
            return _recorders.Count > 0;
        }

        public GENRecorder GetRecorderByName(string recorderName)
        {
            // Exact, case-sensitive match: the first recorder with that name wins, and null means
            // none matched.
            for (int i = 0; i < _recorders.Count; i++)
            {
                if (_recorders[i].Name == recorderName)
                {
                    return _recorders[i];
                }
            }
            return null;
        }
    }
}
