/*
 * A WinForms panel with Preview, Record and Stop buttons that drives acquisition for the whole
 * recorder group and shows its status. Initialize picks the group, subscribes to its events and to
 * the StartManager status text. Each group event recomputes a SimpleAcquisitionState from the
 * recorder counts and the previous state, and SetState restyles the buttons and status panel to
 * match. Button clicks are forwarded to an AsynchCommandHandler built for the current group.
 * Dispose detaches from both event sources and drops the group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.EngineCommon;
using Perception.Sheets.HPHV.Formulas.Properties;
using Perception.Common.ExtensionMethods;
using Perception.EngineCommon.WarningDialogs;
using Perception.Controls.Extended_Controls;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class SimpleAcquisitionControl : UserControl
    {
        /// <summary>
        /// Display state of the panel. Previewing and Paused can come from the same group counts;
        /// which one is chosen depends on whether the previous state was Recording.
        /// </summary>
        private enum SimpleAcquisitionState
        {
            Idle,
            Previewing,
            Recording,
            Paused
        }
        #region Fields
        /// <summary>
        /// Kept so HookToStartManager and UnHookFromStartManager can skip their work once Dispose
        /// has set it to null.
        /// </summary>
        private StartManager _startManager;
        CtrlGroup _group;
        /// <summary>
        /// Holds the previous state, which the transition switch in AcquisitionStateChanged reads
        /// before choosing the next one.
        /// </summary>
        private SimpleAcquisitionState _acqState = SimpleAcquisitionState.Idle;
        /// <summary>
        /// Null whenever there is no group, so each click handler checks for null before
        /// forwarding.
        /// </summary>
        private AsynchCommandHandler _asynchCommandHandler;
        #endregion
        #region Public Interface

        public SimpleAcquisitionControl()
        {
            InitializeComponent();
            _startManager = StartManager.Instance;

            // Enable double buffering and on-paint drawing to prevent any flickering
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Starts with every button disabled through SetState(Idle, false) until a group with
            // enabled recorders is set.
            InitAcquisitionControlLayout();
        }
        #endregion
        #region IProgrammAware
        /// <summary>
        /// DesignMode is only true once the control is sited, so the LicenseManager check also
        /// covers the constructor and designer-hosted code.
        /// </summary>
        bool IsInDesignMode
        {
            get
            {
                if (this.DesignMode)
                    return true;
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }
        #endregion

        #region Internal Helpers
        /// <summary>
        /// Does nothing in the designer, where the acquisition system should not be created. The
        /// current status description is applied right away, so the label does not wait for the
        /// first change event.
        /// </summary>
        internal void Initialize(IProgram iProgram)
        {
            if (!IsInDesignMode)
            {
                SetGroup(CtrlAcquisitionSystemFactory.Create().Groups.GroupAll);
                HookToStartManager();
                Instance_StatusDescriptionChanged(StartManager.Instance.StatusDescription);
            }
        }
        private void HookToStartManager()
        {
            if (_startManager == null) return;
            // Removing first means calling Initialize again leaves only one subscription instead
            // of two.
            UnHookFromStartManager();
            _startManager.StatusDescriptionChanged += Instance_StatusDescriptionChanged;
        }
        private void UnHookFromStartManager()
        {
            if (_startManager == null) return;
            try
            {
                _startManager.StatusDescriptionChanged -= Instance_StatusDescriptionChanged;
            }
            catch { }
        }

        /// <summary>
        /// The old group is unhooked and its command handler disposed before the field is replaced,
        /// so events from the previous group no longer reach this control. Passing null (as Dispose
        /// does) clears everything, and the queued refresh then returns early.
        /// </summary>
        private void SetGroup(CtrlGroup ctrlGroup)
        {
            UnHookGroup(_group);
            if (_asynchCommandHandler != null)
                _asynchCommandHandler.Dispose();
            _asynchCommandHandler = null;
            _group = ctrlGroup;
            HookGroup(_group);
            if (_group != null)
            {
                _asynchCommandHandler = new AsynchCommandHandler(this, _group);
            }
            // Refreshes the buttons for the new group at once, instead of waiting for its first
            // event.
            AcquisitionStateChanged();
            cpbDisk.SetGroup(_group);
        }
        private void AcquisitionStateChanged()
        {
            // The recount and all control updates run inside the delegate handed to QueueOnUI.
            this.QueueOnUI(delegate
            {

                #region Determine recorder states
                if (_group == null)
                    return;

                // The result carries per-state counts of recorders (iRun, iOneShot, iStop, iPause,
                // iIdle), which are compared against the number of enabled recorders below.
                var groupState = EngineHelper.GetGroupAcquisitionState(_group);

                #region Determine the enabled Recorders
                var recorderCount = 0;
                var oneShot = false;
                var acquiring = false;
                var preview = false;
                var stopping = false;
                var status = false;
                var enabledRecorderCount = 0;

                foreach (CtrlRecorder r in _group.Recorders)
                {
                    if (r.IsRecorderEnabled())
                    {
                        recorderCount++;
                    }
                }
                enabledRecorderCount = recorderCount;

                #endregion

                // The first matching branch wins. Example: 3 recorders, 2 enabled, iRun = 2 gives
                // acquiring. With iRun = 1 and iPause = 1 nothing matches unless iIdle = 3, so the
                // method returns and the state is unchanged. A group with no enabled recorders
                // counts as idle.
                if (enabledRecorderCount == 0)
                {
                    status = true;
                }
                else if (enabledRecorderCount == groupState.iRun)
                {
                    acquiring = true;
                }
                else if (enabledRecorderCount == groupState.iOneShot)
                {
                    oneShot = true;
                }
                else if (enabledRecorderCount == groupState.iStop)
                {
                    // When every enabled recorder is stopping, the method returns here and leaves
                    // the current state and buttons unchanged.
                    stopping = true;
                    return;
                }
                else if (enabledRecorderCount == groupState.iPause)
                {
                    preview = true;
                }
                else if (_group.Recorders.Count == groupState.iIdle)
                {
                    status = true;
                }
                else
                {
                    return;
                }

                // Transitions from the previous state: Idle follows the flags directly. Previewing
                // and Paused only change once the group leaves pause. Recording only changes once
                // nothing is running. When a recording group is paused, the state becomes Paused
                // rather than Previewing.
                var newState = _acqState;
                switch (newState)
                {
                    case SimpleAcquisitionState.Idle:
                        if (status)
                            newState = SimpleAcquisitionState.Idle;
                        else if (preview)
                            newState = SimpleAcquisitionState.Previewing;
                        else if (oneShot || stopping || acquiring)
                            newState = SimpleAcquisitionState.Recording;
                        break;
                    case SimpleAcquisitionState.Previewing:
                        if (!preview)
                        {
                            if (status)
                                newState = SimpleAcquisitionState.Idle;
                            else if (oneShot || stopping || acquiring)
                                newState = SimpleAcquisitionState.Recording;
                        }
                        break;
                    case SimpleAcquisitionState.Recording:
                        if (!(oneShot || stopping || acquiring))
                        {
                            if (preview)
                                newState = SimpleAcquisitionState.Paused;
                            else if (status)
                                newState = SimpleAcquisitionState.Idle;
                        }
                        break;
                    case SimpleAcquisitionState.Paused:
                        if (!preview)
                        {
                            if (status)
                                newState = SimpleAcquisitionState.Idle;
                            else if (oneShot || stopping || acquiring)
                                newState = SimpleAcquisitionState.Recording;
                        }
                        break;
                }
                // Only decides whether Idle leaves the buttons enabled; the other states set their
                // enabled flags on their own.
                var bGroupAvailable = enabledRecorderCount > 0;
                #endregion
                SetState(newState, bGroupAvailable);
            });
        }
        /// <summary>
        /// Stores the state first, then restyles buttons, tooltips and the status panel. The
        /// Preview button shows the Pause text while recording or paused, and Record becomes Resume
        /// only when paused.
        /// </summary>
        private void SetState(SimpleAcquisitionState newState, bool bGroupAvailable)
        {
            _acqState = newState;
            switch (_acqState)
            {
                // Any value outside the four states still gets stored but leaves the controls as
                // they were.
                default:
                    return;
                case SimpleAcquisitionState.Idle:
                    btnPreview.Enabled = bGroupAvailable;
                    btnPreview.Text = Resources.IDS_PREVIEW;
                    toolTip1.SetToolTip(btnPreview, Resources.IDS_TT_PREVIEW);
                    btnStart.Enabled = bGroupAvailable;
                    btnStart.Text = Resources.IDS_RECORD;
                    toolTip1.SetToolTip(btnStart, Resources.IDS_TT_RECORD);
                    btnStop.Enabled = bGroupAvailable;
                    toolTip1.SetToolTip(btnStop, Resources.IDS_TT_STOP);
                    pnlAcquisition.BackColor = Color.Black;
                    lblAcquistion.ForeColor = Color.Gold;

                    break;
                case SimpleAcquisitionState.Previewing:
                    btnPreview.Enabled = false;
                    btnPreview.Text = Resources.IDS_PREVIEW;
                    toolTip1.SetToolTip(btnPreview, Resources.IDS_TT_PREVIEW);
                    btnStart.Text = Resources.IDS_RECORD;
                    btnStart.Enabled = btnStart.Enabled = true;
                    toolTip1.SetToolTip(btnStart, Resources.IDS_TT_RECORD);
                    btnStop.Enabled = true;
                    toolTip1.SetToolTip(btnStop, Resources.IDS_TT_STOP);
                    pnlAcquisition.BackColor = Color.PaleGreen;
                    lblAcquistion.ForeColor = Color.Black;
                    break;
                case SimpleAcquisitionState.Recording:
                    btnPreview.Enabled = true;
                    btnPreview.Text = Resources.IDS_PAUSE;
                    toolTip1.SetToolTip(btnPreview, Resources.IDS_TT_PAUSE);
                    btnStart.Text = Resources.IDS_RECORD;
                    btnStart.Enabled = btnStart.Enabled = false;
                    toolTip1.SetToolTip(btnStart, Resources.IDS_TT_RECORD);
                    toolTip1.SetToolTip(btnStop, Resources.IDS_TT_STOP);
                    btnStop.Enabled = true;
                    pnlAcquisition.BackColor = Color.Red;
                    lblAcquistion.ForeColor = Color.White;
                    break;
                case SimpleAcquisitionState.Paused:
                    btnPreview.Enabled = false;
                    btnPreview.Text = Resources.IDS_PAUSE;
                    toolTip1.SetToolTip(btnPreview, Resources.IDS_TT_PAUSE);
                    btnStart.Text = Resources.IDS_RESUME;
                    btnStart.Enabled = btnStart.Enabled = true;
                    toolTip1.SetToolTip(btnStart, Resources.IDS_TT_RESUME);
                    btnStop.Enabled = true;
                    toolTip1.SetToolTip(btnStop, Resources.IDS_TT_STOP);
                    pnlAcquisition.BackColor = Color.Gold;
                    lblAcquistion.ForeColor = Color.Black;
                    break;
            }
        }
        /// <summary>
        /// Both group events lead to the same full recount, so changes to enabled channels also
        /// update the buttons.
        /// </summary>
        private void HookGroup(CtrlGroup group)
        {
            if (group == null)
                return;
            group.AcquisitionStateChanged += SampleRate_Group_AcquisitionStateChanged;
            group.ChannelEnabledChanged += Group_ChannelEnabledChangedEx;
        }
        private void UnHookGroup(CtrlGroup group)
        {
            if (group == null)
                return;
            group.AcquisitionStateChanged -= SampleRate_Group_AcquisitionStateChanged;
            group.ChannelEnabledChanged -= Group_ChannelEnabledChangedEx;
        }

        /// <summary>
        /// Only the label text changes here; the colours come from SetState.
        /// </summary>
        private void Instance_StatusDescriptionChanged(string message)
        {
            this.QueueOnUI(delegate
            {
                lblAcquistion.Text = message;
            });
        }

        private void Group_ChannelEnabledChangedEx(object sender, CtrlChannel Channel, CtrlChannelSignalConditionerMode Mode, bool StorageEnabledOld, bool StorageEnabledNew, bool SamplingEnabledOld, bool SamplingEnabledNew)
        {
            AcquisitionStateChanged();
        }

        private void SampleRate_Group_AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            AcquisitionStateChanged();
        }

        private void InitAcquisitionControlLayout()
        {
            this.tllDataStorage.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            this.tllDataStorage.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            // Until Initialize sets a group, the panel stays black with gold text and all buttons
            // disabled.
            SetState(SimpleAcquisitionState.Idle, false);

            toolTip1.SetToolTip(tllDataStorage, Resources.IDS_TOOLTIP_DATASTORAGE);
            toolTip1.SetToolTip(lblAcquistion, Resources.IDS_TOOLTIP_DATASTORAGE_STATUS);

            btnPreview.PossibleTexts = new List<string>() { Resources.IDS_PREVIEW, Resources.IDS_PAUSE };
            btnStart.PossibleTexts = new List<string>() { Resources.IDS_RECORD, Resources.IDS_RESUME };
            var controls = new List<IFontMeasure>() { btnPreview, btnStart, btnStop };
            btnPreview.FontLinkedControls = controls;
            btnStart.FontLinkedControls = controls;
            btnStop.FontLinkedControls = controls;

            // Do the buttons
            HookAcqControl();
        }

        private void HookAcqControl()
        {
            // The designer code has already subscribed each Click, so unhooking first removes that
            // subscription and each click runs its handler once.
            UnhookAcqControl();
            btnPreview.Click += BtnPreview_Click;
            btnStart.Click += BtnStart_Click;
            btnStop.Click += BtnStop_Click;
        }

        private void UnhookAcqControl()
        {
            btnPreview.Click -= BtnPreview_Click;
            btnStart.Click -= BtnStart_Click;
            btnStop.Click -= BtnStop_Click;
        }

        private void BtnStop_Click(object sender, EventArgs e)
        {
            if (_asynchCommandHandler == null)
                return;
            _asynchCommandHandler.Stop();
        }

        private void BtnStart_Click(object sender, EventArgs e)
        {
            if (_asynchCommandHandler == null)
                return;
            _asynchCommandHandler.Run();
        }

        /// <summary>
        /// The Preview button sends Pause to the command handler; the displayed state is only
        /// updated when the group raises its acquisition event.
        /// </summary>
        private void BtnPreview_Click(object sender, EventArgs e)
        {
            if (_asynchCommandHandler == null)
                return;
            _asynchCommandHandler.Pause();
        }
        #endregion
        #region Midnight Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // SetGroup(null) runs before the StartManager reference is cleared, so the group
            // events and the command handler are released while the control still holds its
            // references.
            if (disposing)
            {
                StartManager.Instance.StatusDescriptionChanged -= Instance_StatusDescriptionChanged;
                UnhookAcqControl();
                SetGroup(null);
                UnHookFromStartManager();
                _startManager = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleAcquisitionControl));
            this.pnlAcquisition = new System.Windows.Forms.Panel();
            this.lblAcquistion = new System.Windows.Forms.Label();
            this.tllDataStorage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cpbDisk = new Perception.AcquisitionControls.GroupDiskUsageProgressBar();
            this.btnStop = new Perception.Controls.Extended_Controls.ImagedButton();
            this.btnStart = new Perception.Controls.Extended_Controls.ImagedButton();
            this.btnPreview = new Perception.Controls.Extended_Controls.ImagedButton();
            this.pnlAcquisition.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAcquisition
            // 
            resources.ApplyResources(this.pnlAcquisition, "pnlAcquisition");
            this.pnlAcquisition.BackColor = System.Drawing.Color.Black;
            this.pnlAcquisition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlAcquisition.Controls.Add(this.lblAcquistion);
            this.pnlAcquisition.Name = "pnlAcquisition";
            // 
            // lblAcquistion
            // 
            resources.ApplyResources(this.lblAcquistion, "lblAcquistion");
            this.lblAcquistion.ForeColor = System.Drawing.Color.Gold;
            this.lblAcquistion.Name = "lblAcquistion";
            this.lblAcquistion.TabStop = true;
            // 
            // tllDataStorage
            // 
            resources.ApplyResources(this.tllDataStorage, "tllDataStorage");
            this.tllDataStorage.ForeColor = System.Drawing.Color.White;
            this.tllDataStorage.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllDataStorage.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllDataStorage.Name = "tllDataStorage";
            // 
            // cpbDisk
            // 
            resources.ApplyResources(this.cpbDisk, "cpbDisk");
            this.cpbDisk.BackColor = System.Drawing.SystemColors.Control;
            this.cpbDisk.BackgroundText = "";
            this.cpbDisk.Gradient = true;
            this.cpbDisk.Maximum = 100D;
            this.cpbDisk.Minimum = 0D;
            this.cpbDisk.Name = "cpbDisk";
            this.cpbDisk.ProgressColor = System.Drawing.Color.DeepSkyBlue;
            this.cpbDisk.TabStop = false;
            this.cpbDisk.Value = 50D;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_normal;
            this.btnStop.DisabledButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_disabled;
            this.btnStop.HotButtonForeColor = System.Drawing.Color.White;
            this.btnStop.HotButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_hover;
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.NormalButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_normal;
            this.btnStop.NormalOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_stop_icon_red_32x32;
            this.btnStop.PressedButtonForeColor = System.Drawing.Color.White;
            this.btnStop.PressedButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_pressed;
            this.btnStop.PressedOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_stop_icon_red_hot_32x32;
            this.btnStop.Click += new System.EventHandler(this.BtnStop_Click);
            // 
            // btnStart
            // 
            this.btnStart.BackColor = System.Drawing.Color.Transparent;
            this.btnStart.BackgroundImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_104x72;
            this.btnStart.DisabledButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_104x72_disabled;
            this.btnStart.HotButtonForeColor = System.Drawing.Color.White;
            this.btnStart.HotButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_104x72_hover;
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.NormalButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_104x72;
            this.btnStart.NormalOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_start_icon_green_32x32;
            this.btnStart.PressedButtonForeColor = System.Drawing.Color.White;
            this.btnStart.PressedButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_104x72_pressed;
            this.btnStart.PressedOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_start_icon_green_hot_32x32;
            this.btnStart.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.BackgroundImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_normal;
            this.btnPreview.DisabledButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_disabled;
            this.btnPreview.HotButtonForeColor = System.Drawing.Color.White;
            this.btnPreview.HotButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_hover;
            resources.ApplyResources(this.btnPreview, "btnPreview");
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.NormalButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_normal;
            this.btnPreview.NormalOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_preview_icon_32x32;
            this.btnPreview.PressedButtonForeColor = System.Drawing.Color.White;
            this.btnPreview.PressedButtonImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.generic_button_48x72_pressed;
            this.btnPreview.PressedOverlayImage = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.acq_ctrl_key_preview_icon_hot_32x32;
            this.btnPreview.Click += new System.EventHandler(this.BtnPreview_Click);
            // 
            // SimpleAcquisitionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlAcquisition);
            this.Controls.Add(this.tllDataStorage);
            this.Controls.Add(this.cpbDisk);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnPreview);
            this.Name = "SimpleAcquisitionControl";
            this.pnlAcquisition.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlAcquisition;
        private System.Windows.Forms.Label lblAcquistion;
        private TransparentLinedLabel tllDataStorage;
        private System.Windows.Forms.ToolTip toolTip1;
        private AcquisitionControls.GroupDiskUsageProgressBar cpbDisk;
        private ImagedButton btnStop;
        private ImagedButton btnStart;
        private ImagedButton btnPreview;

        #endregion

    }
}
