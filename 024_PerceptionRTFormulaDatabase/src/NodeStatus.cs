/*
 * Holds the status, latency penalty, deployment location, CPU load, sync storage load and result
 * type reported for one node.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Native status of a node
    /// </summary>

    internal struct NodeStatus
    {
        /// <summary>
        /// This is a struct, so assigning it copies all six fields.
        /// </summary>
        public CtrlRTFormulaDBResult Status;
        public double LatencyPenalty;
        public int DeploymentLocation;
        public double CPULoad;
        public double SyncStorageLoad;
        public CtrlRTFormulaDBResultType ResultType;
    };
}
