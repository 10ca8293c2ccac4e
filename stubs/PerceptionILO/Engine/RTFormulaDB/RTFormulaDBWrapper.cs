// Stand-in for the acquisition engine (Perception.ILO): the real-time formula database of a simulated mainframe.
// It keeps the formula table's text lines and the formulas' calculation nodes (scalars, physical inputs of the
// mainframe's channels, aliases of other formulas and function nodes). Deploying checks every node (inputs that
// exist, channels the mainframe has, no cycles) and reports each node's status, result type and CPU load, then
// the deployment result, through _ICtrlRTFormulaDBEvents: a deployment after several of the table's text lines were
// rewritten (a formula file loaded, a Power Wizard region written) is a file load, else a formula change. Each named
// formula becomes a source other formulas use.
// The simulated mainframe has no EtherCAT or CAN-out publishing, so no field-bus index is reserved.
using System;
using System.Collections.Generic;
using System.Linq;
using PerceptionCommon;
using Perception.ILO.Interops.Engine;

namespace Perception.ILO.Engine
{
    public class RTFormulaDBWrapper : IRTFormulaDBWrapper
    {
        const int MissingOperand = 899;

        readonly CtrlMainFrame m_MainFrame;
        readonly object m_Lock = new object();
        readonly SortedDictionary<int, string> m_Lines = new SortedDictionary<int, string>();
        readonly Dictionary<int, Node> m_Nodes = new Dictionary<int, Node>();
        readonly Dictionary<int, FormulaInfo> m_Formulas = new Dictionary<int, FormulaInfo>();
        readonly Dictionary<int, NodeStatus> m_Statuses = new Dictionary<int, NodeStatus>();
        readonly HashSet<int> m_RewrittenLines = new HashSet<int>();

        internal RTFormulaDBWrapper(CtrlMainFrame mainFrame)
        {
            m_MainFrame = mainFrame;
        }

        /// <summary>Where the database raises _ICtrlRTFormulaDBEvents.</summary>
        internal ConnectionPointContainer Events { get; } = new ConnectionPointContainer(typeof(_ICtrlRTFormulaDBEvents));

        public string MainFrameName => m_MainFrame.Name;
        public bool Idle => true;

        #region Field-bus limits

        /// <summary>The highest EtherCAT object ID formulas may publish to: none without EtherCAT.</summary>
        public static int GetMaxEtherCATOneBasedObjectID(CtrlFieldBusConfigurationMode Mode) => Mode == CtrlFieldBusConfigurationMode.noEtherCAT ? 0 : 64;

        /// <summary>The first CAN message ID beyond the usable ones (11-bit IDs, FD as classic).</summary>
        public static int GetMaxCANMessageID(CtrlCANBusMode Mode) => 0x800;

        /// <summary>The highest start bit of a 32-bit value in a CAN message (8 bytes classic, 64 bytes FD).</summary>
        public static int GetMaxCANMessageStartBit(CtrlCANBusMode Mode) => Mode == CtrlCANBusMode.CANFD ? 480 : 32;

        /// <summary>The start bits a 32-bit value may take in a CAN message.</summary>
        public static List<int> GetCANMessageStartBitItems(CtrlCANBusMode Mode) =>
            Enumerable.Range(0, GetMaxCANMessageStartBit(Mode) / 32 + 1).Select(i => i * 32).ToList();

        public static Array GetCANMessageStartBitItemsEnabled(CtrlCANBusMode Mode) =>
            GetCANMessageStartBitItems(Mode).Select(_ => CtrlEntryEnabled.CTRL_ENTRY_ENABLED).ToArray();

        #endregion

        #region Text lines

        public CtrlRTFormulaDBResult SetTextLine(int LineNr, string Text)
        {
            lock (m_Lock)
            {
                if (!m_Lines.TryGetValue(LineNr, out string old) || old != (Text ?? string.Empty))
                    m_RewrittenLines.Add(LineNr);
                m_Lines[LineNr] = Text ?? string.Empty;
            }
            Fire(s => s.TextLineChanged(LineNr, Text ?? string.Empty));
            return CtrlRTFormulaDBResult.ok;
        }

