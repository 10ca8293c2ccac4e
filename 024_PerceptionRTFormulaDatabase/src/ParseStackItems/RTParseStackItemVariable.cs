/*
 * Represents a formula variable in the parse tree and binds it to a named source entry from the
 * sources collection. The constructor resolves the entry by the token's variable name and
 * subscribes to its events. It also tracks the entry's current source, whose primary-color changes
 * are forwarded. The channel's error state is set from whether a source was found. When the
 * formula is deployed, the source is translated into mainframe nodes: a physical input plus alias,
 * an alias to another formula's node, or a scalar. The node id used is remembered so ContainsNode
 * can match it. Dispose detaches all subscriptions in reverse.
 */
using Perception.Common;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.Win32;
using System;
using System.ComponentModel;
using Perception.RTFormulaDatabase.Properties;
using ColorTranslator = System.Drawing.ColorTranslator;


namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region Class RTParseStackItemVariable

    /// <summary>
    /// Parse stack item containing a variable.
    /// </summary>
    internal class RTParseStackItemVariable : RTParseStackItem
    {
        #region Private fields

        /// <summary>
        /// Static, so one lock serialises UpdateChannel across all variable items.
        /// </summary>
        private static object m_Lock = new object();
        private TokenVariableName m_Token;
        private IRTFSourceEntryManaged m_SourceEntry;
        private IRTFSourcesManaged    m_Sources;
        /// <summary>
        /// Node id this variable feeds from after deployment: a generated physical input node,
        /// another formula's channel index, or 0.
        /// </summary>
        private int m_nVariableNode;
        /// <summary>
        /// Resolved lazily by Units and re-resolved once the cached formula reports it is disposed.
        /// </summary>
        private RTFormula _formula;
        /// <summary>
        /// Current source of m_SourceEntry; change it only through SetSource so the color handler
        /// is moved with it.
        /// </summary>
        private IRTFSourceManaged _source;


        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RTParseStackItemVariable"/> class.
        /// </summary>
        /// <param name="mf">IMainframe interface.</param>
        /// <param name="sources">The sources.</param>
        /// <param name="channel">DB channel.</param>
        /// <param name="token">Token object.</param>
        public RTParseStackItemVariable(ILO.Engine.IRTFormulaDBWrapper mf,
                                        IRTFSourcesManaged sources,
                                        RTFormulaChannel channel,
                                        Token token)
            : base(mf, sources, channel, null)
        {
            m_Token   = token as TokenVariableName;
            m_Sources = sources;

            // A token that is not a TokenVariableName leaves the name null, so no entry is looked
            // up and the item starts in error.
            string strSourceName = m_Token == null ? null : m_Token.VarName;

            if (!string.IsNullOrEmpty(strSourceName))
            {
                m_SourceEntry = ((m_Sources != null) ? m_Sources[strSourceName] : null);
            }

            // Hook and SetSource run before UpdateChannel, because UpdateChannel decides the error
            // state from both m_SourceEntry and _source.
            Hook(m_SourceEntry);

            SetSource(m_SourceEntry == null ? (IRTFSourceManaged)null : m_SourceEntry.Source);

            UpdateChannel();
        }

        #endregion

        #region Overrides of RTParseStackItem

        #region property NodeName

        /// <summary>
        /// Gets the name of the node in the tree.
        /// </summary>
        /// <value>The name of the node.</value>
        internal override string NodeName
        {
            get { return SourceEntryName; }
        }

        #endregion

        #region property Units

        /// <summary>
        /// Returns the referenced formula's units when the source names a formula of this
        /// mainframe, otherwise falls back to the base units.
        /// </summary>
        internal override string Units
        {
            get
            {
                if (_formula == null || _formula.IsDisposed)
                    InitFormula();

                if (_formula != null)
                    return _formula.Units;

                return base.Units;
            }
        }

        #endregion

        #region internal property PrimaryColor

        /// <summary>
        /// Gets the primary color.
        /// </summary>
        /// <value>The primary color.</value>
        internal override System.Drawing.Color PrimaryColor
        {
            get
            {
                // Reads the field once so a concurrent SetSource cannot change it between the null
                // check and the use.
                IRTFSourceManaged source = _source;

                if (source != null)
                    return ColorTranslator.FromOle((int)source.PrimaryColor);

                return System.Drawing.Color.Empty;
            }
        }

        #endregion

        #region event PrimaryColorChanged

        /// <summary>
        /// Occurs when the primary color of the source has changed.
        /// </summary>
        internal event PrimaryColorChangedDelegate PrimaryColorChanged;

        #endregion

        #region Init Formula

        /// <summary>
        /// Moves the PropertyChanged subscription from the old formula to the new one, so at most
        /// one formula is observed at a time.
        /// </summary>
        private void InitFormula()
        {
            if (_formula != null)
                _formula.PropertyChanged -= Formula_PropertyChanged;

            _formula = GetFormula();

            if (_formula != null)
                _formula.PropertyChanged += Formula_PropertyChanged;
        }

        #endregion

        #region Formula_PropertyChanged

        /// <summary>
        /// A change of the referenced formula's units is passed on as a parameter change of this
        /// channel.
        /// </summary>
        private void Formula_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Units")
                FormulaChannel.FunctionParametersChanged();
        }

        #endregion

        #region GetFormula

        /// <summary>
        /// Scans the formula collections for the one whose MainFrame equals this item's, and
        /// indexes it by the source name. The first matching collection decides the result, even
        /// when it returns null.
        /// </summary>
        private RTFormula GetFormula()
        {
            string strFormulaName = m_SourceEntry?.Source?.Name;

            if (string.IsNullOrEmpty(strFormulaName))
                return null;

            System.Collections.ObjectModel.ReadOnlyCollection<RTFormulas> frames = 
                RTFormulasManager.Instance.GetFormulas();

            if (frames != null)
                foreach (RTFormulas f in frames)
                    if (f.MainFrame == MainFrame)
                        return f[strFormulaName];

            return null;
        }

        #endregion

        #region Overrides of RTParseStackItem

        /// <summary>
        /// Entry and source are cleared before unhooking, so a handler that is still running sees
        /// no source. The formula subscription is detached only when an entry existed.
        /// </summary>
        public override void Dispose()
        {
            IRTFSourceEntryManaged source = m_SourceEntry;

            m_SourceEntry = null;
            SetSource(null);

            if (source != null)
            {
                Unhook(source);

                if (_formula != null)
                    _formula.PropertyChanged -= Formula_PropertyChanged;
                _formula = null;
            }

            // Drops all external subscribers to the color event.
            PrimaryColorChanged = null;

            base.Dispose();
        }

        #endregion

        #region Update channel.

        /// <summary>
        /// Updates the error state of the variable depending on whether its source is defined.
        /// </summary>
        private void UpdateChannel()
        {
            lock (m_Lock) // Multithread protection.
            {
                // Undefined variable...
                if (m_SourceEntry == null || _source == null)
                {
                    string strMessage = string.Format(Resources.IDS_ERR_UNDEFINED_ARGUMENT, m_Token.TokenText, Name);

                    ErrorInfos.SetError(ErrorStatus.Error, ErrorType.InvalidParameter, strMessage);
                    return;
                }

                // On success only InvalidParameter errors are cleared and a change notification is
                // raised explicitly.
                ErrorInfos.ClearErrors(ErrorStatus.Error, ErrorType.InvalidParameter);
                ErrorInfos.FireErrorInfosChanged();
            }
        }

        #endregion

        #region Source/SourceEntry Hooking

        /// <summary>
        /// Exceptions while subscribing are routed to the assertion helper rather than thrown out
        /// of the constructor.
        /// </summary>
        private void Hook(IRTFSourceEntryManaged sourceEntry)
        {
            if (sourceEntry == null)
                return;
            try
            {
                sourceEntry.EntryRenamed += SourceEntry_EntryRenamed;
                sourceEntry.SourceChanged += SourceEntry_SourceChanged;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        #endregion

        #region SetSource

        private void SetSource(IRTFSourceManaged sourceManaged)
        {
            if (_source != null)
                _source.PrimaryColorChanged -= Source_PrimaryColorChanged;

            _source = sourceManaged;

            if (_source != null)
                _source.PrimaryColorChanged += Source_PrimaryColorChanged;
        }

        #endregion

        #region Source/SourceEntry Unhooking

        private void Unhook(IRTFSourceEntryManaged sourceEntry)
        {
            if (sourceEntry == null)
                return;
            try
            {
                sourceEntry.EntryRenamed -= SourceEntry_EntryRenamed;
                sourceEntry.SourceChanged -= SourceEntry_SourceChanged;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        #endregion

        #endregion

        #region Public (internal) properties

        /// <summary>
        /// Gets the name of the source entry.
        /// </summary>
        /// <value>The name of the source entry.</value>
        internal string SourceEntryName { get { return (m_SourceEntry == null) ? string.Empty : m_SourceEntry.Name; } }

        #endregion


        #region Event handlers

        private void SourceEntry_EntryRenamed(object sender, string newName)
        {
        }

        /// <summary>
        /// The entry now points at a different source: rebind and color-hook it, re-evaluate the
        /// error state, then notify listeners.
        /// </summary>
        private void SourceEntry_SourceChanged(object sender)
        {
            SetSource(m_SourceEntry == null ? null : m_SourceEntry.Source);

            UpdateChannel();

            FireSourceChanged();
        }

        private void Source_PrimaryColorChanged(object sender, uint primaryColor)
        {
            PrimaryColorChanged?.Invoke(this, primaryColor);
        }

        #endregion

        #region Implementation of RTParseStackItem

        #region Method CanDeployToMainframe

        /// <summary>
        /// Determines whether this instance can deploy to mainframe.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can deploy to mainframe; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanDeployToMainframe()
        {
            bool bOK = false;

        
            IRTFSourceManaged source = _source;

            if (source != null)
            {
                if (source.Type == RTFSourceType.Formula)
                {
                    bOK = true;
                }
                else if (source.ChannelIndex > 0)
                {
                    bOK = true;
                }
            }
            return bOK;
        }

        #endregion

        #region Method AddNodesToMainframe

        /// <summary>
        /// Adds all needed physical input channels in DB to make this stack item
        /// item calculateble if it is needed.
        /// </summary>
        /// <returns>
        /// Result code.
        /// </returns>
        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            CtrlRTFormulaDBResult nResult = CtrlRTFormulaDBResult.RTFORMULADB_OPERATION_FAILED;
            int nFormulaID = FormulaID;
            int nNodeID    = NodeId;

            CtrlRTFormulaDBSourceType nSourceTypeIn;
            int nRecorderIdIn;
            int channelIdIn;
            int nBitIdIn;
            double dConstVal;

            nResult = GetInputSourceInfo(out nSourceTypeIn, out nRecorderIdIn, out channelIdIn, out nBitIdIn, out dConstVal);

            m_nVariableNode = 0;
            switch (nSourceTypeIn)
            {
                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_PHYSICAL:
                    // At the top of the stack a separate physical input node is created under a
                    // freshly generated id, or -1 without sources. This item's node is then
                    // aliased to it. Otherwise the physical input is added directly under this
                    // item's node id.
                    if (topOfStack)
                    {
                        m_nVariableNode = (m_Sources != null) ? m_Sources.GenerateID() : -1;
                        nResult = MainFrame.RTFDBAddPhysicalInputNode(nFormulaID, m_nVariableNode, nRecorderIdIn-1, channelIdIn-1, nBitIdIn-1);
                        
                        nResult = MainFrame.RTFDBAddAliasNode(nFormulaID, nNodeID, m_nVariableNode);
                    }
                    else
                    {
                        nResult = MainFrame.RTFDBAddPhysicalInputNode(nFormulaID, nNodeID, nRecorderIdIn-1, channelIdIn-1, nBitIdIn-1);
                    }
                    break;

                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_ANALOG:
                    // A formula source is referenced by aliasing this node to the other formula's
                    // node, whose id is the channel index.
                    m_nVariableNode = channelIdIn;
                    nResult = MainFrame.RTFDBAddAliasNode(nFormulaID, nNodeID, channelIdIn);
                    break;

                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_CONSTANT:
                    nResult = MainFrame.RTFDBAddScalarNode(nFormulaID, nNodeID, dConstVal);
                    break;
                
                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_INVALID:
                    break; // Result already set.
            }

            return nResult;
        }

        #endregion

        #region Method ContainsNode

        /// <summary>
        /// Tries to find a sourceManaged based on FormulaID
        /// </summary>
        /// <param name="nodeId">Node id</param>
        /// <returns>
        /// true when the nodeID is present
        /// </returns>
        public override bool ContainsNode(int nodeId)
        {
            if (m_nVariableNode == nodeId)
                return true;

            if (NodeId == nodeId)
                return true;

            return base.ContainsNode(nodeId);
        }

        #endregion

        #region Method ParseItemFromNode

        /// <summary>
        /// Gets the Parse item from node.
        /// </summary>
        /// <param name="nodeId">The node ID.</param>
        /// <returns></returns>
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            if (ContainsNode(nodeId))
                return this;
            
            return null;
        }

        #endregion

        #region Method GetInputSourceInfo

        /// <summary>
        /// Gets source information on where the formula will read it's input data.
        /// the node will read information from
        /// </summary>
        /// <param name="sourceTypeIn">Type of data source ie: internal formula data</param>
        /// <param name="recorderIdIn">Recorder if "sourceTypeIn = RTFORMULADB_SOURCE_PHYSICAL"
        /// or set to 0 if "sourceTypeIn is other value"</param>
        /// <param name="channelIdIn">Input channel of formula to be calculated</param>
        /// <param name="bitIdIn">Bit (for digital input) of formula to be calculated</param>
        /// <param name="constVal">Constance value of node required by formula (set NaN if type is not Constance)</param>
        /// <returns>
        /// not used
        /// </returns>
        public override CtrlRTFormulaDBResult GetInputSourceInfo(
            out CtrlRTFormulaDBSourceType sourceTypeIn,
            out Int32 recorderIdIn,
            out Int32 channelIdIn,
            out Int32 bitIdIn,
            out double constVal)
        {
            // Defaults mark the input invalid: ids -1 and a NaN constant. The result is ok only
            // when a source exists and the derived channel id is positive.
            CtrlRTFormulaDBResult nResult = CtrlRTFormulaDBResult.RTFORMULADB_OPERATION_FAILED;

            sourceTypeIn = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_INVALID;
            recorderIdIn = -1;
            channelIdIn = -1;
            bitIdIn = -1;
            constVal = double.NaN;

            IRTFSourceManaged source = _source;

            if (source != null)
            {
                sourceTypeIn = ConvertSourceTypeTypeToSourceType(source.Type);
                recorderIdIn = source.RecorderIndex;

                int nChannelIndex = source.ChannelIndex;

                // physical input channel index is created as dchannelindex + bitindex*65536
                if (sourceTypeIn == CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_PHYSICAL)
                {
                    // Splits the packed index into its low and high 16-bit halves as signed
                    // values. On a little-endian machine, 3 + 2*65536 = 131075 gives channel 3,
                    // bit 2. A half above 32767 comes out negative and fails the positive-channel
                    // test below.
                    channelIdIn = System.BitConverter.ToInt16(BitConverter.GetBytes(nChannelIndex), 0); 
                    bitIdIn = System.BitConverter.ToInt16(BitConverter.GetBytes(nChannelIndex), 2);    
                }
                else
                {
                    channelIdIn = nChannelIndex;
                }

                if (channelIdIn > 0)
                    nResult = CtrlRTFormulaDBResult.ok;
            }

            return nResult;
        }

        #endregion

        #endregion

    }

    #endregion

}
