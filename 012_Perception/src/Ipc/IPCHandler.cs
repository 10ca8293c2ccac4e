/*
 * Handles command-line requests, both from this instance's own startup arguments and from later
 * launches over the "PerceptionInstance" pipe. Each line received on the pipe is treated as a file
 * name and opened on the primary workbook's UI thread. Workbench files open directly, and
 * experiment files load with a message for each failure kind. ParseCommandLine classifies
 * arguments through Parameters, opens file arguments and stores switch values in the shared
 * Parameters.Items dictionary. It then acts on closeactive, loadactive and setforeground, clearing
 * each value as it is consumed so it runs once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Helpers;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Managers;
using Perception.Properties;

namespace Perception.Ipc
{
    class IPCHandler : IpcPipe, IRemotableIPC
    {
        /// <summary>
        /// Static, so every handler shares it; it stays false until the first HandleLoadAsActive
        /// finishes, and it decides how LoadAsActive opens a file.
        /// </summary>
        static bool s_bLoadActiveProcessed;

        private const string g_sLoadAsActive = "loadactive";
        private const string g_sForeground = "setforeground";
        private const string g_sMode = "mode";
        private const string g_sAppMode = "appmode";
        private const string g_sReview = "review";
        private const string g_sCloseActive = "closeactive";

        /// <summary>
        /// With client true no listener thread starts, so the instance is only used to Send to an
        /// existing server.
        /// </summary>
        public IPCHandler(bool client) : base("PerceptionInstance", !client)
        {
        }

        protected override string ProcessCommand(string command)
        {
            // The reply is always null, so senders get no answer; the "Bye" line sent during
            // Dispose also arrives here and is ignored unless a file of that name exists.
            HandleFile(command);
            return null;
        }

        private delegate void ParseCommandLineDelegate(string Arg);

        private void HandleFile(string FileName)
        {
            // Nothing is opened until a primary Workbook exists.
            if (!(GlobalManager.Instance.Workbench.PrimaryWorkbook is Workbook primaryWorkbook)) return;

            if (primaryWorkbook.InvokeRequired)
            {
                // Re-enters this method on the workbook's UI thread, so the pipe listener thread
                // never touches the workbook directly.
                primaryWorkbook.BeginInvoke(new ParseCommandLineDelegate(HandleFile), FileName);
                return;
            }

            HandleFile(FileName, primaryWorkbook);
        }

        private void HandleFile(string FileName, Workbook PrimaryWorkbook)
        {
            System.IO.FileInfo F = new System.IO.FileInfo(FileName);

            if (!F.Exists)
                return;
            F.Name.Remove(F.Name.Length - F.Extension.Length);

            // File types other than workbench and experiment are ignored.
            switch (DDEHandler.GetFileType(F.Extension))
            {
                case FileType.Workbench:
                    GlobalManager.Instance.InternalWorkbench.Open(F.FullName);
                    break;
                case FileType.Experiment:
                    var res = Experiment.Instance.Load(F.FullName);

                    // Error is checked first; the cause is then picked in a fixed order,
                    // StorageActive, SavingData, Offline, with a generic message if none of them
                    // is set.
                    if ((res & LoadExperimentResult.Error) == LoadExperimentResult.Error)
                    {
                        if ((res & LoadExperimentResult.StorageActive) == LoadExperimentResult.StorageActive)
                        {
                            PerceptionMessageBox.Show(Resources.IDS_EXPERIMENT_LOAD_NOT_IDLE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if ((res & LoadExperimentResult.SavingData) == LoadExperimentResult.SavingData)
                        {
                            PerceptionMessageBox.Show(Resources.IDS_EXPERIMENT_LOAD_SAVING_DATA, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if ((res & LoadExperimentResult.Offline) == LoadExperimentResult.Offline)
                        {
                            PerceptionMessageBox.Show(Resources.IDS_EXPERIMENT_LOAD_OFFLINE, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            Perception.Common.PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_LOAD_EXPERIMENT_ERROR, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        // Results without the Error flag go to the workbook's shared handler.
                        Workbook.HandleLoadExperimentResult(null, res);
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects the lower-cased switch with its leading parameter character. "/mode:singleshot"
        /// gives Index 5, Name "mode" and Value "singleshot". "/nosplash" has no colon, so Name is
        /// "nosplash" and Value stays null. A colon at position 2 or less is not a separator, so
        /// "/a:x" yields Name "a:x".
        /// </summary>
        private void HandleParameter(string Parameter)
        {
            string Name = null;
            string Value = null;
            int Index = Parameter.IndexOf(':');

            if (Index > 2)
            {
                Name = Parameter.Substring(1, Index - 1);
                Value = Parameter.Substring(Index + 1);
            }
            else
            {
                Name = Parameter.Substring(1);
            }

            // Names not in the predefined list are ignored.
            if (!Parameters.Items.ContainsKey(Name))
                return;

            if (Value == null)
            {
                // A switch given without a value is stored as "True".
                Parameters.Items[Name] = bool.TrueString;
                return;
            }

            switch (Name)
            {
                case g_sMode:
                    Parameters.Items[Name] = GetModeValue(Value);
                    break;
                case g_sLoadAsActive:
                    Parameters.Items[Name] = Value;
                    // loadactive implies review mode unless a mode was set earlier in the
                    // arguments.
                    if (Parameters.Items[g_sMode] == null)
                        Parameters.Items[g_sMode] = GetModeValue(g_sReview);
                    break;
                case g_sAppMode:
                    Parameters.Items[Name] = GetAppModeValue(Value);
                    break;
                default: Parameters.Items[Name] = Value; break;
            }
        }

        /// <summary>
        /// Only full, free and offline are kept; any other value is stored as an empty string, not
        /// null.
        /// </summary>
        private string GetAppModeValue(string value)
        {
            switch (value)
            {
                case "full":
                    return "full";
                    
                case "free":
                    return "free";
                case "offline":
                    return "offline";
                    
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps long names and their one-letter forms to the letter. "aba" also maps to "f", and
        /// anything unrecognised falls back to "q".
        /// </summary>
        private string GetModeValue(string value)
        {
            switch (value)
            {
                case g_sReview:
                case "r":
                    return "r";
                case "singleshot":
                case "s":
                    return "s";
                case "multishot":
                case "m":
                    return "m";
                case "continuous":
                case "c":
                    return "c";
                case "advanced":
                case "a":
                    return "a";
                case "query":
                case "q":
                    return "q";

                case "fastslow":
                case "aba":
                case "f":
                    return "f";
                case "dual":
                case "d":
                    return "d";
                default:
                    return "q";
            }
        }

        /// <summary>
        /// HandleType selects what is processed: an argument is handled only when all of its type's
        /// bits are set in HandleType.
        /// </summary>
        public void ParseCommandLine(string[] Args, ParameterType HandleType)
        {
            if (Args == null) return;
            if (Args.Length == 0) return;

            foreach (var Value in Args)
            {
                if (string.IsNullOrEmpty(Value))
                    continue;

                // Switches are handled lower-cased, while file names are passed on in their
                // original case.
                string Arg = Value.ToLower();

                ParameterType Type;
                if (Parameters.TryGetParameterType(Arg, out Type) != true)
                    continue;
                if ((Type & HandleType) != Type)
                    continue;

                switch (Type)
                {
                    case ParameterType.FileName: HandleFile(Value); break;
                    case ParameterType.Parameter: HandleParameter(Arg); break;
                }
            }

            // Deferred switch actions run only when file names are being handled, after every
            // argument has been scanned.
            if ((HandleType & ParameterType.FileName) == ParameterType.FileName)
                HandleFileCommands();

        }

        private void HandleFileCommands()
        {
            // The current active recording is closed before loadactive opens a new one, and the
            // window is brought forward last.
            HandleCloseActive();
            HandleLoadAsActive();
            HandleSetForeground();
        }

        private void HandleSetForeground()
        {
            string Name = g_sForeground;
            if (!Parameters.Items.ContainsKey(Name))
                return;
            string Value = Parameters.Items[Name];
            // Clearing the value consumes the request, so a later parse does not repeat it.
            Parameters.Items[Name] = null;
            if (Value == null)
                return;

            SetForeground();
        }

        private void SetForeground()
        {
            Form PrimaryWorkbook = GlobalManager.Instance.Workbench.PrimaryWorkbook as Form;
            if (PrimaryWorkbook != null)
            {
                if (PrimaryWorkbook.InvokeRequired)
                {
                    // Re-runs itself on the UI thread before calling Activate.
                    PrimaryWorkbook.BeginInvoke(new MethodInvoker(SetForeground));
                    return;
                }

                PrimaryWorkbook.Activate();
            }
        }

        private void HandleLoadAsActive()
        {
            string Name = g_sLoadAsActive;
            if (Parameters.Items.ContainsKey(Name))
            {
                string Value = Parameters.Items[Name];

                Parameters.Items[Name] = null;

                if (!string.IsNullOrEmpty(Value))
                    LoadAsActive(Value);
            }

            // Set even when no loadactive value was given, so only the first pass through this
            // method in the process uses the HandleFile route.
            s_bLoadActiveProcessed = true;
        }

        private void LoadAsActive(string strFile)
        {
            if (File.Exists(strFile) != true)
                return;

            // On that first pass the file is opened like any other file argument; afterwards it is
            // opened as the "Active" recording.
            if (s_bLoadActiveProcessed != true)
            {
                HandleFile(strFile);
                return;
            }

            RmOpenRecording NewRecording;

            GlobalManager.Instance.RecordingManager.OpenRecordings.OpenRecording(strFile, "Active", out NewRecording);
            NewRecording = null;
        }


        private void HandleCloseActive()
        {
            string Name = g_sCloseActive;
            if (!Parameters.Items.ContainsKey(Name))
                return;
            string Value = Parameters.Items[Name];

            Parameters.Items[Name] = null;

            if (Value == null)
                return;
            CloseActive();
        }

        private void CloseActive()
        {
            RmOpenRecordings openRecordings = GlobalManager.Instance.RecordingManager.OpenRecordings;

            if (openRecordings == null)
                return;

            RmOpenRecording NewRecording = openRecordings.ActiveRecording;
            if (NewRecording == null)
                return;

            openRecordings.CloseRecording(NewRecording.FullPath, "Active");
            NewRecording = null;

            GCSupport.CollectOnIdle();
        }
    }

    /// <summary>
    /// Static registry of known switches and of the parameter types seen at startup. Items holds
    /// one entry per name in s_Parameters, null until a switch sets it, and IPCHandler reads and
    /// clears these values. ParamChars are the leading characters that mark an argument as a
    /// switch, taken from a resource string.
    /// </summary>
    abstract class Parameters
    {
        private static ParameterType m_usedStartupParameterTypes = ParameterType.None;

        const string s_Parameters = "mode," +
            "automation,embedded,nosplash,regserver,unregserver," +
            "loadactive," +
            "setforeground," +
            "closeactive," +
            "appmode";

        private static System.Collections.Generic.Dictionary<string, string> m_dctParameters;

        private static System.Collections.ObjectModel.ReadOnlyCollection<char> m_ParamChars;

        public static ParameterType UsedStartupParameterTypes
        {
            get { return m_usedStartupParameterTypes; }
        }

        public static System.Collections.Generic.Dictionary<string, string> Items
        {
            get { return m_dctParameters; }
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<char> ParamChars 
        {
            get { return m_ParamChars; }
        }

        static Parameters()
        {
            string[] Names = s_Parameters.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            m_dctParameters = new System.Collections.Generic.Dictionary<string, string>(Names.Length);

            foreach (string Name in Names)
            {
                m_dctParameters.Add(Name, null);
            }

            m_ParamChars = new System.Collections.ObjectModel.ReadOnlyCollection<char>(new System.Collections.Generic.List<char>(Perception.Properties.Resources.IDS_PARAMCHARS.ToCharArray()));
        }

        /// <summary>
        /// Combines the types of all startup arguments into one flag set; once the accumulated
        /// value differs from None, later calls return at once.
        /// </summary>
        public static void ScanParameterTypes(string[] Args)
        {
            if (m_usedStartupParameterTypes != ParameterType.None)
                return;

            if (Args == null) return;
            if (Args.Length == 0) return;

            foreach (var Value in Args)
            {
                ParameterType type;
                if (TryGetParameterType(Value, out type))
                {
                    m_usedStartupParameterTypes = m_usedStartupParameterTypes | type;
                }
            }
        }

        /// <summary>
        /// Returns false only for null or empty input. Otherwise it returns true with Parameter
        /// when the first character is a parameter character, FileName when a file exists at that
        /// path, and None in all other cases. The switch test comes first, so a path starting with
        /// a parameter character is classed as a switch.
        /// </summary>
        public static bool TryGetParameterType(string Parameter, out ParameterType Type)
        {
            Type = ParameterType.Parameter;

            if (string.IsNullOrEmpty(Parameter)) return false;
            if (ParamChars.Contains(Parameter[0]))
            {
                Type = ParameterType.Parameter;
            }
            else if (System.IO.File.Exists(Parameter))
            {
                Type = ParameterType.FileName;
            }
            else
            {
                Type = ParameterType.None;
            }
            return true;
        }
    }
}