        public CtrlRTFormulaDBResult ClearTextLine(int LineNr)
        {
            bool removed;
            lock (m_Lock)
            {
                removed = m_Lines.Remove(LineNr);
                if (removed)
                    m_RewrittenLines.Add(LineNr);
            }
            if (removed)
                Fire(s => s.TextLineCleared(LineNr));
            return CtrlRTFormulaDBResult.ok;
        }

        public CtrlRTFormulaDBResult GetAllText(out List<int> LineNumbers, out List<string> Lines)
        {
            lock (m_Lock)
            {
                LineNumbers = m_Lines.Keys.ToList();
                Lines = m_Lines.Values.ToList();
            }
            return CtrlRTFormulaDBResult.ok;
        }

        /// <summary>Drops every formula's nodes and statuses; the text lines stay.</summary>
        public CtrlRTFormulaDBResult ClearAll()
        {
            List<string> names;
            lock (m_Lock)
            {
                m_Nodes.Clear();
                m_Statuses.Clear();
                names = m_Formulas.Values.Select(f => f.Name).ToList();
                m_Formulas.Clear();
            }
            foreach (var name in names)
                m_MainFrame.RTFSources.RemoveFormula(name);
            return CtrlRTFormulaDBResult.ok;
        }

        #endregion

        #region Nodes

        public CtrlRTFormulaDBResult RTFDBAddScalarNode(int FormulaId, int NodeId, double Value) =>
            AddNode(new Node(FormulaId, NodeId, NodeKind.Scalar) { Value = Value });

        public CtrlRTFormulaDBResult RTFDBAddPhysicalInputNode(int FormulaId, int NodeId, int RecorderIndex, int ChannelIndex, int BitIndex) =>
            AddNode(new Node(FormulaId, NodeId, NodeKind.Physical) { Recorder = RecorderIndex, Channel = ChannelIndex });

        public CtrlRTFormulaDBResult RTFDBAddAliasNode(int FormulaId, int NodeId, int SourceNodeId) =>
            AddNode(new Node(FormulaId, NodeId, NodeKind.Alias) { Inputs = new List<int> { SourceNodeId } });

        public CtrlRTFormulaDBResult RTFDBAddFunctionNode(int FormulaId, int NodeId, CtrlRTFormulaDBOperation Operation, List<int> InputNodeIds) =>
            AddNode(new Node(FormulaId, NodeId, NodeKind.Function) { Operation = Operation, Inputs = new List<int>(InputNodeIds ?? new List<int>()) });

        CtrlRTFormulaDBResult AddNode(Node node)
        {
            lock (m_Lock)
            {
                if (m_Nodes.TryGetValue(node.Id, out var existing) && existing.FormulaId != node.FormulaId)
                    return CtrlRTFormulaDBResult.duplicateNodeID;
                m_Nodes[node.Id] = node;
                Formula(node.FormulaId);
            }
            return CtrlRTFormulaDBResult.ok;
        }

        public CtrlRTFormulaDBResult RTFDBSetScalarNodeValue(int NodeId, double Value)
        {
            lock (m_Lock)
            {
                if (!m_Nodes.TryGetValue(NodeId, out var node) || node.Kind != NodeKind.Scalar)
                    return CtrlRTFormulaDBResult.unknownNodeID;
                node.Value = Value;
            }
            return CtrlRTFormulaDBResult.ok;
        }

        /// <summary>One parameter per input: constant inputs give their value, the simulated engine adjusts none.</summary>
        public CtrlRTFormulaDBResult RTFDBGetFunctionNodeParameters(int NodeId, out List<RTFDBFunctionParameter> Parameters)
        {
            lock (m_Lock)
            {
                Parameters = null;
                if (!m_Nodes.TryGetValue(NodeId, out var node))
                    return CtrlRTFormulaDBResult.unknownNodeID;
                Parameters = node.Inputs.Select(i => m_Nodes.TryGetValue(i, out var input) && input.Kind == NodeKind.Scalar ? input.Value : double.NaN)
                    .Select(v => new RTFDBFunctionParameter(v, v)).ToList();
            }
            return CtrlRTFormulaDBResult.ok;
        }

