using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.Win32;


namespace Perception.RTFormulaDatabase.ParseStackItems
{
    /// <summary>
    /// Realtime formula parse stack item.
    /// </summary>
    public partial class RTParseStackItem : RTFDBChannelBase, IParseStackItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RTParseStackItem"/> class.
        /// </summary>
        /// <param name="mf">IMainframe object.</param>
        /// <param name="sources">The sources.</param>
        /// <param name="channel">DB channel.</param>
        /// <param name="left">Left-hand item in stack (llearest to root).</param>
        /// <param name="right">Right-hand item in stack (farthes from toor).</param>
        internal RTParseStackItem(IRTFormulaDBWrapper mf,
                                        IRTFSourcesManaged sources,
                                        RTFormulaChannel channel,
                                        RTParseStackItem left,
                                        RTParseStackItem right)
            : this(mf, sources, channel, null)
        {
            LeftHandItem   = left;
            RightHandItem  = right;

            m_bdisposed = false;
        }

        #region Public methods

        #region Method DoParseChecks

        private bool DoJoinParseCheck()
        {
            if (OperationFlags != 0)
            {
                // An operator flagged CannotBeJoined is rejected when it appears joined, reporting
                // that it needs brackets.
                if (Perception.Common.StrChr.ContainsFlag(OperationFlags, OperationFlag.CannotBeJoined))
                {
                    ErrorInfos.SetError(ErrorStatus.Error, ErrorType.SyntaxError, OperationName);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Method DoItemParseCheck

        protected virtual bool DoItemParseCheck(RTFStackParentInfo parentInfo,
                                                bool firstOfMultiExpression,
                                                bool lastOfMultiExpression,
                                                int index)
        {
            return true;
        }

        #endregion

        #endregion

        #region Protected virtual methods

        #region DoErrorCheck

        protected virtual bool DoErrorCheck(out bool continueChecking)
        {
            continueChecking = true;
            return true;
        }

        #endregion

        #endregion

        #region Protected methods

        #region SourceEntry_SourceChanged()

        /// <summary>
        /// Invokes the SourceChanged event.
        /// </summary>
        protected void FireNodeChanged()
        {
            NodeChanged?.Invoke(this);
        }

        #endregion

        
        

        #endregion

        #region Internal (public) methods/properties/events etc.

        #region Events

        /// <summary>
        /// The node values of the sourceManaged changed
        /// </summary>
        public event NodeChangedDelegate NodeChanged;

        /// <summary>
        /// Occurs when signal corelation changed.
        /// </summary>
        internal event CorelationFactorChangedDelegate CorelationFactorChanged;

        #endregion

        /// <summary>
        /// Gets the source managed.
        /// </summary>
        /// <value>The source managed.</value>
        internal IRTFSourceManaged SourceManaged
        {
            get 
            {
                // The source is taken only from the right-hand child, recursively; a node without
                // one has no source.
                if (RightHandItem == null)
                    return null;
                return RightHandItem.SourceManaged;
            }
        }
        
        /// <summary>
        /// Gets the additional units of scalar.
        /// </summary>
        /// <value>Additional units.</value>
        internal virtual string AdditionalUnitsScalar { get { return string.Empty; } }

        /// <summary>
        /// Gets the additional units of forumla.
        /// </summary>
        /// <value>Additional units.</value>
        internal virtual string AdditionalUnitsFormula { get { return string.Empty; } }

        /// <summary>
        /// Gets map.
        /// </summary>
        /// <value>Map.</value>
        internal virtual Map Map { get { return null; } }

        /// <summary>
        /// Gets the color of the node.
        /// </summary>
        /// <value>The color of the node.</value>
        internal virtual Color NodeColor { get { return Color.White; } }

        /// <summary>
        /// Gets or sets the node display unit.
        /// </summary>
        /// <value>The node display unit.</value>
        public virtual string NodeDisplayUnit 
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Gets or sets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        internal virtual string NodeDisplayName
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is logged to console.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is logged to console; otherwise, <c>false</c>.
        /// </value>
        internal virtual bool IsLoggedToConsole
        {
            get { return false;  }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is logged to plot.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is logged to plot; otherwise, <c>false</c>.
        /// </value>
        internal virtual bool IsLoggedToPlot
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the expected item type.
        /// </summary>
        /// <value>The expected item type.</value>
        internal virtual ParseItemType ExpectedItemType
        {
            get { return ParseItemType.NotDefined; }
        }

        /// <summary>
        /// Corelation factor.
        /// </summary>
        internal double CorelationFactor
        {
            get 
            { 
                return m_corelationFactor; 
            }
            set
            {
                // NaN is stored as 0 so that the change comparison and listeners never see NaN.
                if (double.IsNaN(value))
                    value = 0.0;

                bool bChanged = value != m_corelationFactor;
                m_corelationFactor = value;

                if (bChanged && CorelationFactorChanged != null)
                    CorelationFactorChanged(this, m_corelationFactor);
            }
        }

        #endregion

        #region IParseStackItem Members

        #region Method DoErrorCheck

        /// <summary>
        /// Checks for errors.
        /// </summary>
        /// <returns>True if OK, else and error is generated with correct ErrorType.</returns>
        public bool DoErrorCheck()
        {
            bool continueChecking;

            // Do own check
            if (!DoErrorCheck(out continueChecking))
                return false;

            // An item may stop the walk without error, which then skips its children's checks.
            if (!continueChecking)
                return true;

            // Let childs check...
            if (LeftHandItem != null)
                if (!LeftHandItem.DoErrorCheck())
                    return false;

            if (RightHandItem != null)
                if (!RightHandItem.DoErrorCheck())
                    return false;

            return true;
        }

        #endregion

        #region Method GetTreeItems

        public RTParseStackItem[] GetTreeItems()
        {
            List<RTParseStackItem> lstItems = new List<RTParseStackItem>();
            GetTreeItems(lstItems);
            return lstItems.ToArray();
        }

        internal void GetTreeItems(List<RTParseStackItem> lstItems)
        {
            RTParseStackItem item;

            item = LeftHandItem;
            if (item != null)
                item.GetTreeItems(lstItems);
            
            // In-order traversal: left subtree, this item, then right subtree, giving the
            // formula's written order.
            lstItems.Add(this);

            item = RightHandItem;
            if (item != null)
                item.GetTreeItems(lstItems);
        }

        #endregion

        #region Method UpdateInterreferences

        /// <summary>
        /// Updates inter references between current formula and calculation sourceManaged.
        /// </summary>
        /// <param name="frameFormula">The frame formula.</param>
        public virtual void UpdateInterreferences(RTFormulaSource frameFormula)
        {
            if (LeftHandItem != null)
                LeftHandItem.UpdateInterreferences(frameFormula);
            if (RightHandItem != null)
                RightHandItem.UpdateInterreferences(frameFormula);
        }

        #endregion

        #region Method DoParseCheck()

        /// <summary>
        /// Checks for valid parameters/value types
        /// </summary>
        /// <param name="parentInfo">Information from parent is passed...</param>
        /// <param name="firstOfMultiExpression"></param>
        /// <param name="lastOfMultiExpression"></param>
        /// <param name="index"></param>
        /// <returns>True if OK, else false with errortype in ErrorInfos.</returns>
        public bool DoParseCheck(RTFStackParentInfo parentInfo,
                                 bool firstOfMultiExpression,
                                 bool lastOfMultiExpression,
                                 int index)
        {
            // Validate 'this' item
            if (!DoItemParseCheck(parentInfo, firstOfMultiExpression, lastOfMultiExpression, index))
                return false;

            // Do LeftHand item first.
            RTFStackParentInfo leftParentInfo = new RTFStackParentInfo();
            if (!DoJoinParseCheck())
                return false;

            if (LeftHandItem != null)
            {
                parentInfo.FirstOfMultiExpression = firstOfMultiExpression;
                parentInfo.LastOfMultiExpression = false;
                parentInfo.Index = index - 1;
                // The left child gets a fresh parent info and index - 1, and is never the last of
                // a multi-expression.
                if (!LeftHandItem.DoParseCheck(leftParentInfo, firstOfMultiExpression, false, index - 1))
                    return false;
            }

            // Then RightHand item.
            if (RightHandItem != null)
            {
                // CALCULATOR- Argument in parameters after Entry  \ pop(Entry) section was not being validated.
                // add parent info
                parentInfo.FirstOfMultiExpression = false;
                parentInfo.LastOfMultiExpression = lastOfMultiExpression;
                parentInfo.Index = index + 1;
                // The right child receives the shared parent info with index + 1 and inherits the
                // last-of-expression flag.
                if (!RightHandItem.DoParseCheck(parentInfo, false, lastOfMultiExpression, index + 1))
                    return false;
            }

            return true;
        }

        #endregion

        #region Method ParseInto

        /// <summary>
        /// Inserts all children of a ParseStackItem into another.
        /// </summary>
        /// <param name="parseStackItem">ParseStackItem to insert children into.</param>
        internal virtual void ParseInto(IParseStackItem parseStackItem)
        {
            if (this != null)
            {
                if (LeftHandItem != null)
                    LeftHandItem.ParseInto(parseStackItem);
                if (RightHandItem != null)
                    RightHandItem.ParseInto(parseStackItem);
            }
        }

        #endregion

        #region Method GetEnumerationValuesList

        /// <summary>
        /// Get all values from enumeration of name strList.
        /// </summary>
        /// <param name="strType">The type name</param>
        /// <param name="strValues">string with all values from the address list</param>
        public virtual void GetEnumerationValuesList(string strType, out List<string> strValues)
        {
            // Each child's call replaces strValues, so with two children only the right child's
            // list is returned.
            strValues = new List<string>();

            if (LeftHandItem != null)
                LeftHandItem.GetEnumerationValuesList(strType, out strValues);

            if (RightHandItem != null)
                RightHandItem.GetEnumerationValuesList(strType, out strValues);
        }

        #endregion

        #region Property LeftHandItem

        /// <summary>
        /// Left-hand item in stackItem.
        /// </summary>
        public RTParseStackItem LeftHandItem { get; private set; }

        #endregion

        #region Property RightHandItem

        /// <summary>
        /// Right-hand item in stackItem.
        /// </summary>
        public RTParseStackItem RightHandItem { get; private set; }

        #endregion

        #endregion

        #region Protected methods/properties

        protected string OperationName { get; set; }

        /// <summary>
        /// Gets or sets the operation flags.
        /// </summary>
        /// <value>The operation flags.</value>
        protected OperationFlag OperationFlags { get; set; }
        
        /// <summary>
        /// Gets the identifier used to locate data in database.
        /// </summary>
        /// <value>The identifier.</value>
        protected MapDirect Identifier { get; set; }

        /// <summary>
        /// Converts a CtrlRTFormulaDBSourceType into valid IRTFSourceManaged type.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>CtrlRTFormulaDBSourceType type converted</returns>
        internal static RTFSourceType ConvertSourceTypeTypeToSourceType(CtrlRTFormulaDBSourceType sourceType)
        {
            // Unmapped database types fall back to the zero value of RTFSourceType.
            RTFSourceType dbSourceType = 0;

            switch (sourceType)
            {
                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_CONSTANT:
                    dbSourceType = RTFSourceType.Constant;
                    break;

                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_ANALOG:
                    dbSourceType = RTFSourceType.Formula;
                    break;

                case CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_PHYSICAL:
                    dbSourceType = RTFSourceType.InstrumentChannel;
                    break;
            }

            return dbSourceType;
        }


        #endregion

        #region Private data

        /// <summary>
        /// Members variable for indication of object beeing disposed.
        /// </summary>
        private bool m_bdisposed;

        /// <summary>
        /// Coreation factor between X and Y when logged to plot... Only valid for Y.
        /// </summary>
        private double m_corelationFactor = 0;

        #endregion
    }
}
