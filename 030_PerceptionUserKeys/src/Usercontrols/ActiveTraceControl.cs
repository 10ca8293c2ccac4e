/*
 * Shows the active display's name and its active trace in one label and reports to listeners
 * whether that selection is usable. When the handle is created the control finds the component
 * manager, subscribes to its active display changes and to the active trace changes of the current
 * display, then fills the label. Each change is marshaled to the UI thread, resubscribes to the
 * newly active display and recomputes the label, raising ActiveTraceChanged with the result.
 * Dispose removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Conversion;
using Perception.Interfaces;
using Perception.UserKeys;
using Perception.Win32;
using Perception.Common.Helpers;
using IDisplay = Perception.Components.IDisplay;

namespace Perception.UserKeys.Usercontrols {
    /// <summary>
    /// Shows the active display and its active trace
    /// in customized UI such as the panel and ribbon
    /// </summary>
    internal class ActiveTraceControl : UserControl
    {
        #region " Fields "

        /// <summary>
        /// Concrete display looked up by the user name of the interface the manager reports, since
        /// its TimeDisplay and trace event are read here.
        /// </summary>
        Components.Display m_ActiveDisplay;
        IComponentManager m_ComponentManager;

        private System.ComponentModel.IContainer components;
        private Label lblDisplay;

        #endregion " Fields "

        #region " Delegates "

        private delegate void ActiveDisplayChangedDelegate(IDisplay ActiveDisplay);
        internal delegate void ActiveTraceChangedDelegate(bool valid);

        #endregion

        #region " Events ; used to get information for ribbon rebuilt."

        /// <summary>
        /// Receives the result of SetActiveTrace each time the label is recomputed.
        /// </summary>
        internal event ActiveTraceChangedDelegate ActiveTraceChanged;
        #endregion

        #region " UserControl Events "

        /// <summary>
        /// Creates a new instance of ActiveTraceControl.
        /// </summary>
        public ActiveTraceControl()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Replaces the label color set in InitializeComponent.
            lblDisplay.BackColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
        }

        #endregion " UserControl Events "

        #region " Privates "

        /// <summary>
        /// Also treats the LicenseManager's design-time mode as design mode, so the program and
        /// component manager are not touched inside the designer.
        /// </summary>
        protected bool DesignMode {
            get {
                if (base.DesignMode) {
                    return true;
                }
                return (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        /// <summary>
        /// Wiring waits for the handle because the handlers use BeginInvoke, which needs one.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            if (!DesignMode) {
                CreateComponentManger();
                HookToComponentManager();
                if (m_ComponentManager != null) {
                    ActiveDisplayChanged(m_ComponentManager.ActiveDisplay);
                }
                
                bool bvalid = SetActiveTrace();
                FireActiveTraceChanged(bvalid);
            }
        }

        private void FireActiveTraceChanged(bool valid)
        {
            if (ActiveTraceChanged != null)
            {
                ActiveTraceChanged(valid);
            }
        }

        private void CreateComponentManger() {
            if (m_ComponentManager != null) {
                return;
            }

            try {
                m_ComponentManager = ProgramProvider.Program.ComponentManager;
            }
            catch (Exception ex) {
                // On failure the manager stays null, so hooking and the first display update are
                // skipped.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return;
            }
        }

        private void HookToComponentManager()
        {
            if (m_ComponentManager == null)
                return;

            // Unsubscribing first keeps a recreated handle from adding a second handler; removal
            // matches on target and method, so a new delegate instance works.
            UnHookFromComponentManager();

            m_ComponentManager.ActiveDisplayChanged += new EventHandler<GenericEventArgs<IDisplay>>(ComponentManagerActiveDisplayChanged);
        }

        private void UnHookFromComponentManager()
        {
            if (m_ComponentManager == null)
                return;

            try
            {
                m_ComponentManager.ActiveDisplayChanged -= new EventHandler<GenericEventArgs<IDisplay>>(ComponentManagerActiveDisplayChanged);
                UnHookFromActiveTraceChanged();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void ActiveDisplayChanged(IDisplay activeDisplay)
        {
            if (this.InvokeRequired) {
                // Handlers may run on another thread; the call is queued onto the UI thread and
                // returns at once.
                this.BeginInvoke(new Action<IDisplay>(ActiveDisplayChanged), activeDisplay);
                return;
            }

            // The old display is unhooked before being replaced, so its trace changes no longer
            // update this label.
            UnHookFromActiveTraceChanged();
            if (activeDisplay == null) {
                m_ActiveDisplay = null;
            }
            else {
                m_ActiveDisplay = DisplayHelper.GetDisplayByUserName(activeDisplay.UserName);
            }
            HookToActiveTraceChanged();
            ActiveDisplayActiveTraceChanged(this, new EventArgs() );
        }

        private void HookToActiveTraceChanged()
        {
            UnHookFromActiveTraceChanged();

            if (m_ActiveDisplay == null)
                return;

            m_ActiveDisplay.ActiveTraceChanged += new EventHandler(ActiveDisplayActiveTraceChanged);
        }

        private void UnHookFromActiveTraceChanged()
        {
            if (m_ActiveDisplay == null)
                return;

            try
            {
                m_ActiveDisplay.ActiveTraceChanged -= new EventHandler(ActiveDisplayActiveTraceChanged);
            }
            catch
            {
            }
        }

        private String GetActiveTraceName()
        {
            if (m_ActiveDisplay == null)
            {
                return String.Empty;
            }

            AxTimeDisplayLib.AxTimeDisplay timeDisplay = m_ActiveDisplay.TimeDisplay;
            if (timeDisplay == null)
            {
                return String.Empty;
            }

            TimeView.DTrace atrace = timeDisplay.ActiveTrace;
            if (atrace == null)
            {
                return String.Empty;
            }

            return atrace.Name;
        }

        private void ComponentManagerActiveDisplayChanged(object sender, GenericEventArgs<IDisplay> e)
        {
            IDisplay activedisplay = null;
            if (e != null)
            {
                activedisplay = e.Data;
            }

            this.ActiveDisplayChanged(activedisplay);
        }

        private void ActiveDisplayActiveTraceChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired){
                this.BeginInvoke(new EventHandler(ActiveDisplayActiveTraceChanged), sender, e);
                return;
            }

            bool bvalid = SetActiveTrace();
            FireActiveTraceChanged(bvalid);
        }

        /// <summary>
        /// Example: display "D1" with trace "T3" shows "D1 - T3" and returns whether D1 is enabled;
        /// without a trace it shows "D1 - " followed by the invalid value and returns false;
        /// without a display it shows the invalid value alone.
        /// </summary>
        internal bool SetActiveTrace() {
            String activeDisplay = String.Empty;
            bool bvalid = false;
            if (m_ActiveDisplay != null) {
                activeDisplay = m_ActiveDisplay.UserName;
                bvalid = m_ActiveDisplay.Enabled;
            }

            String strActiveTrace = this.GetActiveTraceName();

            // Filter out things like "------- long dummy traces --------------"
            if (!String.IsNullOrEmpty(strActiveTrace) && strActiveTrace.StartsWith("----", StringComparison.CurrentCultureIgnoreCase)){
                strActiveTrace = string.Empty;
            }

            if (String.IsNullOrEmpty(activeDisplay))
            {
                lblDisplay.Text = FloatingPoint.InvalidValue;
                return false;
            }

            lblDisplay.Text = activeDisplay;

            if (String.IsNullOrEmpty(strActiveTrace))
            {
                lblDisplay.Text = String.Format("{0} - {1}", activeDisplay, FloatingPoint.InvalidValue);
                return false;
            }

            lblDisplay.Text = String.Format("{0} - {1}", activeDisplay, strActiveTrace);
            return bvalid;
        }

        #endregion " Privates "

        #region " Dispose "

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (m_ComponentManager != null)
                    {
                        // After unsubscribing, events from the manager and the display no longer
                        // reach the disposed control.
                        UnHookFromComponentManager();
                        m_ComponentManager = null;
                    }
                }
                catch
                {
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion " Dispose "

        #region " Component Designer generated code "

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActiveTraceControl));
            this.lblDisplay = new Label();
            this.SuspendLayout();
            //
            // lblDisplay
            //
            this.lblDisplay.AutoEllipsis = true;
            this.lblDisplay.BackColor = Color.FromArgb(43, 101, 149);
            resources.ApplyResources(this.lblDisplay, "lblDisplay");
            this.lblDisplay.ForeColor = Color.White;
            this.lblDisplay.Name = "lblDisplay";
            //
            // ActiveTraceControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.lblDisplay);
            this.Name = "ActiveTraceControl";
            this.ResumeLayout(false);
        }

        #endregion " Component Designer generated code "
    }
}
