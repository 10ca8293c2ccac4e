/*
 * Keeps the blocks and efficiency blocks in two observable collections and keeps a diagram-wide
 * data slicer in step with them. Each item's own slicer is registered on the diagram slicer as a
 * data notifier, and the item's Disposing event takes it out of its collection again.
 * Serialization stores only the setup and the two lists. Construct rebuilds the slicer and the
 * subscriptions, either from the public constructor or once deserialization has finished. Formula
 * generation, deferral and optional formulas reach the hardware providers' databases through
 * GetDatabases and the measurement points through GetSortedMeasurementPoints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// The block diagram of a setup: its blocks (whose connectors hold the measurement points) and
    /// efficiency blocks, and the slicer over all their data. Generating formulas deploys, per
    /// formula database of the hardware providers, a settings region with the averaging and
    /// fluctuation parameters (the formulas refer to them by name, see the *FormulaInput members)
    /// and the acquisition cycle trigger, then the region of each measurement point (link sources
    /// before the points linked to them) and of each efficiency block.
    /// </summary>
    [Serializable]
    public class Diagram : PropertyChanged, IPWDiagram, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// A fixed name, so each generation deploys the settings under the same region name in
        /// every database.
        /// </summary>
        internal const string SETTINGS_REGION = "PowerWizardSettings";
        /// <summary>
        /// Both the group and the name prefix of the cycle-count alias and the trigger, giving
        /// "AcquisitionCycles.Count" and "AcquisitionCycles.Trigger".
        /// </summary>
        internal const string ACQUISITION_CYCLES_GROUP = "AcquisitionCycles";

        /// <summary>
        /// Keys that GetObjectData writes and the serialization constructor reads; both sides must
        /// use the same strings.
        /// </summary>
        private const string serSetup = "Diagram.PowerWizardSetup";
        private const string serBlocks = "Diagram.Blocks";
        private const string serEfficiencyBlocks = "Diagram.EfficiencyBlocks";

        private IPWSetup _setup;
        /// <summary>
        /// These collections are replaced in the serialization constructor, so handlers are
        /// attached to them only later, in Construct.
        /// </summary>
        private ObservableCollection<IPWBlock> _blocks = new ObservableCollection<IPWBlock>();
        private ObservableCollection<IPWEfficiencyBlock> _efficiencyBlocks = new ObservableCollection<IPWEfficiencyBlock>();
        /// <summary>
        /// Null from the serialization constructor until OnDeserialization runs Construct, and
        /// again after disposal.
        /// </summary>
        private PowerWizardDataSlicer _dataSlicer;

        public Diagram(IPWSetup setup)
        {
            _setup = setup;
            Construct();
        }

        /// <summary>
        /// Restores only the setup and the item lists, with null and empty lists as the defaults.
        /// The slicer and the event wiring are built later in OnDeserialization, once the
        /// deserialized object graph is complete.
        /// </summary>
        protected Diagram(SerializationInfo info, StreamingContext context)
        {
            _setup = SerializationHelper.GetValue(info, serSetup, (IPWSetup)null);
            _blocks = new ObservableCollection<IPWBlock>(SerializationHelper.GetValue(info, serBlocks, new List<IPWBlock>()));
            _efficiencyBlocks = new ObservableCollection<IPWEfficiencyBlock>(SerializationHelper.GetValue(info, serEfficiencyBlocks, new List<IPWEfficiencyBlock>()));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // The null check keeps Construct from running twice. A second run would subscribe the
            // collection handlers twice and register every item's slicer again.
            if (!IsDisposed && _dataSlicer == null)
            {
                Construct();
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The collections are written as plain List copies, which the serialization
            // constructor wraps in new observable collections.
            info.AddValue(serSetup, _setup, typeof(IPWSetup));
            info.AddValue(serBlocks, new List<IPWBlock>(_blocks), typeof(List<IPWBlock>));
            info.AddValue(serEfficiencyBlocks, new List<IPWEfficiencyBlock>(_efficiencyBlocks), typeof(List<IPWEfficiencyBlock>));
        }

        private void Construct()
        {
            // The hardware manager is handed to the slicer only when it also implements
            // IPWAdditionalDataProvider; otherwise the slicer gets null.
            _dataSlicer = new PowerWizardDataSlicer(_setup?.PowerWizardHardwareManager as IPWAdditionalDataProvider);
            // Items already in the lists, such as deserialized ones, are wired up here, because
            // the CollectionChanged handler sees only later changes.
            foreach (IPWBlock block in _blocks)
            {
                AddItem(block, block?.DataSlicer);
            }
            foreach (IPWEfficiencyBlock block in _efficiencyBlocks)
            {
                AddItem(block, block?.DataSlicer);
            }
            // Both collections share one handler, which tells blocks and efficiency blocks apart
            // by their type.
            _blocks.CollectionChanged += OnBlocksCollectionChanged;
            _efficiencyBlocks.CollectionChanged += OnBlocksCollectionChanged;
        }

        #region Averaging and fluctuation parameters

        /// <summary>
        /// The averaging time; only while the formula database averages by time.
        /// </summary>
        internal IPWFormulaInput AverageTimeFormulaInput => AveragingMode == PWAveragingMode.RTFDBInterval ? new FormulaLink(PowerWizardStrings.AVERAGE_TIME) : null;

        /// <summary>
        /// The number of samples averaged; only while the formula database averages by samples.
        /// </summary>
        internal IPWFormulaInput AverageTotalSamplesFormulaInput => AveragingMode == PWAveragingMode.RTFDBSamples ? new FormulaLink(PowerWizardStrings.AVERAGE_TOTAL_SAMPLES) : null;

        /// <summary>
        /// Skip and Bessel compensation exist in either averaging mode. Each access returns a new
        /// link by name to the alias that CreateSettingsFormulas defines. With averaging off, time
        /// and total samples are both null, so the helper's AddMean returns null and no average is
        /// built.
        /// </summary>
        internal IPWFormulaInput AverageSkipFormulaInput => AveragingMode.IsRTFDBAveraging() ? new FormulaLink(PowerWizardStrings.AVERAGE_SKIP) : null;

        internal IPWFormulaInput AverageBesselCompensationFormulaInput => AveragingMode.IsRTFDBAveraging() ? new FormulaLink(PowerWizardStrings.AVERAGE_BESSELCOMPENSATION) : null;

        /// <summary>
        /// Time is used only in Interval mode and samples only in Samples mode, so at most one of
        /// them is non-null for the helper to choose from.
        /// </summary>
        internal IPWFormulaInput FluctuationTimeFormulaInput => FluctuationMode == PWFluctuationMode.Interval ? new FormulaLink(PowerWizardStrings.FLUCTUATION_TIME) : null;

        internal IPWFormulaInput FluctuationTotalSamplesFormulaInput => FluctuationMode == PWFluctuationMode.Samples ? new FormulaLink(PowerWizardStrings.FLUCTUATION_TOTAL_SAMPLES) : null;

        internal IPWFormulaInput FluctuationSkipFormulaInput => FluctuationMode.IsFluctuationEnabled() ? new FormulaLink(PowerWizardStrings.FLUCTUATION_SKIP) : null;

        internal IPWFormulaInput FluctuationBesselCompensationFormulaInput => FluctuationMode.IsFluctuationEnabled() ? new FormulaLink(PowerWizardStrings.FLUCTUATION_BESSELCOMPENSATION) : null;

        /// <summary>
        /// Read from Preferences on every access, so the links follow the current settings; a
        /// missing settings object counts as None.
        /// </summary>
        private static PWAveragingMode AveragingMode => Preferences.Instance.AveragerSettings?.Mode ?? PWAveragingMode.None;

        private static PWFluctuationMode FluctuationMode => Preferences.Instance.FluctuationSettings?.Mode ?? PWFluctuationMode.None;

        /// <summary>
        /// The settings region: the averaging and fluctuation parameters the modes use, and, for
        /// the start/stop trigger, the trigger on the acquisition cycles.
        /// </summary>
        private IReadOnlyList<IPWFormulaOperation> CreateSettingsFormulas(IPWFormulaDatabase database, bool useStartStopTrigger)
        {
            // The helper is disposed at the end of the using block, so its operations must be
            // copied before the method returns.
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                IPWAveragerSettings averager = Preferences.Instance.AveragerSettings;
                IPWFluctuationSettings fluctuation = Preferences.Instance.FluctuationSettings;
                helper.AddRegionStart("Averaging and fluctuation");
                if (averager != null && averager.Mode.IsRTFDBAveraging())
                {
                    string group = PowerWizardStrings.AVERAGE_GROUP_PREFIX;
                    // Time and samples are both written whatever the averaging mode, while the
                    // *FormulaInput properties link only the one the mode uses.
                    helper.AddAlias(PowerWizardStrings.AVERAGE_TIME, group, averager.Interval);
                    helper.AddAlias(PowerWizardStrings.AVERAGE_TOTAL_SAMPLES, group, (double)averager.Samples);
                    // Skip and Bessel compensation are always the constants 0 and 1; only the time
                    // and sample count come from the settings.
                    helper.AddAlias(PowerWizardStrings.AVERAGE_SKIP, group, 0d);
                    helper.AddAlias(PowerWizardStrings.AVERAGE_BESSELCOMPENSATION, group, 1d);
                }
                if (fluctuation != null && fluctuation.Mode.IsFluctuationEnabled())
                {
                    string group = PowerWizardStrings.FLUCTUATION_GROUP_PREFIX;
                    helper.AddAlias(PowerWizardStrings.FLUCTUATION_TIME, group, fluctuation.Interval);
                    helper.AddAlias(PowerWizardStrings.FLUCTUATION_TOTAL_SAMPLES, group, (double)fluctuation.Samples);
                    helper.AddAlias(PowerWizardStrings.FLUCTUATION_SKIP, group, 0d);
                    helper.AddAlias(PowerWizardStrings.FLUCTUATION_BESSELCOMPENSATION, group, 1d);
                }
                helper.AddRegionEnd("Averaging and fluctuation");

                // The cycle master is referred to by name: the region of the measurement point
                // that uses the provider defines it.
                IPWCycleProvider cycleProvider = _setup?.AcquisitionCycleProvider;
                // Without the start/stop trigger or a cycle provider, the region contains only the
                // averaging and fluctuation block.
                if (useStartStopTrigger && cycleProvider != null)
                {
                    // The link name is the provider's Identifier followed by
                    // CycleProvider.c_CycleMaster.
                    IPWFormulaInput cycles = new FormulaLink(cycleProvider.Identifier + CycleProvider.c_CycleMaster);
                    helper.AddRegionStart("Acquisition cycles");
                    // The cycle count is stored as a numerical alias; for example, 10 cycles gives
                    // "AcquisitionCycles.Count" = 10.0, which the trigger uses as its count input.
                    IPWFormulaInput count = helper.AddAlias(ACQUISITION_CYCLES_GROUP + ".Count", ACQUISITION_CYCLES_GROUP, (double)_setup.AcquisitionNrOfCycles);
                    helper.AddStartStopTriggerOnBooleanChange(ACQUISITION_CYCLES_GROUP + ".Trigger", ACQUISITION_CYCLES_GROUP, helper.CreateAsyncBool(cycles), count);
                    helper.AddRegionEnd("Acquisition cycles");
                }
                // The copy survives the helper's Dispose, which replaces its list.
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }

        #endregion

        #region Measurement points

        /// <summary>
        /// The measurement points of all blocks (inputs, then outputs), each point after the point
        /// its linked cycle provider takes the cycles from.
        /// </summary>
        private IReadOnlyList<IPWMeasurementPoint> GetSortedMeasurementPoints()
        {
            // Points are collected block by block, connectors in InAndOutputs order; null blocks,
            // connector lists, connectors and points are skipped.
            List<IPWMeasurementPoint> points = new List<IPWMeasurementPoint>();
            foreach (IPWBlock block in _blocks)
            {
                IReadOnlyList<IPWBlockConnector> connectors = block?.InAndOutputs;
                if (connectors == null)
                {
                    continue;
                }
                foreach (IPWBlockConnector connector in connectors)
                {
                    if (connector?.MeasurementPoint != null)
                    {
                        points.Add(connector.MeasurementPoint);
                    }
                }
            }

            // Depth-first: a point is placed only after its link source. For example, with points
            // [A, B] where A links to B, visiting A first adds B and then A, giving [B, A]; B is
            // then already sorted.
            List<IPWMeasurementPoint> sorted = new List<IPWMeasurementPoint>();
            HashSet<IPWMeasurementPoint> visiting = new HashSet<IPWMeasurementPoint>();
            foreach (IPWMeasurementPoint point in points)
            {
                AddAfterLinkSource(point, points, sorted, visiting);
            }
            return sorted;
        }

        private static void AddAfterLinkSource(IPWMeasurementPoint point, List<IPWMeasurementPoint> points, List<IPWMeasurementPoint> sorted, HashSet<IPWMeasurementPoint> visiting)
        {
            // A point met again while its chain is still open returns at once, so a circle of
            // links ends. For A→B→A, visiting A recurses into B, B's visit to A stops here, and
            // the result is [B, A].
            if (sorted.Contains(point) || !visiting.Add(point))
            {
                return;
            }
            IPWMeasurementPoint source = (point.CycleProvider as IPWCycleProviderLink)?.Link;
            // A source that is the point itself, or that belongs to no connector of this diagram,
            // is not followed.
            if (source != null && source != point && points.Contains(source))
            {
                AddAfterLinkSource(source, points, sorted, visiting);
            }
            sorted.Add(point);
        }

        private IEnumerable<IPWFormulaDatabase> GetDatabases(bool rtfdb)
        {
            IReadOnlyList<IPWHardwareProvider> providers = _setup?.PowerWizardHardwareManager?.Providers;
            if (providers == null)
            {
                return Enumerable.Empty<IPWFormulaDatabase>();
            }
            // Null providers and null databases are dropped. Several providers can share one
            // database, and Distinct makes each one appear once, so it gets a single deploy or
            // defer call.
            return providers.Select(p => rtfdb ? p?.RealTimeFormulaDatabase : p?.PostProcessingFormulaDatabase).Where(db => db != null).Distinct().ToList();
        }

        #endregion

        /// <summary>
        /// The blocks hand their renamed groups on to each other, so the providers shown in every
        /// block follow a renamed measurement point or efficiency block.
        /// </summary>
        internal void UpdatePowerWizardDataProvidersGroup(object source, string oldGroupName, string newGroupName)
        {
            // Loops over copies of the lists. The source block is skipped, and only Block and
            // EfficiencyBlock instances are updated; other implementations fall out at the cast.
            foreach (IPWBlock block in new List<IPWBlock>(_blocks))
            {
                if (block != source)
                {
                    (block as Block)?.UpdatePowerWizardDataProvidersGroup(oldGroupName, newGroupName, false);
                }
            }
            foreach (IPWEfficiencyBlock block in new List<IPWEfficiencyBlock>(_efficiencyBlocks))
            {
                if (block != source)
                {
                    (block as EfficiencyBlock)?.UpdatePowerWizardDataProvidersGroup(oldGroupName, newGroupName, false);
                }
            }
        }

        #region Blocks

        private void OnBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are handled before new ones. On a Replace or Move the same item can be in
            // both lists, and detaching it first leaves it with exactly one handler and one
            // registration.
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    RemoveItem(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    AddItem(item, (item as IPWBlock)?.DataSlicer ?? (item as IPWEfficiencyBlock)?.DataSlicer);
                }
            }
        }

        private void AddItem(object item, IPWDataSlicer slicer)
        {
            // With a null slicer, or one that is no data notifier, nothing is registered; after
            // disposal _dataSlicer is null and registration is skipped.
            if (slicer is IPWDataNotifier notifier)
            {
                _dataSlicer?.RegisterDataNotifier(notifier);
            }
            if (item is IPWDisposing disposing)
            {
                disposing.Disposing += OnItemDisposing;
            }
        }

        private void RemoveItem(object item)
        {
            // The slicer is read from the item again, so unregistration reaches the registered
            // notifier only if the item still returns the same slicer.
            IPWDataSlicer slicer = (item as IPWBlock)?.DataSlicer ?? (item as IPWEfficiencyBlock)?.DataSlicer;
            if (slicer is IPWDataNotifier notifier)
            {
                _dataSlicer?.UnregisterDataNotifier(notifier);
            }
            if (item is IPWDisposing disposing)
            {
                disposing.Disposing -= OnItemDisposing;
            }
        }

        /// <summary>
        /// A disposed block leaves the diagram.
        /// </summary>
        private void OnItemDisposing(object sender, EventArgs e)
        {
            if (sender is IPWBlock block)
            {
                // Removing the item raises CollectionChanged, whose handler runs RemoveItem, which
                // unregisters the slicer and detaches this handler.
                _blocks?.Remove(block);
            }
            else if (sender is IPWEfficiencyBlock efficiencyBlock)
            {
                _efficiencyBlocks?.Remove(efficiencyBlock);
            }
        }

        #endregion

        #region IPWDiagram

        IPWSetup IPWDiagram.PowerWizardSetup => _setup;

        ObservableCollection<IPWBlock> IPWDiagram.Blocks => _blocks;

        IPWBlock IPWDiagram.CreateBlock()
        {
            // The new block is not added to Blocks here; only adding it to the collection
            // registers its slicer and disposal handler.
            return new Block(this, _setup?.PowerWizardHardwareManager);
        }

        ObservableCollection<IPWEfficiencyBlock> IPWDiagram.EfficiencyBlocks => _efficiencyBlocks;

        IPWEfficiencyBlock IPWDiagram.CreateEfficiencyBlock()
        {
            return new EfficiencyBlock(this, _setup?.PowerWizardHardwareManager);
        }

        /// <summary>
        /// Deploys the settings region into every database of the kind, then the regions of the
        /// measurement points and efficiency blocks. A channel configuration (post-processing of a
        /// recording) first points the channels of the points at its inputs.
        /// </summary>
        void IPWDiagram.GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            // Every existing cycle provider gets BeginGeneration before any region is deployed; a
            // missing manager counts as no providers.
            foreach (IPWCycleProvider provider in _setup?.CycleDetectorManager?.ExistingCycleProviders ?? new ObservableCollection<IPWCycleProvider>())
            {
                (provider as CycleProvider)?.BeginGeneration();
            }
            foreach (IPWFormulaDatabase database in GetDatabases(rtfdb))
            {
                // A database without a formula factory gets no settings region.
                if (database.FormulaFactory != null)
                {
                    database.DeployRegion(SETTINGS_REGION, CreateSettingsFormulas(database, useStartStopTrigger), true);
                }
            }
            foreach (IPWMeasurementPoint point in GetSortedMeasurementPoints())
            {
                // With a channel configuration, each point re-attaches its channels just before it
                // generates its own formulas.
                if (channelConfig != null)
                {
                    point.ReAttachChannels(channelConfig);
                }
                point.GenerateFormulas(rtfdb);
            }
            // Efficiency blocks come last, after all measurement-point regions.
            foreach (IPWEfficiencyBlock block in new List<IPWEfficiencyBlock>(_efficiencyBlocks))
            {
                block?.GenerateFormulas(rtfdb);
            }
        }

        IPWDataSlicer IPWDiagram.DataSlicer => _dataSlicer;

        void IPWDiagram.BeginDefer(bool rtfdb, bool postprocessing)
        {
            // The flags choose which kinds of database are deferred; blocks and efficiency blocks
            // are always deferred.
            if (rtfdb)
            {
                foreach (IPWFormulaDatabase database in GetDatabases(true))
                {
                    database.BeginDefer();
                }
            }
            if (postprocessing)
            {
                foreach (IPWFormulaDatabase database in GetDatabases(false))
                {
                    database.BeginDefer();
                }
            }
            foreach (IPWBlock block in new List<IPWBlock>(_blocks))
            {
                block?.BeginDefer();
            }
            foreach (IPWEfficiencyBlock block in new List<IPWEfficiencyBlock>(_efficiencyBlocks))
            {
                block?.BeginDefer();
            }
        }

        void IPWDiagram.EndDefer(bool rtfdb, bool postprocessing)
        {
            // Mirrors BeginDefer; the databases are looked up again from the providers rather than
            // remembered.
            if (rtfdb)
            {
                foreach (IPWFormulaDatabase database in GetDatabases(true))
                {
                    database.EndDefer();
                }
            }
            if (postprocessing)
            {
                foreach (IPWFormulaDatabase database in GetDatabases(false))
                {
                    database.EndDefer();
                }
            }
            foreach (IPWBlock block in new List<IPWBlock>(_blocks))
            {
                block?.EndDefer();
            }
            foreach (IPWEfficiencyBlock block in new List<IPWEfficiencyBlock>(_efficiencyBlocks))
            {
                block?.EndDefer();
            }
        }

        /// <summary>
        /// Recomputed on every access, so it reflects the current blocks and links.
        /// </summary>
        IReadOnlyList<IPWMeasurementPoint> IPWDiagram.SortedMeasurementPoints => GetSortedMeasurementPoints();

        /// <summary>
        /// Each measurement method takes the listed optional formulas that it offers.
        /// </summary>
        void IPWDiagram.ApplyOptionalFormulas(List<PWOptionalFormulas> optionalFormulas)
        {
            // A null list leaves every measurement method as it is.
            if (optionalFormulas == null)
            {
                return;
            }
            foreach (IPWMeasurementPoint point in GetSortedMeasurementPoints())
            {
                IPWMeasurementMethod method = point.MeasurementMethod;
                if (method?.OptionalFormulas == null || method.PossibleOptionalFormulas == null)
                {
                    continue;
                }
                // Only the formulas the method offers are passed on. For example, a list [A, B]
                // and a method offering [B, C] hand [B] to SyncRange.
                method.OptionalFormulas.SyncRange(optionalFormulas.Where(f => method.PossibleOptionalFormulas.Contains(f)).ToList());
            }
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached first, so the Clear calls below do not run RemoveItem a
                // second time.
                _blocks.CollectionChanged -= OnBlocksCollectionChanged;
                _efficiencyBlocks.CollectionChanged -= OnBlocksCollectionChanged;
                foreach (IPWEfficiencyBlock block in new List<IPWEfficiencyBlock>(_efficiencyBlocks))
                {
                    // RemoveItem runs before Dispose, so disposing the block no longer reaches
                    // OnItemDisposing and the collection is not changed during this loop.
                    RemoveItem(block);
                    block.Dispose();
                }
                foreach (IPWBlock block in new List<IPWBlock>(_blocks))
                {
                    RemoveItem(block);
                    block.Dispose();
                }
                _efficiencyBlocks.Clear();
                _blocks.Clear();
                // The diagram slicer is disposed last, after every item's notifier has been
                // unregistered from it.
                _dataSlicer?.Dispose();
                _dataSlicer = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
