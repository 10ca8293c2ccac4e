// Stand-in for the contracts of the native data-source manager type library (DataSrcManager): the
// data manager, the pool-entry collection, pool entries, their event interfaces and enums.
// One spelling per enum member; the callers are pointed at it.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using RecordingInterface;

namespace DataSrcManager
{
    [ComImport, Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E01"), CoClass(typeof(DataManagerClass))]
    public interface DataManager : IDataManager
    {
    }

    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E02")]
    public interface IDataManager
    {
        PoolEntries PoolEntries { get; }
        void MakeValidName(ref string Name, DataManagerValidateName Flags);
    }

    /// <summary>The entries of the pool: by name (an absent name gets a new empty entry) or by 1-based index.</summary>
    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E03")]
    public interface PoolEntries : IEnumerable
    {
        PoolEntry this[object NameOrIndex] { get; }
        int Count { get; }
        void GetNames(string Specifier, PoolEntryType EntryType, out Array Names);
        void GetDataSource(object NameOrIndex, out IDataSrc DataSource);
        bool EntryExists(string EntryName);
        void BeginDeferUpdates();
        void EndDeferUpdates();
    }

    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E04")]
    public interface IPoolEntry
    {
        IDataSrc DataSource { get; set; }
        PoolEntryType EntryType { get; set; }
        string Name { get; }
        void Rename(string NewName, out PoolEntry NewEntry);
        void RemoveDataSource(IDataSrc DataSource);
    }

    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E05")]
    public interface PoolEntry : IPoolEntry
    {
    }

    /// <summary>Events of one pool entry, raised through IConnectionPointContainer.</summary>
    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E06")]
    public interface _IPoolEntryEvents
    {
        void DataAdded(double StartTime, double EndTime);
        void DataChanged();
        void DataSourceChanged();
        void DataSourceInfoChanged(DataSourceInformationMaskItem Mask);
        void EntryRenamed(string NewName);
        void EntryTypeChanged(PoolEntryType NewType);
        void PropertiesChanged();
    }

    /// <summary>Events of the pool-entry collection: names (string[]) that got or lost a data source.</summary>
    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E07")]
    public interface _IPoolEntriesEvents
    {
        void Added(object Names);
        void Removed(object Names);
    }

    /// <summary>What an entry holds (kind bits) and where it lives (scope bits); a filter matches any common bit.</summary>
    [Flags]
    public enum PoolEntryType
    {
        Invalid = 0,
        Double = 0x1,
        INT = 0x2,
        Register = 0x4,
        Array = 0x8,
        POOL_TYPE_WAVEFORMS = 0x10,
        POOL_TYPE_DATA_PROCESSING = 0x20,
        Parameter = 0x40,
        STRING = 0x80,
        DATETIME = 0x100,
        LOCAL = 0x1000,
        GLOBAL = 0x2000,
        GLOBAL_APP = 0x4000,
        ENTRY_NUMERIC = Double | INT | Register,
        PureData = POOL_TYPE_WAVEFORMS | POOL_TYPE_DATA_PROCESSING,
        pePOOL_ENTRY_ALL = 0x7FFF,
    }

    [Flags]
    public enum DataSourceInformationMaskItem
    {
        None = 0,
    }

    public enum DataManagerValidateName
    {
        /// <summary>Characters other than letters, digits, '_' and '.' become '_'.</summary>
        dmvnNone = 0,
        /// <summary>As dmvnNone, and '.' becomes '_' too: a formula name is one identifier.</summary>
        DataManagerFormula = 1,
    }

    [ComImport, Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E08"), CoClass(typeof(RunningObjectManagerClass))]
    public interface RunningObjectManager : IRunningObjectManager
    {
    }

    [Guid("7C2D9B40-1A2B-4C3D-8E4F-5A6B7C8D9E09")]
    public interface IRunningObjectManager
    {
        void SetRunningObject(RunningObjectType Type, object Object);
    }

    public enum RunningObjectType
    {
        RPC_CALLBACK_MANAGER = 1,
    }
}
