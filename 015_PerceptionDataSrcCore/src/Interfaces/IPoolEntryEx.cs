/*
 * Contract for a managed pool entry: events that report data, info, property, source, name and
 * type changes, three kinds of subscription, renaming and data-source removal. Each subscription
 * returned is itself a pool entry, so it carries the same events and properties. Entries are
 * disposable, so whoever holds one is responsible for disposing it.
 */
using Perception.Data.Core.Interfaces;
using Perception.DataSrc.Core.Time;
using RecordingInterface;


namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>
    /// Each handler receives the sending entry first, so one handler can serve several entries.
    /// </summary>
    public delegate void DataChangedHandler(IPoolEntryEx Sender);
    public delegate void DataAddedHandler(IPoolEntryEx Sender, double StartTime, double EndTime);
    /// <summary>
    /// Takes the DataSrcManager mask type, not the RecordingInterface one that the COM-level
    /// delegate uses.
    /// </summary>
    public delegate void InfoChangedHandler(IPoolEntryEx Sender, DataSrcManager.DataSourceInformationMaskItem Mask);
    public delegate void PropertiesChangedHandler(IPoolEntryEx Sender);
    public delegate void DataSourceChangedHandler(IPoolEntryEx Sender);

    public delegate void PoolEntryRenamedHandler(IPoolEntryEx Sender, string NewName);

    public delegate void EntryTypeChangedHandler(IPoolEntryEx Sender, DataSrcManager.PoolEntryType NewType);

    public interface IPoolEntryEx : System.IDisposable
    {
        #region Events
        event DataAddedHandler OnDataAdded;
        event DataChangedHandler OnDataChanged;
        event InfoChangedHandler OnInfoChanged;
        event PropertiesChangedHandler OnPropertiesChanged;
        event DataSourceChangedHandler OnDataSourceChanged;
        event PoolEntryRenamedHandler OnEntryRenamed;
        event EntryTypeChangedHandler OnEntryTypeChanged;
        #endregion


        #region Methods

        void Rename(string newName, out IPoolEntryEx newEntry);
        void RemoveDataSource(IDataSrc dataSource);
        IPoolEntryExParameterSubscription SubscribeParameter(double interval);

        IPoolEntryOneOutOfNSubscription SubscribeOneOutOfN(
           int ResultCount,
           MonitorTriggerMode TgMode,
           double TriggerPosition,
           double History,
           int ReductionFactor);

        /// <summary>
        /// The argument order differs from SubscribeOneOutOfN: here the trigger mode comes after
        /// the time per buffer.
        /// </summary>
        IPoolEntryMinMaxSubscription SubscribeMinMax(
            int ResultCount,
            double TimePerBuffer,
            MonitorTriggerMode TgMode,
            double TriggerPosition,
            double History);
        #endregion


        #region Properies

        string Name { get; }

        IDataSrc DataSource
        {
            get;
            set;
        }

        DataSrcManager.PoolEntryType EntryType { get; set; }

        #endregion

    }




}
