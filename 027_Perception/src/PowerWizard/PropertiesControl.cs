/*
 * Shows the acquisition status and a property editor for the object selected on the canvas. The
 * status text comes from StartManager and the panel colours from the hardware manager's
 * AcquisitionState. SetupControl stores the setup, its hardware manager, the sheet and the canvas,
 * moving event handlers from the old objects to the new ones. It then refreshes the UI. Canvas
 * selection changes swap one of three reusable editors into pnlProperties, and OnPaint draws a
 * header with the selected object's name. Disposal passes null to each setter to detach handlers
 * and disposes the editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// ReSharper disable once RedundantUsingDirective

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;

using Perception.Win32;

namespace Perception.PowerWizard
{
    public partial class PropertiesControl : UserControl
    {
        private IPWSetup _powerWizardSetup = null;
        private IPWHardwareManager _powerWizardHardwareManager = null;
        private Canvas _canvas = null;
        private PowerWizardUserControl _powerWizardSheet = null;
        /// <summary>
        /// The three editors are created once and reconfigured for each selection rather than
        /// rebuilt.
        /// </summary>
        private EfficiencyBlockProperties _efficiencyBlockProperties = new EfficiencyBlockProperties();
        private BlockProperties _blockProperties = new BlockProperties();
        private ConnectorProperties _connectorProperties = new ConnectorProperties();
        /// <summary>
        /// The editor currently parented in pnlProperties, or null; compared by reference to skip
        /// needless re-parenting.
        /// </summary>
        private Control _propertiesControl = null;


        public PropertiesControl()
        {
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            // Subscribes before reading the current description, so no change is missed between
            // the read and the subscription.
            StartManager.Instance.StatusDescriptionChanged += Instance_StatusDescriptionChanged;
            if (!IsInDesignMode)
            {
                Instance_StatusDescriptionChanged(StartManager.Instance.StatusDescription);
            }

            InitUI();
            // With all nulls the control is disabled and no editor is shown, because the setup
            // check in SetActiveObjectPropertiesUI fails.
            SetupUI(null, null, null, null);

            Disposed += new EventHandler(OnDisposed);


            HookUIControls();
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            StartManager.Instance.StatusDescriptionChanged -= Instance_StatusDescriptionChanged;

            UnhookUIControls();

            // Passing null through the setters runs their unhook step, so this control stays off
            // the canvas's and hardware manager's event lists.
            SetCanvas(null);
            SetPowerWizardSheet(null);
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);

            _efficiencyBlockProperties?.Dispose();
            _blockProperties?.Dispose();
            _connectorProperties?.Dispose();

            _efficiencyBlockProperties = null;
            _blockProperties = null;
            _connectorProperties = null;
        }

        #region Public API

        internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet, Canvas canvas)
        {
            SetPowerWizardSetup(powerWizardSetup);
            // A null setup yields a null hardware manager, leaving the control disabled.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetPowerWizardSheet(powerWizardSheet);
            SetCanvas(canvas);

            // Runs after the setters because SetActiveObjectPropertiesUI reads _powerWizardSetup,
            // _powerWizardSheet and _canvas from the fields, not from these arguments.
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager, _powerWizardSheet, _canvas);
        }

        #endregion

        #region Internal operation

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        private void SetPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            _powerWizardSheet = powerWizardSheet;
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Unhooking before hooking means re-setting the same manager leaves exactly one
            // subscription, not two.
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetCanvas(Canvas canvas)
        {
            UnhookCanvas(_canvas);
            _canvas = canvas;
            HookCanvas(_canvas);
        }

        #endregion

        #region UI Operation

        private void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager,
                             PowerWizardUserControl powerWizardUserSheet, Canvas canvas)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                // Both setup and hardware manager are required; this Enabled value also decides
                // whether a selection can switch editors.
                Enabled = powerWizardSetup != null && powerWizardHardwareManager != null;

                if (powerWizardHardwareManager != null)

                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                }

                // Shows the editor for whatever the canvas has already selected, not only later
                // selections.
                SetActiveObjectPropertiesUI(canvas?.ActiveObject, Enabled);
            });
        }

        private void InitUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                this.toolTip.SetToolTip(this.lblAcquistionState, Properties.Resources.IDS_TOOLTIP_DATASTORAGE_STATUS);
            });
        }

        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode) return true;
                // DesignMode is false inside a constructor because no site is assigned yet, so
                // LicenseManager covers that case.
                return System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }


        /// <summary>
        /// A state not listed here leaves the previous colours. The designer starts with black and
        /// gold, the same as Idle.
        /// </summary>
        private void SetAcquisitionStateUI(PWAcquisitionState state, bool groupAvailable)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                switch (state)
                {
                    case PWAcquisitionState.Idle:
                        pnlAcquisitionState.BackColor = Color.Black;
                        lblAcquistionState.ForeColor = Color.Gold;
                        break;
                    case PWAcquisitionState.Starting:
                        pnlAcquisitionState.BackColor = Color.PaleGreen;
                        lblAcquistionState.ForeColor = Color.Black;
                        break;
                    case PWAcquisitionState.Paused:
                        pnlAcquisitionState.BackColor = Color.Red;
                        lblAcquistionState.ForeColor = Color.White;
                        break;
                    case PWAcquisitionState.Preview:
                        pnlAcquisitionState.BackColor = Color.Gold;
                        lblAcquistionState.ForeColor = Color.Black;
                        break;
                }
            });
        }

        private void SetActiveObjectPropertiesUI(object sender, bool enabled)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                // Redraw is switched off around the editor swap and back on before the full
                // Invalidate below.
                User32.SetRedraw(Handle, false);
                // Starting from the current editor means a null sender, an unknown type, a
                // disabled control or no setup all keep the editor already shown.
                Control activeControl = _propertiesControl;
                // Validation runs on the current editor's fields before it is reconfigured or
                // removed.
                this.ValidateChildren();
                if (_powerWizardSetup != null)
                {
                    if (enabled)
                    {
                        if (sender is IPWBlock)
                        {
                            _blockProperties.SetupControl(sender as IPWBlock, _powerWizardSetup, _powerWizardSheet, _canvas);
                            activeControl = _blockProperties;
                        }

                        if (sender is IPWMeasurementPoint)
                        {
                            _connectorProperties.SetupControl(sender as IPWMeasurementPoint, _powerWizardSetup);
                            activeControl = _connectorProperties;
                        }

                        // Checks run in sequence without else, so an object matching several
                        // interfaces ends with the last match: efficiency block over measurement
                        // point over block.
                        if (sender is IPWEfficiencyBlock)
                        {
                            _efficiencyBlockProperties.SetupEfficiencyBlockProperties(sender as IPWEfficiencyBlock, _powerWizardSetup);
                            activeControl = _efficiencyBlockProperties;
                        }
                    }
                }

                // When the same editor is reused for a new object it was already reconfigured
                // above and stays parented.
                if (!ReferenceEquals(_propertiesControl, activeControl))
                {
                    this.pnlProperties.SuspendLayout();
                    this.pnlProperties.Controls.Remove(_propertiesControl);
                    _propertiesControl = null;

                    if (activeControl != null)
                    {
                        // Fill docking makes the editor take the whole pnlProperties area.
                        activeControl.Dock = DockStyle.Fill;
                        this.pnlProperties.Controls.Add(activeControl);
                        _propertiesControl = activeControl;
                    }

                    this.pnlProperties.ResumeLayout(true);
                }

                User32.SetRedraw(Handle, true);
                Invalidate(true);
            });
        }
        #endregion

        #region Data

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Pattern checks make a null manager, or one lacking either interface, skip that
            // subscription.
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                // Only the handlers are detached; _powerWizardHardwareManager still holds the
                // reference until the next SetPowerWizardHardwareManager call.
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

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

        #endregion

        #region UI

        private void HookUIControls()
        {
        }

        private void UnhookUIControls()
        {
        }

        #endregion

        #region Handlers

        private void Instance_StatusDescriptionChanged(string message)
        {
            UIInvokers.InvokeOnUI(this, () => { lblAcquistionState.Text = message; });
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by string, so any other property change is ignored.
            if (e.PropertyName == "AcquisitionState")
            {
                if (sender is IPWHardwareManager manager)
                {
                    SetAcquisitionStateUI(manager.AcquisitionState, true);
                }
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // Detaches from the manager that raised the event.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void OnCanvasActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            // Passes the current Enabled, so a disabled control keeps its editor when the
            // selection changes.
            SetActiveObjectPropertiesUI(newActiveObject, Enabled);
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var borderBrushColor = Perception.DXperience.BELROFENSkin.ActiveItemBackground;
            var fontColor        = BlockContainer.GetForeGroundColorBlock(true);
            var borderStyle      = BlockContainer.GetBorderStyle(true);
            var borderSize       = BlockContainer.GetBorderWidth(true);

            // The header is shrunk by one pixel in width and height, so an outline drawn on its
            // right and bottom edges stays inside the area.
            var newRect = BlockRectangleCalculator.GetBlockHeaderRectangle(ClientRectangle);
            newRect.Width  -= 1;
            newRect.Height -= 1;

            BlockContainer.DrawRoundedRect(newRect, borderBrushColor, fontColor, borderStyle, e.Graphics, borderSize, false);

            string activeControlName = GetActiveControlName();

            // With no recognised selection only the empty rounded header is drawn.
            if (string.IsNullOrEmpty(activeControlName)) return;

            // Fixed 14-pixel bold font, independent of the control's font size; the text is
            // centred in the header rectangle.
            using (Font font = new Font(this.Font.FontFamily, 14, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment     = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;

                using (var brush = new SolidBrush(fontColor))
                {
                    e.Graphics.DrawString(activeControlName, font, brush, newRect, stringFormat);
                }
            }
        }

        private string GetActiveControlName()
        {
            // Read directly from the canvas at paint time; the Invalidate(true) after an editor
            // swap triggers the repaint with the new name.
            var active = _canvas?.ActiveObject;

            // IPWBlock is tested first, so an object matching several interfaces takes its name
            // from the first match here, even when a later check chose its editor.
            if (active is IPWBlock ipwBlock)
            {
                return ipwBlock.Name;
            }

            if (active is IPWMeasurementPoint ipwMeasurementPoint)
            {
                return ipwMeasurementPoint.Identifier;
            }

            if (active is IPWEfficiencyBlock efficiencyBlock)
            {
                return efficiencyBlock.Name;
            }

            return string.Empty;
        }
    }
}
