/*
 * Wraps the COM DataSrcManager pool entries in .NET objects, and keeps named property collections
 * and number formats for them. DataSrcProperties holds named properties and forwards their change
 * notifications, and DataSrcPropertiesOverrider layers local properties over another collection.
 * PoolEntryEx creates the shared DataManager on first use, away from any STA caller. It wraps each
 * entry, listens to the entry's COM connection-point events and re-raises them as .NET events, and
 * its subscription subclasses cancel their subscription when disposed. DataSourceFormattingCache
 * keeps a static map from pool entry to format string and uses those wrappers' events to keep each
 * data source's format in step. It saves that map as name/format pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Threading;
using RecordingInterface;
using Perception.Core;
using Perception.Core.Serialization;
using Perception.Core.Diagnostics;
using Perception.DataSrc.Core.Interfaces;
using Perception.DataSrc.Core.Extensions;
using Perception.DataSrc.Core;
using System.Runtime.InteropServices;
using Perception.Core.Property;
using ValvaTia;
using Perception.Core.Extensions;
using DataSrcManager;
#pragma warning disable CS1591

class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}

namespace ValvaTia
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "24113";
        public const string AsmBuildTime = "1307";
        public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";
        public const string AsmBuildYear = "2024";
        public const string AsmTfsBuildNumber = "Perception 24113.001";
        public const string AsmTfsBranch = " v8_64";

        /// <summary>
        /// True only when the executing assembly's file version resource has none of the
        /// private-build, pre-release or special-build flags. The file is read again on every
        /// access.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                string fileName = Assembly.GetExecutingAssembly().Location;

                FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(fileName);
                return !verInfo.IsPrivateBuild && !verInfo.IsPreRelease && !verInfo.IsSpecialBuild;
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                string id = "";
                int x;
                int.TryParse(id, out x);
                return false;
            }
        }
    }
}
namespace Perception.DataSrc.Core
{
    /// <summary>
    /// Named property collection keyed by name and exposed through RecordingInterface.IProperties.
    /// Properties added here are owned: their change events are forwarded as this object's own
    /// notification, and they are unhooked and disposed with it. Positional lookup, counting and
    /// enumeration go through the virtual Properties view, so a subclass that widens that view
    /// changes what all of them see.
    /// </summary>
    public class DataSrcProperties : Perception.Core.Property.PropertyChanged, RecordingInterface.IProperties
    {
        #region IEnumerable<IProperty> Members

        /// <summary>
        /// Enumerates the values of the virtual Properties view rather than the private field, so
        /// an overriding subclass enumerates its merged set.
        /// </summary>
        IEnumerator IProperties.GetEnumerator()
        {
            return Properties.Values.GetEnumerator();
        }

        #endregion

        #region IProperties Members

        /// <summary>
        /// Works by name and never makes a duplicate: an existing property with the same name is
        /// returned instead of a second one. A null or empty name yields a null result rather than
        /// an exception. Only new properties are hooked, so repeated calls never subscribe the
        /// forwarder twice.
        /// </summary>
        public virtual void AddProperty(string Name, out RecordingInterface.IProperty Result)
        {
            if (String.IsNullOrEmpty(Name))
            {
                Result = null;
                return;
            }

            if (_props.ContainsKey(Name))
            {
                Result = _props[Name];
                return;
            }

            Result = new DataSrcProperty(this, Name);
            _props.Add(Name, Result);

            // Forwarding each child change through OnPropertyChanged lets a listener on the
            // collection hear value changes of any property without subscribing to each one.
            HookPropertyChanged(Result as INotifyPropertyChanged, OnPropertyChanged);
        }

        #endregion

        /// <summary>
        /// Walks only the locally owned dictionary, so properties borrowed from another collection
        /// (as in DataSrcPropertiesOverrider) are neither unhooked nor disposed here. Unhooking
        /// before Dispose keeps a late notification from reaching a collection that is going away.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            foreach (KeyValuePair<string, IProperty> prop in _props)
            {
                UnhookPropertyChanged(prop.Value as INotifyPropertyChanged, OnPropertyChanged);
                prop.Value.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Owned properties keyed by name; each value was created by AddProperty with this
        /// collection as its owner.
        /// </summary>
        private Dictionary<string, IProperty> _props = new Dictionary<string, IProperty>();

        /// <summary>
        /// Virtual so a subclass can present a different set. The base returns the live dictionary
        /// itself, so changes made through the result change the collection.
        /// </summary>
        internal virtual Dictionary<string, IProperty> Properties
        {
            get
            {
                return _props;
            }
        }

        #region IProperties Members

        void IProperties.AddProperty(string Name, out RecordingInterface.IProperty Result)
        {
            this.AddProperty(Name, out Result);
        }

        /// <summary>
        /// Accepts a name or a one-based position. A string is looked up by name, and an int or
        /// long N maps to zero-based index N-1, so 1 is the first property and 0 gives null. Any
        /// other key type gives null.
        /// </summary>
        RecordingInterface.IProperty IProperties.this[object IndexOrName]
        {
            get
            {
                string name = IndexOrName as string;
                if (name != null)
                    return GetPropertyByName(name);

                if (IndexOrName is int)
                    return GetPropertyByIndex((int)IndexOrName - 1);

                if (IndexOrName is Int64)
                    return GetPropertyByIndex((int)(Int64)IndexOrName - 1);

                return null;
            }
        }

        /// <summary>
        /// Position follows the enumeration order of the dictionary values, and an out-of-range
        /// index returns null instead of throwing.
        /// </summary>
        private IProperty GetPropertyByIndex(int index)
        {
            var d = Properties;
            if (index < 0 || index >= d.Count)
                return null;

            // ElementAt walks the values one by one, so a positional lookup costs time in
            // proportion to the index.
            return d.Values.ElementAt(index);
        }

        private IProperty GetPropertyByName(string name)
        {
            var d = Properties;
            if (d.ContainsKey(name))
                return d[name];

            return null;
        }

        int IProperties.Count
        {
            get
            {
                var d = Properties;
                return d.Count;
            }
        }

        /// <summary>
        /// Returns a fresh array of the current names in the same order as positional indexing, so
        /// the name at array position i has one-based index i+1.
        /// </summary>
        Array IProperties.Names
        {
            get
            {
                var d = Properties;
                return d.Keys.ToArray();
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            var d = Properties;
            return d.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// The reverse of positional indexing: returns the one-based position of the name, or 0
        /// when the name is absent, because List.IndexOf yields -1. For names [A, B, C],
        /// IndexOf("C") is 2 + 1 = 3, and the indexer given 3 returns C again.
        /// </summary>
        internal int IndexOf(string Name)
        {
            var d = Properties;
            var l = d.Keys.ToList();
            return l.IndexOf(Name) + 1;
        }

        /// <summary>
        /// Removes the entry only from the owned dictionary; the removed property is not unhooked
        /// or disposed here.
        /// </summary>
        internal virtual void Remove(string Name)
        {
            if (_props.ContainsKey(Name))
                _props.Remove(Name);
        }
    }

    /// <summary>
    /// Layers locally owned properties over another IProperties collection. A name present locally
    /// hides the same name in the original. Names listed as forced overrides get a local property
    /// seeded once from the original's value, so writes go to the local copy and leave the original
    /// untouched. Other names fall through to the original.
    /// </summary>
    public class DataSrcPropertiesOverrider : DataSrcProperties
    {
        private RecordingInterface.IProperties _original;
        /// <summary>
        /// Used as a set: each key maps to itself and only ContainsKey is consulted.
        /// </summary>
        private Dictionary<string, string> _forceOverride = new Dictionary<string, string>();

        public DataSrcPropertiesOverrider(RecordingInterface.IProperties original)
        {
            _original = original;
        }

        public DataSrcPropertiesOverrider(RecordingInterface.IProperties original, params string[] overrides)
        {
            _original = original;
            foreach (var o in overrides)
                _forceOverride[o] = o;
        }

        /// <summary>
        /// Resolution order is the merged view, then a forced local property, then the original
        /// collection, and only if the original declines, a new local property. Example: with
        /// override "Color" and an original holding "Color" and "Unit", asking for "Unit" returns
        /// the original's property. Asking for "Color" returns a local one that the Properties
        /// getter has already created and seeded.
        /// </summary>
        public override void AddProperty(string Name, out RecordingInterface.IProperty Result)
        {
            if (String.IsNullOrEmpty(Name))
            {
                Result = null;
                return;
            }

            // Reading Properties here can itself create local copies of forced overrides that the
            // original holds, so this lookup can add to the owned dictionary.
            Properties.TryGetValue(Name, out Result);
            if (Result == null)
            {
                if (_forceOverride.ContainsKey(Name))
                {
                    // base.AddProperty works on the owned dictionary directly, not through
                    // Properties, so it does not recurse into the merging getter.
                    base.AddProperty(Name, out Result);
                    return;
                }

                _original.AddProperty(Name, out Result);
                if (Result == null)
                {
                    base.AddProperty(Name, out Result);
                }
            }
        }

        /// <summary>
        /// Only local properties can be removed. A name coming from the original stays visible
        /// through the merged view, and a removed forced override is recreated from the original on
        /// the next read of Properties.
        /// </summary>
        internal override void Remove(string Name)
        {
            if (base.Properties.ContainsKey(Name))
            {
                base.Remove(Name);
            }
        }

        /// <summary>
        /// Builds a new merged dictionary on every access: local entries first, then the original's
        /// entries not already present, in the original's enumeration order. Positions from
        /// indexing and IndexOf refer to this combined order, and changes made to the returned
        /// dictionary are not kept.
        /// </summary>
        internal override Dictionary<string, IProperty> Properties
        {
            get
            {
                var p = new Dictionary<string, IProperty>(base.Properties);
                foreach (RecordingInterface.IProperty o in _original)
                {
                    var name = o.Name;
                    if (!p.ContainsKey(name))
                    {
                        if (_forceOverride.ContainsKey(name))
                        {
                            RecordingInterface.IProperty prop;
                            // The first time a forced name is seen, a local property is created
                            // and given the original's current value. Later reads find it in
                            // base.Properties and skip the copy, so later changes in the original
                            // no longer reach it.
                            base.AddProperty(name, out prop);
                            prop.Value = o.Value;
                            p.Add(name, prop);
                        }
                        else
                        {
                            p[name] = o;
                        }
                    }
                }
                return p;
            }
        }
    }

    /// <summary>
    /// A single named value owned by a DataSrcProperties. Assigning a different value raises a
    /// "Value" change, which the owner forwards as its own notification.
    /// </summary>
    class DataSrcProperty : Perception.Core.Property.PropertyChanged, RecordingInterface.IProperty
    {
        private DataSrcProperties _properties;
        private string _name;
        private object _value;

        public DataSrcProperty(DataSrcProperties dataSrcProperties, string name)
        {
            _properties = dataSrcProperties;
            _name = name;
        }

        #region IProperty Members

        /// <summary>
        /// Removes itself from its owner by name. The object itself stays usable, but its Index
        /// then reports 0.
        /// </summary>
        void IProperty.Delete()
        {
            if (_properties != null)
                _properties.Remove(_name);
        }

        string IProperty.Name
        {
            get { return _name; }
        }

        object IProperty.Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Compares object references, so assigning the same instance again raises no
                // notification.
                if (_value != value)
                {
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        int IProperty.Index
        {
            get
            {
                // Asks the owner on every read, so the index follows the owner's current order and
                // shifts when earlier properties are removed.
                return _properties.IndexOf(_name);
            }
        }
        #endregion
    }

    /// <summary>
    /// Shared property names as const strings; their text is copied into calling code at compile
    /// time.
    /// </summary>
    public class DataSrcPropertyNames
    {
        public const string PrimaryColor = "PrimaryColor";
        public const string NumberFormatting = "NumberFormatting";
        public const string CycleProvider = "CycleProvider";
        public const string RecordingFile = "RecordingFile";
    }

    /// <summary>
    /// Process-wide cache of number formats per pool entry. The map is static, so every instance,
    /// including those made by deserialization, shares one set. Registering an entry hooks its
    /// data-source and property events. A format reported by a new data source is then learned, and
    /// a data source without one is given the cached format back.
    /// </summary>
    public class DataSourceFormattingCache : ISerializable
    {
        /// <summary>
        /// Keys rely on PoolEntryEx equality by entry name, so two wrappers for the same name count
        /// as one key.
        /// </summary>
        static private Dictionary<IPoolEntryEx, string> s_Formats;

        /// <summary>
        /// The static constructor runs once per process, so the exit handler is attached once.
        /// </summary>
        static DataSourceFormattingCache()
        {
            s_Formats = new Dictionary<IPoolEntryEx, string>();
            ApplicationLifeTime.ApplicationExit += new EventHandler(Application_ApplicationExit);
        }

        /// <summary>
        /// Returns early on a background thread, so only an exit raised on a foreground thread
        /// clears the cache. Clear works on the static map, so the new instance only serves to
        /// reach it. Removing the handler with a new delegate works because delegates compare by
        /// target and method.
        /// </summary>
        private static void Application_ApplicationExit(Object sender, EventArgs e)
        {
            if (System.Threading.Thread.CurrentThread.IsBackground)
                return;
            DataSourceFormattingCache c = new DataSourceFormattingCache();
            c.Clear();
            ApplicationLifeTime.ApplicationExit -= new EventHandler(Application_ApplicationExit);
        }


        public DataSourceFormattingCache()
        { }

        /// <summary>
        /// Disposes each cached entry wrapper, which releases its COM event connection, and then
        /// empties the map.
        /// </summary>
        internal void Clear()
        {
            foreach (var kvp in s_Formats)
            {
                kvp.Key.Dispose();
            }
            s_Formats.Clear();
        }

        /// <summary>
        /// Registers or updates the format for one entry and pushes it to the entry's current data
        /// source. A null wrapper or an entry with no name is ignored.
        /// </summary>
        static private void SetFormatting(PoolEntryEx pex, string format)
        {
            if (pex == null) return;
            string name = pex.Name;
            if (string.IsNullOrEmpty(name)) return;

            bool isNew;
            lock (s_Formats)
            {
                // Event handlers are attached only for the first wrapper of a name, so an entry is
                // never subscribed twice.
                isNew = !s_Formats.ContainsKey(pex);
                if (isNew)
                {
                    pex.OnDataSourceChanged += Pex_OnDataSourceChanged;
                    pex.OnPropertiesChanged += Pex_OnPropertiesChanged;
                }

                // When the key already exists, the Dictionary indexer replaces only the value and
                // keeps the original key object, so the wrapper passed in is not stored.
                s_Formats[pex] = format;
            }
            var dataSrc = pex.DataSource;
            dataSrc.SetNumberFormatting(format);
            // That unstored wrapper is disposed to release its own connection-point advise,
            // leaving the first wrapper as the single listener. Calling SetFormatting("A", "x")
            // twice keeps the wrapper from the first call and disposes the one from the second.
            if (!isNew)
                pex.Dispose();
        }

        private static void Pex_OnDataSourceChanged(IPoolEntryEx Sender)
        {
            UpdateFormatting(Sender);
        }

        /// <summary>
        /// Shared by both change events. If the current data source reports a non-empty format, the
        /// cache learns it. Otherwise the cached format is reapplied, so a newly attached data
        /// source takes on the format the entry had before. With "A" cached as "0.00" and a new
        /// source that reports none, the new source receives "0.00".
        /// </summary>
        private static void UpdateFormatting(IPoolEntryEx Sender)
        {
            var dataSrc = Sender.DataSource;
            var format = dataSrc?.GetNumberFormatting();
            if (!string.IsNullOrEmpty(format))
            {
                lock (s_Formats)
                {
                    s_Formats[Sender] = format;
                }
            }
            else if (dataSrc != null)
            {
                dataSrc.SetNumberFormatting(s_Formats[Sender]);
            }
        }

        private static void Pex_OnPropertiesChanged(IPoolEntryEx Sender)
        {
            UpdateFormatting(Sender);
        }

        /// <summary>
        /// Looks up a new wrapper by name and hands it to the private overload, which either keeps
        /// it in the map or disposes it.
        /// </summary>
        static public void SetFormatting(string name, string format)
        {
            var pex = PoolEntryEx.GetPoolEntry(name);
            SetFormatting(pex, format);
        }

        #region ISerializable Members

        /// <summary>
        /// Writes the map under the lock as two parallel lists of entry names and formats. Only
        /// names are written, so wrappers and their event connections are not part of the data.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            List<string> keys = new List<string>();
            List<string> values = new List<string>();

            lock (s_Formats)
            {
                foreach (var kvp in s_Formats)
                {
                    keys.Add(kvp.Key.Name);
                    values.Add(kvp.Value);
                }
            }

            info.AddValue("keys", keys);
            info.AddValue("values", values);
        }

        /// <summary>
        /// Replays each saved name and format through SetFormatting, which registers the entry and
        /// pushes the format into its data source. Pairs are matched by position and the shorter
        /// list sets the count, so with 3 names and 2 formats only the first two names are
        /// restored.
        /// </summary>
        protected DataSourceFormattingCache(SerializationInfo info, StreamingContext context)
        {
            List<string> keys = info.GetValue<List<string>>("keys", new List<string>());
            List<string> values = info.GetValue<List<string>>("values", new List<string>());

            int count = Math.Min(keys.Count, values.Count);
            for (int i = 0; i < count; i++)
            {
                SetFormatting(keys[i], values[i]);
            }
        }
        #endregion
    }


    /// <summary>
    /// .NET wrapper for one COM pool entry. It advises the entry's connection point with itself as
    /// the event sink, re-raises each callback as a .NET event, and forwards data-source, type,
    /// name and rename calls to the COM interface. Instances compare equal by entry name. After
    /// Dispose the wrapped interface is null and the members return defaults.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class PoolEntryEx : DataSrcManager._IPoolEntryEvents, IPoolEntryEx
    {
        /// <summary>
        /// Created on first use by InitDataManager and shared by every wrapper; s_PoolEntriesNet is
        /// the pool collection taken from it.
        /// </summary>
        static DataSrcManager.DataManager s_DataManager;
        static private PoolEntries s_PoolEntriesNet;

        private DataSrcManager.IPoolEntry m_itfPoolEntry;

        /// <summary>
        /// Connection point and cookie from Advise. A cookie of 0 means not advised, which tells
        /// Dispose to skip Unadvise.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPoint m_icp;
        int m_cookie = 0;

        #region Public Static Members

        /// <summary>
        /// When called from a single-threaded apartment, runs itself again on a thread-pool task
        /// and blocks until that task finishes. The DataManager COM object is therefore created on
        /// a multithreaded-apartment thread rather than the caller's STA. On the worker thread the
        /// STA test fails and creation happens directly.
        /// </summary>
        private static void InitDataManager()
        {
            if (s_DataManager != null)
                return;

            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                var task = Task.Factory.StartNew(InitDataManager, Task.Factory.CancellationToken, TaskCreationOptions.None, TaskScheduler.Default);
                task.Wait();
                return;
            }

            s_DataManager = new DataSrcManager.DataManager();
            s_PoolEntriesNet = s_DataManager.PoolEntries;
        }

        public static DataSrcManager.IDataManager DataManager
        {
            get
            {
                InitDataManager();
                return s_DataManager;
            }
        }


        // get a pool entry from the DataSrcManager.
        public static PoolEntryEx GetPoolEntry(string strEntry)
        {
            // Each call returns a new wrapper with its own event connection, which its Dispose
            // releases. Wrappers for the same name compare equal.
            InitDataManager();
            DataSrcManager.IPoolEntry itfPE = s_PoolEntriesNet[strEntry];
            return new PoolEntryEx(itfPE, strEntry);
        }


        public static bool EntryExists(string strEntry)
        {
            InitDataManager();
            // s_PoolEntriesNet is null when the data manager has no pool. In that case this
            // returns false and GetNames returns null names.
            return s_PoolEntriesNet != null && s_PoolEntriesNet.EntryExists(strEntry);
        }

        public static void GetNames(string specifier, PoolEntryType entryType, out Array aNames)
        {
            InitDataManager();
            if (s_PoolEntriesNet != null)
            {
                s_PoolEntriesNet.GetNames(specifier, entryType, out aNames);
            }
            else
            {
                aNames = null;
            }
        }
        #endregion Public Static Members

        #region Public Instance Members

        // Thread synchronization object
        private object m_objComLock = new object();

        // constructor
        private PoolEntryEx(IPoolEntry itfPE, string entry)
        {
            // The COM interface is stored before hooking so that HookInterface and later calls see
            // it. m_entry fixes the identity used by Equals and GetHashCode.
            PoolEntry = itfPE;
            m_entry = entry;
            HookInterface(PoolEntry);
        }

        # region IConnectionPoint Event Source Helper
        /// <summary>
        /// Standard COM connection-point subscription: query the entry for
        /// IConnectionPointContainer, find the point for _IPoolEntryEvents by its GUID and advise
        /// this object as sink. Returns false when the entry is null, has no container or point, or
        /// the advise yields cookie 0. In those cases no events arrive, but the wrapper still
        /// forwards calls.
        /// </summary>
        private bool HookInterface(IPoolEntry itfCom)
        {
            if (itfCom == null)
                return false;

            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer cpc =
                itfCom as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;

            if (cpc == null)
                return false;

            Guid guidIPoolEntryEvents = typeof(_IPoolEntryEvents).GUID;

            cpc.FindConnectionPoint(ref guidIPoolEntryEvents, out m_icp);

            if (m_icp == null)
                return false;

            m_icp.Advise(this, out m_cookie);

            if (m_cookie == 0)
            {
                m_icp = null;
                return false;
            }

            return true;
        }
        # endregion //IConnectionPoint Event Source Helper

        // destructor
        ~PoolEntryEx()
        {
            // The finalizer passes false, so event fields are left alone, but the COM advise is
            // still undone so the pool entry stops calling into this sink.
            Dispose(false);
        }

        /// <summary>
        /// Two wrappers are equal when they carry the same entry name, whether or not they wrap the
        /// same COM object. This lets the formatting cache treat repeated lookups of one name as
        /// one key.
        /// </summary>
        public override bool Equals(object obj)
        {
            var pex = obj as PoolEntryEx;
            if (pex == null)
                return false;

            if( pex.m_entry == m_entry)
                return true;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the entry name to stay consistent with Equals.
            return m_entry.GetHashCode();
        } //public override int GetHashCode()


        # region IConnectionPoint Event Source Helper

        // Dispose the object.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } //public void Dispose()

        /// <summary>
        /// On explicit dispose, clears all event subscribers. It then unadvises the connection
        /// point if advised, logging instead of throwing if Unadvise fails, and finally drops the
        /// COM interface. Resetting the cookie makes a second call skip Unadvise.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDataAdded = null;
                OnDataChanged = null;
                OnDataSourceChanged = null;
                OnEntryRenamed = null;
                OnEntryTypeChanged = null;
                OnInfoChanged = null;
                OnPropertiesChanged = null;
            }
            if (m_cookie != 0)
            {
                try
                {
                    m_icp.Unadvise(m_cookie);
                }
                catch (Exception ex)
                {
                    DiagnosticsLogger.ReportException(ex);
                }
                m_cookie = 0;
                m_icp = null;
            }

            // From here on the accessors see null and return their defaults: null data source,
            // Invalid type, empty name.
            PoolEntry = null;
        } //protected void Dispose( bool disposing )
        # endregion //IConnectionPoint Event Source Helper

        /// <summary>
        /// Guarded by m_objComLock so that reads from event threads and the clear in Dispose see
        /// one consistent reference. Callers copy it into a local once and use only that copy.
        /// </summary>
        private IPoolEntry PoolEntry
        {
            get
            {
                lock (m_objComLock)
                {
                    return m_itfPoolEntry;
                }
            }
            set
            {
                lock (m_objComLock)
                {
                    m_itfPoolEntry = value;
                }
            }
        }

        public event DataAddedHandler OnDataAdded;
        public event DataChangedHandler OnDataChanged;
        public event InfoChangedHandler OnInfoChanged;
        public event PropertiesChangedHandler OnPropertiesChanged;
        public event DataSourceChangedHandler OnDataSourceChanged;
        public event PoolEntryRenamedHandler OnEntryRenamed;
        public event EntryTypeChangedHandler OnEntryTypeChanged;

        // The event raised mthods.
        void DataSrcManager._IPoolEntryEvents.DataAdded(double StartTime, double EndTime)
        {
            // COM callback. This handler and the ones below catch and log exceptions, so no .NET
            // exception from a subscriber propagates back to the COM event source.
            try
            {

                if (OnDataAdded != null)
                {
                    OnDataAdded(this, StartTime, EndTime);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.DataChanged()
        {
            try
            {

                if (OnDataChanged != null)
                    OnDataChanged(this);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.DataSourceChanged()
        {
            try
            {

                if (OnDataSourceChanged != null)
                    OnDataSourceChanged(this);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.DataSourceInfoChanged(DataSrcManager.DataSourceInformationMaskItem Mask)
        {
            try
            {

                if (OnInfoChanged != null)
                    OnInfoChanged(this, Mask);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.EntryRenamed(string NewName)
        {
            try
            {

                if (OnEntryRenamed != null)
                    OnEntryRenamed(this, NewName);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.EntryTypeChanged(DataSrcManager.PoolEntryType NewType)
        {
            try
            {

                if (OnEntryTypeChanged != null)
                    OnEntryTypeChanged(this, NewType);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        void DataSrcManager._IPoolEntryEvents.PropertiesChanged()
        {
            try
            {

                if (OnPropertiesChanged != null)
                    OnPropertiesChanged(this);
            }
            catch (System.Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        /// <summary>
        /// Reads and writes go to the COM entry. On a disposed wrapper, reads return null and
        /// writes are dropped.
        /// </summary>
        public IDataSrc DataSource
        {
            get
            {
                var pe = PoolEntry;
                if (pe == null)
                    return null;

                return pe.DataSource;
            }
            set
            {
                var pe = PoolEntry;
                if (pe == null)
                    return;

                pe.DataSource = value;
            }
        }

        public PoolEntryType EntryType
        {
            get
            {
                var pe = PoolEntry;
                if (pe == null)
                    return PoolEntryType.Invalid;

                return pe.EntryType;
            }
            set
            {
                var pe = PoolEntry;
                if (pe == null)
                    return;

                pe.EntryType = value;
            }
        }

        public string Name
        {
            get
            {
                var pe = PoolEntry;
                if (pe == null)
                    return String.Empty;

                return pe.Name;
            }
        }

        /// <summary>
        /// Renames through the COM entry and wraps the returned entry under the new name as a
        /// separate wrapper with its own event connection. This wrapper keeps its old entry name
        /// for equality. On a disposed wrapper newEntry stays null.
        /// </summary>
        public void Rename(string newName, out PoolEntryEx newEntry)
        {
            newEntry = null;
            var pe = PoolEntry;
            if (pe == null)
                return;

            DataSrcManager.PoolEntry pooEntryNew;
            pe.Rename(newName, out pooEntryNew);
            newEntry = new PoolEntryEx(pooEntryNew, newName);
        }

        void IPoolEntryEx.Rename(string newName, out IPoolEntryEx newEntry)
        {
            PoolEntryEx poolEntryEx;
            this.Rename(newName, out poolEntryEx);
            newEntry = poolEntryEx;
        }

        public void RemoveDataSource(IDataSrc dataSource)
        {
            var pe = PoolEntry;
            if (pe == null)
                return;

            pe.RemoveDataSource(dataSource);
        }

        /// <summary>
        /// Wrapper for a monitor subscription entry. Disposing it, or calling CancelSubscription,
        /// cancels the subscription on its data source only once, because the flag turns further
        /// calls into no-ops.
        /// </summary>
        class PoolEntrySubscription : PoolEntryEx, IPoolEntrySubscription
        {
            private bool m_bSubscribed = true;

            internal PoolEntrySubscription(IPoolEntry itfEntry, string entry)
                : base(itfEntry, entry)
            {
            }

            void IPoolEntrySubscription.CancelSubscription()
            {
                CancelSubscription();
            }

            /// <summary>
            /// Cancels before base.Dispose, because the base drops the COM interface, after which
            /// DataSource returns null and the subscription could no longer be reached.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    CancelSubscription();
                }

                base.Dispose(disposing);
            }

            protected void CancelSubscription()
            {
                if (!m_bSubscribed)
                    return;

                m_bSubscribed = false;

                // If the data source does not implement ISubscribeMonitor, the flag is still
                // cleared and nothing is cancelled.
                ISubscribeMonitor sub = this.DataSource as ISubscribeMonitor;
                if (sub != null)
                {
                    sub.CancelSubscription();
                }
            }
        }

        /// <summary>
        /// Same cancel-once pattern for parameter subscriptions through ISubscribeParameter, plus a
        /// way to change the measurement interval of the running subscription.
        /// </summary>
        class PoolEntryParameterSubscription : PoolEntryEx, IPoolEntryExParameterSubscription
        {
            private bool m_bSubscribed = true;

            internal PoolEntryParameterSubscription(IPoolEntry itfEntry, string entry)
                : base(itfEntry, entry)
            {
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    CancelSubscription();
                }

                base.Dispose(disposing);
            }

            private void CancelSubscription()
            {
                if (!m_bSubscribed)
                    return;

                m_bSubscribed = false;

                var sub = this.DataSource as ISubscribeParameter;
                if (sub != null)
                {
                    sub.CancelSubscription();
                }
            }

            internal void ModifySubscription(double measurementInterval)
            {
                var sub = this.DataSource as ISubscribeParameter;
                if (sub != null)
                {
                    sub.ModifySubscription(measurementInterval);
                }
            }

            void IPoolEntrySubscription.CancelSubscription()
            {
                CancelSubscription();
            }

            void IPoolEntryExParameterSubscription.ModifySubscription(double measurementInterval)
            {
                ModifySubscription(measurementInterval);
            }
        }

        /// <summary>
        /// One-out-of-N monitor subscription. Modifying it resubmits the settings in mdmOneOutOfN
        /// mode with a fixed time frame of 0.1, the same value SubscribeOneOutOfN uses when
        /// creating it.
        /// </summary>
        class PoolEntryOneOutOfNSubscription : PoolEntrySubscription, IPoolEntryOneOutOfNSubscription
        {
            internal PoolEntryOneOutOfNSubscription(IPoolEntry itfEntry, string entry)
                : base(itfEntry, entry)
            {
            }

            #region IPoolEntryOneOutOfNSubscription Members

            void IPoolEntryOneOutOfNSubscription.ModifySubscription(int iMMPairsPerBuffer, MonitorTriggerMode eStabilizerMode, double dTimeShift, double dHistory, int nReduction)
            {
                ISubscribeMonitor sub = this.DataSource as ISubscribeMonitor;
                if (sub != null)
                {
                    sub.ModifySubscription(iMMPairsPerBuffer,
                        0.1, eStabilizerMode,
                        dTimeShift, dHistory,
                        MonitorDataMode.mdmOneOutOfN, nReduction);
                }
            }
            #endregion
        }

        /// <summary>
        /// Min/max monitor subscription. Modifying it resubmits the settings in mdmMinMax mode with
        /// the last argument fixed at 2, as SubscribeMinMax passes when creating it.
        /// </summary>
        class PoolEntryMinMaxSubscription : PoolEntrySubscription, IPoolEntryMinMaxSubscription
        {
            internal PoolEntryMinMaxSubscription(IPoolEntry itfEntry, string entry)
                : base(itfEntry, entry)
            {
            }

            #region IPoolEntryMinMaxSubscription Members
            void IPoolEntryMinMaxSubscription.ModifySubscription(int iMMPairsPerBuffer, MonitorTriggerMode eStabilizerMode, double dTimeFrame, double dTimeShift, double dHistory)
            {
                ISubscribeMonitor sub = this.DataSource as ISubscribeMonitor;
                if (sub != null)
                {
                    sub.ModifySubscription(iMMPairsPerBuffer,
                        dTimeFrame, eStabilizerMode,
                        dTimeShift, dHistory,
                        MonitorDataMode.mdmMinMax, 2);
                }
            }
            #endregion
        }

        /// <summary>
        /// Reads the data source straight from the pool without creating a wrapper, so no event
        /// connection is made.
        /// </summary>
        internal static IDataSrc DataSourceFromEntry(string strEntry)
        {
            InitDataManager();
            IPoolEntry itfPE = s_PoolEntriesNet[strEntry];
            return itfPE.DataSource;
        }

        IPoolEntryExParameterSubscription IPoolEntryEx.SubscribeParameter(double interval)
        {
            return SubscribeParameter(interval) as IPoolEntryExParameterSubscription;
        }

        /// <summary>
        /// Asks the current data source for a parameter subscription and wraps the returned pool
        /// entry, so disposing the wrapper cancels the subscription. Returns null when the data
        /// source is missing, is not an ISubscribeParameter, or returns something other than an
        /// IPoolEntry.
        /// </summary>
        public PoolEntryEx SubscribeParameter(double interval)
        {
            ISubscribeParameter sub = this.DataSource as ISubscribeParameter;
            if (sub == null)
                return null;

            DataSrcManager.IPoolEntry itfPE = sub.SubscribeParameterData(interval) as DataSrcManager.IPoolEntry;
            if (itfPE != null)
            {
                return new PoolEntryParameterSubscription(itfPE, itfPE.Name);
            }

            return null;
        }

        IPoolEntryOneOutOfNSubscription IPoolEntryEx.SubscribeOneOutOfN(int ResultCount, MonitorTriggerMode TgMode, double TriggerPosition, double History, int ReductionFactor)
        {
            // The interface form has no time-frame parameter, so 0.1 is supplied here;
            // PoolEntryOneOutOfNSubscription passes the same value when modifying.
            return this.SubscribeOneOutOfN(ResultCount, TgMode, 0.1, TriggerPosition, History, ReductionFactor);
        }

        private IPoolEntryOneOutOfNSubscription SubscribeOneOutOfN(int ResultCount, MonitorTriggerMode TgMode, double TimeFrame, double TriggerPosition, double History, int ReductionFactor)
        {
            ISubscribeMonitor sub = this.DataSource as ISubscribeMonitor;
            if (sub == null)
                return null;

            IPoolEntry itfPE = sub.SubscribeMonitorData(ResultCount,
                TimeFrame, TgMode,
                TriggerPosition, History,
                MonitorDataMode.mdmOneOutOfN, ReductionFactor) as IPoolEntry;

            if (itfPE != null)
            {
                return new PoolEntryOneOutOfNSubscription(itfPE, itfPE.Name);
            }

            return null;
        }

        IPoolEntryMinMaxSubscription IPoolEntryEx.SubscribeMinMax(int ResultCount, double TimePerBuffer, MonitorTriggerMode TgMode, double TriggerPosition, double History)
        {
            return this.SubscribeMinMax(ResultCount, TimePerBuffer, TgMode, TriggerPosition, History);
        }

        /// <summary>
        /// Creates a min/max monitor subscription with 2 as the last argument and wraps its entry
        /// so that disposing cancels it. Returns null under the same conditions as
        /// SubscribeParameter.
        /// </summary>
        private IPoolEntryMinMaxSubscription SubscribeMinMax(int ResultCount, double TimePerBuffer, MonitorTriggerMode TgMode, double TriggerPosition, double History)
        {
            ISubscribeMonitor sub = this.DataSource as ISubscribeMonitor;
            if (sub == null)
                return null;

            IPoolEntry itfPE = sub.SubscribeMonitorData(ResultCount,
                TimePerBuffer, TgMode,
                TriggerPosition, History,
                MonitorDataMode.mdmMinMax, 2) as IPoolEntry;

            if (itfPE != null)
            {
                return new PoolEntryMinMaxSubscription(itfPE, itfPE.Name);
            }

            return null;
        }

        // member variable
        string m_entry = "";
        #endregion Public Instance Members
    }
}