        public CtrlRTFormulaDBResult DeleteNodes(int FormulaId)
        {
            string name = null;
            lock (m_Lock)
            {
                foreach (var id in m_Nodes.Values.Where(n => n.FormulaId == FormulaId).Select(n => n.Id).ToList())
                {
                    m_Nodes.Remove(id);
                    m_Statuses.Remove(id);
                }
                if (m_Formulas.TryGetValue(FormulaId, out var formula))
                {
                    name = formula.Name;
                    m_Formulas.Remove(FormulaId);
                }
            }
            if (!string.IsNullOrEmpty(name))
                m_MainFrame.RTFSources.RemoveFormula(name);
            return CtrlRTFormulaDBResult.ok;
        }

        /// <summary>Readies a formula (new or not) for its new nodes: its old nodes and their statuses go.</summary>
        public CtrlRTFormulaDBResult UpdateNodes(int FormulaId)
        {
            lock (m_Lock)
            {
                foreach (var id in m_Nodes.Values.Where(n => n.FormulaId == FormulaId).Select(n => n.Id).ToList())
                {
                    m_Nodes.Remove(id);
                    m_Statuses.Remove(id);
                }
            }
            return CtrlRTFormulaDBResult.ok;
        }

        /// <summary>Checks every node and reports its status; the result is ok when all nodes are.</summary>
        public CtrlRTFormulaDBResult DeployNodes()
        {
            if (!m_MainFrame.AcquisitionSystem.Groups.GroupAll.AcquisitionIdle)
                return CtrlRTFormulaDBResult.notAllowedWhileAcquiringData;
            CtrlRTFormulaDBResult overall = CtrlRTFormulaDBResult.ok;
            CtrlRTFormulaDBDeploymentReason reason;
            lock (m_Lock)
            {
                reason = m_RewrittenLines.Count > 1 ? CtrlRTFormulaDBDeploymentReason.FileLoad : CtrlRTFormulaDBDeploymentReason.formulaChange;
                m_Statuses.Clear();
                foreach (var node in m_Nodes.Values.OrderBy(n => n.Id))
                {
                    var status = Check(node);
                    m_Statuses[node.Id] = new NodeStatus(status, ResultType(node, new HashSet<int>()), node.Kind == NodeKind.Function ? 0.5 : 0.1);
                    if (status != CtrlRTFormulaDBResult.ok && overall == CtrlRTFormulaDBResult.ok)
                        overall = status;
                }
            }
            UpdateSources();
            ResendDeploymentStatuses();
            Fire(s => s.RTFDBDeploymentFinished(reason, overall));
            int used;
            lock (m_Lock)
                used = m_Formulas.Values.Count(f => f.StorageEnabled);
            Fire(s => s.RTFDBStorageInfoChanged(used, 256));
            // Lines the formula tables store again for the results (their result types) rewrite nothing.
            lock (m_Lock)
                m_RewrittenLines.Clear();
            return overall;
        }

        public CtrlRTFormulaDBResult ResendDeploymentStatuses()
        {
            List<KeyValuePair<int, NodeStatus>> statuses;
            lock (m_Lock)
                statuses = m_Statuses.ToList();
            foreach (var pair in statuses)
                Fire(s => s.RTFDBChannelDeploymentStatusChanged(pair.Key, pair.Value.Status, 0, 0, pair.Value.CpuLoad, 0, pair.Value.ResultType));
            return CtrlRTFormulaDBResult.ok;
        }

