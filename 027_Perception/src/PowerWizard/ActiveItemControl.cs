/*
 * Shows a row of action buttons for the power wizard's active item and keeps their state in step
 * with four objects: a sheet, its canvas, a setup and that setup's hardware manager. SetupControl
 * is the entry point: each Set method drops the old object's event subscriptions before storing
 * and subscribing to the new one, and SetupUI then recomputes enabled states from the stored
 * fields. Canvas active-object changes and diagram block collection changes refresh the mapping
 * and results buttons. Hardware manager AcquisitionState changes refresh the freeze and shunt
 * buttons, and the sheet's Frozen changes refresh the freeze button's text and images.
 */
using Perception.Common;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Perception.PowerWizard
{
    using System.Collections.Specialized;
    using Perception.Common.ExtensionMethods;
    using Perception.Controls.Extended_Controls;
    using System.Windows.Forms;
    using Perception.PowerWizard.Controls;
    using Perception.PowerWizard.Properties;

    /// <summary>
    /// @internal
    /// </summary>
    internal partial class ActiveItemControl : UserControl
    {
        #region private fields

        /// <summary>
        /// Taken from the setup passed to SetupControl; its Diagram's block collections are
        /// subscribed through HookPowerWizardSetup.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Comes from the setup's PowerWizardHardwareManager, not from the caller directly, so it
        /// is null whenever the setup is null.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Its ActiveObject decides which sheet-creation buttons are enabled and what name new
        /// sheets get.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Target of most button actions; it must implement IPWFrozen for the freeze toggle to
        /// work.
        /// </summary>
        private PowerWizardUserControl _powerWizardSheet;

        #endregion private fields

        #region public API

        /// <summary>
        /// @internal
        /// </summary>
        public ActiveItemControl()
        {
            // Must run first, because InitUI and HookUIControls use the buttons and tooltip that
            // the designer method creates.
            InitializeComponent();

            // Double buffering with all painting in WM_PAINT reduces flicker, and the transparent
            // back color support is needed by the transparent label and image buttons placed on
            // this control.
            SetStyle(
                    ControlStyles.SupportsTransparentBackColor |
                        ControlStyles.AllPaintingInWmPaint |
                        ControlStyles.OptimizedDoubleBuffer,
                    true);

            // With ResizeRedraw off, a resize does not force a full repaint of the control.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Before SetupControl is called, the null setup, manager and canvas leave the whole
            // control disabled.
            InitUI();
            // Passing nulls disables the whole control until SetupControl supplies a setup,
            // hardware manager and canvas.
            SetupUI(null, null, null);
            // Cleanup runs on the Disposed event, so subscriptions on longer-lived objects are
            // removed when this control goes away.
            Disposed += OnDisposed;
            HookUIControls();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // ORs one extra extended window style bit into the base parameters, so no style
                // bit already set by the base class is cleared.
                cp.ExStyle = cp.ExStyle | 0x02000000;
                return cp;
            }
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Passing null to each Set method runs its unhook step on the current object and
            // leaves the field null; the sheet field is not reset here.
            UnHookUIControls();
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
            SetCanvas(null);
        }

        /// <summary>
        /// The sheet must be set before the canvas because the canvas is read from the sheet, and
        /// the setup before the hardware manager for the same reason. A null sheet or setup
        /// cascades to null canvas or manager, which disables the control in SetupUI.
        /// </summary>
        internal void SetupControl(PowerWizardUserControl powerWizardSheet, IPWSetup powerWizardSetup)
        {
            SetPowerWizardSheet(powerWizardSheet);
            SetCanvas(powerWizardSheet?.canvas);
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            // Uses the fields rather than the arguments, so the UI reflects exactly what the Set
            // methods stored.
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager, _canvas);
        }

        #endregion public API

        #region organize fields

        private void SetPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            // Unhooking before assignment keeps one subscription per object; passing the same
            // sheet again unsubscribes and resubscribes it once, and null is allowed on both
            // sides.
            UnhookPowerWizardSheet(_powerWizardSheet);
            _powerWizardSheet = powerWizardSheet;
            HookPowerWizardSheet(_powerWizardSheet);
        }

        private void SetCanvas(Canvas canvas)
        {
            UnhookCanvas(_canvas);
            _canvas = canvas;
            HookCanvas(_canvas);
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            UnhookPowerWizardSetup(_powerWizardSetup);
            _powerWizardSetup = powerWizardSetup;
            HookPowerWizardSetup(_powerWizardSetup);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        #endregion organize fields

        #region UI

        /// <summary>
        /// The parameters decide the Enabled flag and the acquisition state, but
        /// UpdateActiveObjectUI reads the _canvas field, so callers pass the current fields.
        /// </summary>
        private void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager, Canvas canvas)
        {
            this.InvokeOnUI(() =>
            {
                // Once the setup is in an undefined state, the UI will change
                Enabled = powerWizardSetup != null && powerWizardHardwareManager != null && canvas != null;

                if (powerWizardHardwareManager != null)
                {
                    // Without a manager the freeze and shunt buttons keep whatever enabled state
                    // they had; the disabled parent control still blocks them.
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }

                UpdateActiveObjectUI();
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                tllActiveItem.ForeColor = Color.White;
                tllActiveItem.LineColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
                tllActiveItem.LineShadowColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;

                toolTip.SetToolTip(tllActiveItem, Resources.IDS_TOOLTIP_FUNCTIONALITY);
                toolTip.SetToolTip(btnCreatePowerResults, Resources.IDS_TOOLTIP_CREATE_POWERRESULTS);
                toolTip.SetToolTip(btnCreateMapping, Resources.IDS_TOOLTIP_CREATE_MAPPING);
                toolTip.SetToolTip(btnTorqueShunt, Resources.IDS_TOOLTIP_TORQUE_SHUNT);
                toolTip.SetToolTip(btnCopyAsImageToClipboard, Resources.IDS_TOOLTIP_COPY_AS_IMAGE);
                toolTip.SetToolTip(btnCreateFDB, Resources.IDS_TOOLTIP_CREATEFORMULAS);
                toolTip.SetToolTip(btnFreezeUnfreeze, Resources.IDS_TOOLTIP_FREEZE_DEFROST);
            });
        }

        /// <summary>
        /// Only the results and mapping buttons depend on the active object; the other buttons are
        /// driven by acquisition state or stay enabled.
        /// </summary>
        private void SetButtonsStateUI(object activeObject)
        {
            this.InvokeOnUI(() =>
            {
                // These functions are intended to be all available if there is an active item

                btnCreatePowerResults.Enabled = activeObject != null;
                btnCreateMapping.Enabled = activeObject != null;
            });
        }

        private void UpdateActiveObjectUI()
        {
            this.InvokeOnUI(() =>
            {
                // A null canvas counts as no active object, so both sheet-creation buttons are
                // disabled.
                SetButtonsStateUI(_canvas?.ActiveObject);
            });
        }

        private void Shunt(IPWHardwareManager powerWizardHardwareManager)
        {
            // The block is released in finally, so every early return below and any exception from
            // the dialog still unblocks.
            StartManager.Instance.Block(this, Resources.IDS_BLOCKED_SHUNT);
            try
            {
                if (powerWizardHardwareManager == null)
                {
                    return;
                }

                var zeroChannels = ZeroBalanceTorqueShuntForm.GetZeroChannels(powerWizardHardwareManager);
                // A null channel list gives a lifted comparison that is false, so it counts the
                // same as an empty one.
                var isPerformingPossible = zeroChannels?.Count > 0;

                var acquisitionState = powerWizardHardwareManager.AcquisitionState;

                //In case of leeway the user has to wait for it to finish to shunt.
                if (acquisitionState == PWAcquisitionState.Paused || acquisitionState == PWAcquisitionState.Starting)
                {
                    return;
                }

                if (acquisitionState == PWAcquisitionState.Idle && isPerformingPossible)
                {
                    // Switches an idle manager to Preview only when there are zero channels to
                    // work on; with none, the dialog opens in the Idle state unchanged.
                    powerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Preview;
                }

                //Run Shunt Form
                using (ZeroBalanceTorqueShuntForm form = new ZeroBalanceTorqueShuntForm())
                {
                    form.InitSettings(powerWizardHardwareManager);
                    form.ShowDialog(this);
                }

                // Read after the dialog closes, because the dialog itself may change the
                // acquisition state.
                var acquisitionStateAfterDialog = powerWizardHardwareManager.AcquisitionState;

                //In case of shunting has stopped the measurement acquisition
                if (acquisitionState == PWAcquisitionState.Idle && acquisitionStateAfterDialog != PWAcquisitionState.Idle && isPerformingPossible)
                {
                    // Restores Idle only when this method started from Idle with channels present.
                    // Example: Idle, three zero channels, Preview set here, dialog leaves Preview,
                    // so the state goes back to Idle; starting from Preview, nothing is reset.
                    powerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
                }
            }
            finally
            {
                StartManager.Instance.Unblock(this);
            }
        }

        private void UpdateFrozenUI()
        {
            this.InvokeOnUI(() =>
            {
                // Copied to a local so the null check and the cast below see the same sheet.
                var powerWizardSheet = _powerWizardSheet;

                if (powerWizardSheet == null)
                {
                    return;
                }

                // The cast throws if the sheet does not implement IPWFrozen.
                if (((IPWFrozen)powerWizardSheet).Frozen)
                {
                    btnFreezeUnfreeze.Text = Resources.IDS_DEFROST;
                    btnFreezeUnfreeze.NormalOverlayImage = Resources.defrost_32x32;
                    btnFreezeUnfreeze.PressedOverlayImage = Resources.defrost_white_32x32;
                }
                else
                {
                    btnFreezeUnfreeze.Text = Resources.IDS_FREEZE;
                    btnFreezeUnfreeze.NormalOverlayImage = Resources.freeze_32x32;
                    btnFreezeUnfreeze.PressedOverlayImage = Resources.freeze_white_32x32;
                }
            });
        }

        /// <summary>
        /// Sets the sheet's Frozen flag but not the button text or images; those change in
        /// UpdateFrozenUI when the sheet reports a Frozen property change.
        /// </summary>
        private void SetFreezeOrDefrost(bool frozen)
        {
            if (_powerWizardSheet != null)
            {
                ((IPWFrozen)_powerWizardSheet).Frozen = frozen;
            }

            // Detaching first keeps the Checked assignment from raising CheckedChanged and calling
            // this method again.
            btnFreezeUnfreeze.CheckedChanged -= btnFreezeUnfreeze_CheckedChanged;
            btnFreezeUnfreeze.Checked = frozen;
            btnFreezeUnfreeze.CheckedChanged += btnFreezeUnfreeze_CheckedChanged;
        }

        private void SetAcquisitionStateUI(PWAcquisitionState acquisitionState)
        {
            this.InvokeOnUI(() =>
            {
                // Freeze is available in every state except Idle. Shunt is only available in
                // Preview or Idle, matching the states in which Shunt shows its dialog.
                var enabled = acquisitionState != PWAcquisitionState.Idle;
                btnFreezeUnfreeze.Enabled = enabled;
                // Paused and Starting disable shunting, as Shunt also returns early in those
                // states.
                btnTorqueShunt.Enabled = acquisitionState == PWAcquisitionState.Preview || acquisitionState == PWAcquisitionState.Idle;
            });
        }

        #endregion UI

        #region hooking

        private void UnhookPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            // The pattern test also covers null, so unhooking nothing is a no-op.
            if (powerWizardSheet is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnPowerWizardSheetPropertyChanged;
            }
        }

        private void HookPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            if (powerWizardSheet is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnPowerWizardSheetPropertyChanged;
            }
        }

        private void HookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // Only the setup's diagram collections are watched; the setup itself raises nothing
            // handled here.
            HookDiagram(powerWizardSetup?.Diagram);
        }

        private void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // Uses whatever Diagram the old setup returns now, so it must be the same diagram that
            // was hooked.
            UnhookDiagram(powerWizardSetup?.Diagram);
        }

        private void HookDiagram(IPWDiagram diagram)
        {
            // Either collection may be null independently, so each is checked on its own.
            var blocks = diagram?.Blocks;
            if (blocks != null)
            {
                blocks.CollectionChanged += OnBlocksCollectionChanged;
            }

            var efficiencyBlocks = diagram?.EfficiencyBlocks;
            if (efficiencyBlocks != null)
            {
                efficiencyBlocks.CollectionChanged += OnEfficiencyBlocksCollectionChanged;
            }
        }

        private void UnhookDiagram(IPWDiagram diagram)
        {
            var blocks = diagram?.Blocks;
            if (blocks != null)
            {
                blocks.CollectionChanged -= OnBlocksCollectionChanged;
            }

            var efficiencyBlocks = diagram?.EfficiencyBlocks;
            if (efficiencyBlocks != null)
            {
                efficiencyBlocks.CollectionChanged -= OnEfficiencyBlocksCollectionChanged;
            }
        }

        /// <summary>
        /// Null canvases are skipped so SetCanvas can pass null during setup and disposal.
        /// </summary>
        private void HookCanvas(Canvas canvas)
        {
            if (canvas != null)
            {
                canvas.ActiveObjectChanged += OnCanvasActiveObjectChanged;
            }
        }

        private void UnhookCanvas(Canvas canvas)
        {
            if (canvas != null)
            {
                canvas.ActiveObjectChanged -= OnCanvasActiveObjectChanged;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Managers that do not implement INotifyPropertyChanged are stored but never update
            // the freeze and shunt buttons.
            if (powerWizardHardwareManager is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void HookUIControls()
        {
            // Subscribed once in the constructor and removed only on disposal.
            btnCreateMapping.Click += btnCreateMapping_Click;
            btnCreatePowerResults.Click += btnCreatePowerResults_Click;
            btnTorqueShunt.Click += btnTorqueShunt_Click;
            btnCopyAsImageToClipboard.Click += btnCopyAsImageToClipboard_Click;
            btnCreateFDB.Click += btnCreateFDB_Click;
            btnFreezeUnfreeze.CheckedChanged += btnFreezeUnfreeze_CheckedChanged;
        }

        private void UnHookUIControls()
        {
            btnCreateMapping.Click -= btnCreateMapping_Click;
            btnCreatePowerResults.Click -= btnCreatePowerResults_Click;
            btnTorqueShunt.Click -= btnTorqueShunt_Click;
            btnCopyAsImageToClipboard.Click -= btnCopyAsImageToClipboard_Click;
            btnCreateFDB.Click -= btnCreateFDB_Click;
            btnFreezeUnfreeze.CheckedChanged -= btnFreezeUnfreeze_CheckedChanged;
        }

        #endregion hooking

        #region event handling

        private void OnBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset of blocks may change the active object, so the buttons are
            // recomputed from the canvas.
            UpdateActiveObjectUI();
        }

        private void OnEfficiencyBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateActiveObjectUI();
        }

        private void btnCreateMapping_Click(object sender, EventArgs e)
        {
            // Who is the active object?
            var activeObject = _canvas?.ActiveObject;

            // Create the name of the new sheet
            var name = GetNameFromActiveObject(activeObject);

            var sheetNamePrefix = Resources.IDS_SHEETNAME_SETPOINT_PREFIX;
            var sheetNameSuffix = " " + "\"" + name + "\"";

            // Does nothing without a sheet. The cast yields null when the active object is not an
            // IPWPreferredSetpointSetup, and the sheet receives that null.
            _powerWizardSheet?.CreateMappingSheet(
                sheetNamePrefix,
                sheetNameSuffix,
                activeObject as IPWPreferredSetpointSetup);
        }

        /// <summary>
        /// Type tests run in order, so an object that is both a block and a measurement point gets
        /// its block Name. A null or unknown object falls through to the diagram resource text, so
        /// the result is never chosen by null input.
        /// </summary>
        private string GetNameFromActiveObject(object activeObject)
        {
            string name;

            if (activeObject is IPWBlock)
            {
                name = (activeObject as IPWBlock)
                    ?.Name;
            }
            else if (activeObject is IPWMeasurementPoint)
            {
                name = (activeObject as IPWMeasurementPoint)
                    ?.Identifier;
            }
            else if (activeObject is IPWEfficiencyBlock)
            {
                name = (activeObject as IPWEfficiencyBlock)
                    ?.Name;
            }
            else
            {
                name = Resources.IDS_OBJECT_DIAGRAM;
            }

            return name;
        }

        private void btnCreatePowerResults_Click(object sender, EventArgs e)
        {
            // Who is the active object?
            var activeObject = _canvas?.ActiveObject;

            // Create the name of the new sheet
            var name = GetNameFromActiveObject(activeObject);

            var sheetNamePrefix = Resources.IDS_SHEETNAME_POWER_PREFIX;
            // Example: a block named Motor gives the suffix space, quote, Motor, quote, appended
            // after the prefix resource.
            var sheetNameSuffix = " " + "\"" + name + "\"";

            // A static call that runs even without a sheet, passing a null setup sheet in that
            // case; either cast below is null when the active object lacks that interface.
            PowerWizardUserControl.CreatePowerResultsSheet(
                ProgramProvider.Program,
                _powerWizardSheet?.eDriveSetupSheet,
                sheetNamePrefix,
                sheetNameSuffix,
                activeObject as IPWDisplaySetup,
                activeObject as IPWMeterSetup);
        }

        /// <summary>
        /// The event's old and new objects are ignored; the current ActiveObject is read again from
        /// the canvas.
        /// </summary>
        private void OnCanvasActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            UpdateActiveObjectUI();
        }

        private void btnTorqueShunt_Click(object sender, EventArgs e)
        {
            // Uses the stored manager; Shunt blocks first and then returns at once when it is
            // null.
            Shunt(_powerWizardHardwareManager);
        }

        private void OnPowerWizardSheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other sheet property changes are ignored.
            if (e.PropertyName == nameof(IPWFrozen.Frozen))
            {
                UpdateFrozenUI();
            }
        }

        private void btnCopyAsImageToClipboard_Click(object sender, EventArgs e)
        {
            _powerWizardSheet?.CopyAsImageToClipboard();
        }

        private void btnCreateFDB_Click(object sender, EventArgs e)
        {
            // The newline is substituted for the resource's first placeholder.
            var message = string.Format(Resources.IDS_FORMULA_CREATE_MESSAGE, Environment.NewLine);
            var title = Resources.IDS_SHEETNAME_POWER_WIZARD;

            if (DialogResult.OK == PerceptionMessageBox.Show(this, message, title, MessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
            {
                // Runs only on OK; the formula sheet is shown before the sheet generates its
                // formulas.
                PowerWizardUserControl.ShowFormulaSheet();
                _powerWizardSheet?.GeneratePostProcessingFormulas();
            }
        }

        private void btnFreezeUnfreeze_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when the user checks the box with no sheet; then only the checked state is
            // reapplied.
            SetFreezeOrDefrost(btnFreezeUnfreeze.Checked);
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The nameof expression evaluates to the property name only, so it matches changes
            // from any manager instance.
            if (e.PropertyName == nameof(_powerWizardHardwareManager.AcquisitionState))
            {
                // Reads the state from the sender rather than the field, so the UI shows the
                // reporting manager's value.
                if (sender is IPWHardwareManager powerWizardHardwareManager)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }
            }
        }

        #endregion event handling
    }
}
