/*
 * Creates formula database items for requested formula operations by looking up the operation kind
 * in a fixed table and constructing the mapped item class with the factory and the inputs. The
 * items later call back into the factory, which forwards channel, input and reference-channel
 * lookups to the formula database it was created with. Operations absent from the table are
 * reported as unsupported and produce no item.
 */
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;

namespace Perception.PowerWizard.TALBEVIO
{
  class GHSFDBFormulaFactory : IPWFormulaFactory, IDisposable
  {
    #region private data

    /// <summary>
    /// Target of every lookup; it is set once in the constructor.
    /// </summary>
    private TALBEVIOFormulaDatabase _TALBEVIOFormulaDatabase;
    private bool disposedValue;

    /// <summary>
    /// Every mapped type must expose a public constructor taking (GHSFDBFormulaFactory,
    /// IPWFormulaInput[]), because CreateOperation builds the items by reflection with exactly
    /// those arguments.
    /// </summary>
    private Dictionary<PWFormulas, Type> _supportedOperations = new Dictionary<PWFormulas, Type>
    {
      { PWFormulas.PI                      , typeof(FDBPi) },
      { PWFormulas.Comment                 , typeof(FDBComment) },
      { PWFormulas.RegionStart             , typeof(FDBRegionStart) },
      { PWFormulas.RegionEnd               , typeof(FDBRegionEnd) },
      { PWFormulas.Add                     , typeof(FDBAdd) },
      { PWFormulas.Multiply                , typeof(FDBMultiply) },
      { PWFormulas.Subtract                , typeof(FDBSubtract) },
      { PWFormulas.Divide                  , typeof(FDBDivide) },
      { PWFormulas.Sqrt                    , typeof(FDBSqrt) },
      { PWFormulas.Cosine                     , typeof(FDBCosine) },
      { PWFormulas.RadiansToDegrees               , typeof(FDBRadiansToDegrees) },
      { PWFormulas.Alias                   , typeof(FDBAlias) },
      { PWFormulas.CycleRPM                , typeof(FDBCycleRPM) },
      { PWFormulas.CycleRMS                , typeof(FDBCycleRMS) },
      { PWFormulas.CycleMean               , typeof(FDBCycleMean) },
      { PWFormulas.CycleFrequency          , typeof(FDBCycleFrequency) },
      { PWFormulas.CycleFundamentalPhase   , typeof(FDBCycleFundamentalPhase) },
      { PWFormulas.CycleFundamentalRMS     , typeof(FDBCycleFundamentalRMS) },
      { PWFormulas.CycleHarmonicsIEC61000  , typeof(FDBCycleHarmonicsIEC61000) },
      { PWFormulas.Power1Phase             , typeof(FDBPower1Phase) },
      { PWFormulas.CycleEvent              , typeof(FDBCycleEvent) },
      { PWFormulas.CycleDetector           , typeof(FDBCycleDetector) },
      { PWFormulas.CycleInterval           , typeof(FDBCycleInterval) },
      { PWFormulas.HWFilter               , typeof(FDBHWFilter) },
      { PWFormulas.SpaceVectorTransformation  , typeof(FDBSpaceVectorTransformation) },
      { PWFormulas.UnaryMinus              , typeof(FDBUnaryMinus) },
      { PWFormulas.TimedMean               , typeof(FDBTimedMean) },
      { PWFormulas.TimedStdDev             , typeof(FDBTimedStdDev) },
      { PWFormulas.NumSamplesMean          , typeof(FDBNumSamplesMean) },
      { PWFormulas.NumSamplesStdDev        , typeof(FDBNumSamplesStdDev) },
      { PWFormulas.EfficiencyMode          , typeof(FDBEfficiencyMode) },
      { PWFormulas.EfficiencyValue         , typeof(FDBEfficiencyValue) },
      { PWFormulas.PowerLoss               , typeof(FDBPowerLoss) },
    };

    #endregion private data

    public GHSFDBFormulaFactory(TALBEVIOFormulaDatabase parent)
    {
      _TALBEVIOFormulaDatabase = parent;
    }

    IPWFormulaOperation IPWFormulaFactory.CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs)
    {
      // Unsupported kinds log a warning and return null instead of throwing.
      if (!_supportedOperations.TryGetValue(type, out var operationType))
      {
        Core.Diagnostics.DiagnosticsLogger.AssertWarning(false, string.Format("Operation {0} not supported by TALBEVIO RTFDB", type));
        return null;
      }

      IPWFormulaOperation toCreate = null;

      try
      {
        // A missing matching constructor or an exception inside the constructor is reported and
        // leads to a null result; a type that does not implement IPWFormulaOperation also yields
        // null through the as cast.
        toCreate = Activator.CreateInstance(operationType, new object[] { this, inputs }) as IPWFormulaOperation;
      }
      catch (Exception ex)
      {
        Core.Diagnostics.DiagnosticsLogger.ReportException(ex);
      }

      return toCreate;
    }

    bool IPWFormulaFactory.OperationSupported(PWFormulas type)
    {
      // Answers from the same table as CreateOperation, so it is true exactly when a type is
      // mapped, even though construction can still fail afterwards.
      return _supportedOperations.ContainsKey(type);
    }

    /// <summary>
    /// Used by FDBAlias to map expression text back to a channel.
    /// </summary>
    internal IPWChannel GetChannelFromExpression(string expression)
    {
      return _TALBEVIOFormulaDatabase.GetChannelFromExpression(expression);
    }

    /// <summary>
    /// Used by the cycle items to find a cycle detector from its expression text.
    /// </summary>
    internal IPWFormulaInput FindInputFromExpression(string postProcessingExpression)
    {
      return _TALBEVIOFormulaDatabase.GetFormulaInputFromExpression(postProcessingExpression);
    }

    /// <summary>
    /// Fallback for FDBCycleInterval when input 1 has no name.
    /// </summary>
    internal string GetReferenceChannelForFDB()
    {
      return _TALBEVIOFormulaDatabase.GetRandomReferenceChannel();
    }

    bool IPWFormulaFactory.IsRTFDB
    {
      get
      {
        // Always false, so this factory reports itself as not being a real-time formula database.
        return false;
      }
    }

    #region IDispose implementation code

    /// <summary>
    /// Holds no resources: it only marks the instance as disposed, and repeated calls change
    /// nothing further.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        disposedValue = true;
      }
    }

    void IDisposable.Dispose()
    {
      Dispose(true);
    }

    #endregion IDispose implementation code

  }
}
