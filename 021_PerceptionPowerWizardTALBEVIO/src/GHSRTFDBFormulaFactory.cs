/*
 * Maps each supported PWFormulas kind to an RTFDB operation class and builds that class by
 * reflection, handing it this factory and its inputs. The constructor also creates a
 * SubscriptionFactory and a SubscriptionManager; disposal releases them and sets them to null. The
 * database given to the constructor stays reachable through Database, so an operation can write
 * values back through its parent factory, as RTFDBAlias does. CreateOperation and
 * OperationSupported both read the same type table, so adding an entry there is enough to make a
 * kind available.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.FormulaDatabase.StandardFunctions;
using Perception.PowerWizard.TALBEVIO.RTFDB;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.Synchronizer;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class GHSRTFDBFormulaFactory : IPWFormulaFactory, IDisposable
    {
        #region Consructor
        /// <summary>
        /// SubscriptionFactory is assigned first because the manager is constructed with it. The
        /// 20d argument is passed to SubscriptionManager unchanged.
        /// </summary>
        public GHSRTFDBFormulaFactory(TALBEVIORealtimeFormulaDatabase database)
        {
            SubscriptionFactory = new SubscriptionFactory();
            _subscriptionManager = new SubscriptionManager(SubscriptionFactory, 20d);
            Database = database;
        }
        #endregion

        #region IPWFormulaFactory Members
        /// <summary>
        /// Builds the operation class registered for the formula kind. An unsupported kind logs a
        /// warning and returns null, so a caller that cannot handle null should ask
        /// OperationSupported first.
        /// </summary>
        IPWFormulaOperation IPWFormulaFactory.CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs)
        {
            Type opType;
            if (!_supportedOperations.TryGetValue(type, out opType))
            {
                DiagnosticsLogger.AssertWarning(false, $"Operation {type} not supported by TALBEVIO RTFDB");
                return null;
            }
            IPWFormulaOperation formulaOp = null;
            try
            {
                // Activator receives this factory and the inputs array as the two constructor
                // arguments, so each registered type needs a public constructor taking
                // (GHSRTFDBFormulaFactory, IPWFormulaInput[]), as RTFDBAdd and RTFDBAlias have. A
                // missing constructor or an exception thrown inside it is reported below, and null
                // is returned. A type that does not implement IPWFormulaOperation also yields
                // null, through the as cast, without any report.
                formulaOp = Activator.CreateInstance(opType, this, inputs) as IPWFormulaOperation;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
            return formulaOp;
        }

        /// <summary>
        /// Answers from the same table CreateOperation uses. A true result means a type is
        /// registered, but construction can still fail and return null.
        /// </summary>
        bool IPWFormulaFactory.OperationSupported(PWFormulas type)
        {
            return _supportedOperations.ContainsKey(type);
        }

        /// <summary>
        /// Constant true: operations from this factory target the real-time formula database.
        /// </summary>
        bool IPWFormulaFactory.IsRTFDB => true;
        #endregion

        #region IDisposable Members

        /// <summary>
        /// True if this object has been disposed, false if it has not yet been disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call, further calls do nothing.
            if (!IsDisposed)
            {
                // Only the explicit IDisposable path passes true here. Both subscription objects
                // are disposed and nulled, so code that reads SubscriptionFactory after disposal
                // gets null.
                if (disposing)
                {
                    SubscriptionFactory?.Dispose();
                    SubscriptionFactory = null;
                    _subscriptionManager?.Dispose();
                    _subscriptionManager = null;
                }
                IsDisposed = true;
            }
        }
        /// <summary>
        /// Explicit implementation, so callers must cast to IDisposable, as
        /// TALBEVIORealtimeFormulaDatabase does when it disposes its factory.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Internal properties and variables
        /// <summary>
        /// Created in the constructor and set to null when the factory is disposed.
        /// </summary>
        internal SubscriptionFactory SubscriptionFactory
        {
            get; private set;
        }
        /// <summary>
        /// Set once, from the constructor argument. Operations reach it through their Parent, as
        /// RTFDBAlias does to push values into a formula.
        /// </summary>
        internal TALBEVIORealtimeFormulaDatabase Database
        {
            get; private set;
        }
        #endregion
        #region Private variables
        // Configures supported database commands
        private Dictionary<PWFormulas, Type> _supportedOperations = new Dictionary<PWFormulas, Type>()
                        {
                              //PowerWorX inegration                              
                              { PWFormulas.PI, typeof(RTFDBPi) },

                              // Integrated MotorAnalysis valueset and channel set
                              { PWFormulas.Comment, typeof(RTFDBComment) },
                              { PWFormulas.RegionStart, typeof(RTFDBRegionStart) },
                              { PWFormulas.RegionEnd, typeof(RTFDBRegionEnd) },

                              // PowerWizard Config database
                              { PWFormulas.Add, typeof(RTFDBAdd) },
                              { PWFormulas.Multiply, typeof(RTFDBMultiply) },
                              { PWFormulas.Subtract, typeof(RTFDBSubtract) },
                              { PWFormulas.Divide, typeof(RTFDBDivide) },
                              { PWFormulas.Sqrt, typeof(RTFDBSqrt) },
                              { PWFormulas.Cosine, typeof(RTFDBCosine) },
                              { PWFormulas.RadiansToDegrees, typeof(RTFDBRadiansToDegrees) },

                              { PWFormulas.Alias, typeof(RTFDBAlias) },

                              // Orion cycle analysis
                              { PWFormulas.CycleRPM, typeof(RTFDBCycleRPM) },
                              { PWFormulas.CycleRMS, typeof(RTFDBCycleRMS) },
                              { PWFormulas.CycleMean, typeof(RTFDBCycleMean) },
                              { PWFormulas.CycleFrequency, typeof(RTFDBCycleFrequency) },
                              { PWFormulas.CycleFundamentalPhase, typeof(RTFDBCycleFundamentalPhase) },
                              { PWFormulas.CycleFundamentalRMS, typeof(RTFDBCycleFundamentalRMS) },
                              { PWFormulas.CycleHarmonicsIEC61000, typeof(RTFDBCycleHarmonicsIEC61000) },
                              { PWFormulas.Power1Phase, typeof(RTFDBPower1Phase) },
                              { PWFormulas.CycleEvent, typeof(RTFDBCycleEvent) },
                              { PWFormulas.CycleDetector, typeof(RTFDBCycleDetector) },
                              { PWFormulas.CycleInterval, typeof(RTFDBCycleInterval) },

  							  // Generic calculations
                              { PWFormulas.HWFilter, typeof(RTFDBHWFilter) },
                              { PWFormulas.SpaceVectorTransformation, typeof(RTFDBSpaceVectorTransformation) },
                              { PWFormulas.UnaryMinus, typeof(RTFDBUnaryMinus) },
                              { PWFormulas.AsyncBool, typeof(RTFDBAsyncBool) },
                              { PWFormulas.StartStopTriggerOnBooleanChange, typeof(RTFDBStartStopTriggerOnBooleanChange) },
                              { PWFormulas.TimedMean, typeof(RTFDBTimedMean) },
                              { PWFormulas.TimedStdDev, typeof(RTFDBTimedStdDev) },
                              { PWFormulas.NumSamplesMean, typeof(RTFDBNumSamplesMean) },
                              { PWFormulas.NumSamplesStdDev, typeof(RTFDBNumSamplesStdDev) },

                              // Efficiency calculactions
                              { PWFormulas.EfficiencyMode, typeof(RTFDBEfficiencyMode) },
                              { PWFormulas.EfficiencyValue, typeof(RTFDBEfficiencyValue) },
                              { PWFormulas.PowerLoss, typeof(RTFDBPowerLoss) }
                        };

        // The objects, allowing to synchronize around the main engine formula database
        private SubscriptionManager _subscriptionManager;
        #endregion
    }
}
