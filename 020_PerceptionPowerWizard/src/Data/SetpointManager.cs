/*
 * Keeps the setpoint list of a recording and reads and writes it as a file. SetupOutput subscribes
 * to the hardware manager's property changes. While enabled, a switch into Record from any state
 * but Paused clears the list and names a new file, and a switch from Record or Paused to Idle
 * writes the list to that file in the current format. Setpoints come in through AddSetpoint, which
 * also takes the start time from the first setpoint that has one. CSV is written and parsed here,
 * while XML and NSS go through SetpointXMLFileWriter, with NSS holding the XML text inside a
 * structured-storage file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.NSS;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// The setpoints of the running acquisition (one for each trigger, collected by the
    /// SetpointCollector), and their output file. While enabled, each recording starts a new list
    /// and a new file "Setpoints_yyyyMMdd_HHmmss" in SetpointsFileFolder, and the file is written
    /// when the recording ends, in the chosen format: CSV (Matlab), XML, or a structured-storage
    /// (NSS) file.
    /// </summary>
    public class SetpointManager : PropertyChanged, IPWSetpointManager
    {
        /// <summary>
        /// Guards the lazy creation of the single instance.
        /// </summary>
        private static readonly object s_lock = new object();
        private static SetpointManager s_instance;

        private readonly ObservableCollection<IPWSetpoint> _setpoints = new ObservableCollection<IPWSetpoint>();
        /// <summary>
        /// Created once in the constructor over _setpoints, so listeners of Setpoints see every
        /// change.
        /// </summary>
        private readonly ReadOnlyObservableCollection<IPWSetpoint> _readOnlySetpoints;
        private bool _enabled;
        private PWSetpointManagerOutputFileType _outputFileType = PWSetpointManagerOutputFileType.CSV_Matlab;
        /// <summary>
        /// Defaults to the user's temp folder until it is set.
        /// </summary>
        private string _setpointsFileFolder = Path.GetTempPath();
        private string _setpointsFile;
        /// <summary>
        /// MinValue means the start time is not known yet, and AddSetpoint then takes it from the
        /// first setpoint that has one.
        /// </summary>
        private DateTime _startTimeUtc = DateTime.MinValue;
        private IPWDataSlicer _dataSlicer;
        private IPWHardwareManager _hardwareManager;
        /// <summary>
        /// The last state seen; it is compared with the new one on each change to detect
        /// transitions.
        /// </summary>
        private PWAcquisitionState _acquisitionState = PWAcquisitionState.Idle;

        /// <summary>
        /// Private, so the only instance is the one Instance creates.
        /// </summary>
        private SetpointManager()
        {
            _readOnlySetpoints = new ReadOnlyObservableCollection<IPWSetpoint>(_setpoints);
        }

        public static SetpointManager Instance
        {
            get
            {
                lock (s_lock)
                {
                    // Created on first use under the lock, so concurrent first calls share one
                    // instance.
                    return s_instance ?? (s_instance = new SetpointManager());
                }
            }
        }

        #region IPWSetpointManager

        public ReadOnlyObservableCollection<IPWSetpoint> Setpoints => _readOnlySetpoints;

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // A change is raised only when the value really changes; the other setters follow
                // the same rule.
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyPropertyChanged(nameof(Enabled));
                }
            }
        }

        public PWSetpointManagerOutputFileType OutputFileType
        {
            get => _outputFileType;
            set
            {
                if (_outputFileType != value)
                {
                    _outputFileType = value;
                    NotifyPropertyChanged(nameof(OutputFileType));
                }
            }
        }

        public string SetpointsFileFolder
        {
            get => _setpointsFileFolder;
            set
            {
                if (_setpointsFileFolder != value)
                {
                    _setpointsFileFolder = value;
                    NotifyPropertyChanged(nameof(SetpointsFileFolder));
                }
            }
        }

        /// <summary>
        /// The file of the current or last recording, or null before the first.
        /// </summary>
        public string SetpointsFile => _setpointsFile;

        /// <summary>
        /// Follows the acquisition of the hardware manager (null detaches).
        /// </summary>
        public void SetupOutput(IPWDataSlicer dataSlicer, IPWHardwareManager powerWizardHardwareManager)
        {
            (_hardwareManager as INotifyPropertyChanged).UnhookPropertyChanged(OnHardwareManagerPropertyChanged);
            // The previous manager was unhooked before these fields change, so no further events
            // arrive from it.
            _dataSlicer = dataSlicer;
            _hardwareManager = powerWizardHardwareManager;
            (_hardwareManager as INotifyPropertyChanged).HookPropertyChanged(OnHardwareManagerPropertyChanged);
            // The current state is taken as the starting point, so attaching during a recording
            // doesn't start a new one; only later transitions count.
            _acquisitionState = _hardwareManager?.AcquisitionState ?? PWAcquisitionState.Idle;
        }

        public bool LoadFromFile(string fileName, PWSetpointManagerOutputFileType format)
        {
            try
            {
                // A missing file returns false and leaves the current list untouched.
                if (!File.Exists(fileName))
                {
                    return false;
                }
                List<IPWSetpoint> setpoints;
                DateTime startTimeUtc;
                // The file is parsed completely before anything is cleared, so a parse error,
                // caught below, keeps the current setpoints.
                switch (format)
                {
                    case PWSetpointManagerOutputFileType.CSV_Matlab:
                        setpoints = ReadCsv(File.ReadAllLines(fileName, Encoding.UTF8), out startTimeUtc);
                        break;
                    case PWSetpointManagerOutputFileType.XML:
                        setpoints = SetpointXMLFileWriter.ParseXml(File.ReadAllText(fileName, Encoding.UTF8), out startTimeUtc);
                        break;
                    case PWSetpointManagerOutputFileType.NSS:
                        string xml = ReadNss(fileName);
                        // A file that can't be opened as storage gives null, and the load fails.
                        if (xml == null)
                        {
                            return false;
                        }
                        setpoints = SetpointXMLFileWriter.ParseXml(xml, out startTimeUtc);
                        break;
                    default:
                        return false;
                }
                // The parsed list replaces the old one. The start time is set before AddSetpoints,
                // and only when the file had none (MinValue) can the first setpoint's own start
                // time fill it.
                RemoveAllSetpoints();
                _startTimeUtc = startTimeUtc;
                AddSetpoints(setpoints);
                return true;
            }
            catch (Exception e)
            {
                // Any read or parse error is logged and reported as false.
                DiagnosticsLogger.ReportException(e);
                return false;
            }
        }

        public bool SaveToFile(string fileName, PWSetpointManagerOutputFileType format)
        {
            // A null name also covers the automatic save at the end of a recording when no file
            // name was ever made.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            try
            {
                // A snapshot, so setpoints added while writing don't change the output.
                List<IPWSetpoint> setpoints = _setpoints.ToList();
                switch (format)
                {
                    case PWSetpointManagerOutputFileType.CSV_Matlab:
                        File.WriteAllLines(fileName, CreateCsv(setpoints, _startTimeUtc), Encoding.UTF8);
                        return true;
                    case PWSetpointManagerOutputFileType.XML:
                        new SetpointXMLFileWriter(fileName).Write(setpoints, _startTimeUtc);
                        return true;
                    case PWSetpointManagerOutputFileType.NSS:
                        NSSFiles files = new NSSFiles();
                        // The XML text goes into the new storage, and the root is disposed even
                        // when writing throws.
                        files.CreateStorage(fileName, nssFlags.nssACCESS_READ_WRITE | nssFlags.nssCREATE_NEW, out INSSStorage root);
                        try
                        {
                            SetpointXMLFileWriter.WriteStream(root, SetpointXMLFileWriter.CreateXml(setpoints, _startTimeUtc));
                        }
                        finally
                        {
                            (root as IDisposable)?.Dispose();
                        }
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return false;
            }
        }

        /// <summary>
        /// The start of the recording the setpoints belong to (UTC).
        /// </summary>
        public DateTime GetStartTimeUtc() => _startTimeUtc;

        #endregion

        #region IPWSetpointProcessor

        public void AddSetpoint(IPWSetpoint setpoint)
        {
            if (setpoint == null)
            {
                return;
            }
            // Only the first setpoint with a known start time sets it, and only while none is
            // known; later setpoints never change it.
            if (_startTimeUtc == DateTime.MinValue && setpoint.StartTimeUtc != DateTime.MinValue)
            {
                _startTimeUtc = setpoint.StartTimeUtc;
            }
            _setpoints.Add(setpoint);
        }

        public void AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            // A null list adds nothing.
            foreach (IPWSetpoint setpoint in setpoints ?? new List<IPWSetpoint>())
            {
                AddSetpoint(setpoint);
            }
        }

        public void RemoveSetpoint(IPWSetpoint setpoint)
        {
            _setpoints.Remove(setpoint);
        }

        public void RemoveSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            // Copied first, so passing Setpoints itself doesn't change the collection while it is
            // being iterated.
            foreach (IPWSetpoint setpoint in setpoints?.ToList() ?? new List<IPWSetpoint>())
            {
                _setpoints.Remove(setpoint);
            }
        }

        public void RemoveAllSetpoints()
        {
            _setpoints.Clear();
        }

        #endregion

        #region Recording

        /// <summary>
        /// A recording that starts begins a new list and file; one that ends has its setpoints
        /// written.
        /// </summary>
        private void OnHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AcquisitionState changes of an attached manager matter, although the manager
            // also raises many properties of its providers.
            if (e.PropertyName != nameof(IPWHardwareManager.AcquisitionState) || _hardwareManager == null)
            {
                return;
            }
            PWAcquisitionState oldState = _acquisitionState;
            // The state is recorded even while disabled, so after enabling, the next change is
            // compared against the real previous state.
            _acquisitionState = _hardwareManager.AcquisitionState;
            if (!_enabled || oldState == _acquisitionState)
            {
                return;
            }
            // Record after Paused is a resume and keeps the list and the file; Record from Idle or
            // any other state starts a new recording.
            if (_acquisitionState == PWAcquisitionState.Record && oldState != PWAcquisitionState.Paused)
            {
                BeginRecording(DateTime.UtcNow);
            }
            else if (_acquisitionState == PWAcquisitionState.Idle && (oldState == PWAcquisitionState.Record || oldState == PWAcquisitionState.Paused))
            {
                // Only a stop from Record or Paused writes the file. For example, Record, then
                // Paused, then Idle saves once, at Idle.
                SaveToFile(_setpointsFile, _outputFileType);
            }
        }

        /// <summary>
        /// Clears the list, fixes the start time and builds the file name from the setpoint-file
        /// resource text, the local start time and an extension that follows the output type at
        /// this moment.
        /// </summary>
        internal void BeginRecording(DateTime startTimeUtc)
        {
            RemoveAllSetpoints();
            _startTimeUtc = startTimeUtc;
            // XML and NSS get their own extensions; CSV and any other type get .csv.
            string extension = _outputFileType == PWSetpointManagerOutputFileType.XML ? ".xml" : _outputFileType == PWSetpointManagerOutputFileType.NSS ? ".nss" : ".csv";
            // A null folder gives a bare file name, which is relative to the current directory.
            _setpointsFile = Path.Combine(_setpointsFileFolder ?? string.Empty,
                Resources.IDS_SETPOINT_FILE + "_" + startTimeUtc.ToLocalTime().ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + extension);
            NotifyPropertyChanged(nameof(SetpointsFile));
        }

        #endregion

        #region CSV

        /// <summary>
        /// A header line (trigger time, then each value name with its unit in brackets) and one
        /// line a setpoint: its time as the preferences format it, its time in seconds and its
        /// values, separated by commas. The first line holds the start time, the second the role
        /// (X, Y, Z or none) of each value column.
        /// </summary>
        internal static List<string> CreateCsv(IReadOnlyList<IPWSetpoint> setpoints, DateTime startTimeUtc)
        {
            // The columns are the union of value names over all setpoints, in first-seen order,
            // and each column keeps the unit of the name's first occurrence.
            List<string> names = new List<string>();
            List<string> units = new List<string>();
            foreach (IPWSetpointSingleValue value in setpoints.SelectMany(s => s.Values))
            {
                if (!names.Contains(value.Name))
                {
                    names.Add(value.Name);
                    units.Add(value.Unit);
                }
            }
            // A column's role is the first non-empty role any setpoint gives for it; a column with
            // none leaves an empty field. For example, two columns where only the second has a
            // role give "% Roles=,Y".
            List<string> lines = new List<string>
            {
                "% " + atStartTimeUtc + "=" + startTimeUtc.ToString("o", CultureInfo.InvariantCulture),
                "% " + atRoles + "=" + string.Join(",", names.Select(n => setpoints.Select(s => SetpointXMLFileWriter.Role(s, s[n])).FirstOrDefault(r => r.Length > 0))),
                string.Join(",", new[] { Quote(Resources.IDS_SETPOINT_TRIGGERTIME), "t [s]" }.Concat(names.Select((n, i) => Quote(n + " [" + units[i] + "]"))))
            };
            foreach (IPWSetpoint setpoint in setpoints)
            {
                // The round-trip "R" format with the invariant culture keeps every double exact
                // for ReadCsv.
                List<string> fields = new List<string> { Quote(setpoint.FormatSpecificTime), setpoint.Time.ToString("R", CultureInfo.InvariantCulture) };
                foreach (string name in names)
                {
                    IPWSetpointSingleValue value = setpoint[name];
                    // A setpoint that lacks a column's value writes NaN, which double.Parse with
                    // the invariant culture reads back.
                    fields.Add(value == null ? "NaN" : value.Value.ToString("R", CultureInfo.InvariantCulture));
                }
                lines.Add(string.Join(",", fields));
            }
            return lines;
        }

        private const string atStartTimeUtc = "StartTimeUtc";
        private const string atRoles = "Roles";

        /// <summary>
        /// Wraps the text in quotes and doubles any quote inside it, so a"b becomes "a""b"; null
        /// gives a pair of empty quotes.
        /// </summary>
        private static string Quote(string text) => "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// Expects the three header lines CreateCsv writes, and fewer than three lines give an
        /// empty list. The formatted time in the first field of each row is ignored; only the
        /// seconds and the values are parsed.
        /// </summary>
        private static List<IPWSetpoint> ReadCsv(string[] lines, out DateTime startTimeUtc)
        {
            startTimeUtc = DateTime.MinValue;
            List<IPWSetpoint> setpoints = new List<IPWSetpoint>();
            if (lines.Length < 3)
            {
                return setpoints;
            }
            string prefix = "% " + atStartTimeUtc + "=";
            if (lines[0].StartsWith(prefix, StringComparison.Ordinal))
            {
                // RoundtripKind keeps the UTC kind that the "o" format records.
                startTimeUtc = DateTime.Parse(lines[0].Substring(prefix.Length), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            // Takes everything after the first '='; if there is none, IndexOf gives -1 and the
            // whole line is split.
            List<string> roles = SplitCsv(lines[1].Substring(lines[1].IndexOf('=') + 1));
            List<string> header = SplitCsv(lines[2]);
            for (int l = 3; l < lines.Length; l++)
            {
                List<string> fields = SplitCsv(lines[l]);
                // Rows with fewer than two fields, such as an empty trailing line, are skipped.
                if (fields.Count < 2)
                {
                    continue;
                }
                Setpoint setpoint = new Setpoint(double.Parse(fields[1], CultureInfo.InvariantCulture), startTimeUtc);
                // Fields beyond the header are ignored.
                for (int f = 2; f < fields.Count && f < header.Count; f++)
                {
                    string column = header[f];
                    // The unit is split off at the last " [": for example "U1 [V]" gives name U1
                    // and unit V, and a header without brackets has no unit.
                    int bracket = column.LastIndexOf(" [", StringComparison.Ordinal);
                    string name = bracket >= 0 ? column.Substring(0, bracket) : column;
                    string unit = bracket >= 0 ? column.Substring(bracket + 2).TrimEnd(']') : string.Empty;
                    // Field f maps to role f-2, because the roles list lacks the two time columns;
                    // a missing role passes null.
                    SetpointXMLFileWriter.AddValue(setpoint, new SetpointSingleValue(name, double.Parse(fields[f], CultureInfo.InvariantCulture), unit), f - 2 < roles.Count ? roles[f - 2] : null);
                }
                setpoints.Add(setpoint);
            }
            return setpoints;
        }

        /// <summary>
        /// Splits on commas outside quotes, and inside quotes a doubled quote is one literal quote.
        /// For example, "a,""b""",c gives the fields a,"b" and c, and an empty line gives one empty
        /// field.
        /// </summary>
        private static List<string> SplitCsv(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }

        #endregion

        private static string ReadNss(string fileName)
        {
            // Opens the existing storage read-only; if no root comes back the result is null,
            // otherwise the root is disposed after its XML text is read.
            new NSSFiles().OpenStorage(fileName, nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING, out INSSStorage root);
            if (root == null)
            {
                return null;
            }
            try
            {
                return SetpointXMLFileWriter.ReadStream(root);
            }
            finally
            {
                (root as IDisposable)?.Dispose();
            }
        }
    }
}
