/*
 * Edits one efficiency block in a WinForms panel: its name, its lists of input and output
 * measurement points, and the direction its efficiency is calculated in. Editing is enabled only
 * while a hardware manager reports an idle acquisition state. SetupEfficiencyBlockProperties moves
 * event subscriptions from the old block and manager to the new ones, then redraws every section
 * through SetupUI. Changes flow both ways: user actions write straight to the block or its
 * collections, and the block's PropertyChanged and CollectionChanged events rebuild the matching
 * rows and error icons. Each input or output row is a combo box with a delete button, and a
 * combo's full choice list is built only when it drops down.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls.Extended_Controls;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

#endregion

namespace Perception.PowerWizard
{

    #region Class EfficiencyBlockProperties

    public class EfficiencyBlockProperties : UserControl
    {

        #region Member Variables

        /// <summary>
        /// The block being edited. SetEfficiencyBlock is the only method that assigns it, so the
        /// event subscriptions follow this value; null means nothing is shown and the add buttons
        /// stay disabled.
        /// </summary>
        private IPWEfficiencyBlock _efficiencyBlock;
        /// <summary>
        /// Used only to pass to BlockHelper on delete; its hardware manager is copied into the next
        /// field when a setup is assigned.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Supplies the acquisition state that decides whether the editing controls are enabled;
        /// null leaves them disabled.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Releases the designer container, which owns the tooltip and error provider created in
        /// InitializeComponent, before the base control disposes itself and its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Constructors

        // Extended
        public EfficiencyBlockProperties()
        {
            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // ResizeRedraw is switched off so a resize does not invalidate the whole control,
            // which limits repaint work while the row tables grow and shrink.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Initialize UI
            InitUI();
            // A null block and a null manager put the panel in its empty state. That means no
            // input or output rows, an empty name, the InputToOutput direction, and every editing
            // control disabled because no manager reports Idle.
            SetupUI(null, null);

            // Set up the delete event handler
            Disposed += OnDisposed;

            // Hook UI controls
            HookUIControls();
        }

        #endregion

        #region IEfficiencyBlockProperties Interface Related

        /// <summary>
        /// Points the panel at a new block and setup. UI handlers come off first and go back on
        /// last, so each one ends with a single subscription and none run while the fields and
        /// displayed values are replaced. The manager is taken from the setup, so a null setup
        /// gives a null manager and disables editing. Calling this again with the same objects
        /// still leaves one subscription of each kind, because every Set method unhooks before it
        /// hooks.
        /// </summary>
        public void SetupEfficiencyBlockProperties(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup)
        {

            // Unhook UI controls
            UnHookUIControls();

            // Unhook views and run the delete event handler
            SetEfficiencyBlock(efficiencyBlock);
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            // Update the UI
            SetupUI(_efficiencyBlock, _powerWizardHardwareManager);

            // Hook UI controls
            HookUIControls();

        }

        #endregion

        #region Extended/Style/Enable Window Creation

        /// <summary>
        /// Adds WS_EX_COMPOSITED so Windows paints this control and its child controls together in
        /// one double-buffered pass. Without it, the children flicker separately while rows are
        /// rebuilt.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var myCp = base.CreateParams;
                myCp.ExStyle |= 0x02000000;   // WS_EX_COMPOSITED
                return myCp;
            }
        }

        #endregion

        #region UI - Events

        /// <summary>
        /// Runs once the control is disposed. It detaches the UI handlers and sets each field to
        /// null through its Set method, which removes this panel's handlers from the block, its
        /// collections and the manager. Those longer-lived objects then stop holding a reference to
        /// the disposed panel or calling into it.
        /// </summary>
        private void OnDisposed(Object sender, EventArgs e)
        {

            // Unhook UI controls
            UnHookUIControls();

            // Unhook views and run the delete event handler
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
            SetEfficiencyBlock(null);

        }

        #endregion

        #region UI - Setup Methods

        /// <summary>
        /// Hands the current block, the setup and this panel to BlockHelper. It is internal so code
        /// outside the class can trigger the same delete as the header's close button.
        /// </summary>
        internal void DeleteEfficiencyBlock()
        {

            BlockHelper.DeleteEfficiencyBlock(this, _efficiencyBlock, _powerWizardSetup);

        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {

            _powerWizardSetup = powerWizardSetup;

        }

        /// <summary>
        /// Unhooking with the old field value before assigning is what stops a replaced block from
        /// still updating this panel. Both helpers accept null, so moving to or from no block works
        /// the same way.
        /// </summary>
        private void SetEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {

            UnhookEfficiencyBlock(_efficiencyBlock);

            _efficiencyBlock = efficiencyBlock;

            HookEfficiencyBlock(_efficiencyBlock);

        }

        /// <summary>
        /// Uses the same unhook, assign, hook order as SetEfficiencyBlock, so only the current
        /// manager's AcquisitionState changes reach SetEnabledUI.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {

            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

        }

        /// <summary>
        /// Redraws every section from the arguments rather than the fields. Error icons are set
        /// after the input and output rows exist, because SetErrorProvidersUI reads the combos
        /// those calls create; enabling comes last.
        /// </summary>
        private void SetupUI(IPWEfficiencyBlock efficiencyBlock, IPWHardwareManager powerWizardHardwareManager)
        {

            // Update UI
            this.InvokeOnUI(() =>
            {

                SetNameUI(efficiencyBlock);

                SetInputsUI(efficiencyBlock);

                SetOutputsUI(efficiencyBlock);

                SetEfficiencyDirectionCalculationUI(efficiencyBlock);

                SetErrorProvidersUI();

                SetEnabledUI(powerWizardHardwareManager);

            });

        }

        #endregion

        #region UI - Intialization

        /// <summary>
        /// One-time setup from the constructor: empties the name and row tables, fills the
        /// direction list and sets the static tooltips. The direction combo is filled only here, so
        /// SetEfficiencyDirectionCalculationUI can only select among these four entries.
        /// </summary>
        private void InitUI()
        {

            // Set up the UI
            this.InvokeOnUI(() =>
            {

                SetNameUI(null);

                SetInputsUI(null);

                SetOutputsUI(null);

                pbEnergyFlowInformation.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaQuestion, pbEnergyFlowInformation.Size);

                // Each entry pairs a direction value with its display text; later selection
                // matches on the value, not the text.
                cmbDirection.Items.Add(new ComboBoxEfficiencyDirectionFormatter(PWEfficiencyDirections.InputToOutput, Resources.IDS_EFFICIENCYDIRECTION_IN_TO_OUT));
                cmbDirection.Items.Add(new ComboBoxEfficiencyDirectionFormatter(PWEfficiencyDirections.OutputToInput, Resources.IDS_EFFICIENCYDIRECTION_OUT_TO_IN));
                cmbDirection.Items.Add(new ComboBoxEfficiencyDirectionFormatter(PWEfficiencyDirections.BothDirections, Resources.IDS_EFFICIENCYDIRECTION_BOTH));
                cmbDirection.Items.Add(new ComboBoxEfficiencyDirectionFormatter(PWEfficiencyDirections.EfficiencyMode, Resources.IDS_EFFICIENCYDIRECTION_MODE));

                toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_EFFICIENCYBLOCK_DELETE);
                toolTip.SetToolTip(lblName, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_NAME);
                toolTip.SetToolTip(tbName, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_NAME);
                toolTip.SetToolTip(btnAddInput, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_INPUT_ADD);
                toolTip.SetToolTip(btnAddOutput, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_OUTPUT_ADD);
                toolTip.SetToolTip(lblDirection, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_FLOW);
                toolTip.SetToolTip(cmbDirection, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_FLOW);
                toolTip.SetToolTip(pbEnergyFlowInformation, Resources.IDS_TOOLTIP_ENERGY_FLOW_DIRECTION_EXTENSIVE);

            });
        }

        #endregion

        #region UI - Name

        /// <summary>
        /// A null block shows an empty name, and the header caption is still formatted with that
        /// empty string.
        /// </summary>
        private void SetNameUI(IPWEfficiencyBlock efficiencyBlock)
        {
            this.InvokeOnUI(() =>
            {
                var name = efficiencyBlock != null ? efficiencyBlock.Name : string.Empty;

                tbName.Text = name;

                tllHeader.Text = string.Format(Resources.IDS_EFFBLOCKPROPS_CAPTION, name);
            });
        }

        #endregion

        #region UI - Outputs

        /// <summary>
        /// Makes the output table match the block's output list and shows each slot's current
        /// value. A null block or null list gives zero rows; otherwise the table gets max(1, Count)
        /// rows, so an empty list still shows one blank row to pick the first output from. For
        /// example, 3 outputs give 3 rows, and 0 outputs give 1 row whose combo holds only a null
        /// entry.
        /// </summary>
        private void SetOutputsUI(IPWEfficiencyBlock efficiencyBlock)
        {

            this.InvokeOnUI(() =>
            {

                // Layout is suspended while rows are removed or created and resumed with one
                // layout pass at the end, so the table is not laid out once per row.
                SuspendLayout();

                var outputs = efficiencyBlock?.Outputs;

                var outputRowCount = 0;
                if (outputs != null)
                    outputRowCount = Math.Max(1, outputs.Count);

                // Resize UI to correspond to the number of outputs 
                if (tlpOutputs.RowCount > outputRowCount)
                {
                    // Walking from the last row down keeps each RowStyles.RemoveAt index on the
                    // row being removed; going from 4 rows to 2 removes index 3 and then 2.
                    // Handlers are detached before disposal so none stay attached to a dropped
                    // control.
                    for (var rowIdx = tlpOutputs.RowCount - 1; rowIdx >= outputRowCount; rowIdx--)
                    {
                        if (tlpOutputs.GetControlFromPosition(0, rowIdx) is ComboBox combobox)
                        {
                            combobox.SelectionChangeCommitted -= Output_SelectionChangeCommitted;
                            combobox.DropDown -= InputsOutputs_DropDown;
                            combobox.Dispose();
                        }

                        if (tlpOutputs.GetControlFromPosition(1, rowIdx) is Button button)
                        {
                            button.Click -= Output_DeleteClicked;
                            button.Dispose();
                        }

                        tlpOutputs.RowStyles.RemoveAt(rowIdx);

                    }
                    tlpOutputs.RowCount = outputRowCount;

                }
                else if (tlpOutputs.RowCount < outputRowCount)
                {
                    // New rows are appended after the existing ones, so existing combos keep their
                    // row, and the row index keeps matching the list index that the selection and
                    // delete handlers use.
                    var oldRowCount = tlpOutputs.RowCount;
                    tlpOutputs.RowCount = outputRowCount;

                    for (var rowIdx = oldRowCount; rowIdx < outputRowCount; rowIdx++)
                    {
                        // Add a new row
                        tlpOutputs.RowStyles.Add(new RowStyle(SizeType.Absolute, 26.0f));

                        var outputCombobox = new ComboBox
                        {
                            DropDownStyle = ComboBoxStyle.DropDownList,
                            Margin = new Padding(0, 0, 6, 0),
                            Dock = DockStyle.Top,
                        };

                        tlpOutputs.Controls.Add(outputCombobox, 0, rowIdx);
                        errorProvider.SetIconAlignment(outputCombobox, ErrorIconAlignment.MiddleRight);
                        // A negative padding of twice the scroll bar width pulls the error icon
                        // back over the combo's right side instead of placing it beyond the combo.
                        errorProvider.SetIconPadding(outputCombobox, -2 * SystemInformation.VerticalScrollBarWidth);

                        // Add delete button
                        var outputDeleteButton = new Button
                        {
                            Size = new Size(20, 20),
                            Text = string.Empty,
                            FlatStyle = FlatStyle.Flat,
                            Image = Resources.minus_simple_blue_16x16,
                            Padding = new Padding(0, 0, 1, 1),
                            Margin = new Padding(0),
                            Dock = DockStyle.Top,
                        };

                        tlpOutputs.Controls.Add(outputDeleteButton, 1, rowIdx);

                        toolTip.SetToolTip(outputCombobox, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_OUTPUT_SELECTION);
                        toolTip.SetToolTip(outputDeleteButton, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_OUTPUT_DELETE);

                        // New rows are hooked here. The refill loop below detaches and reattaches
                        // these same handlers, which leaves one subscription per combo.
                        outputCombobox.SelectionChangeCommitted += Output_SelectionChangeCommitted;
                        outputCombobox.DropDown += InputsOutputs_DropDown;

                        outputDeleteButton.Click += Output_DeleteClicked;
                    }
                }

                // Update comboboxes
                if (outputs != null)
                {

                    GetValidItemsCount(efficiencyBlock?.Inputs, null);
                    GetValidItemsCount(null, outputs);

                    // Refills every row with a single entry. That entry is the list's value at the
                    // row index, or a null placeholder when the slot holds null or the row is the
                    // blank row of an empty list. The full choice list is built only when the
                    // combo drops down.
                    for (var colIdx = 0; colIdx < tlpOutputs.RowCount; colIdx++)
                    {
                        if (tlpOutputs.GetControlFromPosition(0, colIdx) is ComboBox comboBox)
                        {
                            // Handlers come off before the items are cleared and the selection
                            // reset, then go back on, so rows created above and older rows both
                            // end with exactly one subscription.
                            comboBox.SelectionChangeCommitted -= Output_SelectionChangeCommitted;
                            comboBox.DropDown -= InputsOutputs_DropDown;
                            ComboBoxHelper.DisposeAndClearItems(comboBox);

                            IPWEfficiencyItem item = null;

                            if (colIdx < outputs.Count)
                                item = outputs[colIdx];

                            if (item != null)
                            {
                                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(item));
                            }
                            else
                            {
                                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(null));

                            }
                            // Selects the entry just added, so the closed combo shows the slot's
                            // current value.
                            comboBox.SelectedIndex = 0;

                            comboBox.SelectionChangeCommitted += Output_SelectionChangeCommitted;
                            comboBox.DropDown += InputsOutputs_DropDown;
                        }
                    }
                }

                ResumeLayout(true);

                // Enable group box UI as needed
                btnAddOutput.Enabled = efficiencyBlock != null;

            });
        }

        #endregion

        #region UI - Inputs

        /// <summary>
        /// Mirrors SetOutputsUI for the input table and the block's Inputs, with the same row-count
        /// rule. A null block gives 0 rows, 2 inputs give 2 rows, and an empty list gives one blank
        /// row.
        /// </summary>
        private void SetInputsUI(IPWEfficiencyBlock efficiencyBlock)
        {

            this.InvokeOnUI(() =>
            {

                SuspendLayout();

                var inputs = efficiencyBlock?.Inputs;

                var inputRowCount = 0;
                if (inputs != null)
                    inputRowCount = Math.Max(1, inputs.Count);

                // Resize UI to correspond to the number of inputs 
                if (tlpInputs.RowCount > inputRowCount)
                {
                    // Row 0 is removed too when the count drops to zero. When the constructor
                    // passes a null block, this discards the first row placed by the designer,
                    // provided the table starts with one.
                    for (var rowIdx = tlpInputs.RowCount - 1; rowIdx >= inputRowCount; rowIdx--)
                    {
                        if (tlpInputs.GetControlFromPosition(0, rowIdx) is ComboBox combobox)
                        {
                            combobox.SelectionChangeCommitted -= Input_SelectionChangeCommitted;
                            combobox.DropDown -= InputsOutputs_DropDown;
                            combobox.Dispose();
                        }

                        if (tlpInputs.GetControlFromPosition(1, rowIdx) is Button button)
                        {
                            button.Click -= Input_DeleteClicked;
                            button.Dispose();
                        }

                        tlpInputs.RowStyles.RemoveAt(rowIdx);

                    }
                    tlpInputs.RowCount = inputRowCount;

                }
                else if (tlpInputs.RowCount < inputRowCount)
                {
                    var oldRowCount = tlpInputs.RowCount;
                    tlpInputs.RowCount = inputRowCount;

                    for (var rowIdx = oldRowCount; rowIdx < inputRowCount; rowIdx++)
                    {
                        // Add a new row
                        tlpInputs.RowStyles.Add(new RowStyle(SizeType.Absolute, 26.0f));

                        var inputCombobox = new ComboBox
                        {
                            DropDownStyle = ComboBoxStyle.DropDownList,
                            Margin = new Padding(0, 0, 6, 0),
                            Dock = DockStyle.Top,
                        };

                        tlpInputs.Controls.Add(inputCombobox, 0, rowIdx);
                        errorProvider.SetIconAlignment(inputCombobox, ErrorIconAlignment.MiddleRight);
                        errorProvider.SetIconPadding(inputCombobox, -2 * SystemInformation.VerticalScrollBarWidth);

                        // Add delete button
                        var inputDeleteButton = new Button
                        {
                            Size = new Size(20, 20),
                            Text = string.Empty,
                            FlatStyle = FlatStyle.Flat,
                            Image = Resources.minus_simple_blue_16x16,
                            Padding = new Padding(0, 0, 1, 1),
                            Margin = new Padding(0),
                            Dock = DockStyle.Top,
                        };

                        tlpInputs.Controls.Add(inputDeleteButton, 1, rowIdx);

                        toolTip.SetToolTip(inputCombobox, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_INPUT_SELECTION);
                        toolTip.SetToolTip(inputDeleteButton, Resources.IDS_TOOLTIP_EFFBLOCKPROPS_INPUT_DELETE);

                        inputCombobox.SelectionChangeCommitted += Input_SelectionChangeCommitted;
                        inputCombobox.DropDown += InputsOutputs_DropDown;

                        inputDeleteButton.Click += Input_DeleteClicked;
                    }
                }

                // Update comboboxes
                if (inputs != null)
                {
                    // Refills each row with its current input or a null placeholder, detaching the
                    // handlers around the change just as the output refill does.
                    for (var colIdx = 0; colIdx < tlpInputs.RowCount; colIdx++)
                    {
                        if (tlpInputs.GetControlFromPosition(0, colIdx) is ComboBox comboBox)
                        {
                            comboBox.SelectionChangeCommitted -= Input_SelectionChangeCommitted;
                            comboBox.DropDown -= InputsOutputs_DropDown;
                            ComboBoxHelper.DisposeAndClearItems(comboBox);

                            IPWEfficiencyItem item = null;

                            if (colIdx < inputs.Count)
                                item = inputs[colIdx];

                            if (item != null)
                            {
                                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(item));
                            }
                            else
                            {
                                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(null));

                            }
                            comboBox.SelectedIndex = 0;

                            comboBox.SelectionChangeCommitted += Input_SelectionChangeCommitted;
                            comboBox.DropDown += InputsOutputs_DropDown;
                        }
                    }
                }

                ResumeLayout(true);

                // Enable group box UI as needed
                btnAddInput.Enabled = efficiencyBlock != null;

            });

        }

        #endregion

        #region UI - Efficiency Calculation Direction

        /// <summary>
        /// A null block selects InputToOutput. The value is matched against the four entries from
        /// InitUI; if none matches, the previous selection is left in place.
        /// </summary>
        private void SetEfficiencyDirectionCalculationUI(IPWEfficiencyBlock efficiencyBlock)
        {
            this.InvokeOnUI(() =>
            {
                var value = efficiencyBlock != null ? efficiencyBlock.EfficiencyDirectionCalculation : PWEfficiencyDirections.InputToOutput;

                foreach (ComboBoxEfficiencyDirectionFormatter item in cmbDirection.Items)
                {
                    if (item.Value == value)
                    {
                        cmbDirection.SelectedItem = item;
                        break;
                    }
                }
            });
        }

        #endregion

        #region UI - Error

        /// <summary>
        /// Writes the text box into the block's name; does nothing when no block is shown. Validity
        /// is read before the name changes and passed to EndDeferDeploy, with the assignment
        /// bracketed by BeginDeferDeploy and EndDeferDeploy. Both Enter and Validated call this, so
        /// pressing Enter and then leaving the box applies the name twice.
        /// </summary>
        private void ApplyName()
        {

            if (_efficiencyBlock == null)
                return;

            var isValid = IsValid(_efficiencyBlock);

            Deployer.Instance.BeginDeferDeploy();

            _efficiencyBlock.Name = tbName.Text;

            Deployer.Instance.EndDeferDeploy(isValid);

        }

        /// <summary>
        /// A block counts as valid only when it exists, has at least one input and one output, and
        /// reports Valid. For example, one input and an empty output list give false even when
        /// Valid is true. Null slots still count toward Count here.
        /// </summary>
        private bool IsValid(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock == null)
                return false;

            if ((efficiencyBlock.Inputs == null) || (efficiencyBlock.Inputs.Count == 0))
                return false;

            if ((efficiencyBlock.Outputs == null) || (efficiencyBlock.Outputs.Count == 0))
                return false;

            return efficiencyBlock.Valid;
        }

        /// <summary>
        /// Sets or clears an error icon on each input and output combo, based on the item it shows.
        /// Only a non-null item whose Valid is false gets an error; blank slots and valid items
        /// have any earlier icon cleared. Each error text takes the line break as its format
        /// argument.
        /// </summary>
        private void SetErrorProvidersUI()
        {

            this.InvokeOnUI(() =>
            {

                // Inputs
                for (var colIdx = 0; colIdx < tlpInputs.RowCount; colIdx++)
                {
                    if (!(tlpInputs.GetControlFromPosition(0, colIdx) is ComboBox comboBox))
                        continue;

                    // Reads the value behind the shown entry. No selection and a null placeholder
                    // both give null, and so no error.
                    var item = (comboBox.SelectedItem as ComboBoxEfficiencyItemFormatter)?.Value;

                    if ((item != null)&&(!item.Valid))
                        errorProvider.SetError(comboBox, string.Format(Resources.IDS_ERROR_NO_VALID_EFFICIENCY_INPUT, Environment.NewLine));
                        
                    else
                        errorProvider.SetError(comboBox, string.Empty);
                }

                // Outputs
                for (var colIdx = 0; colIdx < tlpOutputs.RowCount; colIdx++)
                {
                    if (!(tlpOutputs.GetControlFromPosition(0, colIdx) is ComboBox comboBox))
                        continue;

                    var item = (comboBox.SelectedItem as ComboBoxEfficiencyItemFormatter)?.Value;

                    if ((item != null) && (!item.Valid))
                        errorProvider.SetError(comboBox, string.Format(Resources.IDS_ERROR_NO_VALID_EFFICIENCY_OUTPUT, Environment.NewLine));

                    else
                        errorProvider.SetError(comboBox, string.Empty);
                }

            });

        }

        #endregion

        #region UI - Enable

        /// <summary>
        /// Editing is allowed only when a manager exists and its state is Idle. With a null
        /// manager, the lifted comparison of null with Idle is false, so everything is disabled.
        /// Disabling tlpInput and tlpOutput also disables the rows and add buttons inside them.
        /// </summary>
        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {

            this.InvokeOnUI(() =>
            {

                // Enable/Disable UI by acquisition state
                var enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;

                btnDelete.Enabled = enabled;

                lblName.Enabled = enabled;
                tbName.Enabled = enabled;

                lblDirection.Enabled = enabled;
                cmbDirection.Enabled = enabled;

                tlpInput.Enabled = enabled;
                tlpOutput.Enabled = enabled;

            });
        }

        #endregion

        #region UI - Hook/Unhook Efficiency Block

        /// <summary>
        /// Subscribes to the block's property changes, to the input and output collections read
        /// from it now, and to its Disposing event. Each subscription depends on the block
        /// supporting it, so a block without those interfaces or with null collections simply gets
        /// fewer subscriptions; null is accepted.
        /// </summary>
        private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {

            if (efficiencyBlock is INotifyPropertyChanged npc)
                npc.PropertyChanged += OnEfficiencyBlockPropertyChanged;

            var inputs = efficiencyBlock?.Inputs;
            if (inputs != null)
                inputs.CollectionChanged += OnInputsCollectionChanged;

            var outputs = efficiencyBlock?.Outputs;
            if (outputs != null)
                outputs.CollectionChanged += OnOutputsCollectionChanged;

            if (efficiencyBlock is IPWDisposing disposing)
                disposing.Disposing += OnEfficiencyBlockDisposing;

        }

        /// <summary>
        /// The exact reverse of HookEfficiencyBlock; it re-reads Inputs and Outputs from the block
        /// to find the collections to detach from.
        /// </summary>
        private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {

            if (efficiencyBlock is INotifyPropertyChanged npc)
                npc.PropertyChanged -= OnEfficiencyBlockPropertyChanged;

            var inputs = efficiencyBlock?.Inputs;
            if (inputs != null)
                inputs.CollectionChanged -= OnInputsCollectionChanged;

            var outputs = efficiencyBlock?.Outputs;
            if (outputs != null)
                outputs.CollectionChanged -= OnOutputsCollectionChanged;

            if (efficiencyBlock is IPWDisposing disposing)
                disposing.Disposing -= OnEfficiencyBlockDisposing;

        }

        #endregion

        #region UI - Hook/Unhook Power Wizard Hardware Manager

        /// <summary>
        /// Listens for state changes and for disposal, adding each subscription only if the manager
        /// implements the matching interface.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {

            if (powerWizardHardwareManager is INotifyPropertyChanged npc)
                npc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing disposing)
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;

        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {

            if (powerWizardHardwareManager is INotifyPropertyChanged npc)
                npc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing disposing)
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;

        }

        #endregion

        #region UI - Hook/Unhook UI Controls

        /// <summary>
        /// Attaches the fixed controls' handlers. The constructor and
        /// SetupEfficiencyBlockProperties pair it with UnHookUIControls so each handler is attached
        /// once.
        /// </summary>
        private void HookUIControls()
        {
            tbName.KeyDown += tbName_KeyDown;
            tbName.Validated += tbName_Validated;
            btnAddInput.Click += btnAddInputs_Click;
            btnAddOutput.Click += btnAddOutputs_Click;
            btnDelete.Click += btnDelete_Click;
            cmbDirection.SelectionChangeCommitted += cmbDirection_SelectionChangeCommitted;

        }

        private void UnHookUIControls()
        {
            tbName.KeyDown -= tbName_KeyDown;
            tbName.Validated -= tbName_Validated;
            btnAddInput.Click -= btnAddInputs_Click;
            btnAddOutput.Click -= btnAddOutputs_Click;
            btnDelete.Click -= btnDelete_Click;
            cmbDirection.SelectionChangeCommitted -= cmbDirection_SelectionChangeCommitted;
        }

        #endregion
        #region Event Handlers - Efficiency Block

        /// <summary>
        /// Refreshes only the section tied to the changed property, always reading from the field
        /// rather than the sender. Inputs and Outputs rebuild their rows and then re-evaluate the
        /// error icons, Valid updates only the icons, and other property names are ignored.
        /// </summary>
        private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWEfficiencyBlock.Name):
                    SetNameUI(_efficiencyBlock);
                    break;
                case nameof(IPWEfficiencyBlock.Inputs):
                    SetInputsUI(_efficiencyBlock);
                    SetErrorProvidersUI();
                    break;
                case nameof(IPWEfficiencyBlock.Outputs):
                    SetOutputsUI(_efficiencyBlock);
                    SetErrorProvidersUI();
                    break;
                case nameof(IPWEfficiencyBlock.EfficiencyDirectionCalculation):
                    SetEfficiencyDirectionCalculationUI(_efficiencyBlock);
                    break;
                case nameof(IPWEfficiencyBlock.Valid):
                    SetErrorProvidersUI();
                    break;
            }
        }

        #endregion

        #region Event Handlers - Power Wizard Hardware Manager

        /// <summary>
        /// Only AcquisitionState matters; a change re-applies the enabled state from the current
        /// manager field.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    SetEnabledUI(_powerWizardHardwareManager);
                    break;
            }
        }

        /// <summary>
        /// Removes this panel's handlers from the manager being disposed; the field keeps its
        /// reference until a new setup or disposal replaces it.
        /// </summary>
        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {

            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);

        }
        #endregion

        #region Event Handlers - Inputs/Outputs

        /// <summary>
        /// Any change to the outputs collection, whether add, remove, replace or reset, rebuilds
        /// the output rows and icons; the event arguments are not inspected.
        /// </summary>
        private void OnOutputsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_efficiencyBlock == null)
                return;

            SetOutputsUI(_efficiencyBlock);

            SetErrorProvidersUI();

        }

        private void OnInputsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_efficiencyBlock == null)
                return;

            SetInputsUI(_efficiencyBlock);

            SetErrorProvidersUI();

        }
        #endregion

        #region Event Handlers - Efficiency Block

        /// <summary>
        /// Detaches from the block that is going away; _efficiencyBlock still points to it until
        /// SetEfficiencyBlock runs again.
        /// </summary>
        private void OnEfficiencyBlockDisposing(object sender, EventArgs e)
        {
            UnhookEfficiencyBlock(sender as IPWEfficiencyBlock);
        }

        #endregion

        #region Event Handlers - Input/Output Selection 

        /// <summary>
        /// Writes the picked item back to the block by row. With an empty list the panel shows one
        /// blank row, so a pick there is added as the first input; otherwise the row addresses the
        /// list directly, so row 1 replaces Inputs[1]. A row past the end of the list changes
        /// nothing, and the collection change then rebuilds the rows.
        /// </summary>
        private void Input_SelectionChangeCommitted(object sender, EventArgs e)
        {

            if (!(sender is ComboBox comboBox))
                return;

            if (!(comboBox.SelectedItem is ComboBoxEfficiencyItemFormatter item))
                return;

            var position = tlpInputs.GetPositionFromControl(comboBox);

            // Set the value on the Efficiency Block
            if (_efficiencyBlock.Inputs.Count == 0)
            {
                _efficiencyBlock.Inputs.Add(item.Value);
            }
            else if (position.Row < _efficiencyBlock.Inputs.Count)
            {
                _efficiencyBlock.Inputs[position.Row] = item.Value;
            }

        }

        /// <summary>
        /// Same rule for outputs: with an empty list the pick is added, otherwise Outputs[row] is
        /// replaced, and rows beyond the list are ignored.
        /// </summary>
        private void Output_SelectionChangeCommitted(object sender, EventArgs e)
        {

            if (!(sender is ComboBox comboBox))
                return;

            if (!(comboBox.SelectedItem is ComboBoxEfficiencyItemFormatter item))
                return;

            var position = tlpOutputs.GetPositionFromControl(comboBox);

            // Set the value on the Efficiency Block
            if (_efficiencyBlock.Outputs.Count == 0)
            {
                _efficiencyBlock.Outputs.Add(item.Value);
            }
            else if (position.Row < _efficiencyBlock.Outputs.Count)
            {
                _efficiencyBlock.Outputs[position.Row] = item.Value;
            }

        }

        #endregion

        #region Event Handlers - Name

        /// <summary>
        /// Enter applies the name immediately; leaving the text box applies it again through
        /// Validated.
        /// </summary>
        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ApplyName();
            }
        }

        private void tbName_Validated(object sender, EventArgs e)
        {
            ApplyName();
        }

        #endregion

        #region Event Handlers - Input/Output Add/Delete

        /// <summary>
        /// Adds one empty slot to the inputs. An empty list already shows one blank row, so two
        /// nulls are added: one backs that row and one creates the new row. So 0 inputs become 2
        /// slots and 2 rows, while 2 inputs become 3; the collection change then rebuilds the rows.
        /// </summary>
        private void btnAddInputs_Click(object sender, EventArgs e)
        {

            if (_efficiencyBlock == null)
                return;

            if (_efficiencyBlock.Inputs.Count == 0)
            {
                _efficiencyBlock.Inputs.Add(null);
            }
            _efficiencyBlock.Inputs.Add(null);
        }

        /// <summary>
        /// Same rule for outputs: an empty list receives two null slots, so the visible blank row
        /// and one new row both exist.
        /// </summary>
        private void btnAddOutputs_Click(object sender, EventArgs e)
        {

            if (_efficiencyBlock == null)
                return;

            if (_efficiencyBlock.Outputs.Count == 0)
            {
                _efficiencyBlock.Outputs.Add(null);
            }
            _efficiencyBlock.Outputs.Add(null);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {

            DeleteEfficiencyBlock();

        }

        /// <summary>
        /// Removes the output at the button's row. The single blank row of an empty list has row 0,
        /// which is not below Count 0, so nothing is removed in that case.
        /// </summary>
        private void Output_DeleteClicked(object sender, EventArgs e)
        {

            if (!(sender is Button button))
                return;

            var position = tlpOutputs.GetPositionFromControl(button);

            if (position.Row < _efficiencyBlock.Outputs.Count)
            {
                _efficiencyBlock.Outputs.RemoveAt(position.Row);
            }
        }
        /// <summary>
        /// The input counterpart: removes Inputs[row] when that row has a list entry, and the
        /// collection change then redraws the table.
        /// </summary>
        private void Input_DeleteClicked(object sender, EventArgs e)
        {

            if (!(sender is Button button))
                return;

            var position = tlpInputs.GetPositionFromControl(button);

            if (position.Row < _efficiencyBlock.Inputs.Count)
            {
                _efficiencyBlock.Inputs.RemoveAt(position.Row);
            }

        }
        #endregion

        #region Event Handlers - Flow Direction

        /// <summary>
        /// Stores the chosen direction on the block; does nothing when no block is shown or nothing
        /// is selected.
        /// </summary>
        private void cmbDirection_SelectionChangeCommitted(object sender, EventArgs e)
        {

            if (_efficiencyBlock == null)
                return;

            if (!(cmbDirection.SelectedItem is ComboBoxEfficiencyDirectionFormatter item))
                return;

            _efficiencyBlock.EfficiencyDirectionCalculation = item.Value;
        }

        #endregion

        #region Event Handlers - Direction Wizard

        /// <summary>
        /// Counts non-null entries across both collections, treating a null collection as zero. For
        /// example, inputs [A, null] and outputs [B] give 2.
        /// </summary>
        private int GetValidItemsCount(ObservableCollection<IPWEfficiencyItem> inputs, ObservableCollection<IPWEfficiencyItem> outputs)
        {
            var validItemCount = 0;

            if (inputs != null)
            {
                foreach (var item in inputs)
                {
                    if (item != null)
                        validItemCount++;
                }
            }

            if (outputs != null)
            {
                foreach (var item in outputs)
                {
                    if (item != null)
                        validItemCount++;
                }
            }

            return validItemCount;
        }

        /// <summary>
        /// Builds the combo's choice list each time it opens. The current item comes first, then a
        /// null entry that lets the slot be cleared, then every enabled measurement point on the
        /// diagram's block connectors that is not already used. Index 0 is selected, so opening the
        /// list keeps the current value shown.
        /// </summary>
        private void InputsOutputs_DropDown(object sender, EventArgs e)
        {

            if (!(sender is ComboBox comboBox))
                return;

            var curItem = (comboBox.SelectedItem as ComboBoxEfficiencyItemFormatter)?.Value;

            ComboBoxHelper.DisposeAndClearItems(comboBox);

            if (curItem != null)
            {
                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(curItem));
            }

            var inputs = _efficiencyBlock?.Inputs;
            var outputs = _efficiencyBlock?.Outputs;

            // Allow the current item to be unselected if more than one item is set
            if ((GetValidItemsCount(inputs, outputs) > 1) || (curItem == null))
            {
                // The clear entry is offered when more than one item is set across inputs and
                // outputs, or when the slot is already blank. With inputs [A], no outputs and A
                // selected, the count is 1, so A cannot be cleared from here.
                comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(null));
            }

            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }

            // Populate the list of measurement points
            var blocks = _efficiencyBlock?.Diagram?.Blocks;

            if (blocks != null)
            {
                foreach (var block in blocks)
                {
                    foreach (var blockConnector in block.Inputs)
                    {
                        var mpBase = blockConnector?.MeasurementPoint;

                        if (!(mpBase is IPWEfficiencyItem mp))
                            continue;

                        // Points whose Enabled flag is false are never offered.
                        if (mpBase.Enabled == false)
                            continue;

                        // A point is listed only if it is not the current item and is in neither
                        // list, so one point cannot fill two slots; a null list excludes nothing.
                        if ((mp != null) && (mp != curItem) && ((inputs == null) || (!inputs.Contains(mp))) && ((outputs == null) || (!outputs.Contains(mp))))
                        {
                            comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(mp));
                        }
                    }

                    // Output connectors of every block go through the same filters as the input
                    // connectors above.
                    foreach (var blockConnector in block.Outputs)
                    {
                        var mpBase = blockConnector?.MeasurementPoint;
                        
                        if (!(mpBase is IPWEfficiencyItem mp))
                            continue;

                        if (mpBase.Enabled == false)
                            continue;

                        if ((mp != null) && (mp != curItem) && ((inputs == null) || (!inputs.Contains(mp))) && ((outputs == null) || (!outputs.Contains(mp))))
                        {
                            comboBox.Items.Add(new ComboBoxEfficiencyItemFormatter(mp));
                        }
                    }
                }
            }

        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Controls created by InitializeComponent. The tooltip and error provider are owned by the
        /// components container that Dispose releases.
        /// </summary>
        private ToolTip toolTip;
        private ComboBox cmbDirection;
        private ErrorProvider errorProvider;
        private PictureBox pbEnergyFlowInformation;
        private TableLayoutPanel tableLayoutPanel;
        private Label lblDirection;
        private Panel pnlHeader;
        private Button btnDelete;
        private TransparentLinedLabel tllHeader;
        private Label lblName;
        private TextBox tbName;
        private global::Perception.Controls.GroupBoxEx gbInput;
        /// <summary>
        /// tlpInput holds the row table tlpInputs and the add-button panel. SetEnabledUI toggles
        /// tlpInput as one unit, while SetInputsUI grows and shrinks tlpInputs.
        /// </summary>
        private global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpInput;
        private global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpInputs;
        private Button btnDeleteInput;
        /// <summary>
        /// cmbInput1 and btnDeleteInput sit in the first row of tlpInputs, so SetInputsUI's
        /// row-removal code handles them like any row it created.
        /// </summary>
        private ComboBox cmbInput1;
        private TableLayoutPanel tlpInputAdd;
        private Button btnAddInput;
        private TransparentLinedLabel tllInputSeperator;
        private global::Perception.Controls.GroupBoxEx gbOutput;
        private global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpOutput;
        private global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpOutputs;
        private Button btnDeleteOutput;
        /// <summary>
        /// cmbOutput1 and btnDeleteOutput fill the first row of tlpOutputs in the same way and are
        /// subject to the same row removal in SetOutputsUI.
        /// </summary>
        private ComboBox cmbOutput1;
        private TableLayoutPanel tlpOutputAdd;
        private Button btnAddOutput;
        private TransparentLinedLabel tllOutputSeperator;
        /// <summary>
        /// Holds the direction combo beside the information icon that carries the extended
        /// flow-direction tooltip.
        /// </summary>
        private Panel pnlEnergyFlow;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EfficiencyBlockProperties));
            this.pbEnergyFlowInformation = new System.Windows.Forms.PictureBox();
            this.cmbDirection = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tbName = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblDirection = new System.Windows.Forms.Label();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.tllHeader = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.lblName = new System.Windows.Forms.Label();
            this.gbInput = new Perception.Controls.GroupBoxEx();
            this.tlpInput = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.tlpInputs = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.btnDeleteInput = new System.Windows.Forms.Button();
            this.cmbInput1 = new System.Windows.Forms.ComboBox();
            this.tlpInputAdd = new System.Windows.Forms.TableLayoutPanel();
            this.btnAddInput = new System.Windows.Forms.Button();
            this.tllInputSeperator = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.gbOutput = new Perception.Controls.GroupBoxEx();
            this.tlpOutput = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.tlpOutputs = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.btnDeleteOutput = new System.Windows.Forms.Button();
            this.cmbOutput1 = new System.Windows.Forms.ComboBox();
            this.tlpOutputAdd = new System.Windows.Forms.TableLayoutPanel();
            this.btnAddOutput = new System.Windows.Forms.Button();
            this.tllOutputSeperator = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlEnergyFlow = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbEnergyFlowInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.gbInput.SuspendLayout();
            this.tlpInput.SuspendLayout();
            this.tlpInputs.SuspendLayout();
            this.tlpInputAdd.SuspendLayout();
            this.gbOutput.SuspendLayout();
            this.tlpOutput.SuspendLayout();
            this.tlpOutputs.SuspendLayout();
            this.tlpOutputAdd.SuspendLayout();
            this.pnlEnergyFlow.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbEnergyFlowInformation
            // 
            resources.ApplyResources(this.pbEnergyFlowInformation, "pbEnergyFlowInformation");
            this.pbEnergyFlowInformation.Name = "pbEnergyFlowInformation";
            this.pbEnergyFlowInformation.TabStop = false;
            // 
            // cmbDirection
            // 
            resources.ApplyResources(this.cmbDirection, "cmbDirection");
            this.cmbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDirection.FormattingEnabled = true;
            this.cmbDirection.Name = "cmbDirection";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.toolTip.SetToolTip(this.tbName, resources.GetString("tbName.ToolTip"));
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel.Controls.Add(this.lblDirection, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.pnlHeader, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblName, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.gbInput, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.gbOutput, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.pnlEnergyFlow, 1, 2);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // lblDirection
            // 
            resources.ApplyResources(this.lblDirection, "lblDirection");
            this.lblDirection.Name = "lblDirection";
            // 
            // pnlHeader
            // 
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.tableLayoutPanel.SetColumnSpan(this.pnlHeader, 2);
            this.pnlHeader.Controls.Add(this.btnDelete);
            this.pnlHeader.Controls.Add(this.tllHeader);
            this.pnlHeader.Name = "pnlHeader";
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.Image = global::Perception.PowerWizard.Properties.Resources.std_close_grey_16x16;
            this.btnDelete.Name = "btnDelete";
            // 
            // tllHeader
            // 
            resources.ApplyResources(this.tllHeader, "tllHeader");
            this.tllHeader.ForeColor = System.Drawing.Color.Black;
            this.tllHeader.LineColor = System.Drawing.Color.LightGray;
            this.tllHeader.Name = "tllHeader";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // gbInput
            // 
            resources.ApplyResources(this.gbInput, "gbInput");
            this.gbInput.BorderColor = System.Drawing.Color.Black;
            this.tableLayoutPanel.SetColumnSpan(this.gbInput, 2);
            this.gbInput.Controls.Add(this.tlpInput);
            this.gbInput.Name = "gbInput";
            this.gbInput.TabStop = false;
            // 
            // tlpInput
            // 
            resources.ApplyResources(this.tlpInput, "tlpInput");
            this.tlpInput.Controls.Add(this.tlpInputs, 1, 0);
            this.tlpInput.Controls.Add(this.tlpInputAdd, 0, 1);
            this.tlpInput.Name = "tlpInput";
            // 
            // tlpInputs
            // 
            resources.ApplyResources(this.tlpInputs, "tlpInputs");
            this.tlpInputs.Controls.Add(this.btnDeleteInput, 1, 0);
            this.tlpInputs.Controls.Add(this.cmbInput1, 0, 0);
            this.tlpInputs.Name = "tlpInputs";
            // 
            // btnDeleteInput
            // 
            resources.ApplyResources(this.btnDeleteInput, "btnDeleteInput");
            this.btnDeleteInput.Image = global::Perception.PowerWizard.Properties.Resources.minus_simple_blue_16x16;
            this.btnDeleteInput.Name = "btnDeleteInput";
            // 
            // cmbInput1
            // 
            resources.ApplyResources(this.cmbInput1, "cmbInput1");
            this.cmbInput1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInput1.FormattingEnabled = true;
            this.cmbInput1.Name = "cmbInput1";
            // 
            // tlpInputAdd
            // 
            resources.ApplyResources(this.tlpInputAdd, "tlpInputAdd");
            this.tlpInput.SetColumnSpan(this.tlpInputAdd, 2);
            this.tlpInputAdd.Controls.Add(this.btnAddInput, 0, 1);
            this.tlpInputAdd.Controls.Add(this.tllInputSeperator, 0, 0);
            this.tlpInputAdd.Name = "tlpInputAdd";
            // 
            // btnAddInput
            // 
            resources.ApplyResources(this.btnAddInput, "btnAddInput");
            this.btnAddInput.Image = global::Perception.PowerWizard.Properties.Resources.add_simple_blue_16x16;
            this.btnAddInput.Name = "btnAddInput";
            // 
            // tllInputSeperator
            // 
            resources.ApplyResources(this.tllInputSeperator, "tllInputSeperator");
            this.tllInputSeperator.ForeColor = System.Drawing.Color.Black;
            this.tllInputSeperator.LineColor = System.Drawing.Color.LightGray;
            this.tllInputSeperator.Name = "tllInputSeperator";
            // 
            // gbOutput
            // 
            resources.ApplyResources(this.gbOutput, "gbOutput");
            this.gbOutput.BorderColor = System.Drawing.Color.Black;
            this.tableLayoutPanel.SetColumnSpan(this.gbOutput, 2);
            this.gbOutput.Controls.Add(this.tlpOutput);
            this.gbOutput.Name = "gbOutput";
            this.gbOutput.TabStop = false;
            // 
            // tlpOutput
            // 
            resources.ApplyResources(this.tlpOutput, "tlpOutput");
            this.tlpOutput.Controls.Add(this.tlpOutputs, 1, 0);
            this.tlpOutput.Controls.Add(this.tlpOutputAdd, 0, 1);
            this.tlpOutput.Name = "tlpOutput";
            // 
            // tlpOutputs
            // 
            resources.ApplyResources(this.tlpOutputs, "tlpOutputs");
            this.tlpOutputs.Controls.Add(this.btnDeleteOutput, 1, 0);
            this.tlpOutputs.Controls.Add(this.cmbOutput1, 0, 0);
            this.tlpOutputs.Name = "tlpOutputs";
            // 
            // btnDeleteOutput
            // 
            resources.ApplyResources(this.btnDeleteOutput, "btnDeleteOutput");
            this.btnDeleteOutput.Image = global::Perception.PowerWizard.Properties.Resources.minus_simple_blue_16x16;
            this.btnDeleteOutput.Name = "btnDeleteOutput";
            // 
            // cmbOutput1
            // 
            resources.ApplyResources(this.cmbOutput1, "cmbOutput1");
            this.cmbOutput1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutput1.FormattingEnabled = true;
            this.cmbOutput1.Name = "cmbOutput1";
            // 
            // tlpOutputAdd
            // 
            resources.ApplyResources(this.tlpOutputAdd, "tlpOutputAdd");
            this.tlpOutput.SetColumnSpan(this.tlpOutputAdd, 2);
            this.tlpOutputAdd.Controls.Add(this.btnAddOutput, 0, 1);
            this.tlpOutputAdd.Controls.Add(this.tllOutputSeperator, 0, 0);
            this.tlpOutputAdd.Name = "tlpOutputAdd";
            // 
            // btnAddOutput
            // 
            resources.ApplyResources(this.btnAddOutput, "btnAddOutput");
            this.btnAddOutput.Image = global::Perception.PowerWizard.Properties.Resources.add_simple_blue_16x16;
            this.btnAddOutput.Name = "btnAddOutput";
            // 
            // tllOutputSeperator
            // 
            resources.ApplyResources(this.tllOutputSeperator, "tllOutputSeperator");
            this.tllOutputSeperator.ForeColor = System.Drawing.Color.Black;
            this.tllOutputSeperator.LineColor = System.Drawing.Color.LightGray;
            this.tllOutputSeperator.Name = "tllOutputSeperator";
            // 
            // pnlEnergyFlow
            // 
            resources.ApplyResources(this.pnlEnergyFlow, "pnlEnergyFlow");
            this.pnlEnergyFlow.Controls.Add(this.pbEnergyFlowInformation);
            this.pnlEnergyFlow.Controls.Add(this.cmbDirection);
            this.pnlEnergyFlow.Name = "pnlEnergyFlow";
            // 
            // EfficiencyBlockProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "EfficiencyBlockProperties";
            ((System.ComponentModel.ISupportInitialize)(this.pbEnergyFlowInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            this.gbInput.ResumeLayout(false);
            this.gbInput.PerformLayout();
            this.tlpInput.ResumeLayout(false);
            this.tlpInput.PerformLayout();
            this.tlpInputs.ResumeLayout(false);
            this.tlpInputAdd.ResumeLayout(false);
            this.gbOutput.ResumeLayout(false);
            this.gbOutput.PerformLayout();
            this.tlpOutput.ResumeLayout(false);
            this.tlpOutput.PerformLayout();
            this.tlpOutputs.ResumeLayout(false);
            this.tlpOutputAdd.ResumeLayout(false);
            this.pnlEnergyFlow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

    #endregion

}
