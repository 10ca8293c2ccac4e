/*
 * Shows a live-values panel for an efficiency block inside a rounded border and lets the user
 * select that block on a canvas. The control stays disabled and hidden until SetupControl supplies
 * the block, the setup, the frozen state and the canvas. It then passes them on to its docked
 * EfficiencyLiveValues child. Clicks and double-clicks, whether on the control itself or on the
 * child, go to the canvas together with the block and the parent BlockContainer. When painting,
 * the colours depend on whether the canvas's active object is this block. Disposal unhooks the
 * child's events and drops every stored reference.
 */
#region Usings

using Perception.PowerWizard.Interfaces;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.Common.ExtensionMethods;

#endregion

namespace Perception.PowerWizard
{
    internal class Efficiency : UserControl
    {
        #region Fields

        /// <summary>
        /// Set only through SetupControl and cleared on disposal; a null block means the control is
        /// not bound to anything.
        /// </summary>
        private IPWEfficiencyBlock _efficiencyBlock;
        private IPWSetup _powerWizardSetup;
        private IPWFrozen _powerWizardFrozen;

        private Canvas _canvas;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private EfficiencyLiveValues valuesControl;

        #endregion Fields

        #region Initialization

        /// <summary>
        /// Without force, SetupUI with null arguments only sets Enabled to false. The child and the
        /// visibility are left alone until SetupControl is called.
        /// </summary>
        public Efficiency()
        {
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupUI(null, null, null);

            Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Clears the block, setup, frozen state and canvas, so a disposed control keeps no
        /// references to them.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();

            SetEfficiencyBlock(null);
            SetPowerWizardSetup(null);
            SetPowerWizardFrozen(null);
            SetCanvas(null);
        }

        #endregion

        #region Internal

        /// <summary>
        /// The fields are stored first because SetupUI reads _canvas and _efficiencyBlock. Force
        /// makes it rebind the child and update visibility.
        /// </summary>
        internal void SetupControl(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            SetEfficiencyBlock(efficiencyBlock);
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardFrozen(powerWizardFrozen);
            SetCanvas(canvas);

            SetupUI(_efficiencyBlock, _powerWizardSetup, _powerWizardFrozen, true);
        }

        internal IPWEfficiencyBlock GetEfficiencyBlock()
        {
            return _efficiencyBlock;
        }

        #endregion Internal

        #region Setter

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

        private void SetEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            _efficiencyBlock = efficiencyBlock;
        }
        
        #endregion

        #region UI

        /// <summary>
        /// Enabled is updated on every call. With force false the method stops there; with force
        /// true it also rebinds the child and sets Visible, which ends up true exactly when a block
        /// is present.
        /// </summary>
        private void SetupUI(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, bool force = false)
        {
            this.InvokeOnUI(() =>
            {
                Enabled = efficiencyBlock != null;
                if (!force) return;

                this.SuspendLayout();

                // The child always receives the canvas stored in the field, not a parameter.
                valuesControl?.SetupControl(efficiencyBlock, powerWizardSetup, powerWizardFrozen, _canvas);

                SetVisibilityUI(efficiencyBlock);

                Visible = IsVisible(_efficiencyBlock);

                this.ResumeLayout();
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        private void SetVisibilityUI(IPWEfficiencyBlock efficiencyBlock)
        {
            this.InvokeOnUI(() =>
            {
                Visible = IsVisible(efficiencyBlock);
            });
        }

        #endregion

        #region UI-Elements

        /// <summary>
        /// The child fills the whole control, so most clicks land on it. Forwarding its events here
        /// makes them select the block just like clicks on the control itself.
        /// </summary>
        private void HookUIControls()
        {
            valuesControl.Click += OnChildControlClick;
            valuesControl.DoubleClick += OnChildControlDoubleClick;
        }

        private void UnHookUIControls()
        {
            valuesControl.Click -= OnChildControlClick;
            valuesControl.DoubleClick -= OnChildControlDoubleClick;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            HandleClick(e.Location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            HandleDoubleClick(e.Location);
        }

        /// <summary>
        /// The click position is not used; selection always covers the whole block.
        /// </summary>
        private void HandleClick(Point location)
        {
            // If the parent is not a BlockContainer, the canvas receives null as the container.
            _canvas?.SetActiveObjects(_efficiencyBlock, Parent as BlockContainer);
        }

        private void HandleDoubleClick(Point location)
        {
            _canvas?.SetActiveObjectsDoubleClicked(_efficiencyBlock, Parent as BlockContainer);
        }

        private void OnChildControlClick(object sender, EventArgs e)
        {
            _canvas?.SetActiveObjects(_efficiencyBlock, Parent as BlockContainer);
        }

        private void OnChildControlDoubleClick(object sender, EventArgs e)
        {
            _canvas?.SetActiveObjectsDoubleClicked(_efficiencyBlock, Parent as BlockContainer);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// An empty client area, for example while collapsed to zero width, skips drawing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle clientRectangle = ClientRectangle;
            if (clientRectangle.IsEmpty)
                return;

            DrawBorder(_efficiencyBlock, e, clientRectangle, _canvas);
        }
        
        private void DrawBorder(IPWEfficiencyBlock efficiencyBlock, PaintEventArgs e, Rectangle connectorRectangle, Canvas canvas)
        {
            if (IsVisible(efficiencyBlock))
            {
                DrawRoundedRect(efficiencyBlock, e, connectorRectangle, canvas);
            }
        }

        /// <summary>
        /// The block counts as active only when it is the canvas's ActiveObject; with no canvas it
        /// is never active.
        /// </summary>
        private static void DrawRoundedRect(IPWEfficiencyBlock efficiencyBlock, PaintEventArgs e, Rectangle rectangle, Canvas canvas)
        {
            var isActive = canvas?.ActiveObject == efficiencyBlock;
            var backgroundColor = BlockContainer.GetBackGroundColorEfficiencyBlock(isActive);
            var borderColor = BlockContainer.GetForeGroundColorEfficiencyBlock(isActive);
            var borderStyle = BlockContainer.GetBorderStyle(isActive);
            var borderWidth = BlockContainer.GetBorderWidth(isActive);

            // Width and height shrink by one so the right and bottom border lines fall inside the
            // client area. For example, a 245x369 client area becomes a 244x368 rectangle whose
            // far edges sit on pixels 244 and 368.
            var modRectangle = rectangle;
            modRectangle.Width -= 1;
            modRectangle.Height -= 1;

            BlockContainer.DrawRoundedRect(modRectangle, backgroundColor, borderColor, borderStyle, e.Graphics, borderWidth, false);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Visibility depends only on whether a block is bound.
        /// </summary>
        internal static bool IsVisible(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock == null)
                return false;

            return true;
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
            this.valuesControl = new Perception.PowerWizard.EfficiencyLiveValues();
            this.SuspendLayout();
            // 
            // valuesControl
            // 
            this.valuesControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.valuesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valuesControl.Location = new System.Drawing.Point(0, 0);
            this.valuesControl.Name = "valuesControl";
            this.valuesControl.Size = new System.Drawing.Size(245, 369);
            this.valuesControl.TabIndex = 0;
            // 
            // Efficiency
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.valuesControl);
            this.Name = "Efficiency";
            this.Size = new System.Drawing.Size(245, 369);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
