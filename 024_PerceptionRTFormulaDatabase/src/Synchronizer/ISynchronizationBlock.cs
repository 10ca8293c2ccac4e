using Perception.Common;
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;
using Perception.RTFormulaDatabase.Synchronizer;

#pragma warning disable 1591

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// Needsful things for the synchronization block
    /// </summary>   
    public interface ISubscriptionFactory
    {
        /// <summary>
        /// The defaults apply when callers omit them: 10 history, 0.1 s length, 1 interval and 1000
        /// results.
        /// </summary>
        RTFormulaDatabase.Synchronizer.IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, double history = 10, double lengthInSeconds = 0.1, double intervalLength = 1, int numberOfResults = 1000);
    }

    public interface IVariableStore
    {
        NumericalOutputVariable CreateNumericalVariable(string blockName, string variableName);

        NumericalOutputVariable GetNumericalVariable(string blockName, string variableName);
        bool Contains(string blockName, string variableName);
        void Remove(OutputVariableBase variable);
        VariableStoreVariables Get(string blockName);

        IEnumerable<OutputVariableBase> GetInstances(string blockName);
    }

    public delegate void EntryRenamedEventHandler(object sender, string newName);
    public delegate void DataAddedEventHandler(object sender, Section section);

    internal delegate void DataAvailableEventHandler(object sender, Section section, string groupName);

    public interface IAvailableData
    {
        List<Section> Sections(Section timespan);
    }

    public interface ISubscriptionEvents
    {
        event DataAddedEventHandler DataAdded;
        event EntryRenamedEventHandler EntryRenamed;
    }

    public interface ISubscriptionBase : IAvailableData, ISubscriptionEvents, System.IDisposable
    {
        double SampleRate { get; set; }
        /// <summary>
        /// Reference counting: every AddRef should be matched by a Release. The boolean return
        /// reports the outcome of that release.
        /// </summary>
        void AddRef();
        bool Release();
        string Name { get; }
        string GroupName { get; }
        void Close();
        void Start();
        void Stop();
        string YUnit { get; }
        RecordingInterface.IDataSegments Segments(Section section);        
        void SetLength(double timesliceLength, double interval);
    }

    /// <summary>
    /// Provides the raw min/max data, as specified with the configuration of the block side. When started, it will
    /// provide data from history until real-time.
    /// </summary>
    public interface IMinMaxSubscription : ISubscriptionBase
    {
        /// <summary>
        /// Returns all the data within the specified section
        /// </summary>
        DataSegment Data(Section section);

        /// <summary>
        /// Returns starttime and values
        /// </summary>
        RecordingInterface.IDataSegment Segment(Section section);

        /// <summary>
        /// Returns starttime and value pairs
        /// </summary>
        RTFormulaDatabase.Synchronizer.AsyncDataSegment DataWithTimes(Section section);
    }

    public interface ISubscriptionManager
    {
        // Gets the history length
        double HistoryLength { get; }

        // After client is finished, it needs to unregister
        void Unregister(ISubscriptionBase subscription);

        /// <summary>
        /// Returns one list of sections per source for the given timespan.
        /// </summary>
        List<List<Section>> GetSourceSections(Section timespan);

        // Subscribe to another entry in the group (variable names like "XY.Maximum" and "bla.XY.Maximum")
        IMinMaxSubscription SubscribeMinMax(string name, string groupName);

        // Subscribe to another entry the group, but prevent the entry "exclude" itself 
        IMinMaxSubscription SubscribeMinMax(string name, string groupName, bool exclude);
    }

    public delegate void CalculateTimeOutEventHandler(ISynchronizationBlock sender);
    public delegate void ConfigurationChangedEventHandler(ISynchronizationBlock sender);

    /// <summary>
    /// Implementations are driven through Create, Configure, ConnectInputs, Start, Synchronize,
    /// Stop and DisconnectInputs.
    /// </summary>
    public interface ISynchronizationBlock
    {
        /// <summary>
        /// Emitted when the configuration has changed
        /// </summary>
        event ConfigurationChangedEventHandler ConfigurationChanged;

        /// <summary>
        /// Emitted when the block does not receive new data in time
        /// </summary>
        event CalculateTimeOutEventHandler CalculateTimeOut;

        string Name { get; }
        string RootName { get; }
        VariableStoreVariables Variables { get; } // Provides access to variables registered to the store

        void Create(ISubscriptionManager subscriptionManager, IVariableStore variableStore);
        void Configure(ISynchronizationBlockConfiguration configuration);

        void ConnectInputs();
        void Start();   // optional
        void Synchronize(Section section, bool averageValues);
        /// <summary>
        /// Values and names come back as separate lists that are read together by position.
        /// </summary>
        void GetSynchronizedOutput(out double timeStamp, out List<double> values, out List<string> names);
        void Stop();
        void DisconnectInputs();
    }

}
