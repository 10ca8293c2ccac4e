/*
 * Edits a conditional script action: a left-hand data source, a comparison operator, a right-hand
 * value, one action for when the comparison holds and another for when it fails. Each action
 * picker is a SearchControl fed by a SearchControlInfoProviderWrapper. The wrapper lists matching
 * actions and passes the user's pick to SetTrueAction or SetFalseAction. Those callbacks build a
 * fresh action through the script manager, dispose the one being replaced unless it is an IScript,
 * and assign the property. The property setter refreshes the picker text, the help label and the
 * Configure button. The public comparison properties read and write the controls directly, so no
 * separate copy of the user's input exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.Search;
using Perception.DXperience;
using Perception.Interfaces;
using Perception.UserKeys.Usercontrols;

namespace Perception.UserKeys.Scripting
{
    internal class ConditionalScriptActionPropertiesForm : PerceptionForm
    {
        /// <summary>
        /// Shared by both search providers and the setup dialog opened from ConfigureAction.
        /// </summary>
        private readonly IConfigurableContext m_Context;

        public ConditionalScriptActionPropertiesForm(string actionName, IConfigurableContext context)
        {
            InitializeComponent();
            m_Context = context;
 
            Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);

            // The combo must be filled before ComparisionOperator is set below, because assigning
            // SelectedIndex on an empty ComboBox throws ArgumentOutOfRangeException.
            ConditionEvaluator.FillComboBoxWithComparisionOperators(cbxComparision);

            dssDataSource.BlockSearchResultListOnNumericalInput = true;
            // The flags are combined, so local, global and global-app pool entries are all offered
            // for the left-hand source.
            dssDataSource.Filter = DataSrcManager.PoolEntryType.LOCAL | DataSrcManager.PoolEntryType.GLOBAL | DataSrcManager.PoolEntryType.GLOBAL_APP;

            ComparisonSource = string.Empty;
            ComparisionOperator = ComparisionOperator.Equals;
            ComparisionValue = "0";

            // Each branch gets its own wrapper and callback, so a pick in the true picker only
            // ever replaces the true action.
            searchControlTrue.SearchControlInfoProvider = new SearchControlInfoProviderWrapper(SetTrueAction, context);
            searchControlFalse.SearchControlInfoProvider = new SearchControlInfoProviderWrapper(SetFalseAction, context);

            // Going through the setters rather than the fields runs SetScriptActionInfo, so both
            // pickers start blank and both Configure buttons start disabled.
            TrueScriptAction = null;
            FalseScriptAction = null;
        }

        public string ComparisonSource
        {
            get { return dssDataSource.DataSourceName; }
            set { dssDataSource.DataSourceName = value; }
        }

        public ComparisionOperator ComparisionOperator
        {
            // The combo index and the enum value are treated as the same number, so the combo's
            // item order must match the enum's. With no selection, -1 is cast into a value outside
            // the enum.
            get { return (ComparisionOperator)cbxComparision.SelectedIndex; }
            set { cbxComparision.SelectedIndex = (int)value; }
        }

        public string ComparisionValue
        {
            // The right-hand side is kept as a data source name, so a fixed value such as the
            // default "0" passes through as text.
            get { return dsSelectorRightHand.DataSourceName; }
            set { dsSelectorRightHand.DataSourceName = value; }
        }

        public IScriptAction TrueScriptAction 
        { 
            get
            {
                return m_TrueScriptAction;
            }
            set
            {
                m_TrueScriptAction = value;
                // Storing the field and then refreshing keeps the picker, label and button in
                // step. Writing m_TrueScriptAction directly would leave them stale.
                SetScriptActionInfo(m_TrueScriptAction, searchControlTrue, btnConfigureTrue, lblActionTrue);
            }
        }

        public IScriptAction FalseScriptAction
        {
            get
            {
                return m_FalseScriptAction;
            }
            set
            {
                m_FalseScriptAction = value;
                SetScriptActionInfo(m_FalseScriptAction, searchControlFalse, btnConfigureFalse, lblActionFalse);
            }
        }

        private IScriptAction m_TrueScriptAction;
        private IScriptAction m_FalseScriptAction;

        /// <summary>
        /// Runs when the user picks an entry in the true picker. Each pick creates a new instance,
        /// and a result that is not a ScriptActionSearchObject becomes null. The old action is
        /// disposed before the setter runs, so it must not be used afterwards. Example: picking A
        /// and then B disposes A (if it is IDisposable and not an IScript) and shows B.
        /// </summary>
        private void SetTrueAction(object sender, ISearchControlResultObject value)
        {
            var result = CreateAction(value) as IScriptAction;
            if (m_TrueScriptAction == result)
            {
                return;
            }

            if (!(m_TrueScriptAction is IScript))
            {
                DisposeObject(m_TrueScriptAction);
            }
            TrueScriptAction = result;
        }

        /// <summary>
        /// Mirrors SetTrueAction for the false branch, with the same disposal rule.
        /// </summary>
        private void SetFalseAction(object sender, ISearchControlResultObject value)
        {
            var result = CreateAction(value) as IScriptAction;
            if (m_FalseScriptAction == result)
            {
                return;
            }

            if (!(m_FalseScriptAction is IScript))
            {
                DisposeObject(m_FalseScriptAction);
            }
            FalseScriptAction = result;
        }

        private void DisposeObject(object item)
        {
            // The as-cast turns null or non-disposable items into a no-op.
            var d = item as IDisposable;
            if (d != null)
            {
                d.Dispose();
            }
        }

        /// <summary>
        /// Returns null for null or for any result type other than ScriptActionSearchObject.
        /// Otherwise it asks the script manager to create an action from the one held by the search
        /// object.
        /// </summary>
        private object CreateAction(ISearchControlResultObject action)
        {
            var a = action as ScriptActionSearchObject;
            if (a == null)
            {
                return null;
            }
            return UserKeyManager.Instance.ScriptManager.CreateAction(a.ScriptAction);
        }

        /// <summary>
        /// Configure is enabled only for IConfigurable actions. IScriptActionInfo takes precedence
        /// over IScript when an action is both. An IScript shows its name and the run-macro text.
        /// Anything else, including null, clears the text and the label.
        /// </summary>
        private static void SetScriptActionInfo(IScriptAction scriptAction, SearchControl searchControl, Button configure, Label label)
        {
            configure.Enabled = scriptAction is IConfigurable;
            var actionInfo = scriptAction as IScriptActionInfo;
            if (actionInfo != null)
            {
                searchControl.SetText(actionInfo.Text);
                label.Text = actionInfo.HelpText;
            }
            else
            {
                var script = scriptAction as IScript;
                if (script != null)
                {
                    searchControl.SetText(script.Name);
                    label.Text = string.Format(Properties.Resources.IDS_RUN_MACRO_FORMAT, script.Name);
                }
                else
                {
                    searchControl.SetText(string.Empty);
                    label.Text = string.Empty;
                }
            }
        }

        private void btnConfigureTrue_Click(object sender, EventArgs e)
        {
            // Passes the current action together with the controls of its own branch, so a refresh
            // after configuring touches only that branch.
            ConfigureAction(m_TrueScriptAction, searchControlTrue, btnConfigureTrue, lblActionTrue);
        }

        private void btnConfigureFalse_Click(object sender, EventArgs e)
        {
            ConfigureAction(m_FalseScriptAction, searchControlFalse, btnConfigureFalse, lblActionFalse);
        }

        /// <summary>
        /// Does nothing for actions that are not configurable. The display is refreshed on any
        /// result other than Cancel, because configuring can change the help text (DelayAction's
        /// help shows its delay). An exception is reported through PERC_ASSERT_FAILURE_EXCEPTION
        /// and not rethrown, so this dialog stays open.
        /// </summary>
        private void ConfigureAction(IScriptAction scriptAction, SearchControl searchControl, Button configure, Label label)
        {
            var configurable = scriptAction as IConfigurable;
            if (configurable == null)
            {
                return;
            }

            try
            {
                if (UserKeyGroupSetupForm.SetupDialog(configurable, this, m_Context) != DialogResult.Cancel)
                {
                    SetScriptActionInfo(scriptAction, searchControl, configure, label);
                }
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        #region Controls & designer stuff

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionalScriptActionPropertiesForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSource = new System.Windows.Forms.Label();
            this.dssDataSource = new Perception.NavigatorTrees.DataSourceSelector();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxComparision = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblActionDescFalse = new System.Windows.Forms.Label();
            this.lblActionDescTrue = new System.Windows.Forms.Label();
            this.btnConfigureTrue = new System.Windows.Forms.Button();
            this.searchControlTrue = new Perception.Controls.Search.SearchControl();
            this.btnConfigureFalse = new System.Windows.Forms.Button();
            this.searchControlFalse = new Perception.Controls.Search.SearchControl();
            this.lblActionTrue = new System.Windows.Forms.Label();
            this.lblActionFalse = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dsSelectorRightHand = new Perception.NavigatorTrees.DataSourceSelector();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // dssDataSource
            // 
            this.dssDataSource.BlockSearchResultListOnNumericalInput = true;
            this.dssDataSource.CUEBannerText = "Fixed value or num./string data source used as left hand variable";
            resources.ApplyResources(this.dssDataSource, "dssDataSource");
            this.dssDataSource.Name = "dssDataSource";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbxComparision
            // 
            this.cbxComparision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxComparision.FormattingEnabled = true;
            resources.ApplyResources(this.cbxComparision, "cbxComparision");
            this.cbxComparision.Name = "cbxComparision";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblActionDescFalse
            // 
            resources.ApplyResources(this.lblActionDescFalse, "lblActionDescFalse");
            this.lblActionDescFalse.Name = "lblActionDescFalse";
            // 
            // lblActionDescTrue
            // 
            resources.ApplyResources(this.lblActionDescTrue, "lblActionDescTrue");
            this.lblActionDescTrue.Name = "lblActionDescTrue";
            // 
            // btnConfigureTrue
            // 
            resources.ApplyResources(this.btnConfigureTrue, "btnConfigureTrue");
            this.btnConfigureTrue.Name = "btnConfigureTrue";
            this.btnConfigureTrue.Click += new System.EventHandler(this.btnConfigureTrue_Click);
            // 
            // searchControlTrue
            // 
            resources.ApplyResources(this.searchControlTrue, "searchControlTrue");
            this.searchControlTrue.CategorySeperator = '\0';
            this.searchControlTrue.Name = "searchControlTrue";
            this.searchControlTrue.SearchControlInfoProvider = null;
            this.searchControlTrue.SearchText = "Type (part of) the action name or click down arrow";
            this.searchControlTrue.ShowDropDown = true;
            // 
            // btnConfigureFalse
            // 
            resources.ApplyResources(this.btnConfigureFalse, "btnConfigureFalse");
            this.btnConfigureFalse.Name = "btnConfigureFalse";
            this.btnConfigureFalse.Click += new System.EventHandler(this.btnConfigureFalse_Click);
            // 
            // searchControlFalse
            // 
            resources.ApplyResources(this.searchControlFalse, "searchControlFalse");
            this.searchControlFalse.CategorySeperator = '\0';
            this.searchControlFalse.Name = "searchControlFalse";
            this.searchControlFalse.SearchControlInfoProvider = null;
            this.searchControlFalse.SearchText = "Type (part of) the action name or click down arrow";
            this.searchControlFalse.ShowDropDown = true;
            // 
            // lblActionTrue
            // 
            resources.ApplyResources(this.lblActionTrue, "lblActionTrue");
            this.lblActionTrue.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lblActionTrue.ForeColor = System.Drawing.SystemColors.Window;
            this.lblActionTrue.Name = "lblActionTrue";
            // 
            // lblActionFalse
            // 
            resources.ApplyResources(this.lblActionFalse, "lblActionFalse");
            this.lblActionFalse.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lblActionFalse.ForeColor = System.Drawing.SystemColors.Window;
            this.lblActionFalse.Name = "lblActionFalse";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dsSelectorRightHand);
            this.groupBox1.Controls.Add(this.dssDataSource);
            this.groupBox1.Controls.Add(this.lblSource);
            this.groupBox1.Controls.Add(this.cbxComparision);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // dsSelectorRightHand
            // 
            this.dsSelectorRightHand.BlockSearchResultListOnNumericalInput = true;
            this.dsSelectorRightHand.CUEBannerText = "Fixed value or num./string data source used as right hand variable";
            resources.ApplyResources(this.dsSelectorRightHand, "dsSelectorRightHand");
            this.dsSelectorRightHand.Name = "dsSelectorRightHand";
            // 
            // ConditionalScriptActionPropertiesForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.lblActionFalse);
            this.Controls.Add(this.lblActionTrue);
            this.Controls.Add(this.btnConfigureFalse);
            this.Controls.Add(this.searchControlFalse);
            this.Controls.Add(this.btnConfigureTrue);
            this.Controls.Add(this.searchControlTrue);
            this.Controls.Add(this.lblActionDescFalse);
            this.Controls.Add(this.lblActionDescTrue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConditionalScriptActionPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblSource;
        private NavigatorTrees.DataSourceSelector dssDataSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbxComparision;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblActionDescFalse;
        private System.Windows.Forms.Label lblActionDescTrue;
        private System.Windows.Forms.Button btnConfigureTrue;
        private SearchControl searchControlTrue;
        private System.Windows.Forms.Button btnConfigureFalse;
        private SearchControl searchControlFalse;
        private System.Windows.Forms.Label lblActionTrue;
        private System.Windows.Forms.Label lblActionFalse;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private Controls.Extended_Controls.BorderedLabel lblActionDescription;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Declared internal rather than private, so other types in the assembly can reach the
        /// right-hand selector.
        /// </summary>
        internal NavigatorTrees.DataSourceSelector dsSelectorRightHand;

        #endregion
    }

    /// <summary>
    /// Adapts a plain callback to ISearchControlInfoProvider. It supplies the filtered action list
    /// for a query and forwards the user's selection to the callback.
    /// </summary>
    internal class SearchControlInfoProviderWrapper : ISearchControlInfoProvider
    {
        public delegate void SearchControlResultCallback(object sender, ISearchControlResultObject value);

        private SearchControlResultCallback m_CallBack;
        /// <summary>
        /// Null when the supplied context is not a ScriptSetupContext. GetAvailableActions then
        /// falls back to the script manager's list.
        /// </summary>
        private ScriptSetupContext m_ScriptSetupContext;

        public SearchControlInfoProviderWrapper(SearchControlResultCallback callBack, IConfigurableContext context)
        {
            m_CallBack = callBack;
            m_ScriptSetupContext = context as ScriptSetupContext;
        }

        /// <summary>
        /// Matching is a case-insensitive substring test done by upper-casing both sides. For
        /// example, the query "lay" matches a Text of "Delay". Actions with IScriptActionInfo match
        /// on Text. Other actions are listed only when macros are allowed and they are an IScript
        /// whose Name matches.
        /// </summary>
        public List<ISearchControlResultObject> GetObjects(string query)
        {
            var availableActions = new List<ScriptActionSearchObject>();
            foreach (var action in GetAvailableActions())
            {
                var actionInfo = action as IScriptActionInfo;
                if (actionInfo != null)
                {
                    if (actionInfo.Text.ToUpper().Contains(query.ToUpper()))
                    {
                        availableActions.Add(new ScriptActionSearchObject(action));
                    }
                }
                else if (UserKeyManager.Instance.MacrosAllowed)
                {
                    var script = action as IScript;
                    if ((script != null) && script.Name.ToUpper().Contains(query.ToUpper()))
                    {
                        availableActions.Add(new ScriptActionSearchObject(action));
                    }
                }
            }

                // sort the list
            availableActions.Sort();

            // Copied into a new list because List<ScriptActionSearchObject> cannot be returned as
            // List<ISearchControlResultObject>, since List<T> is not covariant.
            return new List<ISearchControlResultObject>(availableActions);
        }

        private System.Collections.ObjectModel.ReadOnlyCollection<IScriptAction> GetAvailableActions()
        {
            return m_ScriptSetupContext == null
                       ? UserKeyManager.Instance.ScriptManager.AvailableActions
                       : m_ScriptSetupContext.GetAvailableActions();
        }

        /// <summary>
        /// Forwards the selection with the wrapper as sender. Without a callback the selection is
        /// ignored.
        /// </summary>
        public ISearchControlResultObject SelectedObject
        {
            set
            {
                if (m_CallBack == null)
                {
                    return;
                }

                m_CallBack.Invoke(this, value);
            }
        }

        public ISearchControlResultObject SelectedListObject
        {
            set
            {
                // Routes list picks through the same path, so both kinds of selection reach the
                // callback alike.
                SelectedObject = value;
            }
        }
    }
}
