/*
 * Models one real-time formula line (its name, expression and output settings) and keeps it in
 * step with a mainframe formula database through the owning RTFormulas collection. Setters open a
 * nested update batch with StartFormulaUpdate, record pending work in flags (channel update,
 * redeploy, scalar value, dispose), push changed settings to Owner.MainFrame and rewrite the
 * formula's storage text on its line. The outermost EndFormulaUpdate hands those flags to the
 * owner in one FormulaChanges object. An RTFormulaChannel, created in PerformUpdateChannel once
 * the formula has a name, holds the parsed expression, its errors and deployment state. Rename
 * subscriptions on the expression's variables rewrite the expression when a source is renamed, and
 * static updater registries adjust the editing capabilities reported for each setting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Common;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.Exceptions;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;
using Perception.Interfaces;
using Perception.Interfaces.RTFormulas;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.DataSrc.Core.Extensions;
using Perception.EngineCommon;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Serialization goes through the private constructor and GetObjectData, which use the same key
    /// names, so a restored formula is rebuilt through the same property setters that user edits
    /// use.
    /// </summary>
    [Serializable]
    public class RTFormula : IDisposable, ISerializable, ICtrlEngineCommon, IFormula, System.ComponentModel.INotifyPropertyChanged, ISourceNamesProvider
    {
        /// <summary>
        /// Default prefix passed by the constructor and used by ChannelEntryName;
        /// RealTimeFormulaSourceName always uses it, so a formula named "Power" yields
        /// "RTFormulas.Power".
        /// </summary>
        public const string PREFIX_RTFORMULAS = "RTFormulas.";

        #region Private members

        #region Static members

        /// <summary>
        /// Updaters for a single capability, shared by all instances; registration does not check
        /// for duplicates, so the same updater can sit in one list more than once and then runs
        /// once per entry.
        /// </summary>
        private static Dictionary<RTFormulaCapabilities, List<ICapabilitiesUpdater<RTFormulaCapabilities>>> s_dicUpdaters = new Dictionary<RTFormulaCapabilities, List<ICapabilitiesUpdater<RTFormulaCapabilities>>>();
        /// <summary>
        /// Updaters consulted for every capability, after the per-capability ones; registration
        /// skips an updater that is already present.
        /// </summary>
        private static List<ICapabilitiesUpdater<RTFormulaCapabilities>> s_lstCapsUpdaters = new List<ICapabilitiesUpdater<RTFormulaCapabilities>>();

        private static readonly Color DEFAULT_COLOR = Color.Red;
        private static readonly bool DEFAULT_FIELDBUSPUBLISHTYPE = false;
        private static readonly bool DEFAULT_STORAGE_ENABLED = false;
        /// <summary>
        /// Counts constructed formulas that had an owner across the whole process; it only picks
        /// the next default colour and is never decremented.
        /// </summary>
        private static int NUMBER_OF_FORMULAS = 0;

        #endregion Static members

        #region Fields

        /// <summary>
        /// Parsed and deployable form of the expression; it is null until PerformUpdateChannel
        /// creates it for a named formula, and it is null again after the name or expression is
        /// cleared or the formula is disposed.
        /// </summary>
        private RTFormulaChannel m_FormulaChannel;

        /// <summary>
        /// Pool entry looked up by the data source name; while it is held, its property-changed
        /// event refreshes NumberFormatting.
        /// </summary>
        private PoolEntryEx _poolEntry;

        /// <summary>
        /// Prefix prepended by GetEntryName and sent with the source properties to the mainframe.
        /// </summary>
        private string m_strNamePrefix = string.Empty;
        /// <summary>
        /// Node id handed to the RTFormulaChannel constructor; -1 is the constructor default.
        /// </summary>
        private int m_NodeId = -1;

        /// <summary>
        /// Created lazily by the ErrorInfos property; filled from the channel's error list each
        /// time the channel is created, reparsed or reports a change.
        /// </summary>
        private ErrorInfos m_ErrorInfos;

        /// <summary>
        /// Mainframe text line that holds this formula's storage text; -1 until the constructor
        /// sets it.
        /// </summary>
        private int m_LineNumber = -1;

        private RTFormulas m_Owner;

        private string m_strDescription = string.Empty;
        private string m_strName = string.Empty;
        private string m_strExpression = string.Empty;
        private string m_strError = string.Empty;
        private string m_strUnits = string.Empty;

        /// <summary>
        /// One rename subscription per variable token in the expression; rebuilt by
        /// HookRenameEvents and released by UnhookRenameEvents.
        /// </summary>
        private List<RTFSourceEntryRenameEvents> m_SourceEntryEvents;

        /// <summary>
        /// Set after any deployment attempt in DeployToMainframe, cleared when the mainframe nodes
        /// for FormulaID are deleted; only while it is set do the disposal paths call DeleteNodes.
        /// </summary>
        private bool m_bIsDeployed;
        /// <summary>
        /// This flag and the next four fields are pending requests gathered during an update batch;
        /// EndFormulaUpdate copies them into FormulaChanges for the owner and resets them, and the
        /// Request methods only set them when there is an owner.
        /// </summary>
        private bool m_bDeployNodes = false;
        private bool m_bUpdateChannel = false;
        private bool m_bDisposeFormula = false;
        /// <summary>
        /// Nesting depth of StartFormulaUpdate calls; only the 0-to-1 step opens the owner's batch
        /// and only the step back to 0 closes it, all under the lock object on the next line.
        /// </summary>
        private int m_NrOfFormulaUpdatesBusy = 0;
        private object m_NrOfFormulaUpdatesBusyLock = new object();
        private double? m_dScalarValue = null;
        /// <summary>
        /// True only inside Dispose(bool); together with m_bDisposed it makes UpdateChannel a
        /// no-op.
        /// </summary>
        private bool m_bDisposing = false;
        private bool m_bDisposed;

        /// <summary>
        /// Result type reported by the channel; UpdateChannel resets it to Unknown and the type
        /// decides which outputs, range edits and unit edits are allowed.
        /// </summary>
        private CtrlRTFormulaDBResultType m_ResultType = CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown;

        private bool m_PublishToEtherCAT = DEFAULT_FIELDBUSPUBLISHTYPE;
        /// <summary>
        /// Null means no object ID chosen; UpdateEtherCATProperties sends 0 in that case.
        /// </summary>
        private int? m_EtherCATOneBasedObjectID = null;

        private bool m_StorageEnabled = DEFAULT_STORAGE_ENABLED;

        /// <summary>
        /// Current colour, the colour Clear restores, and the colour used when the formula is an
        /// alias without a channel.
        /// </summary>
        private Color m_clrPrimaryColor = DEFAULT_COLOR;
        private Color m_clrPrimaryDefaultColor = DEFAULT_COLOR;
        private Color m_clrAliasSourcePrimaryColor = DEFAULT_COLOR;
        /// <summary>
        /// Input range sent to the mainframe, default -10 to 10; IFormula.SetFormulaProperties can
        /// set both from a span.
        /// </summary>
        private double m_UpperValue = 10.0;
        private double m_LowerValue = -10.0;
        private double m_RangeMultiplier = 1.0;
        private double m_RangeOffset = 0.0;

        private string m_FieldBusName = string.Empty;

        private bool m_PublishToCAN = false;
        /// <summary>
        /// CAN defaults that Clear restores; the nullable message ID and start bit are sent as 0
        /// while unset.
        /// </summary>
        private static int DEFAULT_CAN_BUS_ID = 0;
        private int m_CANBusID = DEFAULT_CAN_BUS_ID;
        private int? m_CANMessageID = null;
        private int? m_CANMessageStartBit = null;
        private static int DEFAULT_CAN_MESSAGE_NR_OF_BITS = 32;
        private int m_CANMessageNrOfBits = DEFAULT_CAN_MESSAGE_NR_OF_BITS;
        private static string DEFAULT_CAN_MESSAGE_SIGNAL_NAME = string.Empty;
        private string m_CANMessageSignalName = DEFAULT_CAN_MESSAGE_SIGNAL_NAME;
        private bool m_PublishToGENDAQAPI = false;
        private bool m_PublishToXCPonEthernet = false;

        /// <summary>
        /// Number formatting text sent as a common property; updated from the pool entry's data
        /// source when that entry reports a change.
        /// </summary>
        private string _numberFormatting = string.Empty;

        #endregion Fields

        #region Private properties

        /// <summary>
        /// Without an owner the formula counts as not idle, so nothing is written to the mainframe
        /// text lines and deployment is skipped.
        /// </summary>
        private bool IsIdle => Owner?.IsIdle ?? false;

        /// <summary>
        /// Checked by UpdateChannel so no channel work is requested during or after disposal.
        /// </summary>
        internal bool IsDisposedOrDisposing => (m_bDisposing || IsDisposed);

        /// <summary>
        /// Drops everything up to and including the first dot; "MF1.Power.Avg" gives "Power.Avg",
        /// and a null, empty or dot-free name is returned unchanged.
        /// </summary>
        private string RemoveMainframeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            if (!name.Contains('.'))
                return name;
            // The count of 2 keeps later dots in the second token, so only the first segment is
            // removed.
            string[] tokens = name.Split(new char[] { '.' }, 2);
            return tokens[1];
        }

        #endregion Private properties

        #endregion Private members

        #region Construction

        /// <summary>
        /// A formula built without an owner keeps the default red colour and FormulaID 0, and Clear
        /// is skipped, so its properties stay at their field defaults.
        /// </summary>
        internal RTFormula(RTFormulas Owner, int lineNumber, string prefix = PREFIX_RTFORMULAS, int nodeId = -1)
        {
            m_LineNumber = lineNumber;
            m_Owner = Owner;
            m_strNamePrefix = prefix;
            m_NodeId = nodeId;

            // Only owned formulas consume a default colour and a formula ID.
            if (Owner != null)
            {
                // Cycles six default colours by construction order: the seventh owned formula
                // (counter 6) gets 6 % 6 = 0, which is yellow again.
                switch (NUMBER_OF_FORMULAS % 6)
                {
                    case 0: m_clrPrimaryDefaultColor = Color.Yellow; break;
                    case 1: m_clrPrimaryDefaultColor = Color.Red; break;
                    case 2: m_clrPrimaryDefaultColor = Color.LightGreen; break;
                    case 3: m_clrPrimaryDefaultColor = Color.Cyan; break;
                    case 4: m_clrPrimaryDefaultColor = Color.Violet; break;
                    case 5: m_clrPrimaryDefaultColor = Color.White; break;
                    default: m_clrPrimaryDefaultColor = Color.Red; break;
                }

                m_clrPrimaryColor = m_clrPrimaryDefaultColor;
                // Incremented after the switch, so the first owned formula takes case 0.
                ++NUMBER_OF_FORMULAS;
                // The owner issues the ID; it keys every SetFormula* and DeleteNodes call to the
                // mainframe for this formula.
                FormulaID = Owner.GenerateFormulaID();
                // Resets all editable settings inside one update batch; with empty name and
                // expression nothing is stored on the line.
                Clear();
            }
        }

        /// <summary>
        /// FormulaChanged fires after name or expression handling and whenever the channel reports
        /// an error-status change; FormulaPropertiesChanged fires after output, range, colour or
        /// result-type changes.
        /// </summary>
        public event RTFormulaChangedEvent FormulaChanged;
        public event RTFormulaChangedEvent FormulaPropertiesChanged;
        /// <summary>
        /// Raised only by PerformSetScalarValue, after the mainframe has accepted the constant.
        /// </summary>
        internal event RTFormulaChangedEvent RTFormulaScalarValueChanged;

        #endregion Construction

        #region Data management

        #region Public properties

        /// <summary>
        /// Clear passes storeInMF = false, so this explicit store is what removes the formula's
        /// text line (only when idle and a mainframe exists).
        /// </summary>
        public void ClearAndStoreInMF()
        {
            Clear();
            StoreTextLineInMF();
        }

        /// <summary>
        /// Removes the text line unconditionally, unlike StoreTextLineInMF, which needs the owner
        /// to be idle.
        /// </summary>
        internal void ClearTextLineInMainframe()
        {
            if ((Owner == null) || (Owner.MainFrame == null))
                return;
            Owner.MainFrame.ClearTextLine(LineNumber);
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Resets name, expression and the unit, EtherCAT, storage, colour and CAN fields inside
        /// one batch. Range limits, scaling, field bus name, GENDAQAPI, XCP and number formatting
        /// keep their values, and the directly assigned fields send no mainframe update or
        /// PropertyChanged.
        /// </summary>
        public void Clear()
        {
            // Batching makes the channel disposal and deploy request from the two clears reach the
            // owner as one FormulaChanges.
            StartFormulaUpdate();

            m_strError = "";
            Description = "";
            // Clearing the name disposes the channel, deletes deployed nodes and drops the pool
            // entry before the expression is cleared.
            SetName("", false);
            SetFormula("", false, true);

            // Fields are set directly, bypassing the setters and their redeploy requests.
            m_strUnits = "";
            m_PublishToEtherCAT = DEFAULT_FIELDBUSPUBLISHTYPE;
            m_EtherCATOneBasedObjectID = null;
            m_StorageEnabled = DEFAULT_STORAGE_ENABLED;
            m_clrPrimaryColor = m_clrPrimaryDefaultColor;

            m_PublishToCAN = DEFAULT_FIELDBUSPUBLISHTYPE;
            m_CANBusID = DEFAULT_CAN_BUS_ID;
            m_CANMessageID = null;
            m_CANMessageStartBit = null;
            m_CANMessageNrOfBits = DEFAULT_CAN_MESSAGE_NR_OF_BITS;
            m_CANMessageSignalName = DEFAULT_CAN_MESSAGE_SIGNAL_NAME;

            EndFormulaUpdate();
        }

        #endregion Private methods

        #endregion Data management

        #region Public members

        /// <summary>
        /// A null value is stored as an empty string; the description is only serialized and
        /// checked by IsEmpty and is not sent to the mainframe.
        /// </summary>
        public string Description
        {
            get { return m_strDescription; }
            set
            {
                if (m_strDescription != value)
                {
                    // The comparison runs before null is mapped to "", so setting null on an empty
                    // description still raises PropertyChanged.
                    if (null != value)
                        m_strDescription = value;
                    else
                        m_strDescription = "";
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public int FormulaID { get; private set; }

        /// <summary>
        /// Moving a formula moves its stored text: the old line is cleared and the storage text is
        /// written to the new line. Without an owner and mainframe, or with an unchanged value, the
        /// setter leaves m_LineNumber as it is.
        /// </summary>
        public int LineNumber
        {
            get { return m_LineNumber; }
            set
            {
                int lineNumberCurrent = m_LineNumber;
                int lineNumberNew = value;

                // The change is applied only when a mainframe exists to carry the text to the new
                // line.
                if ((lineNumberNew != lineNumberCurrent) && (Owner != null) && (Owner.MainFrame != null))
                {
                    // An empty formula has no stored line, so nothing is cleared or written.
                    if (!NameAndExpressionEmpty())
                        Owner.MainFrame.ClearTextLine(lineNumberCurrent);

                    m_LineNumber = lineNumberNew;

                    // Checked again after the move; the same condition holds because only the line
                    // number changed.
                    if (!NameAndExpressionEmpty())
                    {
                        string strFormula = RTFormulaParser.GetFormulaStorageText(this);
                        Owner.MainFrame.SetTextLine(lineNumberNew, strFormula);
                    }

                    NotifyPropertyChanged("LineNumber");
                }
            }
        }

        /// <summary>
        /// Exposes the channel's node id, or -1 while there is no channel.
        /// </summary>
        public int ChannelID
        {
            get
            {
                if (m_FormulaChannel != null)
                    return m_FormulaChannel.NodeId;
                else
                    return -1;
            }
        }

        /// <summary>
        /// False while there is no channel; PrimaryColor uses this to switch to the alias source's
        /// colour.
        /// </summary>
        public bool IsAlias => m_FormulaChannel != null && m_FormulaChannel.IsAlias;

        public RTFormulas Owner
        {
            get { return m_Owner; }
            internal set
            {
                if (m_Owner != value)
                {
                    m_Owner = value;
                    NotifyPropertyChanged("Owner");
                }
            }
        }

        /// <summary>
        /// A formula without a channel contains no node.
        /// </summary>
        public bool ContainsNode(int nodeId)
        {
            if (m_FormulaChannel == null)
                return false;
            return m_FormulaChannel.ContainsNode(nodeId);
        }

        #region Formula Evaluation public methods

        internal string ErrorString
        {
            get
            {
                return m_strError;
            }
        }

        /// <summary>
        /// Never returns null; the first access creates an empty list.
        /// </summary>
        public ErrorInfos ErrorInfos
        {
            get
            {
                if (m_ErrorInfos == null)
                {
                    m_ErrorInfos = new ErrorInfos();
                }
                return m_ErrorInfos;
            }
        }


        /// <summary>
        /// Applies the name inside one update batch; the text line is stored only when the owner is
        /// idle. Events fire only when the final stored name differs, which can differ from the
        /// value passed because of trimming and validation.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set
            {
                var strCurrentName = m_strName;

                StartFormulaUpdate();
                // SetName may throw DuplicateNameException; the batch is then left open because
                // EndFormulaUpdate is not reached.
                SetName(value, IsIdle);
                EndFormulaUpdate();

                // Compares with the name captured before the batch, so a no-op assignment raises
                // neither event.
                if (strCurrentName != m_strName)
                {
                    NotifyPropertyChanged("Name");
                    FireFormulaPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Looks the name up through the owner's indexer; a free name or one held by this formula
        /// counts as unique, and without an owner every name is unique.
        /// </summary>
        internal bool IsUniqueName(string Name)
        {
            if (m_Owner == null)
                return true;
            RTFormula pFormulaCheck = m_Owner[Name];
            return (pFormulaCheck == null) || (pFormulaCheck == this);
        }

        /// <summary>
        /// Normalises the name (null to "", trimmed, made valid by the owner's sources) and then
        /// either takes it over or clears the formula's identity. FormulaChanged fires even when
        /// the name did not change.
        /// </summary>
        private void SetName(string value, bool storeInMF)
        {
            string strNewName = value;
            if (value == null)
                strNewName = "";
            // Whitespace on both ends is removed, so "  Speed " and "Speed" are the same name.
            strNewName = strNewName.Trim();

            if (strNewName.Length > 0)
            {
                // Validation only runs on a non-empty name, so an empty name always means "clear".
                MakeValidName(ref strNewName, RTFSourcesValidateName.RTFSourcesValidateName_DisplayName);
            }

            var strCurrentName = m_strName;
            if (strNewName != strCurrentName)
            {
                if (strNewName.Length > 0)
                {
                    // On a clash this formula keeps the requested name and the formula that held
                    // it is renamed to a free name derived by GetUniqueName.
                    if (!IsUniqueName(strNewName))
                    {
                        RTFormula pFormulaWithName = m_Owner[strNewName];
                        // Example: if "Temp01" is taken, GetUniqueName yields "Temp_02" (or the
                        // next free number), and the other formula is renamed to it.
                        string strUniqueName = GetUniqueName(Owner, strNewName);
                        // GetUniqueName returns the input unchanged only when the owner has no
                        // formula of that name.
                        if (string.Compare(strNewName, strUniqueName) != 0)
                        {
                            pFormulaWithName.Name = strUniqueName;
                        }
                        else
                        {
                            // Reached when the rename target could not be made different from the
                            // requested name.
                            throw new DuplicateNameException();
                        }
                    }
                    m_strName = strNewName;

                    // A first name requests channel creation; a later rename only pushes the
                    // properties, which carry the new name, to the mainframe.
                    if (string.IsNullOrEmpty(strCurrentName))
                    {
                        UpdateChannel();
                    }
                    else
                    {
                        UpdateProperties();
                    }

                    // The pool entry is re-fetched under the new data source name so number
                    // formatting follows the renamed source.
                    SetPoolEntry(PoolEntryEx.GetPoolEntry(((ISourceNamesProvider)this).DataSourceName));
                }
                else
                {
                    // An unnamed formula has no channel, errors or pool entry; the common
                    // properties are sent with the empty name before the channel goes.
                    m_strName = string.Empty;
                    UpdateCommonProperties();
                    // bEndOfUpdate = true so a deletion of deployed nodes also requests a
                    // redeploy.
                    DisposeChannel(true);

                    ErrorInfos.ClearErrors();
                    SetPoolEntry(null);
                }


                if (storeInMF)
                {
                    StoreTextLineInMF();
                }
            }

            // Fires after every call, renamed or not, so listeners refresh errors from the current
            // channel.
            FireFormulaChanged();
        }

        /// <summary>
        /// Unhooks and disposes the old entry before replacing it, so at most one entry is held and
        /// only the current one can change NumberFormatting.
        /// </summary>
        private void SetPoolEntry(PoolEntryEx poolEntry)
        {
            UnhookPoolEntry(_poolEntry);
            // The entry is disposed here, so an entry passed in becomes owned by this formula.
            _poolEntry?.Dispose();
            _poolEntry = poolEntry;
            HookPoolEntry(_poolEntry);
        }

        private void HookPoolEntry(PoolEntryEx poolEntry)
        {
            if (poolEntry == null)
                return;

            poolEntry.OnPropertiesChanged += OnPoolEntryPropertiesChanged;
        }

        private void UnhookPoolEntry(PoolEntryEx poolEntry)
        {
            if (poolEntry == null)
                return;

            poolEntry.OnPropertiesChanged -= OnPoolEntryPropertiesChanged;
        }

        /// <summary>
        /// A null entry sets NumberFormatting to null through the setter.
        /// </summary>
        private void OnPoolEntryPropertiesChanged(IPoolEntryEx poolEntry)
        {
            NumberFormatting = poolEntry?.DataSource.GetNumberFormatting();
        }

        /// <summary>
        /// Splits trailing digits from a name by scanning backwards. "Speed12" gives base "Speed",
        /// number 12, two digits; "Speed" gives itself, 0 and 0; "123" keeps "123" as base because
        /// no non-digit stops the scan, with number 123.
        /// </summary>
        private static void GetNameAndNumber(string strFullName, out string strBaseName, out int nSeqNumber, out int nDigits)
        {
            nSeqNumber = 0;
            strBaseName = strFullName;
            nDigits = 0;
            string numberPart = string.Empty;

            // Each trailing digit is prepended, so the digit string reads left to right.
            for (int i = strFullName.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(strFullName[i]))
                {
                    numberPart = strFullName[i].ToString() + numberPart;
                    ++nDigits;
                }
                else
                {
                    strBaseName = strFullName.Substring(0, i + 1);
                    break;
                }
            }
            int nValue;
            // A digit run too long for an int fails to parse and leaves the number at 0 while
            // nDigits still counts the digits.
            if (int.TryParse(numberPart, out nValue))
            {
                nSeqNumber = nValue;
            }
        }

        /// <summary>
        /// Builds a free name as base + "_" + counter, keeping the original digit count as zero
        /// padding. Example: "Temp01" taken gives base "Temp_", format "00", and tries "Temp_02",
        /// "Temp_03" until the owner has no formula of that name.
        /// </summary>
        private static string GetUniqueName(RTFormulas formulas, string strName)
        {
            string strUniqueName = strName;
            if (formulas[strUniqueName] == null)
                return strUniqueName;
            string strNewBaseName;
            int nCurSeqNumber;
            int nCurNrDigits;
            GetNameAndNumber(strUniqueName, out strNewBaseName, out nCurSeqNumber, out nCurNrDigits);

            // The underscore is added only once, so "Temp_5" continues as "Temp_6", not "Temp__6".
            if (!strNewBaseName.EndsWith("_"))
                strNewBaseName = strNewBaseName + "_";
            int nNextSeqNumber = nCurSeqNumber;
            string strZeroEnd = string.Empty;
            // Builds a custom numeric format of zeros; with no trailing digits the format is empty
            // and numbers print unpadded ("Speed" becomes "Speed_1").
            for (int i = 0; i < nCurNrDigits; i++)
                strZeroEnd += "0";
            // The first test is on the original name, which is known to be taken, so the counter
            // always moves at least once.
            while (formulas[strUniqueName] != null)
            {
                nNextSeqNumber++;
                strUniqueName = strNewBaseName + nNextSeqNumber.ToString(strZeroEnd);
            }
            return strUniqueName;
        }

        private void MakeValidName(ref string name, RTFSourcesValidateName flags)
        {
            if (Owner != null && Owner.Sources != null)
                Owner.Sources.MakeValidName(ref name, flags);
        }

        /// <summary>
        /// Writes the formula's storage text to its line only with an owner, a mainframe and an
        /// idle owner; an empty formula clears the line instead.
        /// </summary>
        protected virtual void StoreTextLineInMF()
        {
            if ((Owner == null) || (Owner.MainFrame == null))
                return;

            // While not idle, edits stay in memory and are not written to the line.
            if (!IsIdle)
                return;

            // A formula with neither name nor expression has no stored text, so its line is
            // cleared.
            if (NameAndExpressionEmpty())
            {
                Owner.MainFrame.ClearTextLine(LineNumber);
                return;
            }

            string strFormula = RTFormulaParser.GetFormulaStorageText(this);
            Owner.MainFrame.SetTextLine(LineNumber, strFormula);
        }

        /// <summary>
        /// True only when both name and expression are null or empty; a formula with just one of
        /// them is still stored.
        /// </summary>
        private bool NameAndExpressionEmpty()
        {
            if (String.IsNullOrEmpty(m_strName) && String.IsNullOrEmpty(m_strExpression))
                return true;
            return false;
        }

        #endregion Formula Evaluation public methods

        #region Constant formula methods

        /// <summary>
        /// This function sets the formula to return a given, constant value (a scalar) to make acquisition faster.
        /// 
        /// This function is useful, for example, for setting a formula to return a constant zero value if the formula turns out to be
        /// the ground source on a DAQ system. In this case, there is no point in updating the value of this formula of the formula editor
        /// every time an acquisition has been performed, since the value will never change as a result of it. Also, disabling such signals
        /// does not have any impact on the acquisition rate.
        /// </summary>
        /// <param name="scalarValue">The constant value to be set.</param>
        public void SetScalarValue(double scalarValue)
        {
            // Only records the value; the owner receives it as FormulaChanges.ScalarValue when the
            // batch ends. Without an owner the request is dropped.
            StartFormulaUpdate();
            RequestSetScalarValue(scalarValue);
            EndFormulaUpdate();
        }

        /// <summary>
        /// Sets the constant on the mainframe node and, only on success, replaces the expression
        /// text with the value's ToString() form, stores the line and raises the scalar and formula
        /// events.
        /// </summary>
        internal void PerformSetScalarValue(double scalarValue)
        {
            if (m_Owner == null)
                return;
            IRTFormulaDBWrapper mainFrame = m_Owner.MainFrame;
            if (mainFrame == null)
                return;
            // Uses ChannelID, which is -1 while no channel exists.
            CtrlRTFormulaDBResult status = mainFrame.RTFDBSetScalarNodeValue(ChannelID, scalarValue);
            if (status != CtrlRTFormulaDBResult.ok)
                return;
            // The field is set directly, so SetFormula is bypassed and no channel update, reparse
            // or rename hook happens.
            m_strExpression = scalarValue.ToString();
            StoreTextLineInMF();
            // The scalar event fires before FormulaChanged, so scalar listeners run first.
            FireRTFormulaScalarValueChanged();
            FireFormulaChanged();
        }

        #endregion Constant formula methods

        /// <summary>
        /// Applies the expression inside one batch and stores the line only when idle; events fire
        /// only if the trimmed stored expression changed.
        /// </summary>
        public string Expression
        {
            get { return m_strExpression; }
            set
            {
                var strCurrentFormula = m_strExpression;

                StartFormulaUpdate();
                // updateChannel = true: a non-empty change is passed on to the owner as a channel
                // update request rather than applied to the channel here.
                SetFormula(value, IsIdle, true);
                EndFormulaUpdate();

                if (m_strExpression != strCurrentFormula)
                {
                    NotifyPropertyChanged("Expression");
                    FireFormulaPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Stores the expression and then either removes the channel (empty expression), requests a
        /// delayed channel update, or, with updateChannel false, applies the expression straight to
        /// the existing channel. Nothing happens when the trimmed value equals the current one.
        /// </summary>
        private void SetFormula(string value, bool storeInMF, bool updateChannel = true)
        {
            string strNewFormula = value;
            if (null == strNewFormula)
                strNewFormula = "";
            // Only trailing whitespace is removed; leading spaces stay part of the expression.
            strNewFormula = strNewFormula.TrimEnd();

            if (strNewFormula != m_strExpression)
            {
                m_strExpression = strNewFormula;
                // An empty expression removes the channel and deployed nodes and clears errors
                // even though the name is kept.
                if (m_strExpression.Length == 0)
                {
                    DisposeChannel(true);

                    ErrorInfos.ClearErrors();
                }
                else if (updateChannel)
                {
                    // UpdateChannel also does nothing while the formula has no name, so an unnamed
                    // expression is only stored.
                    UpdateChannel();
                }
                else
                {
                    // Local copy of the channel field for the checks and calls that follow.
                    var channel = m_FormulaChannel;
                    if (channel != null)
                    {
                        // Passes false here, while PerformUpdateChannel passes true for the same
                        // call.
                        channel.SetExpression(m_strExpression, false);

                        // The result type is taken from the reparsed channel right away, so checks
                        // that depend on it see the new type before the next deployment.
                        m_ResultType = channel.GetResultType(channel.NodeId);

                        ErrorInfos.ClearErrors();
                        ErrorInfos.SetErrorsNoEvent(channel.ErrorInfos, true);
                        // The variable set may have changed, so rename subscriptions are rebuilt
                        // from the new expression.
                        HookRenameEvents();

                        // An expression that can no longer be deployed has its nodes removed at
                        // once and a redeploy requested from the owner.
                        if (!channel.CanDeployToMainframe())
                        {
                            if ((Owner != null) && (Owner.MainFrame != null) && m_bIsDeployed)
                            {
                                Owner.MainFrame.DeleteNodes(FormulaID);
                                m_bIsDeployed = false;
                                SendDeployNodes();
                            }
                        }
                    }

                    // Runs even without a channel and sends every property group to the mainframe.
                    UpdateProperties();
                }



                // The line is stored before FormulaChanged fires, so listeners see the persisted
                // state.
                if (storeInMF)
                    StoreTextLineInMF();
                FireFormulaChanged();
            }
        }

        /// <summary>
        /// Replaces all rename subscriptions with one per variable token in the current expression;
        /// each subscription calls VariableRenamed when that source is renamed.
        /// </summary>
        private void HookRenameEvents()
        {
            UnhookRenameEvents();

            // Unnamed formulas or ones without sources keep no subscriptions, as the old ones were
            // already released.
            if (m_strName.Length <= 0)
                return;

            if (Owner == null || Owner.Sources == null)
                return;

            // The expression is tokenised separately from the channel's own parse only to find
            // variable names.
            TokenList tokenList = new TokenList();
            tokenList.SetFormula(m_strExpression);

            foreach (var token in tokenList)
            {
                if (token is TokenVariableName variableName)
                {
                    if (m_SourceEntryEvents == null)
                        m_SourceEntryEvents = new List<RTFSourceEntryRenameEvents>();
                    // A variable that appears twice gets two subscriptions; each rename then
                    // rewrites the expression once per subscription.
                    RTFSourceEntryRenameEvents newEvent = new RTFSourceEntryRenameEvents(Owner.Sources, variableName);
                    newEvent.VariableRenamed += VariableRenamed;
                    m_SourceEntryEvents.Add(newEvent);
                }
            }
        }

        /// <summary>
        /// Opens the owner's update batch only on the outermost call; nested calls just raise the
        /// counter. Without an owner nothing is counted.
        /// </summary>
        private void StartFormulaUpdate()
        {
            if (Owner != null)
            {
                lock (m_NrOfFormulaUpdatesBusyLock)
                {
                    // Testing and incrementing under the same lock keeps two threads from both
                    // seeing 0 and opening the owner's batch twice.
                    if (m_NrOfFormulaUpdatesBusy == 0)
                        Owner.StartFormulaUpdate();
                    ++m_NrOfFormulaUpdatesBusy;
                }
            }
        }

        /// <summary>
        /// On the outermost close, packs the pending flags into FormulaChanges, resets them and
        /// calls Owner.EndFormulaUpdate. Inner closes return after decrementing.
        /// </summary>
        private void EndFormulaUpdate()
        {
            if (Owner != null)
            {

                lock (m_NrOfFormulaUpdatesBusyLock)
                {
                    // When the counter is already 0 the code still falls through and hands the
                    // pending flags to the owner.
                    if (m_NrOfFormulaUpdatesBusy > 0)
                    {
                        --m_NrOfFormulaUpdatesBusy;
                        if (m_NrOfFormulaUpdatesBusy > 0)
                        {
                            return;
                        }
                    }
                }

                // The flags are read and cleared outside the lock.
                FormulaChanges changes = new FormulaChanges(this, m_bUpdateChannel, m_dScalarValue, m_bDisposeFormula);
                var deployNodes = m_bDeployNodes;
                // Resetting before the owner call means requests made while the owner processes
                // this batch go into the next batch.
                m_bDeployNodes = false;
                m_bUpdateChannel = false;
                m_dScalarValue = null;
                m_bDisposeFormula = false;
                Owner.EndFormulaUpdate(deployNodes, changes);
            }
        }

        /// <summary>
        /// Marks that the owner should redeploy nodes when the batch ends; only meaningful inside a
        /// Start/End pair.
        /// </summary>
        private void SendDeployNodes()
        {
            if (Owner != null)
            {
                m_bDeployNodes = true;
            }
        }

        /// <summary>
        /// Sets the flag that FormulaChanges carries as UpdateChannel; the channel itself is not
        /// touched here.
        /// </summary>
        private void RequestDelayedUpdateChannel()
        {
            if (Owner != null)
            {
                m_bUpdateChannel = true;
            }
        }

        /// <summary>
        /// Releases the pool entry and the channel object immediately, but leaves the owner to act
        /// on the formula itself through the DisposeFormula flag.
        /// </summary>
        private void RequestDelayedDispose()
        {
            // Mainframe nodes are not deleted here; DisposeFormulaChannel only drops the local
            // channel.
            SetPoolEntry(null);
            DisposeFormulaChannel();
            if (Owner != null)
            {
                m_bDisposeFormula = true;
            }
        }

        /// <summary>
        /// The value is only kept for the owner; the mainframe is updated later through
        /// PerformSetScalarValue.
        /// </summary>
        private void RequestSetScalarValue(double scalarValue)
        {
            if (Owner != null)
            {
                m_dScalarValue = scalarValue;
            }
        }

        /// <summary>
        /// Drops the channel and, unless bDisconnect is set, deletes the deployed mainframe nodes;
        /// bEndOfUpdate additionally requests a redeploy after a deletion.
        /// </summary>
        private void DisposeChannel(bool bEndOfUpdate, bool bDisconnect = false)
        {
            DisposeFormulaChannel();

            if (!bDisconnect)
            {
                if ((Owner != null) && (Owner.MainFrame != null) && (m_bIsDeployed))
                {
                    // A failed deletion marks the owner out of sync, but the formula still counts
                    // as undeployed afterwards.
                    if (Owner.MainFrame.DeleteNodes(FormulaID) != CtrlRTFormulaDBResult.ok)
                    {
                        if (Owner != null)
                            Owner.OutOfSync = true;
                    }
                    // Cleared regardless of the result, so a later disposal does not try to delete
                    // the same nodes again.
                    m_bIsDeployed = false;

                    if (bEndOfUpdate)
                        SendDeployNodes();
                }
            }
        }

        /// <summary>
        /// Disposes the channel first and then detaches this formula's handlers and rename
        /// subscriptions, leaving the field null.
        /// </summary>
        private void DisposeFormulaChannel()
        {
            ((IDisposable)m_FormulaChannel)?.Dispose();

            if (m_FormulaChannel != null)
            {
                UnhookRenameEvents();
                // Detaching stops the disposed channel from raising FormulaChanged or a channel
                // update request on this formula.
                m_FormulaChannel.RTFormulaChannelErrorStatusChanged -= FireFormulaChanged;
                m_FormulaChannel.SourceChanged -= OnSourceChanged;
                m_FormulaChannel = null;
            }
        }

        #endregion Public members

        #region Edit Capability methods

        #region Static capabilities registration methods

        /// <summary>
        /// Adds an updater for one capability, creating that capability's list on first use.
        /// </summary>
        public static void RegisterCapabilitiesUpdater(RTFormulaCapabilities SettingItem,
            ICapabilitiesUpdater<RTFormulaCapabilities> CapabilitiesUpdater)
        {
            // The dictionary is updated before the change event fires, so listeners already see
            // the new updater.
            if (!s_dicUpdaters.ContainsKey(SettingItem))
                s_dicUpdaters.Add(SettingItem, new List<ICapabilitiesUpdater<RTFormulaCapabilities>>() { CapabilitiesUpdater });
            else
                s_dicUpdaters[SettingItem].Add(CapabilitiesUpdater);

            // The user can register updaters in the OnLoaded events in derived RTFormula classes
            //  and then the OnCapabilityUpdaterCollectionChanged event will run too early
            //  if this.s_lstCapUpdaters.Add() was called first, so we do s_dicUpdaters.Add() first.
            CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        /// <summary>
        /// Removes one occurrence of the updater and drops the capability's list once it is empty;
        /// the change event fires only if something was removed.
        /// </summary>
        public static void UnregisterCapabilitiesUpdater(RTFormulaCapabilities SettingItem,
            ICapabilitiesUpdater<RTFormulaCapabilities> CapabilitiesUpdater)
        {
            if (s_dicUpdaters.ContainsKey(SettingItem))
            {
                var bModified = s_dicUpdaters[SettingItem].Remove(CapabilitiesUpdater);
                // A list can already be empty when its only updater was not found, and it is still
                // removed here.
                if (s_dicUpdaters[SettingItem].Count <= 0)
                    bModified |= s_dicUpdaters.Remove(SettingItem);
                if (bModified)
                    CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
            }
        }

        /// <summary>
        /// Registers an updater for all capabilities; duplicates are ignored and raise no event.
        /// </summary>
        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<RTFormulaCapabilities> CapabilitiesUpdater)
        {
            if (!s_lstCapsUpdaters.Contains(CapabilitiesUpdater))
            {
                s_lstCapsUpdaters.Add(CapabilitiesUpdater);
                CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
            }
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<RTFormulaCapabilities> CapabilitiesUpdater)
        {
            bool bModified = s_lstCapsUpdaters.Remove(CapabilitiesUpdater);
            if (bModified)
                CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        /// <summary>
        /// Runs the capability-specific updaters first and the global ones second, each receiving
        /// the result of the previous one.
        /// </summary>
        private Capabilities UpdateCapabilitiesUpdater(RTFormulaCapabilities Item, Capabilities args)
        {
            if (s_dicUpdaters.ContainsKey(Item))
            {
                List<ICapabilitiesUpdater<RTFormulaCapabilities>> itemUpdaters = s_dicUpdaters[Item];
                args = UpdateCapabilitiesUpdater(Item, args, itemUpdaters);
            }
            // Global updaters run even when no specific list exists for the item.
            args = UpdateCapabilitiesUpdater(Item, args, s_lstCapsUpdaters);
            return args;
        }

        /// <summary>
        /// Each updater may modify args through ref; later updaters see the earlier changes. A null
        /// list returns args unchanged.
        /// </summary>
        private Capabilities UpdateCapabilitiesUpdater(RTFormulaCapabilities Item, Capabilities args,
            List<ICapabilitiesUpdater<RTFormulaCapabilities>> list)
        {
            if (list == null)
                return args;

            foreach (ICapabilitiesUpdater<RTFormulaCapabilities> updater in list)
                updater.Update(Item, this, ref args);
            return args;
        }

        #endregion Static capabilities registration methods

        #region Common capabilities methods

        /// <summary>
        /// Reports how a setting may be edited: a built-in description per capability, downgraded
        /// while acquisition runs or storage is active, then passed through the registered
        /// updaters. Capabilities not handled in the switch stay NotSupported unless an updater
        /// changes them.
        /// </summary>
        public Capabilities GetCapabilities(RTFormulaCapabilities capability)
        {
            // Capabilities is assigned by value and then modified field by field; cases that set
            // nothing leave it at NotSupported.
            Capabilities args = Capabilities.NotSupported;

            switch (capability)
            {
                case RTFormulaCapabilities.RTFormulaCapabilities_Name:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_Expression:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_Units:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_FormulaResultType:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_RealTime;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToEtherCAT:
                    // EtherCAT publishing is only offered when the owner reports an EtherCAT card;
                    // otherwise the setting stays NotSupported.
                    if (Owner.EtherCATCardAvailable())
                        args = Capabilities.BoolSelectableWhenIdle;   // This is switchable only when idle. Not in AnR.
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_StorageEnabled:
                    args = Capabilities.BoolSelectableWhenIdle;   // This is switchable only when idle and not in AnR or simulation.
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_PrimaryColor:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Int;
                    args.EntryType = CtrlEntryType.CtrlEntryType_Value;
                    args.LowerBound = int.MinValue;
                    args.UpperBound = int.MaxValue;
                    args.StepSize = 1;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_UpperValue:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Float;
                    args.EntryType = CtrlEntryType.CtrlEntryType_Value;
                    args.LowerBound = double.MinValue;
                    args.UpperBound = double.MaxValue;
                    args.StepSize = 1;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_LowerValue:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Float;
                    args.EntryType = CtrlEntryType.CtrlEntryType_Value;
                    args.LowerBound = double.MinValue;
                    args.UpperBound = double.MaxValue;
                    args.StepSize = 1;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_RangeMultiplier:
                case RTFormulaCapabilities.RTFormulaCapabilities_RangeOffset:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Float;
                    args.EntryType = CtrlEntryType.CtrlEntryType_Value;
                    args.LowerBound = double.MinValue;
                    args.UpperBound = double.MaxValue;
                    args.StepSize = 1;
                    break;
                case RTFormulaCapabilities.RTFormulaCapabilities_EtherCATOneBasedObjectID:
                    // The object ID is editable only with both a mainframe and an EtherCAT card;
                    // the upper bound depends on the mainframe's field bus configuration mode.
                    CtrlMainFrame mainFrame = RTFormulasManager.Instance.GetMainframe(m_Owner);
                    if ((mainFrame != null) && Owner.EtherCATCardAvailable())
                    {
                        args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                        args.SettingsType = CtrlSettingType.CtrlSettingType_Int;
                        args.EntryType = CtrlEntryType.CtrlEntryType_SelectAndValue;
                        args.LowerBound = 1.0;
                        args.UpperBound = RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(mainFrame.FieldBusConfigurationMode);
                        args.StepSize = 1.0;
                    }
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_LatencyPenalty:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_RealTime;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Float;
                    args.LowerBound = double.MinValue;
                    args.UpperBound = double.MaxValue;
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToCANBus:
                    if (Owner.CANOutAdapterAvailable())
                        args = Capabilities.BoolSelectableWhenIdle;   // This is switchable only when idle. Not in AnR.
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToGENDAQAPI:
                    if (Owner.GENDAQAPIPresent())
                        args = Capabilities.BoolSelectableWhenIdle;   // This is switchable only when idle. Not in AnR.
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToXCPonEthernet:
                    if (Owner.XCPonEthernetPresent())
                        args = Capabilities.BoolSelectableWhenIdle;   // This is switchable only when idle. Not in AnR.
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageID:
                    // The CAN message ID limits come from the CAN mode of the mainframe's CAN
                    // output adapter; without that adapter the setting stays NotSupported.
                    CtrlNonAcqModule canOutAdapter = RTFormulasManager.Instance.GetMainframe(m_Owner)?.CANOutAdapter;
                    if ((canOutAdapter != null) && Owner.CANOutAdapterAvailable())
                    {
                        args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                        args.SettingsType = CtrlSettingType.CtrlSettingType_Int;
                        args.EntryType = CtrlEntryType.CtrlEntryType_SelectAndValue;
                        args.LowerBound = 1.0;
                        args.UpperBound = RTFormulaDBWrapper.GetMaxCANMessageID(canOutAdapter.CANOutCANMode);
                        args.StepSize = 1.0;
                    }
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageStartBit:
                    CtrlNonAcqModule canOutMessageStartBit = RTFormulasManager.Instance.GetMainframe(m_Owner)?.CANOutAdapter;
                    if ((canOutMessageStartBit != null) && Owner.CANOutAdapterAvailable())
                    {
                        args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage;
                        args.SettingsType = CtrlSettingType.CtrlSettingType_Int;
                        // The start bit is chosen from a list whose items and enabled flags both
                        // depend on the adapter's CAN mode.
                        args.EntryType = CtrlEntryType.CtrlEntryType_SelectOnly;
                        args.LowerBound = 0;
                        args.UpperBound = RTFormulaDBWrapper.GetMaxCANMessageStartBit(canOutMessageStartBit.CANOutCANMode);
                        args.ValueListItems = RTFormulaDBWrapper.GetCANMessageStartBitItems(canOutMessageStartBit.CANOutCANMode).ToArray();
                        args.ValueListItemsEnabled = RTFormulaDBWrapper.GetCANMessageStartBitItemsEnabled(canOutMessageStartBit.CANOutCANMode);
                    }
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_NumberFormatting:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_FieldBusName:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 64;
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_ResourceUsage:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_RealTime;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_String;
                    args.LowerBound = 1;
                    args.UpperBound = 254;
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_SyncStorageLoad:
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_RealTime;
                    args.SettingsType = CtrlSettingType.CtrlSettingType_Float;
                    args.LowerBound = double.MinValue;
                    args.UpperBound = double.MaxValue;
                    break;

                case RTFormulaCapabilities.RTFormulaCapabilities_CANBusID:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageNrOfBits:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageSignalName:
                    // Not used. Handled by local Get/Set methods.
                    break;
            }


            // For FMP groups where formulas are editable, and storage/recording is active,
            //  if currently in AnR, then don't allow SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage
            //  so that editing is only allowed in the Real-Time Capability (and whatever other capabilities it has).
            if ((EngineHelper.Groups.GroupAll != null) && (args.SettingUsage == CtrlSettingUsage.CtrlSettingUsage_Idle_RealTime_Storage))
            {
                if (!EngineHelper.Groups.GroupAll.AcquisitionIdle || EngineHelper.Groups.GroupAll.StorageActive)
                    args.SettingUsage = CtrlSettingUsage.CtrlSettingUsage_RealTime;
            }

            // Updaters see the capability after the downgrade, so they can still widen or narrow
            // it.
            args = UpdateCapabilitiesUpdater(capability, args);
            return args;
        }

        #endregion Common capabilities methods

        #endregion Edit Capability methods

        #region Channel methods

        /// <summary>
        /// Creates and subscribes a new channel; without an owner and mainframe it returns null and
        /// leaves the field unchanged.
        /// </summary>
        private RTFormulaChannel CreateChannel()
        {
            if (Owner == null || Owner.MainFrame == null)
                return null;

            m_FormulaChannel = new RTFormulaChannel(Owner.MainFrame, Owner.Sources, this, m_NodeId);
            m_FormulaChannel.RTFormulaChannelErrorStatusChanged += FireFormulaChanged;
            m_FormulaChannel.SourceChanged += OnSourceChanged;
            return m_FormulaChannel;
        }

        /// <summary>
        /// Requests a delayed channel update from the owner for a named formula, resetting the
        /// result type to Unknown until the channel reports again.
        /// </summary>
        private void UpdateChannel()
        {
            if ((Owner == null) || (Owner.MainFrame == null))
                return;

            // Disposal in progress or finished blocks new channel requests.
            if (IsDisposedOrDisposing)
            {
                return;
            }

            if (!String.IsNullOrEmpty(Name))
            {
                StartFormulaUpdate();
                // The field is set directly, bypassing the ResultType setter and its publish
                // checks and events.
                m_ResultType = CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown;
                RequestDelayedUpdateChannel();
                EndFormulaUpdate();
            }
        }

        /// <summary>
        /// Performs the channel work: creates the channel for a named formula, or reparses it when
        /// the expression differs from the parsed one, and then deploys and pushes properties.
        /// Returns true when deployed nodes were deleted because the new expression cannot be
        /// deployed, or when DeployToMainframe succeeds.
        /// </summary>
        internal bool PerformUpdateChannel()
        {
            bool bDisposeChannel = false;

            var channel = m_FormulaChannel;
            string strName = Name;
            string strCurrentExpression = Expression;
            if (!String.IsNullOrEmpty(strName))
            {
                // A new channel gets its rename hooks and a fresh error list; it is then deployed
                // below.
                if (channel == null)
                {
                    CreateChannel();
                    HookRenameEvents();
                    channel = m_FormulaChannel;
                    if (channel != null)
                    {
                        ErrorInfos.ClearErrors();
                        ErrorInfos.SetErrorsNoEvent(channel.ErrorInfos, true);
                    }
                }
                else if (!String.Equals(channel.ParsedExpression, strCurrentExpression))
                {
                    // Only reparses when the channel's parsed text differs, so repeated requests
                    // with the same expression skip this step.
                    channel.SetExpression(m_strExpression, true);

                    ErrorInfos.ClearErrors();
                    ErrorInfos.SetErrorsNoEvent(channel.ErrorInfos, true);
                    HookRenameEvents();

                    if (!channel.CanDeployToMainframe())
                    {
                        // Records that nodes existed and had to go, which becomes part of the
                        // return value.
                        bDisposeChannel = m_bIsDeployed;
                        if ((Owner != null) && (Owner.MainFrame != null) && m_bIsDeployed)
                        {
                            Owner.MainFrame.DeleteNodes(FormulaID);
                            m_bIsDeployed = false;
                        }
                        FireFormulaPropertiesChanged();
                    }
                }
            }

            // Deployment is tried for any existing channel with a non-empty expression, new or
            // reparsed or unchanged.
            if (channel != null)
            {
                if (!String.IsNullOrEmpty(strCurrentExpression))
                    bDisposeChannel |= DeployToMainframe();
            }

            // The source settings and all property groups are sent to the mainframe after
            // deployment.
            if (!String.IsNullOrEmpty(strName))
            {
                UpdateSourceProperties();
                UpdateProperties();
            }

            // Example: a deployed formula whose new expression cannot be deployed returns true
            // from the deletion branch even though DeployToMainframe then returns false.
            return bDisposeChannel;
        }

        /// <summary>
        /// Deploys the channel when the owner is idle and the channel allows it; returns true only
        /// on an ok status. No channel, a non-deployable channel or a non-idle owner give false.
        /// </summary>
        internal bool DeployToMainframe()
        {
            // Deployment is never attempted during acquisition.
            if (!IsIdle)
                return false;
            CtrlRTFormulaDBResult status = CtrlRTFormulaDBResult.RTFormulaDBResult_Error;
            var channel = m_FormulaChannel;
            if (channel != null)
            {
                // Without this check the status stays at Error, so the method reports failure.
                if (channel.CanDeployToMainframe())
                {
                    status = channel.DeployToMainframe();
                    if (status != CtrlRTFormulaDBResult.ok)
                    {
                        // A failed deployment is recorded on the channel as the returned status
                        // with zero loads and an Unknown result type.
                        SetNodeDeploymentStatus(ChannelID, status, 0, 0, 0, 0,
                            CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown);
                        if (Owner != null)
                            Owner.OutOfSync = true;
                    }
                    // Set after any attempt, successful or not, so later cleanup deletes the nodes
                    // for this FormulaID.
                    m_bIsDeployed = true;
                }
            }
            return (status == CtrlRTFormulaDBResult.ok);
        }

        #endregion Channel methods

        #region Common   methods

        /// <summary>
        /// Prefixed name of the formula, for example "RTFormulas.Power"; null while the formula has
        /// no name.
        /// </summary>
        public string ChannelEntryName
        {
            get
            {
                return GetEntryName(m_strName);
            }
        }

        /// <summary>
        /// Concatenates prefix and name with no separator, so the prefix must end with its own dot.
        /// </summary>
        private string GetEntryName(string strChannelName)
        {
            if (string.IsNullOrEmpty(strChannelName))
                return null;
            return String.Format("{0}{1}", m_strNamePrefix, strChannelName);
        }

        #endregion Common methods

        #region RenameEventHandler Setup methods

        /// <summary>
        /// Unsubscribes and disposes every rename subscription and forgets the list; safe to call
        /// when there is none.
        /// </summary>
        private void UnhookRenameEvents()
        {
            if (m_SourceEntryEvents == null)
                return;

            foreach (RTFSourceEntryRenameEvents renameEvents in m_SourceEntryEvents)
            {
                renameEvents.VariableRenamed -= VariableRenamed;
                renameEvents.Dispose();
            }
            m_SourceEntryEvents = null;
        }

        /// <summary>
        /// Replaces whole-word occurrences of oldName in the expression and applies the result
        /// without a delayed channel update. Example: "a+ab*a_1+a" renaming "a" to "b" gives
        /// "b+ab*a_1+b"; "ab" and "a_1" stay because a letter, digit or underscore touches the
        /// match.
        /// </summary>
        private void VariableRenamed(string oldName, string newName)
        {
            string strUpdatedFormula = m_strExpression;

            int nStart = 0;
            // IndexOf(string, int) compares with the current culture; each search resumes after
            // the last match or replacement so the replacement text is not scanned again.
            int index = strUpdatedFormula.IndexOf(oldName, nStart);
            while (index >= 0)
            {
                bool bFollowsVar = false;
                bool bPreceedsVar = false;

                if (index > 0)
                    bFollowsVar = IsLetterOrDigit(strUpdatedFormula[index - 1]);
                if (index + oldName.Length < strUpdatedFormula.Length)
                    bPreceedsVar = IsLetterOrDigit(strUpdatedFormula[index + oldName.Length]);
                // A match counts only when neither neighbour is a letter, digit or underscore; the
                // string start and end count as boundaries.
                if (!bFollowsVar && !bPreceedsVar)
                {
                    strUpdatedFormula = strUpdatedFormula.Remove(index, oldName.Length);
                    strUpdatedFormula = strUpdatedFormula.Insert(index, newName);
                    // Skips past the inserted name, so renaming "a" to "aa" does not loop on its
                    // own output.
                    nStart = index + newName.Length;
                }
                else
                {
                    // A rejected match moves the start past it, so the next search finds later
                    // occurrences.
                    nStart = index + oldName.Length;
                }
                index = strUpdatedFormula.IndexOf(oldName, nStart);
            }

            var formula = strUpdatedFormula;

            StartFormulaUpdate();
            // updateChannel = false applies the new text directly to the existing channel;
            // storeInMF = true still only writes when the owner is idle.
            SetFormula(formula, true, false);
            EndFormulaUpdate();
        }

        /// <summary>
        /// Treats underscore as part of an identifier, unlike char.IsLetterOrDigit alone.
        /// </summary>
        private static bool IsLetterOrDigit(char c)
        {
            return ((char.IsLetterOrDigit(c)) || (c == '_'));
        }

        #endregion RenameEventHandler Setup methods

        #region Formula evaluation updates

        /// <summary>
        /// Passes a node's deployment result to the channel, copies the channel's result type into
        /// ResultType and raises FormulaPropertiesChanged when the channel reported a change;
        /// without a channel nothing happens.
        /// </summary>
        internal void SetNodeDeploymentStatus(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType)
        {
            bool bChanged = false;
            var channel = m_FormulaChannel;

            if (channel != null)
            {
                CtrlRTFormulaDBResultType oldResultType = channel.GetResultType(channel.NodeId);
                bChanged = channel.SetNodeDeploymentStatus(nodeId, status, latencyPenalty, deploymentLocation, cpuLoad, syncStorageLoad, resultType);
                CtrlRTFormulaDBResultType newResultType = channel.GetResultType(channel.NodeId);
                // Assigning through the setter applies the publish rules tied to the result type.
                ResultType = newResultType;
                // When the channel's result type changed, the explicit event is suppressed; the
                // ResultType setter raises it itself whenever the value differs from the stored
                // type.
                if (newResultType != oldResultType)
                    bChanged = false;
            }

            if (bChanged)
                FireFormulaPropertiesChanged();
        }

        /// <summary>
        /// Forwards to the channel; without a channel the notification is dropped.
        /// </summary>
        public void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            if (m_FormulaChannel != null)
            {
                m_FormulaChannel.DeploymentFinished(reason, status);
            }
        }

        internal void FunctionParametersChanged()
        {
            if (m_FormulaChannel != null)
            {
                m_FormulaChannel.FunctionParametersChanged();
            }
        }

        /// <summary>
        /// A changed source first refreshes listeners and then requests a channel update, which is
        /// ignored for an unnamed or disposing formula.
        /// </summary>
        private void OnSourceChanged()
        {
            FireFormulaChanged();
            UpdateChannel();
        }

        /// <summary>
        /// Copies the channel's errors (with change events, unlike the other copies, which use
        /// SetErrorsNoEvent) and raises FormulaChanged. Also subscribed to the channel's
        /// error-status event.
        /// </summary>
        private void FireFormulaChanged()
        {
            if (m_FormulaChannel != null)
            {
                // Without a channel the previous errors stay in place.
                ErrorInfos.ClearErrors();
                ErrorInfos.SetErrors(m_FormulaChannel.ErrorInfos);
            }
            if (FormulaChanged != null)
                FormulaChanged(this);
        }

        internal void FireFormulaPropertiesChanged()
        {
            if (FormulaPropertiesChanged != null)
                FormulaPropertiesChanged(this);
        }

        private void FireRTFormulaScalarValueChanged()
        {
            if (RTFormulaScalarValueChanged != null)
                RTFormulaScalarValueChanged(this);
        }

        #endregion Formula evaluation updates

        #region State query methods

        /// <summary>
        /// Empty means no description, name or expression; units, colour and output settings are
        /// not considered.
        /// </summary>
        public bool IsEmpty()
        {
            if (!String.IsNullOrEmpty(m_strDescription))
                return false;
            if (!String.IsNullOrEmpty(m_strName))
                return false;
            if (!String.IsNullOrEmpty(m_strExpression))
                return false;
            return true;
        }

        /// <summary>
        /// Only the name decides; an unnamed formula with an expression is still disabled.
        /// </summary>
        public bool IsEnabled()
        {
            if (String.IsNullOrEmpty(m_strName))
                return false;
            return true;
        }

        /// <summary>
        /// Set only by Dispose(bool), after the channel and pool entry have been released.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_bDisposed;
            }
            private set
            {
                if (m_bDisposed != value)
                {
                    m_bDisposed = value;
                    NotifyPropertyChanged("IsDisposed");
                }
            }
        }

        #endregion State query methods

        #region IDisposable Members

        /// <summary>
        /// Deferred disposal: the pool entry and the channel object are released now and the owner
        /// gets the DisposeFormula flag at the end of the batch; IsDisposed stays false here.
        /// </summary>
        public virtual void Dispose()
        {
            StartFormulaUpdate();
            // Without an owner the dispose flag is not set, so only the local release happens.
            RequestDelayedDispose();
            EndFormulaUpdate();
        }

        /// <summary>
        /// Immediate disposal: clears the name on the mainframe, removes the channel (deleting
        /// nodes unless bDisconnect), drops the pool entry and marks the formula disposed.
        /// </summary>
        internal void Dispose(bool bDisconnect)
        {
            // Blocks UpdateChannel for the duration of the teardown.
            m_bDisposing = true;
            UnhookRenameEvents();
            StartFormulaUpdate();
            // The name is cleared directly rather than through SetName, so no uniqueness checks,
            // line storage or FormulaChanged happen.
            if (!String.IsNullOrEmpty(m_strName))
            {
                m_strName = string.Empty;
                UpdateCommonProperties();
            }
            // bDisconnect = true skips the DeleteNodes call and the redeploy request; the local
            // channel is still dropped.
            DisposeChannel(true, bDisconnect);
            SetPoolEntry(null);
            EndFormulaUpdate();
            m_bDisposing = false;
            // Set only after the batch is closed, so the owner has received the final
            // FormulaChanges first.
            IsDisposed = true;
        }

        #endregion IDisposable Members

        #region Serialization Members

        /// <summary>
        /// Rebuilds a formula from serialized values through the public setters, each falling back
        /// to the current value when a key is missing. This constructor does not run the owner
        /// constructor, so Owner is null, FormulaID is 0 and the default colour is red.
        /// </summary>
        private RTFormula(SerializationInfo info, StreamingContext context)
        {
            // Owner is null here, so IsIdle is false and neither name nor expression is written to
            // a text line; UpdateChannel returns at once.
            Name = info.GetValue<string>("Name", m_strName);
            Expression = info.GetValue<string>("Formula", m_strExpression);
            Units = info.GetValue<string>("Units", m_strUnits);
            ResultType = info.GetValue("ResultType", m_ResultType);
            Description = info.GetValue<string>("Description", m_strDescription);
            PrimaryColor = info.GetValue("PrimaryColor", PrimaryColor);

            // "PublishToFieldBus" is read first and then overridden by "PublishToEtherCAT" when
            // that key is present.
            PublishToEtherCAT = info.GetValue<bool>("PublishToFieldBus", PublishToEtherCAT);
            PublishToEtherCAT = info.GetValue<bool>("PublishToEtherCAT", PublishToEtherCAT);
            EtherCATOneBasedObjectID = info.GetValue<int?>("EtherCATOneBasedObjectID", EtherCATOneBasedObjectID);
            if (!EtherCATOneBasedObjectID.HasValue)
            {
                // Backwards compatibility
                int? cardChannelIndex = info.GetValue<int?>("EtherCATIndex", null);
                if (cardChannelIndex.HasValue)
                {
                    // An old channel index is mapped to an object ID by adding 3, so index 2
                    // becomes ID 5.
                    EtherCATOneBasedObjectID = cardChannelIndex.Value + 3;
                }
            }

            StorageEnabled = info.GetValue<bool>("StorageEnabled", StorageEnabled);
            UpperValue = info.GetValue<double>("UpperValue", UpperValue);
            LowerValue = info.GetValue<double>("LowerValue", LowerValue);
            RangeMultiplier = info.GetValue<double>("RangeMultiplier", RangeMultiplier);
            RangeOffset = info.GetValue<double>("RangeOffset", RangeOffset);

            PublishToCAN = info.GetValue("PublishToCAN", PublishToCAN);
            CANBusID = info.GetValue("CANBusID", CANBusID);
            CANMessageID = info.GetValue<int?>("CANMessageID", CANMessageID);
            CANMessageStartBit = info.GetValue<int?>("CANMessageStartBit", CANMessageStartBit);
            CANMessageNrOfBits = info.GetValue("CANMessageNrOfBits", CANMessageNrOfBits);
            CANMessageSignalName = info.GetValue("CANMessageSignalName", CANMessageSignalName);
            PublishToGENDAQAPI = info.GetValue("PublishToGENDAQAPI", PublishToGENDAQAPI);
            PublishToXCPonEthernet = info.GetValue("PublishToXCPonEthernet", PublishToXCPonEthernet);

            NumberFormatting = info.GetValue("NumberFormatting", NumberFormatting);
            FieldBusName = info.GetValue("FieldBusName", FieldBusName);

            if (m_FormulaChannel != null)
            {
                FireFormulaChanged();
                FireFormulaPropertiesChanged();
                UpdateChannel();
            }
        }

        /// <summary>
        /// Writes every setting under the keys the serialization constructor reads; null or empty
        /// strings are written as "" so reading always yields a string.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The expression is written under "Formula", not "Expression", to match the
            // constructor.
            if (!String.IsNullOrEmpty(m_strName))
                info.AddValue("Name", m_strName);
            else
                info.AddValue("Name", "");
            if (!String.IsNullOrEmpty(m_strExpression))
                info.AddValue("Formula", m_strExpression);
            else
                info.AddValue("Formula", "");
            if (!String.IsNullOrEmpty(m_strUnits))
                info.AddValue("Units", m_strUnits);
            else
                info.AddValue("Units", "");
            // The result type is stored, but restoring it through the internal setter can switch
            // publish flags off if the owner disallows them.
            info.AddValue("ResultType", ResultType);
            if (!String.IsNullOrEmpty(m_strDescription))
                info.AddValue("Description", m_strDescription);
            else
                info.AddValue("Description", "");
            info.AddValue("PrimaryColor", PrimaryColor);

            info.AddValue("PublishToEtherCAT", PublishToEtherCAT);
            info.AddValue("EtherCATOneBasedObjectID", EtherCATOneBasedObjectID);

            info.AddValue("StorageEnabled", StorageEnabled);

            info.AddValue("UpperValue", UpperValue);
            info.AddValue("LowerValue", LowerValue);

            info.AddValue("RangeMultiplier", RangeMultiplier);
            info.AddValue("RangeOffset", RangeOffset);

            info.AddValue("PublishToCAN", PublishToCAN);
            info.AddValue("CANBusID", CANBusID);
            info.AddValue("CANMessageID", CANMessageID);
            info.AddValue("CANMessageStartBit", CANMessageStartBit);
            info.AddValue("CANMessageNrOfBits", CANMessageNrOfBits);
            if (!String.IsNullOrEmpty(CANMessageSignalName))
                info.AddValue("CANMessageSignalName", CANMessageSignalName);
            else
                info.AddValue("CANMessageSignalName", "");
            info.AddValue("PublishToGENDAQAPI", PublishToGENDAQAPI);
            info.AddValue("PublishToXCPonEthernet", PublishToXCPonEthernet);
            info.AddValue("NumberFormatting", NumberFormatting);
            info.AddValue("FieldBusName", FieldBusName);
        }

        #endregion Serialization Members

        #region ICtrlEngineCommon Members

        /// <summary>
        /// Based on GetHashCode, so it identifies this instance, not the formula's content.
        /// </summary>
        public int Identifier => GetHashCode();

        /// <summary>
        /// Reflects the current name, so it changes on rename and is empty for an unnamed formula.
        /// </summary>
        public string StringID => Name;

        #region Formula properties

        /// <summary>
        /// Null is stored as an empty string; a change is sent as user scaling, stored on the line
        /// for a non-empty formula and announced, all in one batch.
        /// </summary>
        public string Units
        {
            get { return m_strUnits; }
            set
            {
                var strNewUnits = value;
                if (strNewUnits == null)
                    strNewUnits = string.Empty;

                // Assigning the same text does nothing, so no line write or event happens.
                if (strNewUnits != m_strUnits)
                {
                    StartFormulaUpdate();
                    m_strUnits = strNewUnits;
                    UpdateUserScalingProperties();
                    if (PublishToCAN || PublishToGENDAQAPI || PublishToXCPonEthernet)   // Not FieldBus, because name is not transmitted.
                        SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("Units");
                }
            }
        }

        /// <summary>
        /// Enabling is refused when the owner's internal check disallows it; then the flag stays
        /// off and only FormulaPropertiesChanged fires. An accepted change pushes EtherCAT
        /// properties for a named formula, requests a redeploy and stores the line.
        /// </summary>
        public bool PublishToEtherCAT
        {
            get { return m_PublishToEtherCAT; }
            set
            {
                if (value != m_PublishToEtherCAT)
                {
                    // Only enabling is checked; disabling always goes through.
                    if (value && !ActualPublishToEtherCATAllowedByOwner)
                    {
                        if (PublishToEtherCAT)
                            PublishToEtherCAT = false;
                        else
                            FireFormulaPropertiesChanged();
                        return;
                    }

                    StartFormulaUpdate();
                    m_PublishToEtherCAT = value;
                    // Unnamed formulas have no mainframe entry to update, but still request a
                    // redeploy below.
                    if (!String.IsNullOrEmpty(Name))
                        UpdateEtherCATProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("PublishToEtherCAT");
                }
            }
        }

        /// <summary>
        /// EtherCAT, CAN, GENDAQAPI and XCP all share the same result-type rule: only accumulated
        /// integers, boolean time-outs and constant logic or integer scalars can be published.
        /// </summary>
        public bool PublishToEtherCATAllowedByResultType => GetPublishToFieldBusAllowedByResultType(ResultType);

        public bool StorageAllowedByResultType => GetStorageAllowedByResultType(ResultType);

        /// <summary>
        /// Requires storage to be on and a floating-point result type; integer, boolean, lookup and
        /// Unknown types block range editing.
        /// </summary>
        public bool RangeEditingAllowed => StorageEnabled && RangeEditingAllowedByResultType(ResultType);

        private bool RangeEditingAllowedByResultType(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar:
                    return true;

                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegerLookup:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantLogicScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantIntegerScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_BooleanTimeOut:
                default:
                    return false;
            }
        }

        public bool UnitEditingAllowed =>
            UnitEditingAllowedByResultType(ResultType);

        /// <summary>
        /// Units cannot be edited for integer lookups or constant scalars; every other type,
        /// including Unknown, allows them.
        /// </summary>
        private bool UnitEditingAllowedByResultType(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegerLookup:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantLogicScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantIntegerScalar:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Uses the owner's PublishToEtherCATAllowed property; the ResultType setter checks this
        /// one, while the PublishToEtherCAT setter checks ActualPublishToEtherCATAllowedByOwner.
        /// Without an owner both report true.
        /// </summary>
        public bool PublishToEtherCATAllowedByOwner
        {
            get
            {
                if (m_Owner != null)
                    return m_Owner.PublishToEtherCATAllowed;
                else
                    return true;
            }
        }

        /// <summary>
        /// The check used by the PublishToEtherCAT setter when enabling; true without an owner.
        /// </summary>
        public bool ActualPublishToEtherCATAllowedByOwner
        {
            get
            {
                if (m_Owner != null)
                    return m_Owner.PublishToEtherCATAllowedInternal();
                else
                    return true;
            }
        }

        /// <summary>
        /// Unknown is listed with the refused types, so a formula whose type is not yet known
        /// cannot publish to any bus.
        /// </summary>
        private bool GetPublishToFieldBusAllowedByResultType(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_BooleanTimeOut:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantLogicScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantIntegerScalar:
                    return true;
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegerLookup:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every known type allows storage; only Unknown and unlisted values refuse it.
        /// </summary>
        private bool GetStorageAllowedByResultType(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumIntegerValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegerLookup:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantLogicScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantIntegerScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_BooleanTimeOut:
                    return true;
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Read from the channel; 0 while there is no channel.
        /// </summary>
        public double LatencyPenalty
        {
            get
            {
                if (m_FormulaChannel != null)
                {
                    return m_FormulaChannel.LatencyPenalty;
                }
                else
                {
                    return 0.0;
                }
            }
        }

        public double SyncStorageLoad
        {
            get
            {
                if (m_FormulaChannel != null)
                {
                    return m_FormulaChannel.SyncStorageLoad;
                }
                else
                {
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// Changing the type can switch publish flags off and push the outputs whose allowance
        /// flipped. Example: Instantaneous floating point to AccumulatedIntegerValue with
        /// PublishToCAN on makes CAN newly allowed; if the owner allows CAN, UpdateCANProperties
        /// sends enabled = true and a redeploy is requested.
        /// </summary>
        public CtrlRTFormulaDBResultType ResultType
        {
            get
            {
                return m_ResultType;
            }
            internal set
            {
                if (value != m_ResultType)
                {
                    StartFormulaUpdate();
                    // Allowances are captured before and after the change so only real flips
                    // trigger work.
                    var oldPublishToEtherCAT = PublishToEtherCATAllowedByResultType;
                    var oldPublishToCAN = PublishToCANAllowedByResultType;
                    var oldPublishToGENDAQAPI = PublishToGENDAQAPIAllowedByResultType;
                    var oldPublishToXCPonEthernet = PublishToXCPonEthernetAllowedByResultType;
                    m_ResultType = value;
                    var newPublishToEtherCAT = PublishToEtherCATAllowedByResultType;
                    var newPublishToCAN = PublishToCANAllowedByResultType;
                    var newPublishToGENDAQAPI = PublishToGENDAQAPIAllowedByResultType;
                    var newPublishToXCPonEthernet = PublishToXCPonEthernetAllowedByResultType;
                    // A target that becomes allowed by type but not by the owner is switched off
                    // through its setter, which itself pushes properties and requests a redeploy.
                    if (newPublishToEtherCAT && !oldPublishToEtherCAT && !PublishToEtherCATAllowedByOwner)
                        PublishToEtherCAT = false;
                    if (newPublishToCAN && !oldPublishToCAN && !PublishToCANAllowedByOwner)
                        PublishToCAN = false;
                    if (newPublishToGENDAQAPI && !oldPublishToGENDAQAPI && !PublishToGENDAQAPIAllowedByOwner)
                        PublishToGENDAQAPI = false;
                    if (newPublishToXCPonEthernet && !oldPublishToXCPonEthernet && !PublishToXCPonEthernetAllowedByOwner)
                        PublishToXCPonEthernet = false;
                    bool bDeploy = false;
                    // Only targets whose flag is still on are pushed; the Update methods send the
                    // flag combined with the type allowance, so a type that stops allowing a
                    // target sends disabled.
                    if ((oldPublishToEtherCAT != newPublishToEtherCAT) && (PublishToEtherCAT))
                    {
                        UpdateEtherCATProperties();
                        bDeploy = true;
                    }
                    if ((oldPublishToCAN != newPublishToCAN) && (PublishToCAN))
                    {
                        UpdateCANProperties();
                        bDeploy = true;
                    }
                    if ((oldPublishToGENDAQAPI != newPublishToGENDAQAPI) && (PublishToGENDAQAPI))
                    {
                        UpdateGENDAQAPIProperties();
                        bDeploy = true;
                    }
                    if ((oldPublishToXCPonEthernet != newPublishToXCPonEthernet) && (PublishToXCPonEthernet))
                    {
                        UpdateXCPonEthernetProperties();
                        bDeploy = true;
                    }
                    // One redeploy request covers any number of changed targets.
                    if (bDeploy)
                        SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("ResultType");
                }
            }
        }

        /// <summary>
        /// Empty text while there is no channel.
        /// </summary>
        public string TotalResourceUsage
        {
            get
            {
                if (m_FormulaChannel != null)
                    return m_FormulaChannel.TotalResourceUsage;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// A change pushes EtherCAT properties for a named formula, requests a redeploy and stores
        /// the line; null is sent to the mainframe as 0.
        /// </summary>
        public int? EtherCATOneBasedObjectID
        {
            get
            {
                return m_EtherCATOneBasedObjectID;
            }
            set
            {
                if (value != m_EtherCATOneBasedObjectID)
                {
                    StartFormulaUpdate();
                    m_EtherCATOneBasedObjectID = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateEtherCATProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("EtherCATOneBasedObjectID");
                }
            }
        }

        /// <summary>
        /// Storage is sent with the common properties even for an unnamed formula, followed by a
        /// redeploy request.
        /// </summary>
        public bool StorageEnabled
        {
            get { return m_StorageEnabled; }
            set
            {
                if (value != m_StorageEnabled)
                {
                    StartFormulaUpdate();

                    m_StorageEnabled = value;
                    // UpdateCommonProperties sends name, expression, storage and colour together,
                    // so this also refreshes the other three.
                    UpdateCommonProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("StorageEnabled");
                }
            }
        }

        /// <summary>
        /// An alias reports its source's colour; the setter still compares against and stores the
        /// formula's own colour.
        /// </summary>
        public Color PrimaryColor
        {
            get
            {
                // The alias colour comes from the channel when one exists, otherwise from the
                // stored alias colour.
                if (IsAlias)
                {
                    return AliasSourcePrimaryColor;
                }
                return m_clrPrimaryColor;
            }
            set
            {
                if (value != m_clrPrimaryColor)
                {
                    StartFormulaUpdate();
                    m_clrPrimaryColor = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCommonProperties();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("PrimaryColor");
                }
            }
        }

        /// <summary>
        /// The getter prefers the channel's value, so a value set here is only visible while there
        /// is no channel.
        /// </summary>
        public Color AliasSourcePrimaryColor
        {
            get
            {
                var channel = m_FormulaChannel;
                if (channel == null)
                {
                    return m_clrAliasSourcePrimaryColor;
                }
                return channel.AliasSourcePrimaryColor;
            }
            set
            {
                m_clrAliasSourcePrimaryColor = value;

                // For an alias the new source colour is also written into the formula's own colour
                // through PrimaryColor.
                if (IsAlias)
                {
                    PrimaryColor = m_clrAliasSourcePrimaryColor;
                }
            }
        }

        /// <summary>
        /// Upper and lower limits are sent together through UpdateInputRangeProperties and are not
        /// checked against each other.
        /// </summary>
        public double UpperValue
        {
            get { return m_UpperValue; }
            set
            {
                if (value != m_UpperValue)
                {
                    StartFormulaUpdate();
                    m_UpperValue = value;
                    // The range is pushed even for an unnamed formula, unlike the EtherCAT and CAN
                    // updates.
                    UpdateInputRangeProperties();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("UpperValue");
                }
            }
        }

        public double LowerValue
        {
            get { return m_LowerValue; }
            set
            {
                if (value != m_LowerValue)
                {
                    StartFormulaUpdate();
                    m_LowerValue = value;
                    UpdateInputRangeProperties();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("LowerValue");
                }
            }
        }

        /// <summary>
        /// Multiplier and offset are always sent as a pair; neither change requests a redeploy.
        /// </summary>
        public double RangeMultiplier
        {
            get { return m_RangeMultiplier; }
            set
            {
                if (value != m_RangeMultiplier)
                {
                    StartFormulaUpdate();
                    m_RangeMultiplier = value;
                    UpdateInputRangeScalingProperties();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("RangeMultiplier");
                }
            }
        }

        public double RangeOffset
        {
            get { return m_RangeOffset; }
            set
            {
                if (value != m_RangeOffset)
                {
                    StartFormulaUpdate();
                    m_RangeOffset = value;
                    UpdateInputRangeScalingProperties();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("RangeOffset");
                }
            }
        }

        /// <summary>
        /// A change pushes the field bus name for a named formula and requests a redeploy.
        /// </summary>
        public string FieldBusName
        {
            get { return m_FieldBusName; }
            set
            {
                if (value != m_FieldBusName)
                {
                    StartFormulaUpdate();
                    m_FieldBusName = value;
                    if (!string.IsNullOrEmpty(Name))
                        UpdateCommonFieldBusProperties();

                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("FieldBusName");
                }
            }
        }

        /// <summary>
        /// Sends every property group to the mainframe in a fixed order; each call is skipped
        /// without an owner and mainframe.
        /// </summary>
        private void UpdateProperties()
        {
            UpdateInputRangeProperties();
            UpdateInputRangeScalingProperties();
            UpdateUserScalingProperties();
            UpdateCommonProperties();
            UpdateCommonFieldBusProperties();
            UpdateEtherCATProperties();
            UpdateCANProperties();
            UpdateGENDAQAPIProperties();
            UpdateXCPonEthernetProperties();
        }

        /// <summary>
        /// Sends name, expression, storage flag and colour in one call; the colour is made opaque
        /// and converted with ColorTranslator.ToOle, so red becomes 0x0000FF (255).
        /// </summary>
        private void UpdateCommonProperties()
        {
            // PrimaryColor is used, so an alias sends its source's colour.
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaCommonProperties(FormulaID, Name, Expression, StorageEnabled, (uint)ColorTranslator.ToOle(Color.FromArgb(255, PrimaryColor)));
        }

        private void UpdateCommonFieldBusProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
            {
                Owner.MainFrame.SetFormulaCommonFieldBusProperties(FormulaID, FieldBusName);
            }
        }

        /// <summary>
        /// Publishes only when both the user flag and the result type allow it.
        /// </summary>
        private void UpdateEtherCATProperties()
        {
            // A missing object ID is sent as 0.
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaEtherCATProperties(FormulaID, (PublishToEtherCAT && PublishToEtherCATAllowedByResultType), EtherCATOneBasedObjectID.HasValue ? EtherCATOneBasedObjectID.Value : 0);
        }

        private void UpdateUserScalingProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaUserScalingProperties(FormulaID, Units);
        }

        private void UpdateInputRangeProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
            {
                Owner.MainFrame.SetFormulaInputRangeProperties(FormulaID, UpperValue, LowerValue);
            }
        }

        private void UpdateInputRangeScalingProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaInputRangeScalingProperties(FormulaID, RangeMultiplier, RangeOffset);
        }

        /// <summary>
        /// Sends the name prefix and the CreateMonitor value; derived classes can override
        /// CreateMonitor.
        /// </summary>
        private void UpdateSourceProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
            {
                Owner.MainFrame.SetFormulaSourceProperties(FormulaID, m_strNamePrefix, CreateMonitor);
            }
        }

        #endregion Formula properties

        /// <summary>
        /// Copies every editable setting from another formula through the setters inside one batch,
        /// so listeners and the owner see one combined update. A null source clears this formula
        /// and its line instead.
        /// </summary>
        public void CopyFrom(RTFormula formula)
        {
            if (formula == null)
            {
                ClearAndStoreInMF();
                return;
            }

            StartFormulaUpdate();

            // Each setter is called only on a difference, avoiding needless redeploy requests and
            // line writes.
            if (string.Compare(Expression, formula.Expression) != 0)
                Expression = formula.Expression;
            if (string.Compare(Units, formula.Units) != 0)
                Units = formula.Units;

            // The result type is copied into the field directly, so the ResultType setter's
            // publish checks and events do not run.
            m_ResultType = formula.ResultType;

            if (PublishToEtherCAT != formula.PublishToEtherCAT)
                PublishToEtherCAT = formula.PublishToEtherCAT;
            if (EtherCATOneBasedObjectID != formula.EtherCATOneBasedObjectID)
                EtherCATOneBasedObjectID = formula.EtherCATOneBasedObjectID;

            if (StorageEnabled != formula.StorageEnabled)
                StorageEnabled = formula.StorageEnabled;
            // The source's PrimaryColor is its alias colour when it is an alias.
            if (PrimaryColor != formula.PrimaryColor)
                PrimaryColor = formula.PrimaryColor;

            if (UpperValue != formula.UpperValue)
                UpperValue = formula.UpperValue;
            if (LowerValue != formula.LowerValue)
                LowerValue = formula.LowerValue;
            if (RangeMultiplier != formula.RangeMultiplier)
                RangeMultiplier = formula.RangeMultiplier;
            if (RangeOffset != formula.RangeOffset)
                RangeOffset = formula.RangeOffset;

            if (PublishToCAN != formula.PublishToCAN)
                PublishToCAN = formula.PublishToCAN;
            if (CANBusID != formula.CANBusID)
                CANBusID = formula.CANBusID;
            if (CANMessageID != formula.CANMessageID)
                CANMessageID = formula.CANMessageID;
            if (CANMessageStartBit != formula.CANMessageStartBit)
                CANMessageStartBit = formula.CANMessageStartBit;
            if (CANMessageNrOfBits != formula.CANMessageNrOfBits)
                CANMessageNrOfBits = formula.CANMessageNrOfBits;
            if (string.Compare(CANMessageSignalName, formula.CANMessageSignalName) != 0)
                CANMessageSignalName = formula.CANMessageSignalName;
            if (PublishToGENDAQAPI != formula.PublishToGENDAQAPI)
                PublishToGENDAQAPI = formula.PublishToGENDAQAPI;
            if (NumberFormatting != formula.NumberFormatting)
                NumberFormatting = formula.NumberFormatting;

            if (FieldBusName != formula.FieldBusName)
                FieldBusName = formula.FieldBusName;

            if (PublishToXCPonEthernet != formula.PublishToXCPonEthernet)
                PublishToXCPonEthernet = formula.PublishToXCPonEthernet;

            // The name is applied last; if another formula already holds it, SetName renames that
            // formula. Description, line number and FormulaID stay as they are.
            if (string.Compare(Name, formula.Name) != 0)
                Name = formula.Name;

            EndFormulaUpdate();
        }

        /// <summary>
        /// Sends all CAN settings together; publishing needs both the user flag and the result
        /// type, and unset message ID or start bit are sent as 0.
        /// </summary>
        private void UpdateCANProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaCANProperties(FormulaID, (PublishToCAN && PublishToCANAllowedByResultType), CANBusID,
                    CANMessageID.HasValue ? CANMessageID.Value : 0, CANMessageStartBit.HasValue ? CANMessageStartBit.Value : 0, CANMessageNrOfBits, CANMessageSignalName);
        }

        private void UpdateGENDAQAPIProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaGENDAQAPIProperties(FormulaID, (PublishToGENDAQAPI && PublishToGENDAQAPIAllowedByResultType));
        }

        private void UpdateXCPonEthernetProperties()
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaXCPonEthernetProperties(FormulaID, (PublishToXCPonEthernet && PublishToXCPonEthernetAllowedByResultType));
        }

        /// <summary>
        /// Sends one named text property; used for NumberFormatting.
        /// </summary>
        private void SetCommonProperty(string propertyName, string propertyValue)
        {
            if ((Owner != null) && (Owner.MainFrame != null))
                Owner.MainFrame.SetFormulaCommonProperty(FormulaID, propertyName, propertyValue);
        }

        #endregion ICtrlEngineCommon Members

        #region Virtual methods
        /// <summary>
        /// Sent to the mainframe with the source properties.
        /// </summary>
        internal virtual bool CreateMonitor => true;
        #endregion Virtual methods

        #region Formula Storage

        #region UI getters

        /// <summary>
        /// Uses the same result-type rule as EtherCAT.
        /// </summary>
        public bool PublishToCANAllowedByResultType => GetPublishToFieldBusAllowedByResultType(ResultType);

        /// <summary>
        /// These owner checks report true while the formula has no owner.
        /// </summary>
        public bool PublishToGENDAQAPIAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToGENDAQAPIAllowed;

        public bool PublishToXCPonEthernetAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToXCPonEthernetAllowed;

        public bool PublishToCANAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToCANAllowed;

        public bool ActualPublishToCANAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToCANAllowedInternal();

        public bool PublishToGENDAQAPIAllowedByResultType => GetPublishToFieldBusAllowedByResultType(ResultType);

        public bool ActualPublishToGENDAQAPIAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToGENDAQAPIAllowedInternal();

        public bool PublishToXCPonEthernetAllowedByResultType => GetPublishToFieldBusAllowedByResultType(ResultType);

        public bool ActualPublishToXCPonEthernetAllowedByOwner => (m_Owner == null)
    ? true               // If we are not fully initialized.
    : m_Owner.PublishToXCPonEthernetAllowedInternal();

        /// <summary>
        /// Enabling is refused when the owner's internal CAN check disallows it; the flag stays off
        /// and only FormulaPropertiesChanged fires. An accepted change pushes CAN properties for a
        /// named formula, requests a redeploy and stores the line.
        /// </summary>
        public bool PublishToCAN
        {
            get { return m_PublishToCAN; }
            set
            {
                if (value != m_PublishToCAN)
                {
                    // The same refusal pattern is used for GENDAQAPI and XCP below, each with its
                    // own owner check.
                    if (value && !ActualPublishToCANAllowedByOwner)
                    {
                        if (PublishToCAN)
                            PublishToCAN = false;
                        else
                            FireFormulaPropertiesChanged();
                        return;
                    }

                    StartFormulaUpdate();

                    m_PublishToCAN = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("PublishToCAN");
                }
            }
        }

        public bool PublishToGENDAQAPI
        {
            get { return m_PublishToGENDAQAPI; }
            set
            {
                if (value != m_PublishToGENDAQAPI)
                {
                    if (value && !ActualPublishToGENDAQAPIAllowedByOwner)
                    {
                        if (PublishToGENDAQAPI)
                            PublishToGENDAQAPI = false;
                        else
                            FireFormulaPropertiesChanged();
                        return;
                    }

                    StartFormulaUpdate();

                    m_PublishToGENDAQAPI = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateGENDAQAPIProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("PublishToGENDAQAPI");
                }
            }
        }

        public bool PublishToXCPonEthernet
        {
            get { return m_PublishToXCPonEthernet; }
            set
            {
                if (value != m_PublishToXCPonEthernet)
                {
                    if (value && !ActualPublishToXCPonEthernetAllowedByOwner)
                    {
                        if (PublishToXCPonEthernet)
                            PublishToXCPonEthernet = false;
                        else
                            FireFormulaPropertiesChanged();
                        return;
                    }

                    StartFormulaUpdate();

                    m_PublishToXCPonEthernet = value;
                    if (!string.IsNullOrEmpty(Name))
                        UpdateXCPonEthernetProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("PublishToXCPonEthernet");
                }
            }
        }

        /// <summary>
        /// This and the following CAN settings share one pattern: push all CAN properties for a
        /// named formula, request a redeploy, store the line and announce the change in one batch.
        /// </summary>
        public int CANBusID
        {
            get { return m_CANBusID; }
            set
            {
                if (value != m_CANBusID)
                {
                    StartFormulaUpdate();
                    m_CANBusID = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("CANBusID");
                }
            }
        }

        /// <summary>
        /// Null means no message ID chosen and is sent as 0.
        /// </summary>
        public int? CANMessageID
        {
            get { return m_CANMessageID; }
            set
            {
                if (value != m_CANMessageID)
                {
                    StartFormulaUpdate();
                    m_CANMessageID = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("CANMessageID");
                }
            }
        }

        public int? CANMessageStartBit
        {
            get { return m_CANMessageStartBit; }
            set
            {
                if (value != m_CANMessageStartBit)
                {
                    StartFormulaUpdate();
                    m_CANMessageStartBit = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("CANMessageStartBit");
                }
            }
        }

        public int CANMessageNrOfBits
        {
            get { return m_CANMessageNrOfBits; }
            set
            {
                if (value != m_CANMessageNrOfBits)
                {
                    StartFormulaUpdate();
                    m_CANMessageNrOfBits = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("CANMessageNrOfBits");
                }
            }
        }

        public string CANMessageSignalName
        {
            get { return m_CANMessageSignalName; }
            set
            {
                if (value != m_CANMessageSignalName)
                {
                    StartFormulaUpdate();
                    m_CANMessageSignalName = value;
                    if (!String.IsNullOrEmpty(Name))
                        UpdateCANProperties();
                    SendDeployNodes();
                    if (!NameAndExpressionEmpty())
                        StoreTextLineInMF();
                    FireFormulaPropertiesChanged();

                    EndFormulaUpdate();
                    NotifyPropertyChanged("CANMessageSignalName");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters this one opens no update batch and requests no redeploy; it
        /// sends the text as a common property and stores the line.
        /// </summary>
        public string NumberFormatting
        {
            get => _numberFormatting;
            set
            {
                if (value != _numberFormatting)
                {
                    _numberFormatting = value;

                    // Sent even for an unnamed formula, since SetCommonProperty only needs an
                    // owner and mainframe.
                    SetCommonProperty("NumberFormatting", _numberFormatting);
                    // Called even for an empty formula, where it clears the line if the owner is
                    // idle.
                    StoreTextLineInMF();
                    FireFormulaPropertiesChanged();
                    NotifyPropertyChanged(nameof(NumberFormatting));
                }
            }
        }

        #endregion UI getters

        #endregion Formula Storage

        #region ISourceNamesProvider Members

        /// <summary>
        /// Always uses the default prefix, regardless of the prefix passed to the constructor.
        /// </summary>
        string ISourceNamesProvider.RealTimeFormulaSourceName => $"{RTFormula.PREFIX_RTFORMULAS}{Name}";

        /// <summary>
        /// Name under which the pool entry is looked up. Example: recorder name "Rec1" and name "P"
        /// give "Active.RTFormulas.Rec1.P"; without a mainframe "FormulaRecorder" is used, and an
        /// unnamed formula gives an empty string.
        /// </summary>
        string ISourceNamesProvider.DataSourceName
        {
            get
            {
                var mainFrame = RTFormulasManager.Instance.GetMainframe(m_Owner);
                // The mainframe is fetched before the empty-name check, so the lookup runs even
                // for unnamed formulas.
                if (string.IsNullOrEmpty(Name))
                    return string.Empty;
                if (mainFrame != null)
                    return $"Active.RTFormulas.{mainFrame.FormulaRecorderName}.{Name}";
                return $"Active.RTFormulas.FormulaRecorder.{Name}";
            }
        }

        #endregion ISourceNamesProvider Members

        #region IFormula Members

        /// <summary>
        /// Interface access goes through the public properties, so it follows the same batching,
        /// validation and events.
        /// </summary>
        void IFormula.SetName(string name)
        {
            Name = name;
        }

        string IFormula.GetName()
        {
            return Name;
        }

        void IFormula.SetExpression(string expression)
        {
            Expression = expression;
        }

        string IFormula.GetExpression()
        {
            return Expression;
        }

        void IFormula.SetScalarValue(double value)
        {
            SetScalarValue(value);
        }

        /// <summary>
        /// Sets units, storage and colour, then a symmetric range from a span: 20 gives upper 10
        /// and lower -10. A null or NaN span leaves the range unchanged.
        /// </summary>
        void IFormula.SetFormulaProperties(string units, bool storage, Color color, double? span)
        {
            Units = units;
            StorageEnabled = storage;
            PrimaryColor = color;
            if (span.HasValue && !double.IsNaN(span.Value))
            {
                // Each assignment opens its own batch, so this call produces several separate
                // owner updates.
                double halfSpan = span.Value / 2.0;
                UpperValue = halfSpan;
                LowerValue = -halfSpan;
            }
        }

        /// <summary>
        /// Each limit is applied only when present and not NaN, so one side can be changed alone.
        /// </summary>
        void IFormula.SetFormulaProperties(string units, bool storage, Color color, double? lowerValue, double? upperValue)
        {
            Units = units;
            StorageEnabled = storage;
            PrimaryColor = color;
            if (lowerValue.HasValue && !double.IsNaN(lowerValue.Value))
            {
                LowerValue = lowerValue.Value;
            }
            if (upperValue.HasValue && !double.IsNaN(upperValue.Value))
            {
                UpperValue = upperValue.Value;
            }
        }

        #endregion IFormula Members

        #region FormulaChanges class

        /// <summary>
        /// Snapshot of one formula's pending work, built in EndFormulaUpdate and passed to the
        /// owner: channel update, scalar value and dispose requests.
        /// </summary>
        internal class FormulaChanges : IComparable<FormulaChanges>
        {
            internal RTFormula Formula { get; private set; }
            internal bool UpdateChannel { get; private set; }
            internal double? ScalarValue { get; private set; }
            internal bool DisposeFormula { get; private set; }

            internal FormulaChanges(RTFormula formula, bool updateChannel, double? scalarValue, bool disposeFormula)
            {
                Formula = formula;
                UpdateChannel = updateChannel;
                ScalarValue = scalarValue;
                DisposeFormula = disposeFormula;
            }

            #region IComparable<RTFormula.FormulaChanges> Members

            /// <summary>
            /// Reports equality only for the same RTFormula instance; every other comparison,
            /// including against null, returns -1.
            /// </summary>
            public int CompareTo(FormulaChanges other)
            {
                if (other == null)
                    return (-1);
                if (Formula == other.Formula)
                    return 0;
                return (-1);
            }

            #endregion IComparable<RTFormula.FormulaChanges> Members
        }

        #endregion FormulaChanges class

        #region INotifyPropertyChanged
        /// <summary>
        /// Raised by NotifyPropertyChanged with the property name after a setter has applied its
        /// change.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// Event arguments is the name of affected property.
        /// </summary>
        /// <param name="name">name of affected property</param>
        protected void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #endregion INotifyPropertyChanged
    }
}
