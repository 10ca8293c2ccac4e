#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

#endregion

namespace Perception.PowerWizard
{
    internal partial class ScreenLayoutControl : UserControl
    {

        #region Locals

        // Canvas
        private Canvas _canvas;

        // Active object
        private IPWLiveLayoutSetup _powerWizardLiveLayoutSetup;

        #endregion

        #region Constructors

        public ScreenLayoutControl()
        {
            // Initialize components
            InitializeComponent();

            // Set the surfaces
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Initialize and setup the UI
            InitUI();
            // Starts with the control disabled and all buttons unchecked until SetupControl
            // supplies a canvas. This runs before HookUIControls, so these first Checked writes
            // reach no handler.
            SetupUI(null, null);

            // Is called when the control is disposed
            Disposed += ModeControl_Disposed;

            // Hook the UI controls
            HookUIControls();
        }

        #endregion

        #region Overrides

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window style bit to the base parameters, keeping the styles the
                // base class already sets.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Drops every subscription so the buttons, the held object and the canvas no longer call
        /// into this control after disposal.
        /// </summary>
        private void ModeControl_Disposed(object sender, EventArgs e)
        {
            // Unhook the tool strip events
            UnHookUIControls();

            // Unhook the power wizard live layout setup
            SetPowerWizardLiveLayoutSetup(null);

            // Unhook the canvas
            SetCanvas(null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null canvas, or an active object that is not an IPWLiveLayoutSetup, leaves the buttons
        /// disabled and unchecked.
        /// </summary>
        internal void SetupControl(Canvas canvas)
        {
            // Set the canvas
            SetCanvas(canvas);

            // Set the power wizard live layout setup
            SetPowerWizardLiveLayoutSetup(_canvas?.ActiveObject as IPWLiveLayoutSetup);

            // Setup the UI
            SetupUI(_canvas, _powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// Unhook before replacing so the previous canvas stops raising into this control. Passing
        /// the same canvas again unhooks and rehooks it, leaving a single subscription.
        /// </summary>
        private void SetCanvas(Canvas canvas)
        {
            // Unhook the canvas
            UnhookCanvas(_canvas);

            // Set the canvas
            _canvas = canvas;

            // Hook the canvas
            HookCanvas(_canvas);
        }

        /// <summary>
        /// Same unhook-then-hook rule as SetCanvas; null leaves nothing subscribed.
        /// </summary>
        private void SetPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            // Unhook the power wizard live layout setup
            UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);

            // Set the power wizard live layout setup
            _powerWizardLiveLayoutSetup = powerWizardLiveLayoutSetup;

            // Hook the power wizard live layout setup
            HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// The control's Enabled follows the canvas, while the buttons follow the object, so a
        /// canvas with an unsuitable active object shows an enabled panel with disabled buttons.
        /// </summary>
        private void SetupUI(Canvas canvas, IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            this.InvokeOnUI(() =>
            {
                // Enable/disable the control
                Enabled = canvas != null;

                // Set the live layout setup UI
                SetLiveLayoutSetupUI(powerWizardLiveLayoutSetup);
            });
        }

        private void InitUI()
        {
            // Initialize to invoke it directly
            this.InvokeOnUI(() =>
            {
                // Set the appearances
                tllLayout.ForeColor = Color.White;
                tllLayout.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
                tllLayout.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

                // Set the tool tips
                toolTip.SetToolTip(tllLayout, Resources.IDS_TOOLTIP_SCREENLAYOUT);
                toolTip.SetToolTip(btnSCOPE, Resources.IDS_TOOLTIP_SCOPE_DISPLAY);
                toolTip.SetToolTip(btnFFT, Resources.IDS_TOOLTIP_FFT_DISPLAY);
                toolTip.SetToolTip(btnMETER, Resources.IDS_TOOLTIP_MORE_METERS);
            });
        }

        /// <summary>
        /// A null object shows all three buttons unchecked and disabled.
        /// </summary>
        private void SetLiveLayoutSetupUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            // Initialize to invoke it directly
            this.InvokeOnUI(() =>
            {
                // Enable/disable the UI
                bool isEnabled = powerWizardLiveLayoutSetup != null;

                // Get check states
                bool scope = false;
                bool fft = false;
                bool meter = false;

                if (powerWizardLiveLayoutSetup != null)
                {
                    // Get the check states
                    scope = powerWizardLiveLayoutSetup.LiveLayoutSetup.HasFlag(PWLiveLayoutSetupType.SCOPE);
                    fft = powerWizardLiveLayoutSetup.LiveLayoutSetup.HasFlag(PWLiveLayoutSetupType.SPECTRAL);
                    meter = powerWizardLiveLayoutSetup.LiveLayoutSetup.HasFlag(PWLiveLayoutSetupType.METER);
                }

                // Enable/disable the UI
                btnSCOPE.Enabled = btnFFT.Enabled = btnMETER.Enabled = isEnabled;

                // Set the check states
                btnSCOPE.Checked = scope;
                btnFFT.Checked = fft;
                btnMETER.Checked = meter;
            });
        }

        /// <summary>
        /// Only the given flag changes. With SCOPE and SPECTRAL set, hiding SPECTRAL clears SPECTRAL and leaves
        /// SCOPE. A null object is ignored.
        /// </summary>
        private void SetLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup, PWLiveLayoutSetupType liveLayoutSetupType, bool visible)
        {
            if (powerWizardLiveLayoutSetup == null)
                return;

            if (visible)
            {
                powerWizardLiveLayoutSetup.LiveLayoutSetup |= liveLayoutSetupType;
            }
            else
            {
                powerWizardLiveLayoutSetup.LiveLayoutSetup &= ~liveLayoutSetupType;
            }
        }

        private void HookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            // Outside changes to LiveLayoutSetup show on the buttons only when the object raises
            // PropertyChanged; for other objects the buttons refresh only when the active object
            // changes.
            if (powerWizardLiveLayoutSetup is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged) powerWizardLiveLayoutSetup).PropertyChanged += OnPowerWizardLiveLayoutSetupPropertyChanged;
            }
        }

        private void UnhookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            if (powerWizardLiveLayoutSetup is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)powerWizardLiveLayoutSetup).PropertyChanged -= OnPowerWizardLiveLayoutSetupPropertyChanged;
            }
        }

        private void HookCanvas(Canvas canvas)
        {
            // Is there a canvas
            if (canvas == null)
                return;

            // Hook the event
            canvas.ActiveObjectChanged += OnCanvasActiveObjectChanged;
        }

        private void UnhookCanvas(Canvas canvas)
        {
            // Is there a canvas
            if (canvas == null)
                return;

            // Unhook the event
            canvas.ActiveObjectChanged -= OnCanvasActiveObjectChanged;
        }

        private void HookUIControls()
        {
            // Set the events
            btnSCOPE.CheckedChanged += btnSCOPE_CheckedChanged;
            btnFFT.CheckedChanged += btnFFT_CheckedChanged;
            btnMETER.CheckedChanged += btnMETER_CheckedChanged;
        }

        private void UnHookUIControls()
        {
            // Unhook the events
            btnSCOPE.CheckedChanged -= btnSCOPE_CheckedChanged;
            btnFFT.CheckedChanged -= btnFFT_CheckedChanged;
            btnMETER.CheckedChanged -= btnMETER_CheckedChanged;
        }

        /// <summary>
        /// Swap the held object before refreshing the buttons. Setting Checked raises the
        /// CheckedChanged handlers, which write into _powerWizardLiveLayoutSetup; in the other
        /// order the previous object would be given the new object's flags.
        /// </summary>
        private void OnCanvasActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            // Set the power wizard live layout setup
            SetPowerWizardLiveLayoutSetup(newActiveObject as IPWLiveLayoutSetup);

            // Set the live layout setup UI
            SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// The property name must match exactly; other property changes are ignored.
        /// </summary>
        private void OnPowerWizardLiveLayoutSetupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Set the live layout setup UI
            if (e.PropertyName == "LiveLayoutSetup")
                SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
        }

        private void btnSCOPE_CheckedChanged(object sender, EventArgs e)
        {
            // Set the live layout setup
            SetLiveLayoutSetup(_powerWizardLiveLayoutSetup, PWLiveLayoutSetupType.SCOPE, btnSCOPE.Checked);
        }

        private void btnFFT_CheckedChanged(object sender, EventArgs e)
        {
            // Set the live layout setup
            SetLiveLayoutSetup(_powerWizardLiveLayoutSetup, PWLiveLayoutSetupType.SPECTRAL, btnFFT.Checked);
        }

        private void btnMETER_CheckedChanged(object sender, EventArgs e)
        {
            // Set the live layout setup
            SetLiveLayoutSetup(_powerWizardLiveLayoutSetup, PWLiveLayoutSetupType.METER, btnMETER.Checked);
        }

        #endregion

    }
}
