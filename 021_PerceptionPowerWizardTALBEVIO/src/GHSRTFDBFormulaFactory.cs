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
        /// The 20 passed to the subscription manager is kept as given.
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
        /// Returns null for an unmapped type or when construction throws; each mapped type needs a
        /// constructor taking this factory and the input array.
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
                formulaOp = Activator.CreateInstance(opType, this, inputs) as IPWFormulaOperation;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
            return formulaOp;
        }

        bool IPWFormulaFactory.OperationSupported(PWFormulas type)
        {
            return _supportedOperations.ContainsKey(type);
        }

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
            // Guarded so a second Dispose does nothing.
            if (!IsDisposed)
            {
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
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Internal properties and variables
        internal SubscriptionFactory SubscriptionFactory
        {
            get; private set;
        }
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
                              { PWFormulas.RTFDBPi, typeof(RTFDBPi) },

                              // Integrated MotorAnalysis valueset and channel set
                              { PWFormulas.RTFDBComment, typeof(RTFDBComment) },
                              { PWFormulas.RTFDBStartRegionTag, typeof(RTFDBRegionStart) },
                              { PWFormulas.RTFDBEndRegionTag, typeof(RTFDBRegionEnd) },

                              // PowerWizard Config database
                              { PWFormulas.RTFDBAddValue, typeof(RTFDBAdd) },
                              { PWFormulas.RTFDBMultiplyValue, typeof(RTFDBMultiply) },
                              { PWFormulas.RTFDBSubtractValue, typeof(RTFDBSubtract) },
                              { PWFormulas.RTFDBDivideValue, typeof(RTFDBDivide) },
                              { PWFormulas.RTFDBSqrtValue, typeof(RTFDBSqrt) },
                              { PWFormulas.RTFDBCosine, typeof(RTFDBCosine) },
                              { PWFormulas.RTFDBRadiansToDegrees, typeof(RTFDBRadiansToDegrees) },

                              { PWFormulas.RTFDBAlias, typeof(RTFDBAlias) },

                              // Orion cycle analysis
                              { PWFormulas.RTFDBRPM, typeof(RTFDBCycleRPM) },
                              { PWFormulas.RTFDBRMSR1Phase, typeof(RTFDBCycleRMS) },
                              { PWFormulas.RTFDBMean1Phase, typeof(RTFDBCycleMean) },
                              { PWFormulas.RTFDBFrequency, typeof(RTFDBCycleFrequency) },
                              { PWFormulas.RTFDBFundamentalPhaseAngle, typeof(RTFDBCycleFundamentalPhase) },
                              { PWFormulas.RTFDBRMSFundamental, typeof(RTFDBCycleFundamentalRMS) },
                              { PWFormulas.RTFDBHarmonicsIEC, typeof(RTFDBCycleHarmonicsIEC61000) },
                              { PWFormulas.RTFDBComputePower1Phase, typeof(RTFDBPower1Phase) },
                              { PWFormulas.RTFDBComputeCycleEvent, typeof(RTFDBCycleEvent) },
                              { PWFormulas.RTFDBComputeCycleDetector, typeof(RTFDBCycleDetector) },
                              { PWFormulas.RTFDBComputeCycleInterval, typeof(RTFDBCycleInterval) },

  							  // Generic calculations
                              { PWFormulas.RTFDBHWFilter, typeof(RTFDBHWFilter) },
                              { PWFormulas.RTFDBSpaceVector, typeof(RTFDBSpaceVectorTransformation) },
                              { PWFormulas.RTFDBUnaryMinus, typeof(RTFDBUnaryMinus) },
                              { PWFormulas.RTFDBAsyncBool, typeof(RTFDBAsyncBool) },
                              { PWFormulas.RTFDBStartStopTriggerOnBooleanChange, typeof(RTFDBStartStopTriggerOnBooleanChange) },
                              { PWFormulas.RTFDBTimedMean, typeof(RTFDBTimedMean) },
                              { PWFormulas.RTFDBTimedStdDev, typeof(RTFDBTimedStdDev) },
                              { PWFormulas.RTFDBNumSamplesMean, typeof(RTFDBNumSamplesMean) },
                              { PWFormulas.RTFDBNumSamplesStdDev, typeof(RTFDBNumSamplesStdDev) },

                              // Efficiency calculactions
                              { PWFormulas.RTFDBEfficiencyMode, typeof(RTFDBEfficiencyMode) },
                              { PWFormulas.RTFDBEfficiencyValue, typeof(RTFDBEfficiencyValue) },
                              { PWFormulas.RTFDBPowerLoss, typeof(RTFDBPowerLoss) }
                        };

        // The objects, allowing to synchronize around the main engine formula database
        private SubscriptionManager _subscriptionManager;
        #endregion
    }
}
