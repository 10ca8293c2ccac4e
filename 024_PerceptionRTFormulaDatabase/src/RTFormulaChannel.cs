/*
 * Holds one parsed real-time formula and tracks how its nodes were deployed, and merges parse,
 * deployment and function-parameter results into one ErrorInfos list. SetExpression parses the
 * owner's expression through an RTParseStack and keeps the resulting top item. It wires that
 * item's source, error and alias-color events back into this channel. Deployment results arrive
 * per node through SetNodeDeploymentStatus and are kept in m_dicNodesDeploymentStatus, which is
 * locked on every access and summed by the load and penalty properties. SetErrorInfo rebuilds
 * ErrorInfos from all three sources and raises RTFormulaChannelErrorStatusChanged only when the
 * rebuilt list differs from the previous one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using Perception.Core.Conversion;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Parser;
using Perception.RTFormulaDatabase.ParseStackItems;
using System.Collections.Concurrent;

namespace Perception.RTFormulaDatabase {
	[ComVisible(true)]
	public class RTFormulaChannel : IDisposable {
		internal event SourceChangedDelegate SourceChanged;
		internal event RTFormulaChannelErrorStatusChangedEvent RTFormulaChannelErrorStatusChanged;
		public delegate void RTFormulaChannelErrorStatusChangedEvent();
		public delegate void RTFormulaChannelIsCyclicEvent();

		private RTFormula m_Formula;

		private Dictionary<string, bool> m_DependsOnMeLookupTable = new Dictionary<string, bool>();

		private RTParseStack m_ParseStack;
		private RTParseStackItem m_TopOfStack;
		private object m_lock = new object();
		/// <summary>
		/// Node id given to the constructor; NodeId returns it only while no top-of-stack item
		/// exists, for example before a parse that produced one.
		/// </summary>
		private int m_NodeId = -1;

		/// <summary>
		/// Deployment result per node id, filled by SetNodeDeploymentStatus and cleared on a name
		/// or expression change and before each deployment; the dictionary itself is the lock
		/// object for every access.
		/// </summary>
		private Dictionary<int, NodeStatus> m_dicNodesDeploymentStatus = new Dictionary<int, NodeStatus>();

		/// <summary>
		/// Parses the owner's current expression at once with clearStatus true, so a new channel
		/// starts with only parse errors and raises no error-status event.
		/// </summary>
		public RTFormulaChannel(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormula owner, int nodeId) {
			MainFrame = mf;
			Sources = sources;
			m_Formula = owner;
			m_NodeId = nodeId;
			ErrorInfos = new ErrorInfos();
			ParseErrorInfos = new ErrorInfos();
			FunctionParameterErrorInfos = new ErrorInfos();
			// The three ErrorInfos objects and the parse stack must exist before SetExpression
			// runs, because it clears and fills them.
			m_ParseStack = new RTParseStack(mf, sources, this);
			SetExpression(owner.Expression, true);
		}

		/// <summary>
		/// Re-parses expression and swaps in the new top-of-stack item; clearStatus true also drops
		/// all stored deployment results, while false rebuilds ErrorInfos at the end and may raise
		/// the error-status event.
		/// </summary>
		internal void SetExpression(string expression, bool clearStatus) {

			if (clearStatus) {
				// Changed Name or Expression. Reset Error states
				lock (m_dicNodesDeploymentStatus) {
					m_dicNodesDeploymentStatus.Clear();
				}
			}

			ErrorInfos.ClearErrors();

			ParseErrorInfos.ClearErrors();
			FunctionParameterErrorInfos.ClearErrors();

			m_ParseStack.SetFormula(expression);
			ParseErrorInfos = m_ParseStack.DoParse();
			// At this point ErrorInfos holds only the parse errors; deployment and
			// function-parameter errors come back only through a later SetErrorInfo call.
			ErrorInfos.SetErrors(ParseErrorInfos);

			// NodeId must be read before m_TopOfStack is replaced, because it comes from the old
			// item; the new item then gets the same id through AssignID, and a negative id is not
			// assigned.
			var nodeId = NodeId;	// Get Id from existing node

			// Handlers are removed before disposal so the old item cannot call back into this
			// channel; IsAlias here still tests the old item.
			if (m_TopOfStack != null) {
				m_TopOfStack.SourceChanged -= ParseStackItemSourceChanged;
				m_TopOfStack.ErrorInfos.ErrorInfosChanged -= ParseItemErrorStatusChanged;
				if (IsAlias) {
					((m_TopOfStack as RTParseStackItemVariable).PrimaryColorChanged) -= ParseItem_PrimaryColorChanged;
				}
				m_TopOfStack.Dispose();
			}

			m_TopOfStack = null;

			// The new item is adopted only when ContainsErrorStatusExclude(Error, DetectCyclic) is
			// false; otherwise m_TopOfStack stays null, so CanDeployToMainframe returns false,
			// DeployToMainframe does nothing and NodeId falls back to m_NodeId.
			if (!ErrorInfos.ContainsErrorStatusExclude(ErrorStatus.Error, ErrorType.DetectCyclic)) {
				m_TopOfStack = m_ParseStack.TopOfStack;
			}

			if (m_TopOfStack != null) {
				m_TopOfStack.SourceChanged += ParseStackItemSourceChanged;
				m_TopOfStack.ErrorInfos.ErrorInfosChanged += ParseItemErrorStatusChanged;
				if (nodeId >= 0) {
					m_TopOfStack.AssignID(nodeId);
				}
				if (IsAlias) {
					(m_TopOfStack as RTParseStackItemVariable).PrimaryColorChanged += ParseItem_PrimaryColorChanged;
				}
			}

			if (!clearStatus) {	// clearStatus will be set to false, if called from RTFormulas.PostProcessingOnLoad
				SetErrorInfo();
			}
		}

		public ErrorInfos ErrorInfos { get; private set; }

		private ErrorInfos ParseErrorInfos { get; set; }
		private ErrorInfos FunctionParameterErrorInfos { get; set; }

		/// <summary>
		/// Raised by the top item's ErrorInfos; adopts that object as the parse errors so
		/// SetErrorInfo rebuilds from the item's current state.
		/// </summary>
		private void ParseItemErrorStatusChanged() {
			if (m_TopOfStack != null) {
				ParseErrorInfos = m_TopOfStack.ErrorInfos;
				SetErrorInfo();
			}
		}

		/// <summary>
		/// Forwards a source change of the top item to this channel's SourceChanged subscribers.
		/// </summary>
		private void ParseStackItemSourceChanged() {
			FireSourceChanged();
		}

		/// <summary>
		/// The alias source reports its color as an OLE color value; FromOle converts it to a Color
		/// and stores it on the owning formula.
		/// </summary>
		private void ParseItem_PrimaryColorChanged(object sender, uint primaryColor) {
			m_Formula.AliasSourcePrimaryColor = ColorTranslator.FromOle((int)primaryColor);
		}

		/// <summary>
		/// Stores or replaces one node's result and returns true when that node's status, the
		/// summed latency penalty, the resource-usage text or the summed sync storage load differ
		/// afterwards. Aggregates are read before and after the write under one lock; the nested
		/// locks in GetDeploymentStatus and the properties re-enter it on the same thread. For
		/// example, reporting a node again with identical values returns false.
		/// </summary>
		internal bool SetNodeDeploymentStatus(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType) {
			bool isChanged = false;
			lock (m_dicNodesDeploymentStatus) {
				var oldStatus = GetDeploymentStatus(nodeId);
				var oldLatencyPenalty = LatencyPenalty;
				var oldResourceUsage = TotalResourceUsage;
				var oldSyncStorageLoad = SyncStorageLoad;

				var nodeStatus = new NodeStatus {
					Status = status,
					LatencyPenalty = latencyPenalty,
					DeploymentLocation = deploymentLocation,
					CPULoad = cpuLoad,
					SyncStorageLoad = syncStorageLoad,
					ResultType = resultType
				};

				if (m_dicNodesDeploymentStatus.ContainsKey(nodeId)) {
					m_dicNodesDeploymentStatus[nodeId] = nodeStatus;
				} else {
					m_dicNodesDeploymentStatus.Add(nodeId, nodeStatus);
				}

				var newStatus = GetDeploymentStatus(nodeId);
				var newLatencyPenalty = LatencyPenalty;
				var newResourceUsage = TotalResourceUsage;
				var newSyncStorageLoad = SyncStorageLoad;

				isChanged |= oldStatus != newStatus;
				isChanged |= oldLatencyPenalty != newLatencyPenalty;
				isChanged |= oldResourceUsage != newResourceUsage;
				isChanged |= oldSyncStorageLoad != newSyncStorageLoad;
			}

			// Runs after the lock is released; the error list is rebuilt even when nothing
			// changed, and SetErrorInfo raises its event only on a real difference.
			SetErrorInfo();
			return isChanged;
		}

		/// <summary>
		/// Finishing a deployment leads to a re-check of function parameters against it and a
		/// rebuild of the errors.
		/// </summary>
		internal void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status) {
			FunctionParametersChanged();
		}

		/// <summary>
		/// Asks the top item for function-parameter deployment errors and rebuilds ErrorInfos; with
		/// no top item the previous FunctionParameterErrorInfos stay in place.
		/// </summary>
		internal void FunctionParametersChanged() {
			if (m_TopOfStack != null) {
				FunctionParameterErrorInfos = m_TopOfStack.CheckFunctionParameterDeployment();
				SetErrorInfo();
			}
		}

		/// <summary>
		/// False when parsing left no top item; otherwise the top item decides.
		/// </summary>
		internal virtual bool CanDeployToMainframe() {
			if (m_TopOfStack == null) {
				return false;
			}
			return m_TopOfStack.CanDeployToMainframe();
		}

		/// <summary>
		/// Clears all stored node results, asks MainFrame.UpdateNodes for the formula's id and,
		/// only if that returns ok, adds the item's nodes; with no top item it returns ok without
		/// contacting MainFrame.
		/// </summary>
		internal virtual CtrlRTFormulaDBResult DeployToMainframe() {
			var result = CtrlRTFormulaDBResult.ok;

			if (m_TopOfStack == null) {
				return result;
			}

			// ErrorInfos is not rebuilt here, so deployment errors from the last run stay in it
			// until the next SetErrorInfo call.
			lock (m_dicNodesDeploymentStatus) {
				m_dicNodesDeploymentStatus.Clear();
			}

			result = MainFrame.UpdateNodes(m_TopOfStack.FormulaID);

			if (result == CtrlRTFormulaDBResult.ok) {
				result = m_TopOfStack.AddNodesToMainframe(true);
			}
			return result;
		}

		/// <summary>
		/// Rebuilds ErrorInfos in a fixed order: parse errors, then one deployment error per failed
		/// node, then function-parameter errors. The previous list is captured first so the event
		/// fires only when IsEqual reports a difference.
		/// </summary>
		private void SetErrorInfo() {
			var currentErrors = ErrorInfos.GetErrors();
			ErrorInfos.ClearErrors();
			ErrorInfos.SetErrors(ParseErrorInfos);

			ErrorInfos deploymentChanges = new ErrorInfos();
			lock (m_dicNodesDeploymentStatus) {
				foreach (var item in m_dicNodesDeploymentStatus) {
					AddDeploymentStatus(deploymentChanges, item);
				}
			}

			deploymentChanges.SetErrors(FunctionParameterErrorInfos);

			ErrorInfos.SetErrors(deploymentChanges);

			if (!ErrorInfos.IsEqual(currentErrors)) {
				if (RTFormulaChannelErrorStatusChanged != null) {
					RTFormulaChannelErrorStatusChanged();
				}
			}
		}

		/// <summary>
		/// Adds one DePloymentFaild error for a stored node, skipping ok and any status whose value
		/// is zero or below. For InvalidOperand0 to InvalidOperand9 the failing argument is named:
		/// InvalidOperand2 gives operandNr 2, argument 2 of the node supplies the name, and the
		/// suffix is "3", a one-based operand number for the {1} slot of the format.
		/// </summary>
		private void AddDeploymentStatus(ErrorInfos errorInfos, KeyValuePair<int,NodeStatus> item) {
			if (item.Value.Status == CtrlRTFormulaDBResult.ok) {
				return;
			}

			if (item.Value.Status <= 0) {
				return;
			}

			string format = string.Empty;
			string name, nameSuffix;
			if (IsInvalidOperand(item.Value.Status)) {
				format = Properties.Resources.IDS_RTFDBResult_InvalidOperandX;
				var operandNode = m_TopOfStack.ParseItemFromNode(item.Key);
				var operandNr = (int)item.Value.Status - (int)CtrlRTFormulaDBResult.InvalidOperand0;
				if (operandNode != null) {
					operandNode = operandNode.GetArgument(operandNr);
				}
				// If the node or its argument is not in the parse tree, the node id itself is
				// shown.
				if (operandNode != null) {
					name = operandNode.NodeName;	// Child operand. Display its name
				} else {
					name = item.Key.ToString();	// unknown Node
				}
				nameSuffix = (operandNr + 1).ToString();
			} else {
				// Other statuses use a status-specific format from RTFormulas, with the node name
				// and an empty suffix.
				name = NameFromNode(item.Key);
				nameSuffix = string.Empty;
				format = GetFormatStringForStatus(item);
			}

			string msg = string.Format(format, name, nameSuffix);
			errorInfos.SetError(ErrorStatus.Error, ErrorType.DePloymentFaild, msg);
		}

		private static string GetFormatStringForStatus(KeyValuePair<int,NodeStatus> item) {
			return RTFormulas.GetFormatStringForStatus (item.Value.Status);
		}

		/// <summary>
		/// True only for InvalidOperand0 through InvalidOperand9 inclusive, which requires those
		/// values to form one contiguous range.
		/// </summary>
		private bool IsInvalidOperand(CtrlRTFormulaDBResult status) {
			if (status < CtrlRTFormulaDBResult.InvalidOperand0) {
				return false;
			}

			if (status > CtrlRTFormulaDBResult.InvalidOperand9) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Node id as text, replaced by the parse-tree node's name when the top item exists and
		/// finds the id.
		/// </summary>
		private string NameFromNode(int key) {
			string name = key.ToString();

			var node = m_TopOfStack?.ParseItemFromNode(key);

			if (node != null) {
				name = node.NodeName;	// Child operand. Display its name
			}

			return name;

		}

		private string NameFromChannelID(int key) {
			return key.ToString();
		}

		/// <summary>
		/// Read from the parse stack rather than from the owner's Expression; null if no parse
		/// stack exists.
		/// </summary>
		internal string ParsedExpression {
			get {
				return m_ParseStack?.Formula;
			}
		}

		/// <summary>
		/// Sum of the latency penalties of all stored nodes; 0 when no node has reported.
		/// </summary>
		internal double LatencyPenalty {
			get {

				double sum = 0;
				lock (m_dicNodesDeploymentStatus) {
					foreach (KeyValuePair<int, NodeStatus> item in m_dicNodesDeploymentStatus) {
						sum += item.Value.LatencyPenalty;
					}
				}
				return sum;
			}
		}

		/// <summary>
		/// Sum of the sync storage loads of all stored nodes; 0 when no node has reported.
		/// </summary>
		internal double SyncStorageLoad {
			get {
				double sum = 0;

				lock (m_dicNodesDeploymentStatus) {
					foreach (var item in m_dicNodesDeploymentStatus) {
						sum += item.Value.SyncStorageLoad;
					}
				}

				return sum;
			}
		}

		/// <summary>
		/// Unknown for a node without a stored result.
		/// </summary>
		internal CtrlRTFormulaDBResultType GetResultType(int nodeId) {
			lock (m_dicNodesDeploymentStatus) {
				if (m_dicNodesDeploymentStatus.ContainsKey(nodeId)) {
					return m_dicNodesDeploymentStatus[nodeId].ResultType;
				}
			}
			return CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown;
		}

		/// <summary>
		/// A node with no stored result reports ok.
		/// </summary>
		internal CtrlRTFormulaDBResult GetDeploymentStatus(int nodeId) {
			lock (m_dicNodesDeploymentStatus) {
				if (m_dicNodesDeploymentStatus.ContainsKey(nodeId)) {
					return m_dicNodesDeploymentStatus[nodeId].Status;
				}
			}

			return CtrlRTFormulaDBResult.ok;
		}

		/// <summary>
		/// Joins "&lt;cpu&gt;%/&lt;location&gt;" for each node with a non-zero CPU load, separated
		/// by " - "; empty when no node has CPU load. SetNodeDeploymentStatus compares this text to
		/// detect changes.
		/// </summary>
		internal string TotalResourceUsage {
			get {
				string retVal = string.Empty;

				lock(m_dicNodesDeploymentStatus) {
					foreach (var item in m_dicNodesDeploymentStatus) {
						if (item.Value.CPULoad != 0) {
							if(!string.IsNullOrEmpty(retVal)) {
								retVal += " - ";
							}
							retVal += string.Format("{0}/{1}", FormatCPULoad(item.Value.CPULoad), FormatLocation(item.Value.DeploymentLocation));
						}
					}
				}
				return retVal;
			}
		}

		private string FormatCPULoad(double cpuLoad) {
			return FloatingPoint.ConvertDoubleToStringDecAccTrimmed(cpuLoad, 2, @"%") + "%";
		}

		private string FormatMemLoad(double memLoad) {
			return "Mem:" + FloatingPoint.ConvertDoubleToStringDecAccTrimmed(memLoad, 2, @"%") + "%";
		}

		/// <summary>
		/// Negative locations mean the mainframe; otherwise only the low byte is used as a recorder
		/// letter, e.g. 0x0102 gives index 2 and "Recorder C".
		/// </summary>
		private string FormatLocation(int location) {
			if(location < 0) {
				return "Mainframe";
			}
			var rIndex = location & 0x000000FF;

			if (rIndex >= 0) {
				return string.Format("Recorder {0}", (char)('A' + rIndex));
			}

			return "Unknown location";
		}

		/// <summary>
		/// The top item's id once parsing produced one, otherwise the id passed to the constructor.
		/// </summary>
		public int NodeId {
			get {
				if (m_TopOfStack != null) {
					return m_TopOfStack.NodeId;
				}
				return m_NodeId;
			}
		}

		/// <summary>
		/// True when the top item is an RTParseStackItemVariable; false when there is no top item.
		/// </summary>
		public bool IsAlias {
			get {
				return m_TopOfStack is RTParseStackItemVariable;
			}
		}

		/// <summary>
		/// Matches a node in the parse tree or among stored deployment results, so nodes of the
		/// last deployment still match until the results are cleared.
		/// </summary>
		public bool ContainsNode(int nodeId) {
			if (m_TopOfStack != null && m_TopOfStack.ContainsNode(nodeId)) {
				return true;
			}

			lock (m_dicNodesDeploymentStatus) {
				return m_dicNodesDeploymentStatus.ContainsKey(nodeId);
			}
		}

		/// <summary>
		/// 0 when there is no top item.
		/// </summary>
		public int RecorderIndex {
			get {
				if (m_TopOfStack != null) {
					return m_TopOfStack.RecorderIndex;
				}
				return 0;
			}
		}


		internal int FormulaID {
			get {
				return m_Formula.FormulaID;
			}
		}

		internal int LineNumber {
			get {
				return m_Formula.LineNumber;
			}
		}

		internal string Name {
			get {		// Proteted By ParentLinesObject
				return m_Formula.Name;	// Name may change dynamically for instance by adding new Lines and TextLines into RTFormulas.CCollection.
			}
		}

		internal string Expression {
			get {		// Proteted By ParentLinesObject
				return m_Formula.Expression;	// Must return the original, because the Calculation must not begin ehen the Expression is corrupt.
			}
		}

		internal string Units {
			get {		// Proteted By ParentLinesObject
				return m_Formula.Units;	// Units may change dynamically for instance by adding new Lines and TextLines into RTFormulas.Collection.
			}
		}

		internal bool PublishToEtherCAT {
			get {		// Proteted By ParentLinesObject
				return m_Formula.PublishToEtherCAT;	// Values may change dynamically for instance by adding new Lines and TextLines into RTFormulas.CCollection.
			}
		}

		internal bool StorageEnabled {
			get {		// Proteted By ParentLinesObject
				return m_Formula.StorageEnabled;	// Values may change dynamically for instance by adding new Lines and TextLines into RTFormulas.CCollection.
			}
		}

		internal Color PrimaryColor {
			get {		// Proteted By ParentLinesObject
				return m_Formula.PrimaryColor;
			}
		}

		/// <summary>
		/// For an alias, the color of the referenced variable item; otherwise the formula's own
		/// color.
		/// </summary>
		internal Color AliasSourcePrimaryColor {
			get {
				if (!IsAlias) {
					return PrimaryColor;
				}
				return (m_TopOfStack as RTParseStackItemVariable).PrimaryColor;
			}
		}

		private IRTFormulaDBWrapper MainFrame { get; set; }
		private IRTFSourcesManaged Sources { get; set; }

		#region IDisposable Support
		/// <summary>
		/// Lets the cleanup in Dispose run only once.
		/// </summary>
		private bool disposedValue = false;

		/// <summary>
		/// Removes this channel's handlers from the top item before disposing it, in the same way
		/// SetExpression treats a replaced item.
		/// </summary>
		private void Dispose(bool disposing) {
			if (!disposedValue) {
				if (disposing) {
					if (m_TopOfStack != null) {
						m_TopOfStack.SourceChanged -= ParseStackItemSourceChanged;
						m_TopOfStack.ErrorInfos.ErrorInfosChanged -= ParseItemErrorStatusChanged;
						if (IsAlias) {
							(m_TopOfStack as RTParseStackItemVariable).PrimaryColorChanged -= ParseItem_PrimaryColorChanged;
						}
						m_TopOfStack.Dispose();
					}
				}
				disposedValue = true;
			}
		}

		/// <summary>
		/// Implemented explicitly, so callers dispose through an IDisposable reference.
		/// </summary>
		void IDisposable.Dispose() {
			// Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
		}
		#endregion

		/// <summary>
		/// Raising is skipped when no handler is attached.
		/// </summary>
		private void FireSourceChanged() {
			if (SourceChanged != null) {
				SourceChanged();
			}
		}


		/// <summary>
		/// One node's values from SetNodeDeploymentStatus; each report replaces the whole entry.
		/// </summary>
		private class NodeStatus {
			public double LatencyPenalty;
			public CtrlRTFormulaDBResult Status;
			public int DeploymentLocation;
			public double CPULoad;
			public double SyncStorageLoad;
			public CtrlRTFormulaDBResultType ResultType;
		}
	}
}
