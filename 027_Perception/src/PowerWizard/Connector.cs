/*
 * A WinForms control that shows one measurement point on a canvas. A live-values child fills the
 * control, and an electrical or mechanical span-properties panel is docked below it; which panel
 * appears depends on the runtime type of the point's config setup. SetupControl stores the block
 * connector, setup, frozen state and canvas, then subscribes to change events on the connector,
 * its measurement point and that point's measurement method. Each change re-derives the reference
 * one level down and refreshes visibility or the child panels. Clicks on the control or any child
 * make the point active on the canvas, and painting draws a rounded border whose style depends on
 * what is active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.EngineCommon;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    internal class Connector : UserControl
    {
        #region Private Members

        private IPWMeasurementPoint _measurementPoint;
        private IPWSetup _powerWizardSetup;
        private IPWFrozen _powerWizardFrozen;
        private IPWBlockConnector _blockConnector;
        private Canvas _canvas;
        /// <summary>
        /// Kept separately from the point so that unhooking always targets the method that was
        /// hooked, even after the point's MeasurementMethod has been replaced.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;

        #endregion

        #region UI Controllers

        private System.ComponentModel.IContainer components;
        private MeasurementPointLiveValues valuesControl;
        private ElectricalSpanProperties electricalSpanProperties;
        private MechanicalSpanProperties mechanicalSpanProperties;

        #endregion

        #region Constructor

        public Connector()
        {
            // Child controls are created here, so they exist before HookUIControls subscribes to
            // their click events further down.
            InitializeComponent();
            SetStyle(
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
            // Resizing does not force a full repaint; the border is redrawn by Invalidate calls or
            // normal paint messages.
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            // Without force, SetupUI only sets Enabled, so the control starts disabled until a
            // measurement point is assigned.
            SetupUI(null, null, null);
            Disposed += OnDisposed;

            HookUIControls();
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Each setter unhooks the reference it currently holds before storing null, so passing
            // null here releases every event subscription on the connector, point and method.
            UnHookUIControls();

            SetMeasurementMethod(null);
            SetBlockConnector(null);
            SetMeasurementPoint(null);

            SetPowerWizardSetup(null);
            SetPowerWizardFrozen(null);

            SetCanvas(null);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The canvas is stored before SetupUI runs, because both the live-values child and the
        /// visibility check read _canvas. The measurement method is derived from the connector's
        /// point, not passed in separately.
        /// </summary>
        internal void SetupControl(IPWBlockConnector blockConnector, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            SetBlockConnector(blockConnector);
            SetMeasurementPoint(blockConnector?.MeasurementPoint);
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardFrozen(powerWizardFrozen);
            SetCanvas(canvas);
            SetMeasurementMethod(blockConnector?.MeasurementPoint);

            // force is true so the child panels are rebuilt, not just Enabled toggled.
            SetupUI(_measurementPoint, _powerWizardSetup, _powerWizardFrozen, true);
        }

        internal IPWMeasurementPoint GetMeasurementPoint()
        {
            return _measurementPoint;
        }

        internal IPWBlockConnector GetBlockConnector()
        {
            return _blockConnector;
        }

        internal LoadIndicationViewModel LoadIndication => valuesControl?.LoadIndication;

        #endregion

        #region Private Methods

        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            _powerWizardFrozen = powerWizardFrozen;
        }

        private void SetCanvas(Canvas canvas)
        {
            _canvas = canvas;
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        private void SetBlockConnector(IPWBlockConnector blockConnector)
        {
            // The old connector is unhooked first so it stops calling back into this control once
            // it is replaced. A null connector is skipped by the pattern match in both the unhook
            // and hook calls.
            UnhookBlockConnector(_blockConnector);
            _blockConnector = blockConnector;
            HookBlockConnector(_blockConnector);
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        /// <summary>
        /// Takes the point rather than the method and reads its MeasurementMethod, so a null point
        /// yields a null method and no subscription.
        /// </summary>
        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        private void SetupUI(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, bool force = false)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                // Enabled is updated on every call; the remaining work runs only when force is
                // set.
                Enabled = measurementPoint != null;

                if (!force)
                {
                    return;
                }

                SuspendLayout();

                valuesControl?.SetupControl(measurementPoint, powerWizardSetup, powerWizardFrozen, _canvas);

                // Both calls marshal to the UI thread themselves, and here they run inside this
                // lambda.
                SetVisibilityUI(measurementPoint, measurementPoint?.MeasurementMethod?.ConfigSetup);
                SetConfigSetupUI(measurementPoint?.MeasurementMethod?.ConfigSetup);

                ResumeLayout();
            });
        }

        private void InitUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
            });
        }

        /// <summary>
        /// The `is` pattern fails for null or for objects that do not raise PropertyChanged, so
        /// these hook and unhook helpers are no-ops in those cases.
        /// </summary>
        private void HookBlockConnector(IPWBlockConnector blockConnector)
        {
            //IPWBlockConnector
            if (blockConnector is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnBlockConnectorPropertyChanged;
            }
        }

        private void UnhookBlockConnector(IPWBlockConnector blockConnector)
        {
            //IPWBlockConnector
            if (blockConnector is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnBlockConnectorPropertyChanged;
            }
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            //IPWMeasurementPoint
            if (measurementPoint is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnMeasurementPointPropertyChanged;
            }
            // The Disposing subscription lets the control detach from a point that goes away while
            // still assigned.
            if (measurementPoint is IPWDisposing pwd)
            {
                pwd.Disposing += OnMeasurementPointDisposing;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            //IPWMeasurementPoint
            if (measurementPoint is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }
            if (measurementPoint is IPWDisposing pwd)
            {
                pwd.Disposing -= OnMeasurementPointDisposing;
            }
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            //IPWMeasurementMethod
            if (measurementMethod is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnMeasurementMethodPropertyChanged;
            }
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            //IPWMeasurementMethod
            if (measurementMethod is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnMeasurementMethodPropertyChanged;
            }
        }

        /// <summary>
        /// Forwarding child clicks makes a click anywhere on the control select the point, even
        /// where a child covers this control's own surface.
        /// </summary>
        private void HookUIControls()
        {
            valuesControl.Click += OnChildControlClick;
            valuesControl.DoubleClick += OnChildControlDoubleClick;

            electricalSpanProperties.Click += OnChildControlClick;
            electricalSpanProperties.DoubleClick += OnChildControlDoubleClick;

            mechanicalSpanProperties.Click += OnChildControlClick;
            mechanicalSpanProperties.DoubleClick += OnChildControlDoubleClick;
        }

        #endregion

        #region UnHook UI Controls

        private void UnHookUIControls()
        {
            valuesControl.Click -= OnChildControlClick;
            valuesControl.DoubleClick -= OnChildControlDoubleClick;

            electricalSpanProperties.Click -= OnChildControlClick;
            electricalSpanProperties.DoubleClick -= OnChildControlDoubleClick;

            mechanicalSpanProperties.Click -= OnChildControlClick;
            mechanicalSpanProperties.DoubleClick -= OnChildControlDoubleClick;
        }

        #endregion

        #region UI Initializers Span Properties

        /// <summary>
        /// The `as` casts give null to any panel whose setup type does not match, so at most one
        /// panel receives a non-null setup.
        /// </summary>
        private void SetConfigSetupUI(IPWConfigSetup configSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                SuspendLayout();

                electricalSpanProperties.SetupControl(configSetup as IPWElectricalConfigSetup);
                mechanicalSpanProperties.SetupControl(configSetup as IPWMechanicalConfigSetup);

                ResumeLayout();
            });
        }

        /// <summary>
        /// This control's visibility depends on the active canvas object, while the panels depend
        /// only on whether the point is enabled. For example, a disabled point that is active shows
        /// its border but hides both panels.
        /// </summary>
        private void SetVisibilityUI(IPWMeasurementPoint measurementPoint, IPWConfigSetup configSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                Visible = IsVisible(measurementPoint, _canvas?.ActiveObject);

                //Hide any child custom controls when this is added to the canvas, but not highlighted
                electricalSpanProperties.Visible = mechanicalSpanProperties.Visible = false;
                // Reads the _measurementPoint field rather than the parameter; it is true only
                // when that point is non-null and enabled.
                bool parentVisible = IsVisible();
                electricalSpanProperties.Visible = parentVisible && configSetup is IPWElectricalConfigSetup;
                mechanicalSpanProperties.Visible = parentVisible && configSetup is IPWMechanicalConfigSetup;
            });
        }

        private bool IsVisible()
        {
            return IsExpanded(_measurementPoint);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only a replaced MeasurementPoint matters here: the new point is hooked, the UI is fully
        /// rebuilt, and Invalidate repaints the border.
        /// </summary>
        private void OnBlockConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWBlockConnector.MeasurementPoint):
                    SetMeasurementPoint(_blockConnector?.MeasurementPoint);
                    SetupUI(_measurementPoint, _powerWizardSetup, _powerWizardFrozen, true);
                    Invalidate();
                    break;
            }
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementPoint.Valid):
                case nameof(IPWMeasurementPoint.Enabled):
                    // A change to Valid or Enabled can change visibility, and UpdateCanvasUI lets
                    // the canvas refresh around this control.
                    SetVisibilityUI(_measurementPoint, _measurementMethod?.ConfigSetup);
                    _canvas?.UpdateCanvasUI();
                    break;

                case nameof(IPWMeasurementPoint.MeasurementMethod):
                    // The new method must be hooked before its ConfigSetup is read, so that later
                    // ConfigSetup changes on it are also seen.
                    SetMeasurementMethod(_measurementPoint);
                    SetVisibilityUI(_measurementPoint, _measurementMethod?.ConfigSetup);
                    SetConfigSetupUI(_measurementMethod?.ConfigSetup);
                    break;
            }
        }

        /// <summary>
        /// Detaches from whichever point raised the event and clears both panels' setups; the
        /// _measurementPoint field itself is left as it is.
        /// </summary>
        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
            electricalSpanProperties?.SetConfigSetup(null);
            mechanicalSpanProperties?.SetConfigSetup(null);
        }

        /// <summary>
        /// A replaced ConfigSetup can switch between the electrical and mechanical panels, so
        /// visibility and the panel setups are both recomputed.
        /// </summary>
        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementMethod.ConfigSetup):
                    SetVisibilityUI(_measurementPoint, _measurementMethod?.ConfigSetup);
                    SetConfigSetupUI(_measurementMethod?.ConfigSetup);
                    break;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The base call runs first so that other MouseClick subscribers still receive the
            // event.
            base.OnMouseClick(e);
            HandleClick(e.Location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            HandleDoubleClick(e.Location);
        }

        /// <summary>
        /// The location is not used. Parent is passed as a BlockContainer, or null if the control
        /// sits in any other container.
        /// </summary>
        private void HandleClick(Point location)
        {
            _canvas?.SetActiveObjects(_measurementPoint, Parent as BlockContainer);
        }

        private void HandleDoubleClick(Point location)
        {
            _canvas?.SetActiveObjectsDoubleClicked(_measurementPoint, Parent as BlockContainer);
        }

        private void OnChildControlClick(object sender, EventArgs e)
        {
            _canvas?.SetActiveObjects(_measurementPoint, Parent as BlockContainer);
        }

        private void OnChildControlDoubleClick(object sender, EventArgs e)
        {
            _canvas?.SetActiveObjectsDoubleClicked(_measurementPoint, Parent as BlockContainer);
        }

        #endregion

        #region Rendering methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var connectorRectangle = ClientRectangle;

            // A zero-sized client area, for example while the control is collapsed, has nothing to
            // draw.
            if (connectorRectangle.IsEmpty)
            {
                return;
            }

            DrawBorder(_measurementPoint, e, connectorRectangle, _canvas);
        }

        private void DrawBorder(IPWMeasurementPoint measurementPoint, PaintEventArgs e, Rectangle connectorRectangle, Canvas canvas)
        {
            if (IsVisible(measurementPoint, canvas?.ActiveObject))
            {
                DrawRoundedRect(measurementPoint, e, connectorRectangle, canvas);
            }
        }

        /// <summary>
        /// forecolorActive means the point itself is the active object. borderActive comes from the
        /// parent container's rule for active points. Either flag switches the colours, dash style
        /// and border width to their active variants.
        /// </summary>
        private static void DrawRoundedRect(IPWMeasurementPoint measurementPoint, PaintEventArgs e, Rectangle rectangle, Canvas canvas)
        {
            bool forecolorActive = canvas?.ActiveObject == measurementPoint;
            bool borderActive = BlockContainer.IsActiveMeasurementPoint(measurementPoint, canvas?.ActiveObject);
            Color backcolor = BlockContainer.GetBackGroundColorConnector(forecolorActive, borderActive);
            Color forecolor = BlockContainer.GetForeGroundColorConnector(forecolorActive || borderActive);
            DashStyle dashStyle = BlockContainer.GetBorderStyle(forecolorActive || borderActive);
            var borderWidth = BlockContainer.GetBorderWidth(forecolorActive || borderActive);

            // Shrinks the rectangle by one pixel so that GDI+ outlines, which reach x+Width and
            // y+Height, stay inside the client area instead of being clipped.
            rectangle.Width -= 1;
            rectangle.Height -= 1;
            BlockContainer.DrawRoundedRect(rectangle, backcolor, forecolor, dashStyle, e.Graphics, borderWidth, forecolorActive);
        }

        /// <summary>
        /// An enabled point is always visible. A disabled point is visible only while it, or its
        /// parent's Block, is the canvas's active object. For example, a disabled point whose block
        /// has just been selected returns true.
        /// </summary>
        internal static bool IsVisible(IPWMeasurementPoint measurementPoint, object activeObject)
        {
            if (measurementPoint == null)
            {
                return false;
            }

            if (measurementPoint.Enabled)
            {
                return true;
            }

            if (activeObject == measurementPoint)
            {
                return true;
            }

            if (measurementPoint.Parent?.Block == activeObject)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null gives false; otherwise the result simply follows Enabled, which is what decides
        /// whether the span panels can show.
        /// </summary>
        internal static bool IsExpanded(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint == null)
            {
                return false;
            }

            return measurementPoint.Enabled;
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call raises the Disposed event, which runs OnDisposed and drops every
            // subscription this control made.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mechanicalSpanProperties = new Perception.PowerWizard.MechanicalSpanProperties();
            this.valuesControl = new Perception.PowerWizard.MeasurementPointLiveValues();
            this.electricalSpanProperties = new Perception.PowerWizard.ElectricalSpanProperties();
            this.SuspendLayout();
            // 
            // mechanicalSpanProperties
            // 
            this.mechanicalSpanProperties.AutoSize = true;
            this.mechanicalSpanProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mechanicalSpanProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mechanicalSpanProperties.Location = new System.Drawing.Point(0, 225);
            this.mechanicalSpanProperties.Margin = new System.Windows.Forms.Padding(0);
            this.mechanicalSpanProperties.Name = "mechanicalSpanProperties";
            this.mechanicalSpanProperties.Size = new System.Drawing.Size(245, 96);
            this.mechanicalSpanProperties.TabIndex = 5;
            // 
            // valuesControl
            // 
            this.valuesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valuesControl.Location = new System.Drawing.Point(0, 0);
            this.valuesControl.Name = "valuesControl";
            this.valuesControl.Size = new System.Drawing.Size(245, 321);
            this.valuesControl.TabIndex = 0;
            // 
            // electricalSpanProperties
            // 
            this.electricalSpanProperties.AutoSize = true;
            this.electricalSpanProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.electricalSpanProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.electricalSpanProperties.Location = new System.Drawing.Point(0, 321);
            this.electricalSpanProperties.Margin = new System.Windows.Forms.Padding(0);
            this.electricalSpanProperties.Name = "electricalSpanProperties";
            this.electricalSpanProperties.Size = new System.Drawing.Size(245, 48);
            this.electricalSpanProperties.TabIndex = 4;
            // 
            // Connector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mechanicalSpanProperties);
            this.Controls.Add(this.valuesControl);
            this.Controls.Add(this.electricalSpanProperties);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "Connector";
            this.Size = new System.Drawing.Size(245, 369);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
