/*
 * Models one input recording file and merges sets of such files into the output. RecordingInfo
 * opens a file read-only, parses its recording-info XML and builds MainframeData and GroupData
 * from it on demand. MainframeData and RecorderData wrap the matching storages and their admin
 * XML. Before saving, group names and mainframe network names are made unique across recordings by
 * editing the XML in place. SaveInto then pairs the i-th mainframe of every recording in a
 * chronologically sorted set, and MainframeMerger and RecorderMerger copy the data storages and
 * concatenate or merge the admin streams into the destination.
 */
using Perception.Core.Extensions;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF.Settings;
using Perception.StructuredStorage.NSS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        /// <summary>
        /// Equality for grouping is by recording-info XML through Comparer, while order within a
        /// set is by path and start time through CompareTo.
        /// </summary>
        internal class RecordingInfo : IComparable<RecordingInfo>, IComparable, IDisposable
        {
            private NSSStorageHelper _rootStorage;
            private NSSStorageHelper _systemStorage;
            private XmlDocument _xmlDocument;
            private List<MainframeData> _records = new List<MainframeData>();
            private List<GroupData> _groups;
            private string _file;

            private NSSFiles _nssFile = new NSSFiles();

            /// <summary>
            /// Opens the file read-only, and any exception here propagates to BuildRecordingInfos.
            /// When the System storage or its recording-info text is missing, no XML is loaded and
            /// the recording counts as invalid.
            /// </summary>
            internal RecordingInfo(string file)
            {
                _file = file;
                _nssFile.OpenStorage(file, nssFlags.nssACCESS_READ_ONLY | nssFlags.nssSIZE_64 | nssFlags.nssOPEN_EXISTING, out var root);
                _rootStorage = new NSSStorageHelper(root, file);

                _systemStorage = _rootStorage.OpenStorage(PNRFNames.System);
                if (_systemStorage != null)
                {
                    Info = _systemStorage.GetStringFromStream(PNRFNames.RecordingInfo);
                }
            }

            #region IDisposable Support
            private bool disposedValue = false;

            /// <summary>
            /// Only the root storage is disposed, and only once; the flag turns repeated calls into
            /// no-ops.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        _rootStorage?.Dispose();
                    }
                    disposedValue = true;
                }
            }

            void IDisposable.Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion

            /// <summary>
            /// The same path, ignoring case, compares as 0; otherwise the earlier start time sorts
            /// first. Equal start times give -1, so two distinct files never compare as 0 and a
            /// SortedSet keeps both. A null other sorts after this one.
            /// </summary>
            private int CompareTo(RecordingInfo other)
            {
                if (other == null)
                {
                    return -1;
                }

                var result = _file.ToUpperInvariant().CompareTo(other._file.ToUpperInvariant());
                if (result == 0)
                    return 0;

                var start = GetStartTime();

                var otherStart = other.GetStartTime();

                result = start.CompareTo(otherStart);
                if (result == 0)
                    result = -1;

                return result;
            }

            int IComparable.CompareTo(Object other)
            {
                return CompareTo(other as RecordingInfo);
            }

            int IComparable<RecordingInfo>.CompareTo(RecordingInfo other)
            {
                return CompareTo(other);
            }

            /// <summary>
            /// Size of the whole root storage, used for the progress estimate.
            /// </summary>
            internal long GetSize()
            {
                return _rootStorage.GetSize();
            }

            /// <summary>
            /// Returns the earliest mainframe start that isn't NaN, or double.MaxValue when there
            /// is none, which sorts such a recording last. Example: mainframes starting at 5.0, NaN
            /// and 3.2 give 3.2.
            /// </summary>
            private double GetStartTime()
            {
                var mainframeData = GetMainframeData();

                var start = double.MaxValue;

                foreach (var mainframe in mainframeData)
                {
                    var startMainframe = mainframe.StartTime;
                    if (!double.IsNaN(startMainframe))
                        start = Math.Min(start, startMainframe);
                }

                return start;
            }

            /// <summary>
            /// Built once from every Mainframe element anywhere in the XML. The name in
            /// StorageInfo/Storage is opened in the root storage, and mainframes whose storage
            /// can't be opened are left out of the list. An invalid recording gets a new empty list
            /// on each call.
            /// </summary>
            internal List<MainframeData> GetMainframeData()
            {
                if (!IsValid)
                    return new List<MainframeData>();

                if (_records.Count > 0 || string.IsNullOrEmpty(Info))
                    return _records;

                var nodes = _xmlDocument.SelectNodes("//" + PNRFTags.Mainframe);

                foreach (XmlNode node in nodes)
                {
                    var storageInfo = node.SelectSingleNode(PNRFTags.StorageInfo);
                    var storageNode = storageInfo.SelectSingleNode(PNRFTags.Storage);
                    if (storageNode != null)
                    {
                        var name = storageNode.InnerText;
                        var storage = _rootStorage.OpenStorage(name);
                        if (storage != null)
                        {
                            _records.Add(new MainframeData(storage, node));
                        }
                    }
                }

                return _records;
            }

            /// <summary>
            /// Number of mainframes that come before this recording's group in the output; set by
            /// GenerateRecordingInfo before SaveInto.
            /// </summary>
            internal int MainframeStartOffset { get; set; }

            public int MainframeCount => GetMainframeData().Count;

            /// <summary>
            /// Reading serializes the current XML, so renames made by MakeGroupsUnique and
            /// MakeMainframesUnique appear in it; it is empty when nothing was loaded. The private
            /// setter ignores null or empty text and keeps whitespace when parsing.
            /// </summary>
            public string Info
            {
                get
                {
                    if (_xmlDocument != null)
                        return _xmlDocument.OuterXml;
                    return string.Empty;
                }
                private set
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        _xmlDocument = new XmlDocument();
                        _xmlDocument.PreserveWhitespace = true;
                        _xmlDocument.LoadXml(value);
                    }
                }
            }

            /// <summary>
            /// Valid only when recording-info XML was loaded; invalid files are treated as
            /// workbenches.
            /// </summary>
            internal bool IsValid => _xmlDocument != null;

            /// <summary>
            /// Wraps one Group element. Its Name is cached and written back to the GroupName value
            /// when it changes.
            /// </summary>
            internal class GroupData
            {
                private List<RecorderNameInfo> _recorders;

                private XmlNode _node;
                private string _name;
                private string _baseName;
                private int _groupIndex;

                public GroupData(XmlNode node)
                {
                    _node = node;
                }

                public string Name
                {
                    get
                    {
                        if (_name == null)
                        {
                            _name = _node.GetValue(PNRFTags.GroupName);
                        }

                        return _name;
                    }
                    set
                    {
                        if (_name != value)
                        {
                            _name = value;
                            _node.SetValue(PNRFTags.GroupName, value);
                        }
                    }
                }

                /// <summary>
                /// Builds a new name from the group's first name plus a counter. Example: group
                /// Analog asked twice becomes Analog_MergedGroup 1, then Analog_MergedGroup 2. Name
                /// must have been read before, so that _name holds the first name.
                /// </summary>
                internal void GetNextName()
                {
                    ++_groupIndex;
                    if (string.IsNullOrEmpty(_baseName))
                    {
                        _baseName = _name;
                    }

                    Name = $"{_baseName}_MergedGroup {_groupIndex}";
                }

                /// <summary>
                /// One RecorderNameInfo for each Recorder child element, built once and cached.
                /// </summary>
                internal List<RecorderNameInfo> GetRecorders()
                {
                    if (_recorders != null)
                        return _recorders;

                    _recorders = new List<RecorderNameInfo>();

                    var nodeList = _node.SelectNodes(PNRFTags.Recorder);
                    foreach (XmlNode node in nodeList)
                    {
                        _recorders.Add(new RecorderNameInfo(node));
                    }
                    return _recorders;
                }
            }

            /// <summary>
            /// Built once: collects every Group element, then lets every mainframe fill in the
            /// recorder names on each group's recorders.
            /// </summary>
            private List<GroupData> GetGroupData()
            {
                if(!IsValid)
                {
                    return new List<GroupData>();
                }

                if (_groups != null)
                    return _groups;

                _groups = new List<GroupData>();

                var mainframeData = GetMainframeData();

                var nodes = _xmlDocument.SelectNodes("//" + PNRFTags.Group);
                foreach (XmlNode node in nodes)
                {
                    _groups.Add(new GroupData(node));
                }

                foreach (var group in _groups)
                {
                    foreach (var mainframe in mainframeData)
                    {
                        mainframe.GetRecorderNames(group.GetRecorders());
                    }
                }

                return _groups;
            }

            /// <summary>
            /// Renames each group until its name is no longer in combinedName, which holds the
            /// names registered so far in this pass, then registers the final name. A group
            /// registers its name only when it has at least one recorder. Example: if Analog and
            /// Analog_MergedGroup 1 are both taken, the group becomes Analog_MergedGroup 2.
            /// </summary>
            internal void MakeGroupsUnique(Dictionary<string, string> combinedName)
            {
                var groups = GetGroupData();
                foreach (var group in groups)
                {
                    var recorders = group.GetRecorders();
                    while(combinedName.ContainsKey(group.Name))
                    {
                        group.GetNextName();
                    }
                    foreach (var recorder in recorders)
                    {
                        var newName = group.Name;
                        combinedName[newName] = newName;
                    }
                }
            }

            /// <summary>
            /// Adds a +n suffix to a recorder's mainframe network name when an earlier recording
            /// already used that name, then registers all of this recording's final names in
            /// existingNames. The changed map keeps one new name per old name, so every recorder of
            /// a renamed mainframe gets the same suffix, and the matching MainframeData element is
            /// renamed too. Example: if MF1 is taken it becomes MF1+1, or MF1+2 when MF1+1 is taken
            /// as well.
            /// </summary>
            internal void MakeMainframesUnique(Dictionary<string, string> existingNames)
            {
                var groups = GetGroupData();

                var changed = new Dictionary<string, string>();
                foreach (var group in groups)
                {
                    var recorders = group.GetRecorders();
                    foreach (var recorder in recorders)
                    {
                        if (existingNames.ContainsKey(recorder.MainframeNetworkName))
                        {
                            string name;
                            if (!changed.ContainsKey(recorder.MainframeNetworkName))
                            {
                                var index = 1;
                                name = recorder.MainframeNetworkName + $"+{index}";
                                // Each candidate is checked against names used by earlier
                                // recordings and against the names being replaced here.
                                while (changed.ContainsKey(name) ||
                                    existingNames.ContainsKey(name))
                                {
                                    name = recorder.MainframeNetworkName + $"+{++index}";
                                }
                                changed[recorder.MainframeNetworkName] = name;
                            }
                            else
                            {
                                name = changed[recorder.MainframeNetworkName];
                            }
                            ReplaceMainframeName(recorder.MainframeNetworkName, name);
                            recorder.MainframeNetworkName = name;
                        }
                    }
                }

                foreach (var group in groups)
                {
                    var recorders = group.GetRecorders();
                    foreach (var recorder in recorders)
                    {
                        existingNames[recorder.MainframeNetworkName] = recorder.MainframeNetworkName;
                    }
                }
            }

            /// <summary>
            /// Renames every mainframe of this recording whose network name matches, editing the
            /// recording XML.
            /// </summary>
            private void ReplaceMainframeName(string mainframeNetworkName, string newNetworkName)
            {
                foreach (var mainframe in GetMainframeData())
                {
                    if (mainframe.NetworkName == mainframeNetworkName)
                        mainframe.NetworkName = newNetworkName;
                }
            }

            /// <summary>
            /// Runs on a worker thread from Parallel.ForEach, one call per group. For each
            /// mainframe position i it creates Mainframe {i+offset+1} and feeds it the i-th
            /// mainframe of every recording in the set, in chronological order, so all recordings
            /// must list their mainframes in the same order. Example: offset 2 and i = 0 give
            /// Mainframe 3.
            /// </summary>
            internal void SaveInto(NSSStorageHelper root, SortedSet<RecordingInfo> recordings, MergeProgress progress)
            {
                try
                {
                    var mainframeData = GetMainframeData();

                    for (int i = 0; i < mainframeData.Count; ++i)
                    {
                        var merger = new MainframeMerger(root.CreateStorage($"Mainframe {i + MainframeStartOffset + 1}"), progress);

                        foreach (var recordInfo in recordings)
                        {
                            var mf = recordInfo.GetMainframeData()[i];
                            merger.Append(mf);
                        }
                        merger.StartMerge();
                    }
                }
                catch(Exception e)
                {
                    // The exception is logged and ends this group's save, including mainframes not
                    // yet written, without failing the whole merge.
                    Core.Diagnostics.DiagnosticsLogger.ReportException(e);
                    // Skip single mainframe
                }
            }

            /// <summary>
            /// Copies the System storage, apart from its recording-info stream, into the
            /// destination. Returns false without copying when System is missing or empty, and
            /// returns false after copying when it held exactly one element, so the caller keeps
            /// trying other recordings.
            /// </summary>
            internal bool CloneWorkbench(NSSStorageHelper destination, MergeProgress progress)
            {
                if (_systemStorage == null)
                    return false;
                if (_systemStorage.ElementCount == 0)
                    return false;

                _systemStorage.CloneStorage(destination, progress, PNRFNames.RecordingInfo);
                return _systemStorage.ElementCount != 1;
            }

            internal NSSStorageHelper SystemStorage => _systemStorage;

            /// <summary>
            /// Merges one mainframe position across several recordings: the admin streams first,
            /// then each recorder.
            /// </summary>
            internal class MainframeMerger
            {
                private NSSStorageHelper _storage;
                private List<RecorderMerger> _recorders;

                private INSSProgress _progress;
                private List<MainframeData> _subs = new List<MainframeData>();

                public MainframeMerger(NSSStorageHelper mainframeStorage, MergeProgress progress)
                {
                    _storage = mainframeStorage;
                    _progress = progress;
                }

                /// <summary>
                /// The first mainframe appended fixes the recorder count; recorders of later
                /// mainframes are matched to the recorder mergers by position.
                /// </summary>
                internal void Append(MainframeData mf)
                {
                    var recorders = mf.GetRecorderData();
                    if (_recorders == null)
                    {
                        _recorders = new List<RecorderMerger>();
                        foreach (var recorder in recorders)
                        {
                            _recorders.Add(new RecorderMerger(_storage, _progress));
                        }
                    }

                    for (int i = 0; i < recorders.Count; ++i)
                    {
                        _recorders[i].Append(recorders[i]);
                    }
                    _subs.Add(mf);
                }

                internal void StartMerge()
                {
                    MergeAdmin();
                    foreach (var recorder in _recorders)
                    {
                        recorder.StartMerge();
                    }
                }

                /// <summary>
                /// Builds Administration from several sources. MainframeInfo comes from the first
                /// recording, TriggerInfo and Timemarks are merged from all of them, and every
                /// other admin element is cloned from the recording appended last, because storage
                /// points at that one after the loop.
                /// </summary>
                private void MergeAdmin()
                {
                    var admin = _storage.CreateStorage(PNRFNames.Administration,
                            nssFlags.nssACCESS_READ_WRITE |
                            nssFlags.nssCREATE_NEW |
                            nssFlags.nssSHARE_DENY_WRITE |
                            nssFlags.nssSIZE_64);

                    var storage = _subs[0].AdminStorage;

                    storage.CloneStream(admin, PNRFNames.MainframeInfo);

                    var triggerInfoMerger = new TriggerInfoMerger(admin);
                    var timemarkMerger = new TimemarkMerger(admin);

                    foreach (var mf in _subs)
                    {
                        storage = mf.AdminStorage;
                        triggerInfoMerger.Concatenate(storage);
                        timemarkMerger.Concatenate(storage);
                    }
                    // The merged admin size is counted before the remaining clone, which reports
                    // its own progress.
                    _progress.IncrementProcessed(admin.GetSize());

                    var blacklist = new[] { PNRFNames.MainframeInfo, PNRFNames.TriggerInfo, PNRFNames.Timemarks };
                    storage.CloneStorage(admin, _progress, blacklist);
                }
            }

            /// <summary>
            /// Collects one recorder's data from each recording and writes it under the first
            /// recording's physical name.
            /// </summary>
            internal class RecorderMerger
            {
                private NSSStorageHelper _mainframeStorage;
                private INSSProgress _progress;
                private List<RecorderData> _subs = new List<RecorderData>();

                public RecorderMerger(NSSStorageHelper mainframeStorage, INSSProgress progress)
                {
                    _mainframeStorage = mainframeStorage;
                    _progress = progress;
                }

                internal void Append(RecorderData recorderData)
                {
                    _subs.Add(recorderData);
                }

                internal void StartMerge()
                {
                    var recorderStorage = _mainframeStorage.CreateStorage(_subs[0].PhysicalName);

                    // The continuous data and sweeps of each recording are cloned in order into
                    // the recorder's ContinuousData and Sweeps storages. A recording that lacks
                    // either one is skipped for that part.
                    foreach (var sub in _subs)
                    {
                        var storage = sub.GetStorage(PNRFNames.ContinuousData);
                        storage?.CloneStorage(recorderStorage.CreateStorage(PNRFNames.ContinuousData), _progress);
                        storage = sub.GetStorage(PNRFNames.Sweeps);
                        storage?.CloneStorage(recorderStorage.CreateStorage(PNRFNames.Sweeps), _progress);
                    }

                    MergeAdmin(recorderStorage);
                }

                /// <summary>
                /// ChannelInfo comes from the first recording. The ContinuousDataInfo and SweepInfo
                /// streams are concatenated, and VNorms and linearizations are merged, across all
                /// recordings in their order.
                /// </summary>
                private void MergeAdmin(NSSStorageHelper recorderStorage)
                {
                    var admin = recorderStorage.CreateStorage(PNRFNames.Administration,
                            nssFlags.nssACCESS_READ_WRITE |
                            nssFlags.nssCREATE_NEW |
                            nssFlags.nssSHARE_DENY_WRITE |
                            nssFlags.nssSIZE_64);

                    var first = _subs[0].GetStorage(PNRFNames.Administration);

                    first.CloneStream(admin, PNRFNames.ChannelInfo);

                    var vNormMerger = new VNormMerger(admin);
                    var linearizationMerger = new LinearizationMerger(admin);

                    foreach (var sub in _subs)
                    {
                        var storage = sub.GetStorage(PNRFNames.Administration);
                        storage.Concatenate(admin, PNRFNames.ContinuousDataInfo);
                        storage.Concatenate(admin, PNRFNames.SweepInfo);
                        vNormMerger.Concatenate(storage);
                        linearizationMerger.Concatenate(storage);
                    }

                    _progress.IncrementProcessed(admin.GetSize());
                }
            }

            /// <summary>
            /// Wraps one Recorder element of a group in the recording info.
            /// </summary>
            internal class RecorderNameInfo
            {
                private XmlNode _node;
                private string _name;

                public RecorderNameInfo(XmlNode node)
                {
                    _node = node;
                }

                public string PhysicalName => _node.GetValue(PNRFTags.PhysicalName);

                /// <summary>
                /// The setter changes only the cached value, not the XML; GetRecorderNames fills it
                /// from the mainframe admin XML.
                /// </summary>
                public string Name
                {
                    get
                    {
                        if (_name == null)
                        {
                            _name = _node.GetValue(PNRFTags.Name);
                        }

                        return _name;
                    }
                    set
                    {
                        _name = value;
                    }
                }
                public string SerialNumber => _node.GetValue(PNRFTags.SerialNumber);

                /// <summary>
                /// Reads and writes the XML directly, so renames appear in Info.
                /// </summary>
                public string MainframeNetworkName
                {
                    get
                    {
                        return _node.GetValue(PNRFTags.MainframeNetworkName);
                    }
                    set
                    {
                        _node.SetValue(PNRFTags.MainframeNetworkName, value);
                    }
                }
                public string MainframeSerialNumber => _node.GetValue(PNRFTags.MainframeSerialNumber);
            }

            /// <summary>
            /// Two recordings are equal when their recording-info XML text matches exactly; every
            /// invalid recording has an empty Info, so invalid recordings all match each other.
            /// </summary>
            internal class Comparer : IEqualityComparer<RecordingInfo>
            {
                bool IEqualityComparer<RecordingInfo>.Equals(RecordingInfo x, RecordingInfo y)
                {
                    return string.Equals(x.Info, y.Info);
                }

                int IEqualityComparer<RecordingInfo>.GetHashCode(RecordingInfo obj)
                {
                    return obj.Info.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Wraps one mainframe storage, its Administration storage and the MainframeInfo XML read
        /// from it. The node is the Mainframe element of the owning recording's XML.
        /// </summary>
        internal class MainframeData : IMainframeData
        {
            private NSSStorageHelper _storage;
            private NSSStorageHelper _adminStorage;

            private string _xmlInfo;
            private List<RecorderData> _recorders = new List<RecorderData>();
            private XmlNode _node;

            public MainframeData(NSSStorageHelper mainframeStorage, XmlNode node)
            {
                _node = node;
                _storage = mainframeStorage;
                _adminStorage = _storage.OpenStorage(PNRFNames.Administration);
                _xmlInfo = _adminStorage.GetStringFromStream(PNRFNames.MainframeInfo);
            }

            internal NSSStorageHelper AdminStorage => _adminStorage;

            /// <summary>
            /// Earliest recorder start that isn't NaN, or NaN when there are no recorders or none
            /// has a start. Example: recorders at NaN, 4.0 and 2.5 give 2.5.
            /// </summary>
            public double StartTime
            {
                get
                {
                    var recorderData = GetRecorderData();
                    double start = double.NaN;

                    foreach (var recorder in recorderData)
                    {
                        var recorderStart = recorder.StartTime;
                        if (double.IsNaN(start))
                            start = recorderStart;
                        else if (!double.IsNaN(recorderStart))
                            start = Math.Min(recorderStart, start);
                    }
                    return start;
                }
            }

            /// <summary>
            /// Copies a recorder's name into each name info whose mainframe network name and serial
            /// match this mainframe and whose physical name and serial match one of these
            /// recorders.
            /// </summary>
            internal void GetRecorderNames(List<RecordingInfo.RecorderNameInfo> recorderNameInfos)
            {
                var recorderData = GetRecorderData();

                foreach (var recorderNameInfo in recorderNameInfos)
                {
                    if (recorderNameInfo.MainframeNetworkName != NetworkName)
                        continue;
                    if (recorderNameInfo.MainframeSerialNumber != SerialNumber)
                        continue;
                    foreach (var recorderInfo in recorderData)
                    {
                        if (recorderInfo.PhysicalName != recorderNameInfo.PhysicalName)
                            continue;

                        if (recorderInfo.SerialNumber != recorderNameInfo.SerialNumber)
                            continue;

                        recorderNameInfo.Name = recorderInfo.Name;
                    }
                }
            }

            /// <summary>
            /// Parsed from MainframeInfo on demand. The PhysicalName of each Recorder element names
            /// a child storage, and recorders whose storage can't be opened are left out. The list
            /// is cached only when it is non-empty, so an empty result is parsed again on the next
            /// call.
            /// </summary>
            internal List<RecorderData> GetRecorderData()
            {
                if (_recorders.Count != 0)
                    return _recorders;

                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(_xmlInfo);
                var nodes = doc.SelectNodes("//Recorder");
                foreach (XmlNode node in nodes)
                {
                    var storageNode = node.SelectSingleNode(PNRFTags.PhysicalName);
                    if (storageNode != null)
                    {
                        var name = storageNode.InnerText;
                        var storage = _storage.OpenStorage(name);
                        if (storage != null)
                        {
                            _recorders.Add(new RecorderData(storage, node));
                        }
                    }
                }
                return _recorders;
            }

            internal void SaveInto(NSSStorageHelper helper, MergeProgress progress)
            {
            }

            /// <summary>
            /// Reads and writes the NetworkName value of the Mainframe element in the recording
            /// XML.
            /// </summary>
            public string NetworkName
            {
                get
                {
                    return _node.GetValue(PNRFTags.NetworkName);
                }
                set
                {
                    _node.SetValue(PNRFTags.NetworkName, value);
                }
            }

            public string SerialNumber => _node.GetValue(PNRFTags.SerialNumber);

            public string Name
            {
                get
                {
                    return _node.GetValue(PNRFTags.Name);
                }
                set
                {
                    _node.SetValue(PNRFTags.Name, value);
                }
            }

            public string IPAddress => _node.GetValue(PNRFTags.IPAddress);
        }

        /// <summary>
        /// Wraps one recorder storage, its Administration storage and its Recorder element from
        /// MainframeInfo.
        /// </summary>
        internal class RecorderData
        {
            private NSSStorageHelper _storage;
            private NSSStorageHelper _adminStorage;
            private XmlNode _node;

            public RecorderData(NSSStorageHelper mainframeStorage, XmlNode item)
            {
                _storage = mainframeStorage;
                _node = item;
                _adminStorage = _storage.OpenStorage(PNRFNames.Administration);
            }

            /// <summary>
            /// Reads the first eight bytes of the named admin stream as a double; NaN when the
            /// stream doesn't exist.
            /// </summary>
            private double GetStartTime(string streamName)
            {
                var timeArray = new byte[8];
                var continuousDataInfo = _adminStorage.OpenStream(streamName);
                if (continuousDataInfo != null)
                {
                    continuousDataInfo.Seek(0, nssSeekFlags.nssSEEK_SET, out var _);
                    continuousDataInfo.Read(timeArray, timeArray.Length, out var _);
                    return BitConverter.ToDouble(timeArray, 0);
                }
                return double.NaN;
            }

            /// <summary>
            /// Returns the earlier of the continuous-data and sweep start times, ignoring NaN.
            /// Example: continuous 12.5 and sweep 10.0 give 10.0, and a NaN continuous time gives
            /// the sweep time, which can itself be NaN.
            /// </summary>
            private double GetStartTime()
            {
                var continuousDataTime = GetStartTime(PNRFNames.ContinuousDataInfo);
                var sweepTime = GetStartTime(PNRFNames.SweepInfo);

                if (double.IsNaN(continuousDataTime))
                    return sweepTime;
                if (double.IsNaN(sweepTime))
                    return continuousDataTime;
                if (sweepTime > continuousDataTime)
                    return continuousDataTime;
                return sweepTime;
            }

            /// <summary>
            /// Opens a child of the recorder storage by name, as used for ContinuousData, Sweeps
            /// and Administration.
            /// </summary>
            internal NSSStorageHelper GetStorage(string name)
            {
                return _storage.OpenStorage(name);
            }

            public double StartTime => GetStartTime();

            public string Name => _node.GetValue(PNRFTags.Name);

            public string PhysicalName => _node.GetValue(PNRFTags.PhysicalName);

            public string SerialNumber => _node.GetValue(PNRFTags.SerialNumber);
        }
    }
}