        CtrlRTFormulaDBResult Check(Node node)
        {
            switch (node.Kind)
            {
                case NodeKind.Physical:
                    var recorder = m_MainFrame.Recorders[node.Recorder + 1];
                    return recorder != null && recorder.Channels[node.Channel + 1] != null ? CtrlRTFormulaDBResult.ok : CtrlRTFormulaDBResult.invalidInputChannel;
                case NodeKind.Alias:
                    return m_Nodes.ContainsKey(node.Inputs[0]) ? Cyclic(node) : CtrlRTFormulaDBResult.unknownNodeID;
                case NodeKind.Function:
                    for (int i = 0; i < node.Inputs.Count; i++)
                        if (node.Inputs[i] == MissingOperand || !m_Nodes.ContainsKey(node.Inputs[i]))
                            return i < 10 ? CtrlRTFormulaDBResult.nodeID1Undefined + i : CtrlRTFormulaDBResult.incorrectNrOfNodes;
                    return Cyclic(node);
                default:
                    return CtrlRTFormulaDBResult.ok;
            }
        }

        CtrlRTFormulaDBResult Cyclic(Node start)
        {
            var stack = new Stack<int>(start.Inputs);
            var seen = new HashSet<int>();
            while (stack.Count > 0)
            {
                int id = stack.Pop();
                if (id == start.Id)
                    return CtrlRTFormulaDBResult.cyclicDependency;
                if (!seen.Add(id) || !m_Nodes.TryGetValue(id, out var node))
                    continue;
                foreach (var input in node.Inputs)
                    stack.Push(input);
            }
            return CtrlRTFormulaDBResult.ok;
        }

        CtrlRTFormulaDBResultType ResultType(Node node, HashSet<int> seen)
        {
            if (!seen.Add(node.Id))
                return CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown;
            switch (node.Kind)
            {
                case NodeKind.Scalar: return CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar;
                case NodeKind.Physical: return CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue;
                case NodeKind.Alias:
                    return m_Nodes.TryGetValue(node.Inputs[0], out var source) ? ResultType(source, seen) : CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown;
            }
            switch (node.Operation)
            {
                case CtrlRTFormulaDBOperation.AND:
                case CtrlRTFormulaDBOperation.RT_OR_OP:
                case CtrlRTFormulaDBOperation.CRTFDB_OPERATION_BOOLEAN_XOR:
                case CtrlRTFormulaDBOperation.RT_NOT_OP:
                case CtrlRTFormulaDBOperation.EQUAL:
                case CtrlRTFormulaDBOperation.RTFormulaDBOpNEqual:
                case CtrlRTFormulaDBOperation.RTFormulaDBOpGreater:
                case CtrlRTFormulaDBOperation.GREATER_EQUAL:
                case CtrlRTFormulaDBOperation.RTFormulaDBOpLess:
                case CtrlRTFormulaDBOperation.RTFormulaDBOpLesseq:
                case CtrlRTFormulaDBOperation.RTFormulaDBOpInsideBand:
                case CtrlRTFormulaDBOperation.RT_OUTSIDE_BANDOP:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue;
                case CtrlRTFormulaDBOperation.SAMPLE_COUNT:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedIntegerValue;
                case CtrlRTFormulaDBOperation.Integrate:
                case CtrlRTFormulaDBOperation.IntegrateGated:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableFloatingPointValue;
                case CtrlRTFormulaDBOperation.Max:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumFloatingPointValue;
                case CtrlRTFormulaDBOperation.Min:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumFloatingPointValue;
                default:
                    return CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue;
            }
        }

        /// <summary>
        /// Each named formula (the one of the ID, or all) is a source whose channel index is its top node (the node no other
        /// node of it uses).
        /// </summary>
        void UpdateSources(int? formulaId = null)
        {
            List<KeyValuePair<string, int>> formulas;
            lock (m_Lock)
            {
                formulas = new List<KeyValuePair<string, int>>();
                foreach (var formula in m_Formulas.Values.Where(f => !string.IsNullOrEmpty(f.Name) && (formulaId == null || f.Id == formulaId)))
                {
                    var nodes = m_Nodes.Values.Where(n => n.FormulaId == formula.Id).ToList();
                    var used = new HashSet<int>(nodes.SelectMany(n => n.Inputs));
                    var top = nodes.Where(n => !used.Contains(n.Id)).Select(n => n.Id).DefaultIfEmpty(0).Max();
                    formulas.Add(new KeyValuePair<string, int>(formula.Name, top));
                }
            }
            foreach (var pair in formulas)
                m_MainFrame.RTFSources.SetFormula(pair.Key, pair.Value);
        }

