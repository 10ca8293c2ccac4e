// Stand-in for the acquisition engine (Perception.ILO): the real-time formula database of a mainframe as the
// formula tables drive it: the stored text lines, the calculation nodes of each formula, their deployment and
// the formulas' publishing properties. Results come back as events (_ICtrlRTFormulaDBEvents).
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public interface IRTFormulaDBWrapper
    {
        string MainFrameName { get; }

        /// <summary>True while the database is not busy with a deployment.</summary>
        bool Idle { get; }

        CtrlRTFormulaDBResult SetTextLine(int LineNr, string Text);
        CtrlRTFormulaDBResult ClearTextLine(int LineNr);
        CtrlRTFormulaDBResult GetAllText(out List<int> LineNumbers, out List<string> Lines);
        CtrlRTFormulaDBResult ClearAll();

        CtrlRTFormulaDBResult RTFDBAddScalarNode(int FormulaId, int NodeId, double Value);
        CtrlRTFormulaDBResult RTFDBAddPhysicalInputNode(int FormulaId, int NodeId, int RecorderIndex, int ChannelIndex, int BitIndex);
        CtrlRTFormulaDBResult RTFDBAddAliasNode(int FormulaId, int NodeId, int SourceNodeId);
        CtrlRTFormulaDBResult RTFDBAddFunctionNode(int FormulaId, int NodeId, CtrlRTFormulaDBOperation Operation, List<int> InputNodeIds);
        CtrlRTFormulaDBResult RTFDBSetScalarNodeValue(int NodeId, double Value);
        CtrlRTFormulaDBResult RTFDBGetFunctionNodeParameters(int NodeId, out List<RTFDBFunctionParameter> Parameters);
        CtrlRTFormulaDBResult DeleteNodes(int FormulaId);
        CtrlRTFormulaDBResult UpdateNodes(int FormulaId);
        CtrlRTFormulaDBResult DeployNodes();
        CtrlRTFormulaDBResult ResendDeploymentStatuses();

        void SetFormulaCommonProperties(int FormulaId, string Name, string Expression, bool StorageEnabled, uint PrimaryColor);
        void SetFormulaCommonProperty(int FormulaId, string PropertyName, string PropertyValue);
        void SetFormulaCommonFieldBusProperties(int FormulaId, string FieldBusName);
        void SetFormulaEtherCATProperties(int FormulaId, bool Publish, int OneBasedObjectID);
        void SetFormulaCANProperties(int FormulaId, bool Publish, int BusID, int MessageID, int StartBit, int NrOfBits, string SignalName);
        void SetFormulaGENDAQAPIProperties(int FormulaId, bool Publish);
        void SetFormulaXCPonEthernetProperties(int FormulaId, bool Publish);
        void SetFormulaUserScalingProperties(int FormulaId, string Units);
        void SetFormulaInputRangeProperties(int FormulaId, double UpperValue, double LowerValue);
        void SetFormulaInputRangeScalingProperties(int FormulaId, double Multiplier, double Offset);
        void SetFormulaSourceProperties(int FormulaId, string NamePrefix, bool CreateMonitor);

        void GetEtherCATReservedProperties(out bool ExcludedCounters, out bool ExcludedEvents, out bool ExcludedFuses,
            out int ExcludedCounterIndex, out int ExcludedEventIndex, out int ExcludedFuseIndex);
        void GetCANReservedProperties(out bool ExcludedCounters, out bool ExcludedEvents, out bool ExcludedFuses,
            out int ExcludedCounterIndex, out int ExcludedEventIndex, out int ExcludedFuseIndex,
            out int ExcludedCounterStartBit, out int ExcludedEventStartBit, out int ExcludedFuseStartBit);
    }
}
