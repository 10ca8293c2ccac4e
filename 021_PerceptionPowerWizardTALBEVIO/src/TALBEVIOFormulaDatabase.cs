/*
 * Rewrites a block of generated formulas inside the shared FormulaDB formula list, between two
 * fixed marker lines, so user formulas outside the block are kept. The expected call order is
 * BeginDefer, then one DeployRegion per region, then EndDefer. BeginDefer pauses list events,
 * empties the block (or rebuilds the list with only the markers) and resets the deployment state.
 * Each DeployRegion appends its operations to _allInput and writes them as a "#region name" line,
 * one formula per operation, and an "#endregion name" line. EndDefer fills in expressions that
 * could not be resolved earlier, then resumes events. Between deployment and EndDefer, formula
 * names can be followed through _allInput down to an "Active." data source path to find a hardware
 * channel.
 */
using Perception.Common;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.FormulaDatabase;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using PWInterfaces = Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
  class TALBEVIOFormulaDatabase : PropertyChanged, PWInterfaces.IPWFormulaDatabase
  {
    /// <summary>
    /// Created with this database as its parent, exposed as FormulaFactory and disposed in
    /// DisposeInternal.
    /// </summary>
    private GHSFDBFormulaFactory _factory;
    private TALBEVIOPowerWizardHardwareProvider _TALBEVIOPowerWizardHardwareProvider;
    /// <summary>
    /// Line number just after the start marker; new regions are positioned relative to it.
    /// </summary>
    private int _lastRestrictedFormulaIndex;

    private List<Formulas> _deployedFormulas = new List<Perception.FormulaDatabase.Formulas>();
    /// <summary>
    /// Maps a region's original name to its new name; a removal is stored as a name mapped to
    /// itself.
    /// </summary>
    private Dictionary<string, string> _regionsToRemove = new Dictionary<string, string>();
    /// <summary>
    /// Formulas keyed by name, filled by StoreDeployedFormulaSettings and read by
    /// SetStoredFormulaSettings.
    /// </summary>
    private Dictionary<string, Formula> _deployedFormulaSettings = new Dictionary<string, FormulaDatabase.Formula>();
    private FormulaDB _manager = FormulaDB.Instance;
    /// <summary>
    /// Regions deployed since BeginDefer; each one adds two marker lines, which the insert position
    /// has to skip.
    /// </summary>
    private int _nrOfDeployedRegions;
    /// <summary>
    /// Every operation deployed since BeginDefer, in deployment order; name lookups search it front
    /// to back.
    /// </summary>
    private List<PWInterfaces.IPWFormulaOperation> _allInput = new List<PWInterfaces.IPWFormulaOperation>();
    /// <summary>
    /// Formula lines whose cycle-dependent input was not yet resolved when written; EndDefer
    /// rewrites their expressions.
    /// </summary>
    private Dictionary<FormulaDatabase.Formula, PWInterfaces.IPWFormulaInput> _unresolvedInputs = new Dictionary<FormulaDatabase.Formula, PWInterfaces.IPWFormulaInput>();

    /// <summary>
    /// Both markers are found by exact text on unnamed formula lines; everything between them is
    /// regenerated on each deployment.
    /// </summary>
    private const string START_AUTOMATICFORMULASTEXT = @"*** Automatic formulas are created below this line, you can add your own formulas at the bottom ***";
    private const string END_AUTOMATICFORMULASTEXT = @"*** Automatic created formulas are finished, below this line you can add your own formulas ***";

    internal TALBEVIOFormulaDatabase(TALBEVIOPowerWizardHardwareProvider talbevioPowerWizardHardwareProvider)
    {
      _TALBEVIOPowerWizardHardwareProvider = talbevioPowerWizardHardwareProvider;
      _factory = new GHSFDBFormulaFactory(this);
    }

    private void OnRTFormulasMainFrameAdded(Perception.ILO.Engine.CtrlMainFrame mainframe)
    {
      NotifyPropertyChanged("Formulas");
    }

    #region internal
    /// <summary>
    /// Follows formula names down to an "Active." path, then asks the hardware provider for that
    /// data source's channel.
    /// </summary>
    internal PWInterfaces.IPWChannel GetChannelFromExpression(string expression)
    {
      string channelPath = GetPoolEntryPathFromExpression(expression);
      return _TALBEVIOPowerWizardHardwareProvider.GetChannelFromDataSource(channelPath);
    }

    internal PWInterfaces.IPWFormulaInput GetFormulaInputFromExpression(string postProcessingExpression)
    {
      var op = GetFormulaOperationByName(postProcessingExpression);
      return op as IPWFormulaInput;
    }

    /// <summary>
    /// Returns the expression of the first FDBAlias among the deployed operations, or an empty
    /// string if there is none.
    /// </summary>
    internal string GetRandomReferenceChannel()
    {
      if (_allInput == null)
        return string.Empty;

      foreach( var op in _allInput)
      {
        if (op is FDBAlias alias)
          return alias.Expression;
      }

      return string.Empty;
    }
    #endregion internal

    #region private
    /// <summary>
    /// Each step replaces a formula name with that formula's expression. For example, "Formula.A"
    /// becomes A's expression "Formula.B", which becomes B's "Active.X". Once a name is not found,
    /// ParseExpression yields null and the loop ends with null.
    /// </summary>
    private string GetPoolEntryPathFromExpression(string expression)
    {
      string parseExpression = expression;
      while (!isExpressionDatasource(parseExpression) && !string.IsNullOrEmpty(parseExpression))
        parseExpression = ParseExpression(parseExpression);

      return parseExpression;
    }

    private string ParseExpression(string expression)
    {
      var op = GetFormulaOperationByName(expression);
      var input = op as IPWFormulaInput;
      if (input == null)
        return null;

      return input.PostProcessingExpression;
    }

    /// <summary>
    /// Removes every "Formula." prefix, then compares names exactly. The first match wins, so
    /// "Formula.Speed" finds the operation named "Speed".
    /// </summary>
    private IPWFormulaOperation GetFormulaOperationByName(string expression)
    {
      if (_allInput == null)
        return null;

      string exNostatic = expression.Replace("Formula.", "");

      foreach( var op in _allInput)
      {
        if (op.Name == exNostatic)
          return op;
      }

      return null;
    }

    /// <summary>
    /// Case-insensitive prefix test for "active."; a null or empty string is not a data source.
    /// </summary>
    private bool isExpressionDatasource(string expression)
    {
      if (string.IsNullOrEmpty(expression))
        return false;
      return expression.ToLower().StartsWith("active.");
    }
    #endregion private

    #region IPWFormulaDatabase interface
    IPWFormulaFactory PWInterfaces.IPWFormulaDatabase.FormulaFactory => _factory;

    void PWInterfaces.IPWFormulaDatabase.BeginDefer()
    {
      _nrOfDeployedRegions = 0;
      _allInput = new List<PWInterfaces.IPWFormulaOperation>();
      _unresolvedInputs = new Dictionary<FormulaDatabase.Formula, PWInterfaces.IPWFormulaInput>();
      _manager.Formulas.SupressEvents(true);
      int startIndex = FindExpressionIndex(_manager.Formulas, START_AUTOMATICFORMULASTEXT);
      int endIndex = FindExpressionIndex(_manager.Formulas, END_AUTOMATICFORMULASTEXT);

      if (startIndex > 0 && endIndex > 0)
      {
        int deleteExpressions = endIndex - startIndex - 1;
        if (deleteExpressions > 0)
          _manager.Formulas.Delete(startIndex + 1,  deleteExpressions);
      }
      else
      {
        _manager.Formulas.Clear();
        _manager.Formulas.Insert(1, 2);
        _manager.Formulas[1].Expression = START_AUTOMATICFORMULASTEXT;
        _manager.Formulas[2].Expression = END_AUTOMATICFORMULASTEXT;
        startIndex = 1;
      }

      // Once the block is empty, this is the line where the end marker sits.
      _lastRestrictedFormulaIndex = startIndex + 1;
    }

    /// <summary>
    /// Unresolved inputs are applied before the collections are cleared, because resolution reads
    /// them; events resume last. The method always returns true.
    /// </summary>
    bool PWInterfaces.IPWFormulaDatabase.EndDefer()
    {
      ResolveInterRegionDeploymentDependancies();
      _allInput.Clear();
      _unresolvedInputs.Clear();
      _manager.Formulas.SupressEvents(false);
      return true;
    }

    /// <summary>
    /// By now every region is deployed, so each waiting input's PostProcessingExpression is read
    /// again and copied into its formula line.
    /// </summary>
    private void ResolveInterRegionDeploymentDependancies()
    {
      foreach (var kvp in _unresolvedInputs)
      {
        kvp.Key.Expression = kvp.Value.PostProcessingExpression;
      }

    }

    /// <summary>
    /// The old name is the key whose value is this region, if there is one. Operations join
    /// _allInput before the private DeployRegion runs, because its position formula counts them. If
    /// the formula list is null, nothing is deployed or counted.
    /// </summary>
    void PWInterfaces.IPWFormulaDatabase.DeployRegion(string region, IReadOnlyList<PWInterfaces.IPWFormulaOperation> operations, bool addToFront)
    {
      string oldRegion = _regionsToRemove.KeyByValue(region);

      Formulas formulas = _manager.Formulas;
      if (formulas == null)
        return;
      _deployedFormulas.Add(formulas);
      _allInput.AddRange(operations);

      int nFirstAdded = 0;
      int nLastAdded = 0;
      DeployRegion(formulas, region, oldRegion, operations, out nFirstAdded, out nLastAdded, addToFront);
      _nrOfDeployedRegions++;
    }

    /// <summary>
    /// A removal is recorded as a rename to the same name.
    /// </summary>
    void PWInterfaces.IPWFormulaDatabase.AddRegionToRemove(string regionToRemove)
    {
      ((PWInterfaces.IPWFormulaDatabase)this).AddRegionToRename(regionToRemove, regionToRemove);
    }

    /// <summary>
    /// Renames chain through their original key: A→B followed by B→C is stored as A→C. If the name
    /// is already a key, its target is overwritten.
    /// </summary>
    void PWInterfaces.IPWFormulaDatabase.AddRegionToRename(string oldName, string newName)
    {
      if (_regionsToRemove.ContainsValue(oldName))
      {
        var key = _regionsToRemove.KeyByValue(oldName);
        _regionsToRemove[key] = newName;
      }
      else if (_regionsToRemove.ContainsKey(oldName))
      {
        _regionsToRemove[oldName] = newName;
      }
      else
      {
        _regionsToRemove.Add(oldName, newName);
      }
    }

    bool PWInterfaces.IPWFormulaDatabase.Initialized => true;
    #endregion

    #region private methods
    /// <summary>
    /// Snapshots every formula by name; a later line with the same name replaces an earlier one.
    /// </summary>
    private void StoreDeployedFormulaSettings()
    {
      Perception.FormulaDatabase.Formulas formulas = _manager.Formulas;
      if (formulas == null)
        return;

      foreach (Perception.FormulaDatabase.Formula formula in formulas)
      {
        if (!_deployedFormulaSettings.ContainsKey(formula.Name))
          _deployedFormulaSettings.Add(formula.Name, formula);
        else
          _deployedFormulaSettings[formula.Name] = formula;
      }
    }

    private void DeployRegion(Formulas formulas, 
                              string newRegion, 
                              string oldRegion, 
                              IReadOnlyList<PWInterfaces.IPWFormulaOperation> operations, 
                              out int nFirstFormulaAdded,
                              out int nLastFormulaAdded,
                              bool addToFront)
    {
      //Start and Indexes can be zero, if region not exists!
      Tuple<int, int> regionIndexes = FindRegion(formulas, newRegion);
      int regionStartIndex = regionIndexes.Item1;
      int regionEndIndex = regionIndexes.Item2;
      int existingOperationsCount = regionEndIndex - regionStartIndex + 1;

      if (regionStartIndex == 0 && regionEndIndex == 0)
      {
        //New deployment, no existing region found
        existingOperationsCount = 0;
        regionStartIndex = _allInput.Count - operations.Count + (2 * _nrOfDeployedRegions) + _lastRestrictedFormulaIndex;

        // addToFront places the region directly after the start marker instead.
        if (addToFront)
          regionStartIndex = _lastRestrictedFormulaIndex;
        regionEndIndex = regionStartIndex; //no operation insert, create start and end region comment

      }
      int wantedOperationsCount = operations.Count + 2;   //2 are the are the comments at the beginning and end and region tag
      if (wantedOperationsCount > existingOperationsCount)
      {
        int operationsToInsert = wantedOperationsCount - existingOperationsCount;
        // Missing lines are inserted at the end-marker line, or at the start line for a new
        // region, whose existing count is 0.
        formulas.Insert(regionEndIndex, operationsToInsert);
      }
      else if (wantedOperationsCount < existingOperationsCount)
      {
        int operationsToRemove = existingOperationsCount - wantedOperationsCount;
        // Surplus lines are removed from the bottom of the block, ending at the old end-marker
        // line. The end marker is then rewritten on the new last line.
        formulas.Delete((regionEndIndex + 1) - operationsToRemove, operationsToRemove);
      }

      int index = regionStartIndex;

      nFirstFormulaAdded = index;
      Formula formula = formulas[index++];

      formula.Expression = "#region " + newRegion;
      foreach (var operation in operations)
      {
        formula = formulas[index++];
        formula.Name = operation.Name;
        var input = operation as IPWFormulaInput;
        // Operations that are not inputs get a null expression.
        formula.Expression = input?.PostProcessingExpression;
        var idcd = input as IGHSCycleDependantFunction;
        // Cycle-dependent inputs that are not yet resolved get their expression again in EndDefer.
        if (idcd != null && !idcd.Resolved)
        {
          _unresolvedInputs.Add(formula, input);
        }
        formula.Units = operation.Units;
        SetStoredFormulaSettings(ref formula, newRegion, oldRegion);
      }
      // Points at the end-marker line, not at the last operation.
      nLastFormulaAdded = index;
      formula = formulas[index++];
      formula.Expression = "#endregion " + newRegion;
    }

    /// <summary>
    /// Picks the stored key. The formula's name with the new region name replaced by the old one is
    /// tried first, then the plain name. For example, "NewR.Power" with old region "OldR" looks up
    /// "OldR.Power".
    /// </summary>
    private void SetStoredFormulaSettings(ref Formula formula, string newRegion, string oldRegion)
    {
      string storedTag = null;

      if (oldRegion != null && _deployedFormulaSettings.ContainsKey(formula.Name.Replace(newRegion, oldRegion)))
        storedTag = formula.Name.Replace(newRegion, oldRegion);
      else if (_deployedFormulaSettings.ContainsKey(formula.Name))
        storedTag = formula.Name;

      if (string.IsNullOrEmpty(storedTag))
        return;

      Formula storedFormula = _deployedFormulaSettings[storedTag];
    }

    /// <summary>
    /// Deletes the whole block, markers included. If the end marker is missing, the count is
    /// negative and nothing is deleted.
    /// </summary>
    private void RemoveRegion(Formulas formulas, string region)
    {
      Tuple<int, int> regionIndexes = FindRegion(formulas, region);
      int regionStartIndex = regionIndexes.Item1;
      int regionEndIndex = regionIndexes.Item2;

      if (regionStartIndex > 0)
      {
        int existingOperationsCount = regionEndIndex - regionStartIndex + 1;
        if (existingOperationsCount > 1)
          formulas.Delete(regionStartIndex, existingOperationsCount);
      }
    }

    /// <summary>
    /// Only unnamed lines whose expression matches exactly are considered, and the first match
    /// wins. The end search runs only after a start is found and scans from the top of the list.
    /// The result is (0,0) when the region is absent, or (start,0) when only the end marker is
    /// missing.
    /// </summary>
    private Tuple<int, int> FindRegion(Formulas formulas, string deployregion)
    {
      string findStartRegion = "#region " + deployregion;
      string findEndRegion = null;
      int regionStart = 0, regionEnd = 0;
      foreach (Perception.FormulaDatabase.Formula formula in formulas)
      {
        if (!string.IsNullOrEmpty(formula.Name))
          continue;
        string exp = formula.Expression;
        if (string.IsNullOrEmpty(exp))
          continue;
        if (exp.Equals(findStartRegion))
        {
          regionStart = formula.LineNumber;
          break;
        }
      }
      if (regionStart != 0)
      {
        findEndRegion = "#endregion " + deployregion;
        foreach (Perception.FormulaDatabase.Formula formula in formulas)
        {
          if (!string.IsNullOrEmpty(formula.Name))
            continue;
          string exp = formula.Expression;
          if (string.IsNullOrEmpty(exp))
            continue;
          // The end marker needs exact equality, like the start marker.
          if (exp.Equals(findEndRegion))
          {
            regionEnd = formula.LineNumber;
            break;
          }
        }
      }
      return new Tuple<int, int>(regionStart, regionEnd);
    }

    /// <summary>
    /// Returns the LineNumber of the first unnamed line with exactly this expression, or 0 if there
    /// is none or the list is null.
    /// </summary>
    private int FindExpressionIndex(Formulas formulas, string expression)
    {
      if (formulas == null)
        return 0;

      foreach (Perception.FormulaDatabase.Formula formula in formulas)
      {
        if (!string.IsNullOrEmpty(formula.Name))
          continue;
        string exp = formula.Expression;
        if (string.IsNullOrEmpty(exp))
          continue;
        if (exp.Equals(expression))
          return formula.LineNumber;
      }

      return 0;
    }

    #endregion private methods

    /// <summary>
    /// Disposes the factory and drops the provider and FormulaDB references.
    /// </summary>
    protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        ((IDisposable)_factory)?.Dispose();
        _TALBEVIOPowerWizardHardwareProvider = null;

        if (_manager != null)
        {
          _manager = null;
        }
      }

      base.DisposeInternal(disposing);
    }

  }
}