        #endregion

        /// <summary>
        /// The named formulas whose nodes all deployed without error, with a function that computes the formula at
        /// a time from the mainframe's channels.
        /// </summary>
        internal List<FormulaChannel> DeployedFormulas()
        {
            lock (m_Lock)
            {
                var list = new List<FormulaChannel>();
                foreach (var formula in m_Formulas.Values.Where(f => !string.IsNullOrEmpty(f.Name)))
                {
                    var nodes = m_Nodes.Values.Where(n => n.FormulaId == formula.Id).ToList();
                    if (nodes.Count == 0 || nodes.Any(n => !m_Statuses.TryGetValue(n.Id, out var s) || s.Status != CtrlRTFormulaDBResult.ok))
                        continue;
                    var used = new HashSet<int>(nodes.SelectMany(n => n.Inputs));
                    var top = nodes.Where(n => !used.Contains(n.Id)).OrderBy(n => n.Id).Last();
                    var snapshot = m_Nodes.ToDictionary(p => p.Key, p => p.Value);
                    formula.Properties.TryGetValue("Units", out string units);
                    double upper = 10, lower = -10;
                    if (formula.Properties.TryGetValue("InputRange", out string range))
                    {
                        var parts = range.Split(';');
                        double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lower);
                        double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out upper);
                    }
                    list.Add(new FormulaChannel(formula.Name, units ?? string.Empty, upper, lower, t => Evaluate(snapshot, top, t, 0)));
                }
                return list;
            }
        }

        double Evaluate(Dictionary<int, Node> nodes, Node node, double t, int depth)
        {
            if (depth > 64)
                return double.NaN;
            switch (node.Kind)
            {
                case NodeKind.Scalar:
                    return node.Value;
                case NodeKind.Physical:
                    return m_MainFrame.Recorders[node.Recorder + 1]?.Channels[node.Channel + 1]?.SampleAt(t) ?? double.NaN;
                case NodeKind.Alias:
                    return nodes.TryGetValue(node.Inputs[0], out var source) ? Evaluate(nodes, source, t, depth + 1) : double.NaN;
                default:
                    var inputs = node.Inputs.Select(i => nodes.TryGetValue(i, out var input) ? Evaluate(nodes, input, t, depth + 1) : double.NaN).ToList();
                    return RTFormulaEvaluator.Apply(node.Operation, inputs);
            }
        }

        #region Formula properties

        public void SetFormulaCommonProperties(int FormulaId, string Name, string Expression, bool StorageEnabled, uint PrimaryColor)
        {
            string oldName;
            lock (m_Lock)
            {
                var formula = Formula(FormulaId);
                oldName = formula.Name;
                formula.Name = Name;
                formula.Expression = Expression;
                formula.StorageEnabled = StorageEnabled;
                formula.Color = PrimaryColor;
            }
            if (!string.IsNullOrEmpty(oldName) && oldName != Name)
                m_MainFrame.RTFSources.RemoveFormula(oldName);
            UpdateSources(FormulaId);
        }

        public void SetFormulaCommonProperty(int FormulaId, string PropertyName, string PropertyValue)
        {
            lock (m_Lock)
                Formula(FormulaId).Properties[PropertyName] = PropertyValue;
        }

        public void SetFormulaCommonFieldBusProperties(int FormulaId, string FieldBusName) => SetFormulaCommonProperty(FormulaId, "FieldBusName", FieldBusName);
        public void SetFormulaEtherCATProperties(int FormulaId, bool Publish, int OneBasedObjectID) => SetFormulaCommonProperty(FormulaId, "EtherCAT", Publish ? OneBasedObjectID.ToString() : string.Empty);
        public void SetFormulaCANProperties(int FormulaId, bool Publish, int BusID, int MessageID, int StartBit, int NrOfBits, string SignalName) =>
            SetFormulaCommonProperty(FormulaId, "CAN", Publish ? string.Join(";", BusID, MessageID, StartBit, NrOfBits, SignalName) : string.Empty);
        public void SetFormulaGENDAQAPIProperties(int FormulaId, bool Publish) => SetFormulaCommonProperty(FormulaId, "GENDAQAPI", Publish.ToString());
        public void SetFormulaXCPonEthernetProperties(int FormulaId, bool Publish) => SetFormulaCommonProperty(FormulaId, "XCPonEthernet", Publish.ToString());
        public void SetFormulaUserScalingProperties(int FormulaId, string Units) => SetFormulaCommonProperty(FormulaId, "Units", Units);
        public void SetFormulaInputRangeProperties(int FormulaId, double UpperValue, double LowerValue) =>
            SetFormulaCommonProperty(FormulaId, "InputRange", FormattableString.Invariant($"{LowerValue};{UpperValue}"));
        public void SetFormulaInputRangeScalingProperties(int FormulaId, double Multiplier, double Offset) =>
            SetFormulaCommonProperty(FormulaId, "InputRangeScaling", FormattableString.Invariant($"{Multiplier};{Offset}"));
        public void SetFormulaSourceProperties(int FormulaId, string NamePrefix, bool CreateMonitor) =>
            SetFormulaCommonProperty(FormulaId, "Source", NamePrefix + ";" + CreateMonitor);

        public void GetEtherCATReservedProperties(out bool ExcludedCounters, out bool ExcludedEvents, out bool ExcludedFuses,
            out int ExcludedCounterIndex, out int ExcludedEventIndex, out int ExcludedFuseIndex)
        {
            ExcludedCounters = ExcludedEvents = ExcludedFuses = false;
            ExcludedCounterIndex = ExcludedEventIndex = ExcludedFuseIndex = 0;
        }

        public void GetCANReservedProperties(out bool ExcludedCounters, out bool ExcludedEvents, out bool ExcludedFuses,
            out int ExcludedCounterIndex, out int ExcludedEventIndex, out int ExcludedFuseIndex,
            out int ExcludedCounterStartBit, out int ExcludedEventStartBit, out int ExcludedFuseStartBit)
        {
            GetEtherCATReservedProperties(out ExcludedCounters, out ExcludedEvents, out ExcludedFuses, out ExcludedCounterIndex, out ExcludedEventIndex, out ExcludedFuseIndex);
            ExcludedCounterStartBit = ExcludedEventStartBit = ExcludedFuseStartBit = 0;
        }

        FormulaInfo Formula(int id)
        {
            if (!m_Formulas.TryGetValue(id, out var formula))
                m_Formulas[id] = formula = new FormulaInfo(id);
            return formula;
        }

        #endregion

        void Fire(Action<_ICtrlRTFormulaDBEvents> raise) => Events.Fire(raise);

        enum NodeKind { Scalar, Physical, Alias, Function }

        class Node
        {
            internal Node(int formulaId, int id, NodeKind kind)
            {
                FormulaId = formulaId;
                Id = id;
                Kind = kind;
            }

            internal int FormulaId { get; }
            internal int Id { get; }
            internal NodeKind Kind { get; }
            internal double Value { get; set; }
            internal int Recorder { get; set; }
            internal int Channel { get; set; }
            internal CtrlRTFormulaDBOperation Operation { get; set; }
            internal List<int> Inputs { get; set; } = new List<int>();
        }

        class FormulaInfo
        {
            internal FormulaInfo(int id)
            {
                Id = id;
            }

            internal int Id { get; }
            internal string Name { get; set; }
            internal string Expression { get; set; }
            internal bool StorageEnabled { get; set; }
            internal uint Color { get; set; }
            internal Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        }

        struct NodeStatus
        {
            internal NodeStatus(CtrlRTFormulaDBResult status, CtrlRTFormulaDBResultType resultType, double cpuLoad)
            {
                Status = status;
                ResultType = resultType;
                CpuLoad = cpuLoad;
            }

            internal CtrlRTFormulaDBResult Status { get; }
            internal CtrlRTFormulaDBResultType ResultType { get; }
            internal double CpuLoad { get; }
        }
    }
}
