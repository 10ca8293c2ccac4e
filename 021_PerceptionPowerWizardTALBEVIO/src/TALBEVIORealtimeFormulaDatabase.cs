/*
 * Adapts the real-time formula databases of the mainframes known to RTFormulasManager to the
 * PowerWizard formula database interface. A deploy cycle is BeginDefer, then any number of
 * DeployRegion, AddRegionToRename and AddRegionToRemove calls, then EndDefer. BeginDefer freezes
 * every database and snapshots per-formula settings by name. DeployRegion writes each region as a
 * "#region" formula, one formula per operation and an "#endregion" formula, placed between two
 * automatic-formula marker formulas. EndDefer rewrites user-formula references to renamed regions,
 * trims the stale automatic block from databases that received nothing, releases the databases and
 * waits for deployment. RTFormulaCapabilityRestrictor keeps, per database, the ranges written
 * automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.AcquisitionSystem;
using Perception.PowerWizard.TALBEVIO.RTFDB;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;

namespace Perception.PowerWizard.TALBEVIO
{
    /// <summary>
    /// Raises "Initialized" and "Formulas" change notifications from manager events. Disposal runs
    /// through DisposeInternal of the PropertyChanged base.
    /// </summary>
    internal class TALBEVIORealtimeFormulaDatabase : PropertyChanged, IPWFormulaDatabase, IDisposable
    {
        #region Private classes

        /// <summary>
        /// Snapshot of one formula's storage, publishing, formatting, range and field-bus settings.
        /// A formula regenerated under the same name, or under its renamed-region counterpart, gets
        /// back what was configured on it before the cycle.
        /// </summary>
        private class StoredFormulaSettings
        {
            #region Private variables
            /// <summary>
            /// Null unless the captured formula was a constant floating-point scalar. ApplyTo then
            /// restores StorageEnabled only for such formulas, and other formulas keep the value
            /// DeployRegion took from the operation.
            /// </summary>
            private bool? _storageEnabled;

            private bool _publishToCAN;
            private int? _cANMessageID;
            private int? _cANMessageStartBit;

            private bool _publishToEtherCAT;
            private int? _etherCATOneBasedObjectID;

            private bool _publishToGENDAQAPI;

            private bool _publishToXCPonEthernet;

            private string _numberFormatting;
            private double _rangeMultiplier;
            private double _rangeOffset;

            private string _fieldBusName;
            #endregion
            #region Constructor
            public StoredFormulaSettings(RTFormula formula)
            {
                if (formula.ResultType == CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar)
                {
                    _storageEnabled = formula.StorageEnabled;
                }
                _publishToCAN = formula.PublishToCAN;
                _cANMessageID = formula.CANMessageID;
                _cANMessageStartBit = formula.CANMessageStartBit;
                _publishToEtherCAT = formula.PublishToEtherCAT;
                _etherCATOneBasedObjectID = formula.EtherCATOneBasedObjectID;
                _publishToGENDAQAPI = formula.PublishToGENDAQAPI;
                _publishToXCPonEthernet = formula.PublishToXCPonEthernet;
                _numberFormatting = formula.NumberFormatting;
                _rangeMultiplier = formula.RangeMultiplier;
                _rangeOffset = formula.RangeOffset;
                _fieldBusName = formula.FieldBusName;
            }
            #endregion
            #region Internal methods
            /// <summary>
            /// Every field except StorageEnabled is written unconditionally. This includes
            /// RangeMultiplier, so a stored value replaces the ScalingFactor that DeployRegion has
            /// just assigned.
            /// </summary>
            public void ApplyTo(RTFormula formula)
            {
                if (_storageEnabled.HasValue)
                {
                    formula.StorageEnabled = _storageEnabled.Value;
                }
                formula.PublishToCAN = _publishToCAN;
                formula.CANMessageID = _cANMessageID;
                formula.CANMessageStartBit = _cANMessageStartBit;
                formula.PublishToEtherCAT = _publishToEtherCAT;
                formula.EtherCATOneBasedObjectID = _etherCATOneBasedObjectID;
                formula.PublishToGENDAQAPI = _publishToGENDAQAPI;
                formula.PublishToXCPonEthernet = _publishToXCPonEthernet;

                formula.NumberFormatting = _numberFormatting;
                formula.RangeMultiplier = _rangeMultiplier;
                formula.RangeOffset = _rangeOffset;

                formula.FieldBusName = _fieldBusName;
            }
            #endregion
        }

        #endregion

        #region Private variables

        // The factory to create database concrete formula operations
        private GHSRTFDBFormulaFactory _factory;

        // A pair of formula markers, allowing to recognize static formula set from user created ones
        private const string START_AUTOMATICFORMULASTEXT = "*** Automatic formulas are created below this line, you can add your own formulas at the bottom ***";
        /// <summary>
        /// Both markers are recognised only by exact equality with the expression of an unnamed
        /// formula. If either text in a database is edited, the pair is no longer found and
        /// RegisterMainframeFormulasRegion inserts a fresh pair at the top.
        /// </summary>
        private const string END_AUTOMATICFORMULASTEXT = "*** Automatic created formulas are finished, below this line you can add your own formulas ***";

        /// <summary>
        /// Databases still waiting for a FileLoad deployment notification. DeployRegion adds one
        /// entry and one handler subscription per call, so the same database can appear several
        /// times. EndDefer polls until the handler has removed them all.
        /// </summary>
        private List<RTFormulas> _deployedFormulas = new List<RTFormulas>();
        /// <summary>
        /// Databases that received a region in the current cycle. Only their user formulas go
        /// through the region-rename pass in EndDefer.
        /// </summary>
        private List<RTFormulas> _renamedFormulas = new List<RTFormulas>();

        /// <summary>
        /// Per database, the formula ranges that are automatic: the marker pair and each deployed
        /// region. Its last restricted index is where a new region is placed and after which user
        /// formulas are renamed.
        /// </summary>
        private RTFormulaCapabilityRestrictor _capaRestrictor = new RTFormulaCapabilityRestrictor(); 

        /// <summary>
        /// Maps a region's original name to its current name. A removal maps a name to itself,
        /// which makes the rename pass leave references to it unchanged. Emptied by EndDefer.
        /// </summary>
        private Dictionary<string, string> _regionsToRename = new Dictionary<string, string>();

        // Restore formula settings for formulas with identical name
        private Dictionary<string, StoredFormulaSettings> _deployedFormulaSettings = new Dictionary<string, StoredFormulaSettings>();

        /// <summary>
        /// Process-wide manager. Its three events are subscribed in the constructor and
        /// unsubscribed in DisposeInternal, where this field is set to null.
        /// </summary>
        private RTFormulasManager _manager = RTFormulasManager.Instance;

        /// <summary>
        /// Each database's last restricted index, captured in BeginDefer before its restrictions
        /// are dropped. EndDefer uses it to delete the old automatic block from databases that get
        /// no region in this cycle.
        /// </summary>
        private Dictionary<RTFormulas, int> _previousDeferredFormulas = new Dictionary<RTFormulas, int>();
        #endregion

        #region Constructor

        public TALBEVIORealtimeFormulaDatabase()
        {
            // The factory receives this instance, so the operations it creates can write values
            // back through UpdateValue.
            _factory = new GHSRTFDBFormulaFactory(this);

            _manager.MainFrameAdded += OnRTFormulasMainFrameAdded;
            _manager.MainFrameRemoving += OnRTFormulasMainFrameRemoving;
            _manager.InitializationChanged += OnInitializationChanged;
        }
        #endregion
        #region Private methods
        private void OnInitializationChanged(RTFormulas sender, bool initializated)
        {
            // Re-raised so that listeners read Initialized again after any database changes its
            // initialisation state.
            NotifyPropertyChanged("Initialized");
        }

        private void OnRTFormulasMainFrameAdded(CtrlMainFrame mainframe)
        {
            NotifyPropertyChanged("Formulas");
        }

        private void OnRTFormulasMainFrameRemoving(CtrlMainFrame mainframe)
        {
            // Drops the restrictor ranges of the departing mainframe's database, so a later deploy
            // treats that mainframe as unregistered.
            RTFormulasManager manager = RTFormulasManager.Instance;
            RTFormulas fdb = manager?.GetRTFormulasFromMainframe(mainframe);
            _capaRestrictor?.UnregisterFormulas(fdb);
        }
        #endregion

        #region IPWFormulaDatabase Members

        IPWFormulaFactory IPWFormulaDatabase.FormulaFactory => _factory;
        
        /// <summary>
        /// Opens a deferred edit on every mainframe database: updates are started and events
        /// suppressed until EndDefer reverses both. It must not run again before EndDefer, because
        /// Dictionary.Add below throws on a database that is already recorded.
        /// </summary>
        void IPWFormulaDatabase.BeginDefer()
        {
            RTFormulasManager manager = RTFormulasManager.Instance;
            foreach (var mf in manager.GetMainframes())
            {
                RTFormulas formulaDB = manager.GetRTFormulasFromMainframe(mf);
                if (formulaDB != null)
                {
                    formulaDB.StartFormulaUpdate();
                    formulaDB.SupressEvents(true);
                    // Read before UnregisterFormulas clears the ranges. EndDefer needs this count
                    // if no region is redeployed to this database.
                    int nFormulasCount = _capaRestrictor.GetLastRestrictedFormulaIndex(formulaDB);
                    _previousDeferredFormulas.Add(formulaDB, nFormulasCount);
                    _capaRestrictor.UnregisterFormulas(formulaDB);
                }
            }
            // Handlers from the previous cycle are detached before the list is cleared, so a late
            // notification cannot remove an entry that belongs to the new cycle.
            foreach (var rtf in _deployedFormulas)
            {
                rtf.FormulasDeploymentFinished -= FormulaDB_FormulasDeploymentFinished;
            }
            // Taken before any region is rewritten and keyed by formula name alone. When two
            // databases hold the same name, the later one overwrites the earlier entry.
            StoreDeployedFormulaSettings();
            _deployedFormulas.Clear();
            _renamedFormulas.Clear();
        }

        void IPWFormulaDatabase.DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, bool addToFront)
        {
            string oldName = null;
            if (_regionsToRename.ContainsValue(region))
            {
                // oldName becomes the original name whose current name is region.
                // SetStoredFormulaSettings uses it to find settings saved under the old name.
                oldName = _regionsToRename.KeyByValue(region);
            }
            RTFormulasManager manager = RTFormulasManager.Instance;
            List<CtrlMainFrame> mainFrames = new List<CtrlMainFrame>();
            foreach (IPWFormulaOperation op in operations)
            {
                RTFDBItem rtfdbItem = op as RTFDBItem;
                // The whole call returns without deploying anything as soon as one operation is
                // not an RTFDBItem.
                DiagnosticsLogger.Assert((rtfdbItem != null), "Item in operations list does not belong to TALBEVIO RTFormulaDatabase");
                // All items in the list should belong to TALBEVIO RTFormulaDatabase
                if (rtfdbItem == null) return;
                // Gathers the mainframes that the acquisition inputs of all operations belong to.
                GetMainframesFromFormulaItems(rtfdbItem, mainFrames);
            }
            var aSystemMainframes = _capaRestrictor.UsedMainframes;
            // Operations with no acquisition input anywhere in their input tree fall back to the
            // mainframes that already hold automatic formulas.
            if (mainFrames.Count <= 0)
            {
                mainFrames.AddRange(aSystemMainframes);
            }
            // This only asserts. With several mainframes, the loop below still deploys the region
            // into each of them.
            DiagnosticsLogger.Assert((mainFrames.Count <= 1), "TALBEVIO PowerWizard Formulas only support 1 mainframe");
            foreach (var mf in mainFrames)
            {
                RTFormulas fdb = manager.GetRTFormulasFromMainframe(mf);
                if (fdb != null)
                {
                    if (!_renamedFormulas.Contains(fdb))
                    {
                        _renamedFormulas.Add(fdb);
                    }
                    // One subscription per call, matched by one _deployedFormulas entry below.
                    // Each FileLoad notification removes one of each.
                    fdb.FormulasDeploymentFinished += FormulaDB_FormulasDeploymentFinished;
                    // First region on a mainframe not yet used by the restrictor: the marker block
                    // is created or emptied before anything is inserted.
                    if (!aSystemMainframes.Contains(mf))
                    {
                        RegisterMainframeFormulasRegion(fdb);
                    }
                    _deployedFormulas.Add(fdb);
                    int firstFormulaAdded, lastFormulaAdded;
                    DeployRegion(fdb, region, oldName, operations, out firstFormulaAdded, out lastFormulaAdded, addToFront);
                    // Records the written range, from the #region formula to the #endregion
                    // formula, with the restrictor for this database.
                    _capaRestrictor.RegisterFormulas(region, fdb, firstFormulaAdded, lastFormulaAdded);
                }
            }
        }

        void IPWFormulaDatabase.AddRegionToRemove(string regionToRemove)
        {
            ((IPWFormulaDatabase)this).AddRegionToRename(regionToRemove, regionToRemove);
        }

        /// <summary>
        /// Keeps one entry per original name. Example: A→B then B→C finds B among the values and
        /// updates the entry to A→C. Renaming A again overwrites its value, and an unknown name
        /// adds a new entry.
        /// </summary>
        void IPWFormulaDatabase.AddRegionToRename(string oldName, string newName)
        {
            if (_regionsToRename.ContainsValue(oldName))
            {
                var key = _regionsToRename.KeyByValue(oldName);
                _regionsToRename[key] = newName;
            }
            else if (_regionsToRename.ContainsKey(oldName))
            {
                _regionsToRename[oldName] = newName;
            }
            else
            {
                _regionsToRename.Add(oldName, newName);
            }
        }

        /// <summary>
        /// Returns true in every case, including when the 60-second wait below runs out.
        /// </summary>
        bool IPWFormulaDatabase.EndDefer()
        {
            // Runs before the rename map and the list of touched databases are cleared, because it
            // reads both.
            RenameVariablesInUserFormulas(_regionsToRename);
            _regionsToRename.Clear();
            _renamedFormulas.Clear();
            // Remove all of previously deployed formulas, that were not in the new section
            foreach (var item in _previousDeferredFormulas)
            {
                // Databases that received a region keep their rewritten block. Any other database
                // loses its first n formulas, where n is the index captured in BeginDefer; for
                // example, a captured 12 gives Delete(1, 12).
                if (!_deployedFormulas.Contains(item.Key))
                {
                    var nEmptyFormulas = item.Value;
                    if (nEmptyFormulas > 0)
                    {
                        item.Key.Delete(1, nEmptyFormulas);
                    }
                }
            }
            _previousDeferredFormulas.Clear();
            // Complete formula update - all new formulas should be deployed
            RTFormulasManager manager = RTFormulasManager.Instance;
            // Iterates all mainframe databases, not only deployed ones, to mirror BeginDefer,
            // which started the update on each of them.
            foreach (var mf in manager.GetMainframes())
            {
                RTFormulas formulaDB = manager.GetRTFormulasFromMainframe(mf);
                if (formulaDB != null)
                {
                    // release formula db envent notification
                    formulaDB.SupressEvents(false);
                    formulaDB.EndFormulaUpdate(true);
                }
            }
            // Wait for actual deployment, but not for more than 60 seconds
            for (int i = 0; _deployedFormulas.Count > 0 && i < (10 * 60); i++)
            {
                // Up to 10 × 60 polls of 100 ms each. The loop exits early once the FileLoad
                // handler has emptied _deployedFormulas, and it blocks the calling thread
                // meanwhile.
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// False as soon as any mainframe database reports that it is not initialised. True when
        /// there are no mainframes at all.
        /// </summary>
        bool IPWFormulaDatabase.Initialized
        {
            get
            {
                RTFormulasManager manager = RTFormulasManager.Instance;
                foreach (var mf in manager.GetMainframes())
                {
                    RTFormulas formulaDB = manager.GetRTFormulasFromMainframe(mf);
                    if ((formulaDB != null) && (!formulaDB.Initializated)) return false;
                }
                return true;
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Looks the name up in each mainframe database in turn and sets the first match found.
        /// Returns false when no database has a formula with that name.
        /// </summary>
        internal bool UpdateValue(string formula_name, double value)
        {
            RTFormulas formulaDB = null;
            RTFormula rtf = null;
            RTFormulasManager manager = RTFormulasManager.Instance;
            foreach (var mf in manager.GetMainframes())
            {
                formulaDB = manager.GetRTFormulasFromMainframe(mf);
                if (formulaDB != null)
                {
                    rtf = formulaDB[formula_name];
                    if (rtf != null)
                    {
                        break;
                    }
                }
            }
            if ((rtf == null) || (formulaDB == null))
            {
                return false;
            }
            // Update value with respect to restrictions
            rtf.SetScalarValue(value);
            return true;
        }

        #endregion

        #region Private helper methods
        /// <summary>
        /// Walks every formula of every mainframe database, user formulas included, so their
        /// settings are kept as well.
        /// </summary>
        private void StoreDeployedFormulaSettings()
        {
            RTFormulasManager manager = RTFormulasManager.Instance;
            foreach (var mf in manager.GetMainframes())
            {
                RTFormulas formulaDB = manager.GetRTFormulasFromMainframe(mf);
                if (formulaDB != null)
                {
                    foreach (RTFormula formula in formulaDB)
                    {
                        _deployedFormulaSettings[formula.Name] = new StoredFormulaSettings(formula);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the region's existing block when FindRegion finds it; otherwise it opens an empty
        /// block at the last restricted index. The block is then resized to operations.Count + 2
        /// formulas and written as #region, one formula per operation, then #endregion. The out
        /// values are the positions of the #region and #endregion formulas.
        /// </summary>
        private void DeployRegion(RTFormulas formulaDB, string newRegion, string oldRegion, 
                                  IReadOnlyList<IPWFormulaOperation> operations, out int nFirstFormulaAdded, 
                                  out int nLastFormulaAdded, bool addToFront)
        {
            // Find the formula region if exist
            var exRegion = FindRegion(formulaDB, newRegion);
            int nStart = exRegion.Item1, nEnd = exRegion.Item2;
            // New region should be property placed in the middle of the database
            int nFormulas = nEnd - nStart + 1;
            // Region not found: it starts at the last restricted index with an empty block. With
            // addToFront it starts at 2, so the first two formulas stay untouched.
            if (nStart == 0)
            {
                nFormulas = 0;
                int nLastRestrictedFormula = _capaRestrictor.GetLastRestrictedFormulaIndex(formulaDB);
                if (addToFront)
                {
                    // First two formulas are designated to magic connection of CAN support,
                    // should not break it.
                    nLastRestrictedFormula = 2;
                }
                nStart = nLastRestrictedFormula;
                nEnd = nStart;
            }
            // #region + #endregion formulas should always be present in the database
            if ((nStart == 0) && (nEnd == 0))
            {
                // With nothing restricted, the position would be 0, but formulas are addressed
                // from 1.
                nStart = 1;
                nEnd = 1;
            }
            // Example: 3 operations need 5 formulas. An existing block of 7 at positions 10–16
            // gets Delete(15, 2), which leaves 10–14. An empty block gets Insert(nEnd, 5).
            int nFormulasRequired = operations.Count + 2;
            // Fix count of formulas
            if (nFormulasRequired > nFormulas)
            {
                // insert new formulas
                int nFillIn = nFormulasRequired - nFormulas;
                formulaDB.Insert(nEnd, nFillIn);
            }
            else if (nFormulasRequired < nFormulas)
            {
                // remove redundant formulas
                int nFillIn = nFormulas - nFormulasRequired;
                formulaDB.Delete(nEnd + 1 - nFillIn, nFillIn);
            }
            int current = nStart;
            nFirstFormulaAdded = current;
            var formula = formulaDB[current++];
            formula.Expression = "#region " + newRegion;
            foreach (var op in operations)
            {
                formula = formulaDB[current++];
                formula.Name = op.Name;
                var input = op as IPWFormulaInput;
                RTFDBDataProviderItem dataProvider = op as RTFDBDataProviderItem;
                if (dataProvider != null)
                {
                    // A data provider keeps a reference to the formula object it was written into.
                    dataProvider.Formula = formula;
                }
                // An operation that is not an IPWFormulaInput gets a null expression.
                formula.Expression = input?.RealTimeExpression;
                formula.Units = op.Units;
                formula.StorageEnabled = op.StorageEnabled;
                formula.RangeMultiplier = op.ScalingFactor;
                formula.PrimaryColor = op.Color;

                // Runs after the operation's values are set, so stored settings win for
                // RangeMultiplier, for the publish options and for StorageEnabled where it was
                // captured.
                SetStoredFormulaSettings(ref formula, newRegion, oldRegion);
            }
            nLastFormulaAdded = current;
            formula = formulaDB[current++];
            formula.Expression = "#endregion " + newRegion;
        }

        /// <summary>
        /// Example: after region Motor1 is renamed to M1, formula "M1.Power" first looks for
        /// settings saved as "Motor1.Power", then as "M1.Power". The region text is replaced
        /// wherever it occurs in the name. With no stored settings, all four publish flags are
        /// switched off.
        /// </summary>
        private void SetStoredFormulaSettings(ref RTFormula formula, string newRegion, string oldRegion)
        {
            string formulaName = null;
            if ((oldRegion != null) && (_deployedFormulaSettings.ContainsKey(formula.Name.Replace(newRegion, oldRegion))))
            {
                formulaName = formula.Name.Replace(newRegion, oldRegion);
            }
            else if (_deployedFormulaSettings.ContainsKey(formula.Name))
            {
                formulaName = formula.Name;
            }
            if (String.IsNullOrEmpty(formulaName))
            {
                formula.PublishToCAN = false;
                formula.PublishToEtherCAT = false;
                formula.PublishToGENDAQAPI = false;
                formula.PublishToXCPonEthernet = false;
                return;
            }
            _deployedFormulaSettings[formulaName]?.ApplyTo(formula);
        }

        /// <summary>
        /// Deletes the whole #region…#endregion block when both ends were found. A missing region,
        /// a one-formula span or a missing #endregion (end 0, so the span is negative) deletes
        /// nothing.
        /// </summary>
        private void RemoveRegion(RTFormulas formulaDB, string region)
        {
            // Find region if exist
            var exRegion = FindRegion(formulaDB, region);
            int nStart = exRegion.Item1, nEnd = exRegion.Item2;
            if (nStart > 0)
            {
                int nFormulas = nEnd - nStart + 1;
                if (nFormulas > 1)
                {
                    // do not delete the last formula in database
                    formulaDB.Delete(nStart, nFormulas);
                }
            }
        }

        /// <summary>
        /// Searches only between the two markers, or from the first formula to the last if a marker
        /// is missing. It looks for an unnamed formula whose expression equals "#region X", then
        /// continues from there to one containing "#endregion X". It returns both positions, with 0
        /// meaning not found, and the end stays 0 if no end formula follows.
        /// </summary>
        private Tuple<int, int>FindRegion(RTFormulas formulaDB, string deployregion)
        {
            var formulas = formulaDB.GetRTFormulas();
            // find the first manually created formula
            int startIndex = FindExpressionIndex(formulaDB, START_AUTOMATICFORMULASTEXT);
            if (startIndex <= 0) startIndex = 1;
            // find the first manually created formula after the other ones
            int endIndex = FindExpressionIndex(formulaDB, END_AUTOMATICFORMULASTEXT);
            if (endIndex <= 0) endIndex = formulas.Count;

            string match = "#region " + deployregion;
            int start = 0, end = 0;
            int i;
            for (i = startIndex; i <= endIndex; i++) 
            {
                // Positions run from 1 while the list is indexed from 0.
                var formula = formulas[i - 1];
                // Find region begin
                if (formula != null)
                {
                    if (string.IsNullOrEmpty(formula.Name))
                    {
                        var expression = formula.Expression;
                        if ((!string.IsNullOrEmpty(expression)) && (expression.Equals(match)))
                        {
                            start = formula.LineNumber;
                            break;
                        }
                    }
                }
            }
            // check for end of region
            if (start != 0)
            {
                match = "#endregion " + deployregion;
                for (; i <= endIndex; i++)
                {
                    var formula = formulas[i - 1];
                    // Find region end
                    if (formula != null)
                    {
                        if (string.IsNullOrEmpty(formula.Name))
                        {
                            var expression = formula.Expression;
                            // The end is matched by containment, whereas the start formula must
                            // match exactly.
                            if ((!string.IsNullOrEmpty(expression)) && (expression.Contains(match)))
                            {
                                end = formula.LineNumber;
                                break;
                            }
                        }
                    }
                }
            }
            return new Tuple<int, int>(start, end);
        }

        /// <summary>
        /// Returns the LineNumber of the first unnamed formula whose expression equals the text. It
        /// returns 0 when nothing matches or the database is null, and callers treat 0 as absent.
        /// </summary>
        private int FindExpressionIndex(RTFormulas formulaDB, string expression)
        {
            if (formulaDB == null) return 0;
            var formulas = formulaDB.GetRTFormulas();
            foreach (var formula in formulas)
            {
                if (string.IsNullOrEmpty(formula.Name))
                {
                    var expr = formula.Expression;
                    if ((!string.IsNullOrEmpty(expr)) && (expr.Equals(expression)))
                    {
                        return formula.LineNumber;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Depth-first walk of the input tree. Each leaf that is an IGHSItem adds its Mainframe
        /// once; other leaves are ignored.
        /// </summary>
        private void GetMainframesFromFormulaItems(RTFDBItem rtfdbItem, List<CtrlMainFrame> mainframes)
        {
            foreach (var input in rtfdbItem.Inputs)
            {
                RTFDBItem inputItem = input as RTFDBItem;
                if (inputItem != null)
                {
                    // Recursion
                    GetMainframesFromFormulaItems(inputItem, mainframes);
                }
                else
                {
                    IGHSItem osData = input as IGHSItem;
                    if ((osData != null) && !mainframes.Contains(osData.Mainframe))
                    {
                        mainframes.Add(osData.Mainframe);
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the marker pair exists with nothing between the two markers, then registers
        /// the two marker formulas as restricted.
        /// </summary>
        private void RegisterMainframeFormulasRegion(RTFormulas formulaDB)
        {
            if (formulaDB == null) return;
            // find the first manually created formula after the other ones
            int startIndex = FindExpressionIndex(formulaDB, START_AUTOMATICFORMULASTEXT);
            int endIndex = FindExpressionIndex(formulaDB, END_AUTOMATICFORMULASTEXT); 
            if ((startIndex > 0) && (endIndex > 0))
            {
                // There if formula section inside the framework database
                // Clean all previously placed formulas
                int nToRemove = endIndex - startIndex - 1;
                if (nToRemove > 0)
                {
                    // Example: markers at 3 and 10 give Delete(4, 6), and the end marker moves to
                    // 4.
                    formulaDB.Delete(startIndex + 1, nToRemove);
                }
            }
            else
            {
                // Also taken when only one of the two markers is present; a new pair is inserted
                // at the top anyway.
                formulaDB.Insert(1, 2);
                // Inset start and end of automatic created formulas
                formulaDB[1].Expression = START_AUTOMATICFORMULASTEXT;
                formulaDB[2].Expression = END_AUTOMATICFORMULASTEXT;
                // After either branch, the end marker sits right after the start marker, hence the
                // range from startIndex to startIndex + 1 registered below.
                startIndex = 1;
                endIndex = 2;
            }
            // Register the automatic region in AS restrictions
            // All formulas before first AutomaticFormula could not be modified
            _capaRestrictor.RegisterFormulas(null, formulaDB, startIndex, startIndex + 1);
        }

        /// <summary>
        /// In each database touched this cycle, rewrites the formulas from just after the last
        /// restricted index through Count. A database with no restricted formulas is skipped.
        /// </summary>
        private void RenameVariablesInUserFormulas(Dictionary<string, string> regionsToRename)
        {
            if (_renamedFormulas == null || regionsToRename == null || regionsToRename.Count <= 0) return;
            foreach (RTFormulas formulaDB in _renamedFormulas)
            {
                int lastFormula = _capaRestrictor.GetLastRestrictedFormulaIndex(formulaDB);
                if (lastFormula > 0)
                {
                    lastFormula++;
                    for(int i = lastFormula; i <= formulaDB.Count; i++)
                    {
                        var formula = formulaDB[i];
                        RenameVariablesInUserFormula(formula, regionsToRename);
                    }
                }
            }
        }

        private void RenameVariablesInUserFormula(RTFormula formula, Dictionary<string, string> regionsToRename)
        {
            if (formula == null || regionsToRename == null || regionsToRename.Count <= 0) return;
            // Rename and remove PowerWizard created regions from user fomulas
            foreach (var item in regionsToRename)
            {
                // Example: the mapping Motor1→M1 turns "Motor1.Power * 2" into "M1.Power * 2".
                // Only a region name directly followed by a dot is replaced.
                formula.Expression = formula.Expression.Replace(item.Key + ".", item.Value + ".");
            }
        }

        private void FormulaDB_FormulasDeploymentFinished(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason,
            CtrlRTFormulaDBResult status)
        {
            // can proceed only if it is file load operation
            if (reason != CtrlRTFormulaDBDeploymentReason.FileLoad)
                return;
            // Reached only for FileLoad. Each call removes one list entry and one subscription,
            // which is what EndDefer's wait loop depends on.
            sender.FormulasDeploymentFinished -= FormulaDB_FormulasDeploymentFinished;
            _deployedFormulas.Remove(sender);
        }
        #endregion

        #region IDisposable members

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void DisposeInternal(bool disposing)
        {
            // Detaches from the manager singleton's events and from pending deployment
            // notifications, so those event sources no longer reference this instance.
            if (disposing)
            {
                ((IDisposable)_factory)?.Dispose();
                _capaRestrictor?.Dispose();
                _capaRestrictor = null;
                if (_manager != null)
                {
                    _manager.MainFrameAdded -= OnRTFormulasMainFrameAdded;
                    _manager.MainFrameRemoving -= OnRTFormulasMainFrameRemoving;
                    _manager.InitializationChanged -= OnInitializationChanged;
                    _manager = null;
                }
                foreach (var deployed in _deployedFormulas)
                {
                    deployed.FormulasDeploymentFinished -= FormulaDB_FormulasDeploymentFinished;
                }
                _deployedFormulaSettings?.Clear();
            }
            base.DisposeInternal(disposing);
        }
        #endregion
    }
}
