/*
 * Declares the callback signatures raised by formulas and formula collections, covering change,
 * error, line, mainframe, deployment, storage and cyclic notifications. It also declares the
 * enumerations that name formula capabilities and choose between formulas only and formulas with
 * publishing.
 */
using System;

using Perception.Common;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.RTFormulaDatabase
{
    public delegate void RTFormulaChangedEvent(RTFormula Sender);
    public delegate void RTErrorStatusChangedEvent(int LineNumber, ErrorInfos errorInfos);
    public delegate void RTLinesChangedEvent(int StartLine, int EndLine);
    public delegate void RTFormulaMainFrameEvent(CtrlMainFrame mainframe);
    /// <summary>
    /// RTFormulaDeploymentEvent and RTDeploymentFinishedEvent have the same parameters but are
    /// distinct delegate types, so a delegate instance of one cannot be assigned to the other.
    /// </summary>
    public delegate void RTFormulaDeploymentEvent(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status);
    public delegate void RTDeploymentFinishedEvent(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status);
    public delegate void RTStorageInfoChangedEvent(RTFormulas sender, int storageUsed, int storedLimit);
    public delegate void RTBooleanEvent(RTFormulas sender, bool value);
    public delegate void SourceChangedDelegate();
    public delegate void RTFormulaChannelIsCyclicEvent(RTFormula Sender);
    public delegate void RTFormulaChannelIsNotCyclicEvent(RTFormula Sender);

    /// <summary>
    /// Members without an initializer run from 0 (Name) to 21 (FieldBusName). Later members set
    /// their values explicitly, so XCP on Ethernet takes 22 and the two resource entries sit apart
    /// at 98 and 99.
    /// </summary>
    public enum RTFormulaCapabilities {
        RTFormulaCapabilities_Name,
        RTFormulaCapabilities_Expression,
        RTFormulaCapabilities_Units,
        RTFormulaCapabilities_PublishToEtherCAT,
        RTFormulaCapabilities_PrimaryColor,
        RTFormulaCapabilities_StorageEnabled,
        RTFormulaCapabilities_UpperValue,
        RTFormulaCapabilities_LowerValue,
        RTFormulaCapabilities_EtherCATOneBasedObjectID,
        RTFormulaCapabilities_LatencyPenalty,
        RTFormulaCapabilities_FormulaResultType,
        RTFormulaCapabilities_PublishToCANBus,
        RTFormulaCapabilities_CANBusID,
        RTFormulaCapabilities_CANMessageID,
        RTFormulaCapabilities_CANMessageStartBit,
        RTFormulaCapabilities_CANMessageNrOfBits,
        RTFormulaCapabilities_CANMessageSignalName,
        RTFormulaCapabilities_PublishToGENDAQAPI,
        RTFormulaCapabilities_NumberFormatting,
        RTFormulaCapabilities_RangeMultiplier,
        RTFormulaCapabilities_RangeOffset,
        RTFormulaCapabilities_FieldBusName,
        /// <summary>
        /// The obsolete names are aliases with the same values as their replacements (3 and 8), so
        /// ToString or Enum.GetName on those values may return either name.
        /// </summary>
        [Obsolete("7.30 This value is obsolete; use enum RTFormulaCapabilities_EtherCAT instead")] 
        RTFormulaCapabilities_PublishToFieldBus = RTFormulaCapabilities_PublishToEtherCAT,
        [Obsolete("7.30 This value is obsolete; use enum RTFormulaCapabilities_EtherCATOneBasedObjectID instead")] 
        RTFormulaCapabilities_FieldBusIndex = RTFormulaCapabilities_EtherCATOneBasedObjectID,

        RTFormulaCapabilities_SyncStorageLoad = 98,
        RTFormulaCapabilities_ResourceUsage = 99,
        RTFormulaCapabilities_PublishToXCPonEthernet = 22
    }

    /// <summary>
    /// OnlyFormulas is 0 and FormulasAndPublishing is 1.
    /// </summary>
    public enum enumRTFormulasFlag {
        OnlyFormulas,
        FormulasAndPublishing
    }
}
