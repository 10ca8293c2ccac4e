/*
 * Builds and maintains the status bar panes on a BarManagerPlus: acquisition status, system
 * health, auto-merge status, active recording, review mode, voice mark, restricted mode, help and
 * notification. The constructor subscribes to events on global singletons, but the panes only
 * exist after SetDXperience has supplied the bar manager and Init has run InitStatusFields. Most
 * handlers therefore check their item for null, or go through SetPaneText, which returns quietly
 * when the bar or pane is missing. Captions are found by numeric Id, so each item gets its Id
 * before it is added. Dispose releases the items and their fonts and unhooks from the managers.
 */
namespace Perception.DXperience
{
    using Perception.Common;
    using Perception.Common.ExtensionMethods;
    using Perception.Common.Helpers;
    using Perception.Controls;
    using Perception.Controls.VoiceMarkRecorder;
    using Perception.Controls.Generic;
    using Perception.EngineCommon;
    using Perception.Interfaces;
    using Perception.Properties;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Perception;

    internal class StatusBar : IDXperienceComponent<BarManagerPlus>, IDisposable
    {
        /// <summary>
        /// Pane Ids. SetPaneText matches these against BarItem.Id, so each value must stay unique
        /// among the items added to the status bar. A caption pane and its value pane use
        /// consecutive numbers.
        /// </summary>
        public const int PANE_ID_ACQ_STATUS = 0;
        public const int PANE_ID_ACQ_STATUS_VALUE = 1;
        public const int PANE_ID_ACTIVE_RECORDING = 2;
        public const int PANE_ID_ACTIVE_RECORDING_VALUE = 3;
        public const int PANE_ID_REVIEW_MODE = 4;
        public const int PANE_ID_NOTIFICATION = 5;
        public const int PANE_ID_VOICEMARK = 6;
        public const int PANE_ID_RESTRICTED_MODE = 7;
        public const int PANE_ID_HELP = 8;
        public const int PANE_ID_HEALTH = 9;
        public const int PANE_ID_HEALTH_VALUE = 10;
        public const int PANE_ID_AUTOMERGE_STATUS = 11;
        public const int PANE_ID_AUTOMERGE_STATUS_VALUE = 12;

        public const int PANE_ID_INDICATOR_CAPS = 59137;
        public const int PANE_ID_INDICATOR_NUM = 59138;
        public const int PANE_ID_INDICATOR_SCROLL = 59139; 

        /// <summary>
        /// Bar items for each pane. They are created lazily in InitStatusFields and reused on later
        /// calls, so handlers attached at creation are attached only once.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem m_itemNotification;
        private DevExpress.XtraBars.BarStaticItem m_itemRecording;
        private DevExpress.XtraBars.BarStaticItem m_itemRecordingValue;
        private DevExpress.XtraBars.BarStaticItem m_itemReviewMode;

        private DevExpress.XtraBars.BarStaticItem m_itemAcqStatus;
        private DevExpress.XtraBars.BarStaticItem m_itemAcqStatusValue;

        private DevExpress.XtraBars.BarStaticItem m_itemVoiceMark;
        private DevExpress.XtraBars.BarStaticItem m_itemRestrictedMode;
        private DevExpress.XtraBars.BarButtonItem m_itemHelp;
        private DevExpress.XtraBars.BarStaticItem m_itemHealth;
        private DevExpress.XtraBars.BarButtonItem m_itemHealthValue;

        private DevExpress.XtraBars.BarStaticItem m_itemAutoMergeStatus;
        private DevExpress.XtraBars.BarButtonItem m_itemAutoMergeStatusValue;

        /// <summary>
        /// Kept only so Dispose can detach StatusDescriptionChanged. It is set only in Acquisition
        /// mode, when the acquisition value item is first created.
        /// </summary>
        private StartManager m_Startman;
        /// <summary>
        /// The engine's problem source. It is hooked once in InitStatusFields and read by
        /// SetSystemHealth to pick the health colours and text.
        /// </summary>
        private IProblemProvider m_ProblemProvider;

        private DXperience m_DXperience;

        /// <summary>
        /// Makes Dispose a one-shot: once set, later Dispose calls return at once.
        /// </summary>
        private bool m_bAlreadyDisposed = false;
        /// <summary>
        /// Set by SetDXperience. Init refuses to run while it is null, and SetPaneText returns
        /// early while it is null.
        /// </summary>
        private BarManagerPlus m_BarManager;
        
        /// <summary>
        /// Subscribes to the global managers before any pane exists. Events that arrive before Init
        /// are absorbed by the null checks in the handlers or by SetPaneText's early return.
        /// </summary>
        public StatusBar(DXperience DXperience)
        {
            this.m_DXperience = DXperience;
            GlobalManager.Instance.UserModeChanged += new UserModeChangeDelegate(this.Instance_UserModeChanged);
            GlobalManager.Instance.AutoMergeSettingChanged += Instance_AutoMergeSettingChanged;
            VoiceMarkRecorder.Instance.Started += new EventHandler(this.VoiceMarkRecorder_Started);
            VoiceMarkRecorder.Instance.Stopped += new EventHandler(this.VoiceMarkRecorder_Stopped);
            PerceptionObjectManager.Instance.RestrictionsChanged += new EventHandler(this.PerceptionObjectManager_RestrictionsChanged);
            GlobalManager.Instance.AutoMergeHandler.AutoMergeStatusChanged += AutoMergeHandler_AutoMergeStatusChanged;
        }

        /// <summary>
        /// Records the new state of one recording with AutoMergeStatusProvider, then shows the
        /// provider's overall state. If GetMergeStatus reports work in progress the pane reads
        /// "processing", otherwise "idle". The item is not touched directly, so this is harmless
        /// before Init: SetPaneText simply finds no bar.
        /// </summary>
        private void AutoMergeHandler_AutoMergeStatusChanged(object sender, AutoMerge.AutoMergeStatusEventArgs e)
        {
            AutoMergeStatusProvider provider = AutoMergeStatusProvider.Instance;

            // Only the bare file name is passed on; for example "folder\run1.dat" becomes "run1".
            // Recordings that share a name in different folders therefore map to the same key.
            string name = Path.GetFileNameWithoutExtension(e.RecordingName);
            provider.UpdateRecordingStatus(name, e.AutoMergeStatus, e.StartTime);

            string resourceVal = provider.GetMergeStatus() ? DXperienceResources.IDS_STATUS_AUTOMERGE_PROCESSING 
                                                            : DXperienceResources.IDS_STATUS_AUTOMERGE_IDLE;

            SetPaneText(PANE_ID_AUTOMERGE_STATUS_VALUE, resourceVal, true);
        }

        /// <summary>
        /// Shows or hides both auto-merge panes to match the new setting. This replaces the
        /// visibility chosen from Settings.Default when InitStatusFields ran.
        /// </summary>
        private void Instance_AutoMergeSettingChanged(object sender, bool value)
        {
            // make sure we have not yet finsished loading the statusbar, or it's not setup yet
            if (m_itemAutoMergeStatus != null && m_itemAutoMergeStatusValue != null)
            {
                m_itemAutoMergeStatus.Visibility = value ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
                m_itemAutoMergeStatusValue.Visibility = value ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            }

            // Closing the details dialog does not depend on the panes existing, so it runs even
            // before the status bar is built.
            if (!value)
            {
                AutoMergeStatusProvider.Instance.CloseDialog();
            }
        }

        /// <summary>
        /// Both mode arguments are ignored; the current GlobalManager.Instance.UserMode decides.
        /// InitStatusFields relies on this when it calls the method with the current mode twice to
        /// apply the initial state.
        /// </summary>
        private void Instance_UserModeChanged(UserMode oldMode, UserMode newMode)
        {
            // make sure we have not yet finsished loading the statusbar, or it's not setup yet
            if (this.m_itemReviewMode == null)
            {
                return;
            }

            this.m_itemReviewMode.Visibility = (GlobalManager.Instance.UserMode == UserMode.Review) ? 
                                                DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            if (m_itemReviewMode != null)
            {
                // The border follows visibility, so the Style3D border set in InitStatusFields is
                // replaced by Default or NoBorder as soon as this runs.
                m_itemReviewMode.Border = (m_itemReviewMode.Visibility == DevExpress.XtraBars.BarItemVisibility.Always) ? 
                                            DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            }
        }

        /// <summary>
        /// Hides the red voice-mark pane. That pane exists only in Acquisition mode; otherwise the
        /// null check makes this a no-op.
        /// </summary>
        private void VoiceMarkRecorder_Stopped(object sender, EventArgs e)
        {
            // make sure we have not yet finsished loading the statusbar, or it's not setup yet
            if (this.m_itemVoiceMark == null)
            {
                return;
            }

            this.m_itemVoiceMark.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        /// <summary>
        /// Shows the voice-mark pane while the recorder runs. In non-acquisition modes the item is
        /// never created, and the null check makes this a no-op.
        /// </summary>
        private void VoiceMarkRecorder_Started(object sender, EventArgs e)
        {
            // make sure we have not yet finsished loading the statusbar, or it's not setup yet
            if (this.m_itemVoiceMark == null)
            {
                return;
            }

            this.m_itemVoiceMark.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
        }

        /// <summary>
        /// Shows the padlock pane only while the RestrictionsManager reports any restriction.
        /// InitStatusFields calls this once to apply the starting state.
        /// </summary>
        private void PerceptionObjectManager_RestrictionsChanged(object sender, EventArgs e)
        {
            // make sure we have not yet finsished loading the statusbar, or it's not setup yet
            if (this.m_itemRestrictedMode == null)
            {
                return;
            }

            this.m_itemRestrictedMode.Visibility = (GlobalManager.Instance.RestrictionsManager.ContainsRestrictions) ? 
                                                    DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            if (m_itemRestrictedMode != null)
            {
                // As with review mode, the border follows visibility and overrides the Style3D
                // border set at creation.
                m_itemRestrictedMode.Border = (m_itemRestrictedMode.Visibility == DevExpress.XtraBars.BarItemVisibility.Always) ? 
                                            DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            }
        }

        /// <summary>
        /// Finalizer path. It runs the same Dispose(bool) body as the explicit path.
        /// </summary>
        ~StatusBar()
        {
            this.Dispose(false);
        }

        // do control cleanup
        public void Dispose()
        {
            // GC.SuppressFinalize stops the finalizer from calling Dispose(false) again after an
            // explicit Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposing is not read here, so explicit and finalizer calls take the same steps. Each
        /// item is disposed and nulled, and for items whose Appearance.Font was replaced in
        /// InitStatusFields that font is disposed first. Then the external subscriptions are
        /// removed and the references are cleared.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing)
        {
            // don't run twice
            if (m_bAlreadyDisposed)
            {
                return;
            }

            // run the controls cleanup code
            if (m_itemAcqStatus != null)
            {
                m_itemAcqStatus.Dispose();
                m_itemAcqStatus = null;
            }

            if (m_itemAcqStatusValue != null)
            {
                m_itemAcqStatusValue.Appearance.Font.Dispose();
                m_itemAcqStatusValue.Dispose();
                m_itemAcqStatusValue = null;
            }

            if (m_itemVoiceMark != null)
            {
                this.m_itemVoiceMark.Appearance.Font.Dispose();
                this.m_itemVoiceMark.Dispose();
                this.m_itemVoiceMark = null;
            }

            if (this.m_itemRecording != null)
            {
                this.m_itemRecording.Dispose();
                this.m_itemRecording = null;
            }
            if (this.m_itemRecordingValue != null)
            {
                this.m_itemRecordingValue.Appearance.Font.Dispose();
                this.m_itemRecordingValue.Dispose();
                this.m_itemRecordingValue = null;
            }
            if (this.m_itemReviewMode != null)
            {
                this.m_itemReviewMode.Appearance.Font.Dispose();
                this.m_itemReviewMode.Dispose();
                this.m_itemReviewMode = null;
            }
            if (this.m_itemNotification != null)
            {
                this.m_itemNotification.Dispose();
                this.m_itemNotification = null;
            }
            if (this.m_itemRestrictedMode != null)
            {
                this.m_itemRestrictedMode.Appearance.Font.Dispose();
                this.m_itemRestrictedMode.Dispose();
                this.m_itemRestrictedMode = null;
            }

            if (this.m_itemAutoMergeStatus != null)
            {
                this.m_itemAutoMergeStatus.Dispose();
                this.m_itemAutoMergeStatus = null;
            }

            if (this.m_itemAutoMergeStatusValue != null)
            {
                this.m_itemAutoMergeStatusValue.Appearance.Font.Dispose();
                this.m_itemAutoMergeStatusValue.Dispose();
                this.m_itemAutoMergeStatusValue = null;
            }
            
            // and mark us as disposed
            this.m_bAlreadyDisposed = true;

            // Detaches the acquisition status handler. m_Startman is only non-null in Acquisition
            // mode, hence the check.
            if (m_Startman != null)
            {
                m_Startman.StatusDescriptionChanged -= StartManager_StatusDescriptionChanged;
            }
            m_Startman = null;

            //unhook from problem provider
            if (m_ProblemProvider != null)
            {
                // These four removals mirror the four subscriptions in InitStatusFields. Once they
                // are gone, SetSystemHealth is no longer triggered by engine problem changes.
                m_ProblemProvider.AggregateProblemAdded -= ProblemProvider_AggregateProblemAdded;
                m_ProblemProvider.AggregateProblemRemoved -= ProblemProvider_AggregateProblemRemoved;
                m_ProblemProvider.ProblemAdded -= ProblemProvider_ProblemAdded;
                m_ProblemProvider.ProblemRemoved -= ProblemProvider_ProblemRemoved;
                m_ProblemProvider = null;
            }

            // After this, SetPaneText returns early and the DXperience property returns null.
            m_BarManager = null;
            m_DXperience = null;

            // Removing a freshly constructed delegate works because delegate equality compares
            // target and method, so it matches the instance added in the constructor.
            GlobalManager.Instance.UserModeChanged -= new UserModeChangeDelegate(this.Instance_UserModeChanged);
            VoiceMarkRecorder.Instance.Started -= new EventHandler(this.VoiceMarkRecorder_Started);
            VoiceMarkRecorder.Instance.Stopped -= new EventHandler(this.VoiceMarkRecorder_Stopped);
            PerceptionObjectManager.Instance.RestrictionsChanged -= new EventHandler(this.PerceptionObjectManager_RestrictionsChanged);
            GlobalManager.Instance.AutoMergeHandler.AutoMergeStatusChanged -= AutoMergeHandler_AutoMergeStatusChanged;
            GlobalManager.Instance.AutoMergeSettingChanged -= Instance_AutoMergeSettingChanged;
        }

        /// <summary>
        /// Rebuilds all pane links from scratch. Items already created keep their state and
        /// handlers, while Id, alignment, border, font and caption are applied again. The order of
        /// AddItem calls sets the order of links within each alignment group, and every caption is
        /// written by SetPaneText right after its item is added, because the lookup needs the link
        /// to be present.
        /// </summary>
        private void InitStatusFields()
        {
            // Clearing the links first means a repeated Init does not add each item twice.
            BarManagerPlus.RemoveAllLinks(this.m_BarManager.StatusBar);

            // The acquisition status pane, its value pane and the voice-mark pane are only created
            // and linked in Acquisition mode. In other modes their ids find no link and their
            // handlers see null items.
            if (GlobalManager.ApplicationMode == ApplicationMode.Acquisition)
            {
                if (this.m_itemAcqStatus == null)
                {
                    this.m_itemAcqStatus = new DevExpress.XtraBars.BarStaticItem();
                }
                this.m_itemAcqStatus.Id = PANE_ID_ACQ_STATUS;
                this.m_itemAcqStatus.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
                this.m_itemAcqStatus.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                this.m_BarManager.StatusBar.AddItem(this.m_itemAcqStatus);
                this.SetPaneText(PANE_ID_ACQ_STATUS, DXperienceResources.IDS_STATUS_ACQ, true);

                if (this.m_itemAcqStatusValue == null)
                {
                    this.m_itemAcqStatusValue = new DevExpress.XtraBars.BarStaticItem();
                    
                    // Subscribing inside the creation branch ties the hook to the first build of
                    // the item, so a repeated Init does not add a second StatusDescriptionChanged
                    // handler.
                    m_Startman = Perception.Common.StartManager.Instance;
                    m_Startman.StatusDescriptionChanged += new StringEventHandler(StartManager_StatusDescriptionChanged);
                }
                this.m_itemAcqStatusValue.Id = PANE_ID_ACQ_STATUS_VALUE;
                this.m_itemAcqStatusValue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
                this.m_itemAcqStatusValue.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
                // A new bold Font is built from the item's current font. Dispose disposes this
                // Appearance.Font before disposing the item.
                this.m_itemAcqStatusValue.Appearance.Font = new System.Drawing.Font(this.m_itemAcqStatusValue.Font, System.Drawing.FontStyle.Bold);
                this.m_itemAcqStatusValue.Appearance.Options.UseFont = true;
                this.m_BarManager.StatusBar.AddItem(this.m_itemAcqStatusValue);
                // Seeds the value pane with the current description; later changes arrive through
                // StartManager_StatusDescriptionChanged.
                this.SetPaneText(PANE_ID_ACQ_STATUS_VALUE, Perception.Common.StartManager.Instance.StatusDescription, true);

                if (this.m_itemVoiceMark == null)
                {
                    this.m_itemVoiceMark = new DevExpress.XtraBars.BarStaticItem();
                }
                this.m_itemVoiceMark.Id = PANE_ID_VOICEMARK;
                this.m_itemVoiceMark.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
                this.m_itemVoiceMark.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
                this.m_itemVoiceMark.Appearance.Font = new System.Drawing.Font(this.m_itemVoiceMark.Font, System.Drawing.FontStyle.Bold);
                this.m_itemVoiceMark.Appearance.Options.UseFont = true;
                this.m_itemVoiceMark.Appearance.ForeColor = System.Drawing.Color.Red;
                this.m_itemVoiceMark.Appearance.Options.UseForeColor = true;
                // Starts hidden; VoiceMarkRecorder_Started and VoiceMarkRecorder_Stopped toggle
                // it.
                this.m_itemVoiceMark.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.m_itemVoiceMark.Caption = Perception.Properties.Resources.IDS_RECORDING_VOICEMARK;
                this.m_BarManager.StatusBar.AddItem(this.m_itemVoiceMark);
            }

            //hook up to problem buttons if necessary (getting info from Engine)
            if (m_ProblemProvider == null)
            {
                // Hooked before the health value item exists further down, so SetSystemHealth
                // relies on m_itemHealthValue having been created by the time its queued delegate
                // runs.
                m_ProblemProvider = EngineHelper.Engine;
                m_ProblemProvider.AggregateProblemAdded += ProblemProvider_AggregateProblemAdded;
                m_ProblemProvider.AggregateProblemRemoved += ProblemProvider_AggregateProblemRemoved;
                m_ProblemProvider.ProblemAdded += ProblemProvider_ProblemAdded;
                m_ProblemProvider.ProblemRemoved += ProblemProvider_ProblemRemoved;
            }

            if (this.m_itemHealth == null)
            {
                this.m_itemHealth = new DevExpress.XtraBars.BarStaticItem();
            }
            m_itemHealth.Id = PANE_ID_HEALTH;
            m_itemHealth.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            m_itemHealth.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_BarManager.StatusBar.AddItem(this.m_itemHealth);
            SetPaneText(PANE_ID_HEALTH, DXperienceResources.IDS_SYSTEM_HEALTH, true);

            if (this.m_itemHealthValue == null)
            {
                this.m_itemHealthValue = new DevExpress.XtraBars.BarButtonItem();
                // The click opens or brings forward the problem details window, owned by the
                // primary workbook when it is an IWin32Window. The handler is attached only when
                // the item is created, so repeated Init calls add no duplicates.
                this.m_itemHealthValue.ItemClick += delegate(object e, DevExpress.XtraBars.ItemClickEventArgs i)
                {
                    ProblemProviderInformationProvider.Instance.ShowOrActivateDetails(Perception.Common.ProgramProvider.Program.Workbench.PrimaryWorkbook as System.Windows.Forms.IWin32Window);
                };
            }
            this.m_itemHealthValue.Id = PANE_ID_HEALTH_VALUE;
            this.m_itemHealthValue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.m_itemHealthValue.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_itemHealthValue.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.m_itemHealthValue.Enabled = true;
            this.m_itemHealthValue.Appearance.Font = new System.Drawing.Font(this.m_itemHealthValue.Font, System.Drawing.FontStyle.Bold);
            this.m_itemHealthValue.Appearance.Options.UseFont = true;
            this.m_BarManager.StatusBar.AddItem(this.m_itemHealthValue);
            // Applies the health colours and text for the problems already present, instead of
            // waiting for the next problem event.
            SetSystemHealth();

            if (this.m_itemHelp == null)
            {
                this.m_itemHelp = new DevExpress.XtraBars.BarButtonItem();
            }
            this.m_itemHelp.Id = PANE_ID_HELP;
            this.m_itemHelp.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemHelp.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.m_itemHelp.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.m_itemHelp.ItemAppearance.Normal.BackColor = SystemColors.Info;
            this.m_itemHelp.ItemAppearance.Normal.ForeColor = SystemColors.InfoText;
            this.m_itemHelp.ItemAppearance.Normal.Options.UseBackColor = true;
            this.m_itemHelp.ItemAppearance.Normal.Options.UseForeColor = true;
            this.m_itemHelp.Caption = Resources.IDS_STATUS_HELP;
            // The help button is disabled and only shows a caption, a 13x13 question icon and a
            // tooltip. The tooltip is built once, with Environment.NewLine passed as the format
            // argument.
            this.m_itemHelp.Glyph = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaQuestion, 13, 13);
            this.m_itemHelp.Enabled = false;
            if (this.m_itemHelp.SuperTip == null)
            {
                this.m_itemHelp.SuperTip = new DevExpress.Utils.SuperToolTip();
                this.m_itemHelp.SuperTip.Items.Add(string.Format(Resources.IDS_STATUS_HELP_TOOLTIP, Environment.NewLine));
            }
            this.m_BarManager.StatusBar.AddItem(this.m_itemHelp);

            if (this.m_itemRecording == null)
            {
                this.m_itemRecording = new DevExpress.XtraBars.BarStaticItem();
            }
            this.m_itemRecording.Id = PANE_ID_ACTIVE_RECORDING;
            this.m_itemRecording.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemRecording.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_BarManager.StatusBar.AddItem(this.m_itemRecording);
            this.SetPaneText(PANE_ID_ACTIVE_RECORDING, DXperienceResources.IDS_STATUS_ACTIVE_RECORDING, true);

            if (this.m_itemRecordingValue == null)
            {
                this.m_itemRecordingValue = new DevExpress.XtraBars.BarStaticItem();
            }
            this.m_itemRecordingValue.Id = PANE_ID_ACTIVE_RECORDING_VALUE;
            this.m_itemRecordingValue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemRecordingValue.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.m_itemRecordingValue.Appearance.Font = new System.Drawing.Font(this.m_itemRecordingValue.Font, System.Drawing.FontStyle.Bold);
            this.m_itemRecordingValue.Appearance.Options.UseFont = true;
            this.m_BarManager.StatusBar.AddItem(this.m_itemRecordingValue);            
            // Starts as "none"; nothing in this class changes it afterwards apart from SetPaneText
            // callers.
            this.SetPaneText(PANE_ID_ACTIVE_RECORDING_VALUE, DXperienceResources.IDS_NONE, true);

            if (this.m_itemReviewMode == null)
            {
                this.m_itemReviewMode = new DevExpress.XtraBars.BarStaticItem();
            }
            this.m_itemReviewMode.Id = PANE_ID_REVIEW_MODE;
            this.m_itemReviewMode.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemReviewMode.Border = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.m_itemReviewMode.Appearance.Font = new System.Drawing.Font(this.m_itemReviewMode.Font, System.Drawing.FontStyle.Bold);
            this.m_itemReviewMode.Appearance.Options.UseFont = true;
            this.m_BarManager.StatusBar.AddItem(this.m_itemReviewMode);

            // The caption is set here, and the Instance_UserModeChanged call then decides
            // visibility and border from the current user mode.
            this.SetPaneText(PANE_ID_REVIEW_MODE, DXperienceResources.IDS_STATUS_REVIEW_MODE, true);
            this.Instance_UserModeChanged(GlobalManager.Instance.UserMode, GlobalManager.Instance.UserMode);

            if (this.m_itemNotification== null)
            {
                this.m_itemNotification = new DevExpress.XtraBars.BarButtonItem();
            }
            this.m_itemNotification.Id = PANE_ID_NOTIFICATION;
            this.m_itemNotification.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemNotification.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_itemNotification.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.m_itemNotification.Glyph = Perception.Properties.Resources.NotificationIcon_13x13;
            // Added disabled with its icon; other code reaches it through
            // NotificationStatusBarItem.
            this.m_itemNotification.Enabled = false;
            this.m_BarManager.StatusBar.AddItem(this.m_itemNotification);

            if (this.m_itemRestrictedMode == null)
            {
                this.m_itemRestrictedMode = new DevExpress.XtraBars.BarStaticItem();
            }
            this.m_itemRestrictedMode.Id = PANE_ID_RESTRICTED_MODE;
            this.m_itemRestrictedMode.Appearance.Font = new System.Drawing.Font(this.m_itemRestrictedMode.Font, System.Drawing.FontStyle.Bold);
            this.m_itemRestrictedMode.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_itemRestrictedMode.Border = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.m_itemRestrictedMode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.m_itemRestrictedMode.Glyph = Perception.Properties.Resources.Padlock_close_13x13;
            this.m_itemRestrictedMode.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.m_BarManager.StatusBar.AddItem(this.m_itemRestrictedMode);
            this.SetPaneText(PANE_ID_RESTRICTED_MODE, DXperienceResources.IDS_STATUS_RESTRICTED_MODE, true);
            // Applies the current restrictions straight away. Without this call the pane would
            // stay hidden until the next RestrictionsChanged event.
            this.PerceptionObjectManager_RestrictionsChanged(Perception.PerceptionObjectManager.Instance, EventArgs.Empty);

            // The auto-merge panes start visible only if storage is enabled in settings.
            // Instance_AutoMergeSettingChanged keeps them in step afterwards.
            bool proceed = Settings.Default.AutoMergeStorageEnabled;
            if (this.m_itemAutoMergeStatus == null)
            {
                this.m_itemAutoMergeStatus = new DevExpress.XtraBars.BarStaticItem();
            }
            this.m_itemAutoMergeStatus.Id = PANE_ID_AUTOMERGE_STATUS;
            this.m_itemAutoMergeStatus.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.m_itemAutoMergeStatus.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_itemAutoMergeStatus.Visibility = proceed ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            this.m_BarManager.StatusBar.AddItem(this.m_itemAutoMergeStatus);
            this.SetPaneText(PANE_ID_AUTOMERGE_STATUS, DXperienceResources.IDS_STATUS_AUTOMERGE, true);

            if (this.m_itemAutoMergeStatusValue == null)
            {
                this.m_itemAutoMergeStatusValue = new DevExpress.XtraBars.BarButtonItem();
                // As with the health pane, the click handler is attached only at creation and
                // opens the auto-merge details window.
                this.m_itemAutoMergeStatusValue.ItemClick += delegate(object e, DevExpress.XtraBars.ItemClickEventArgs i)
                {
                    AutoMergeStatusProvider.Instance.ShowOrActivateDetails(Perception.Common.ProgramProvider.Program.Workbench.PrimaryWorkbook as System.Windows.Forms.IWin32Window);
                };
            }

            this.m_itemAutoMergeStatusValue.Id = PANE_ID_AUTOMERGE_STATUS_VALUE;
            this.m_itemAutoMergeStatusValue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.m_itemAutoMergeStatusValue.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_itemAutoMergeStatusValue.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.m_itemAutoMergeStatusValue.Enabled = true;
            this.m_itemAutoMergeStatusValue.Appearance.Font = new System.Drawing.Font(m_itemAutoMergeStatusValue.Font, System.Drawing.FontStyle.Bold);
            this.m_itemAutoMergeStatusValue.Appearance.Options.UseFont = true;
            // Starts with the not-applicable colours and "idle" text;
            // AutoMergeHandler_AutoMergeStatusChanged updates only the text later.
            this.m_itemAutoMergeStatusValue.ItemAppearance.Normal.BackColor = Perception.Common.Helpers.ColorHelper.NotApplicableStatusBackColor.FormsColor;
            this.m_itemAutoMergeStatusValue.ItemAppearance.Normal.ForeColor = Perception.Common.Helpers.ColorHelper.NotApplicableStatusForeColor.FormsColor;
            this.m_itemAutoMergeStatusValue.Visibility = proceed ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            this.m_BarManager.StatusBar.AddItem(this.m_itemAutoMergeStatusValue);
            this.SetPaneText(PANE_ID_AUTOMERGE_STATUS_VALUE, DXperienceResources.IDS_STATUS_AUTOMERGE_IDLE, true);
        }

        /// <summary>
        /// All four problem events recompute health from scratch rather than using the problem
        /// passed in.
        /// </summary>
        private void ProblemProvider_ProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            SetSystemHealth();
        }

        private void ProblemProvider_ProblemAdded(IProblemProvider provider, IProblem problem)
        {
            SetSystemHealth();
        }

        private void ProblemProvider_AggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            SetSystemHealth();
        }

        private void ProblemProvider_AggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            SetSystemHealth();
        }

        /// <summary>
        /// Only hooked in Acquisition mode, where the value pane it targets exists.
        /// </summary>
        private void StartManager_StatusDescriptionChanged(string message)
        {
            this.SetPaneText(PANE_ID_ACQ_STATUS_VALUE, message, true);
        }

        /// <summary>
        /// Finds the first status bar link whose item Id equals id and replaces its caption. If no
        /// link matches, for example an acquisition pane outside Acquisition mode, nothing happens.
        /// When resize is true the item's Width is set to 0; every call in this class passes true.
        /// </summary>
        internal void SetPaneText(int id, string text, bool resize)
        {
            // guard against being called the first time before the tatus bar is intilizaed
            if (this.m_BarManager == null)
            {
                return;
            }

            if (this.m_BarManager.StatusBar == null)
            {
                return;
            }

            foreach (DevExpress.XtraBars.LinkPersistInfo link in this.m_BarManager.StatusBar.LinksPersistInfo)
            {
                DevExpress.XtraBars.BarItem item = link.Item;
                if ((item != null) && (item.Id == id))
                {
                    item.Caption = text;
                    if (resize)
                    {
                        item.Width = 0;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Works out the health pane state and hands the update to the workbook's UI queue, so
        /// colours and text change inside the queued delegate and not in the caller. Any aggregate
        /// problem whose ID is an error gives the critical colours and text. Other aggregate
        /// problems give the warning state, and none gives OK. The tooltip is cleared and rebuilt
        /// on every call.
        /// </summary>
        private void SetSystemHealth()
        {
            this.DXperience.Workbook.QueueOnUI(delegate
            {
                if (this.m_itemHealthValue.SuperTip == null)
                {
                    this.m_itemHealthValue.SuperTip = new DevExpress.Utils.SuperToolTip();
                }

                this.m_itemHealthValue.ItemAppearance.Normal.Options.UseBackColor = true;
                this.m_itemHealthValue.ItemAppearance.Normal.Options.UseForeColor = true;

                if (this.m_ProblemProvider != null && this.m_ProblemProvider.AggregateProblemCount > 0)
                {
                    bool errorFound = false;
                    // AggregateProblem is read with a 1-based index: with a count of 3 it asks for
                    // 1, 2 and 3, and stops at the first error found.
                    for (int i = 0; i < this.m_ProblemProvider.AggregateProblemCount; i++)
                    {
                        IProblem problem = this.m_ProblemProvider.AggregateProblem(i + 1);
                        if (problem != null && problem.ID.IsError())
                        {
                            errorFound = true;
                            break;
                        }
                    }

                    if (errorFound)
                    {
                        this.m_itemHealthValue.ItemAppearance.Normal.BackColor = Perception.Common.Helpers.ColorHelper.ErrorStatusBackColor.FormsColor;
                        this.m_itemHealthValue.ItemAppearance.Normal.ForeColor = Perception.Common.Helpers.ColorHelper.ErrorStatusForeColor.FormsColor;
                        this.SetPaneText(PANE_ID_HEALTH_VALUE, DXperienceResources.IDS_SYSTEM_HEALTH_CRITICAL, true);
                    }
                    else
                    {
                        this.m_itemHealthValue.ItemAppearance.Normal.BackColor = Perception.Common.Helpers.ColorHelper.WarningStatusBackColor.FormsColor;
                        this.m_itemHealthValue.ItemAppearance.Normal.ForeColor = Perception.Common.Helpers.ColorHelper.WarningStatusForeColor.FormsColor;
                        this.SetPaneText(PANE_ID_HEALTH_VALUE, DXperienceResources.IDS_SYSTEM_HEALTH_WARNING, true);
                    }

                    this.m_itemHealthValue.SuperTip.Items.Clear();
                    // The tooltip format takes the aggregate problem count and a newline. The OK
                    // branch below passes the "no" resource in place of the count.
                    this.m_itemHealthValue.SuperTip.Items.Add(string.Format(DXperienceResources.IDS_SYSTEM_HEALTH_TOOLTIP, this.m_ProblemProvider.AggregateProblemCount, Environment.NewLine));
                }
                else
                {
                    this.m_itemHealthValue.ItemAppearance.Normal.BackColor = Perception.Common.Helpers.ColorHelper.OKStatusBackColor.FormsColor;
                    this.m_itemHealthValue.ItemAppearance.Normal.ForeColor = Perception.Common.Helpers.ColorHelper.OKStatusForeColor.FormsColor;
                    this.m_itemHealthValue.SuperTip.Items.Clear();
                    this.m_itemHealthValue.SuperTip.Items.Add(string.Format(DXperienceResources.IDS_SYSTEM_HEALTH_TOOLTIP, DXperienceResources.IDS_NO, Environment.NewLine));
                    this.SetPaneText(PANE_ID_HEALTH_VALUE, DXperienceResources.IDS_SYSTEM_HEALTH_OK, true);
                }
            });
        }

        /// <summary>
        /// Must be called before Init. It supplies the bar manager whose StatusBar hosts every
        /// pane.
        /// </summary>
        public void SetDXperience(BarManagerPlus DXperienceComponent)
        {
            this.m_BarManager = DXperienceComponent;
        }

        /// <summary>
        /// Deserializing is not used. Without a bar manager, Init throws before any pane is built;
        /// otherwise it builds or rebuilds all panes.
        /// </summary>
        public void Init(bool Deserializing)
        {
            if (this.m_BarManager == null)
            {
                throw new NullReferenceException(Perception.Properties.Resources.IDS_MSG_STATUSBAR_FAILED);
            }

            this.InitStatusFields();
        }

        public void SetupWorkbook()
        {
        }

        /// <summary>
        /// Access to our owning DXperience Object
        /// </summary>
        public DXperience DXperience
        {
            get
            {
                return this.m_DXperience;
            }
        }

        /// <summary>
        /// Both return null until InitStatusFields has created the items.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem NotificationStatusBarItem { get { return m_itemNotification; } }
        public DevExpress.XtraBars.BarButtonItem HelpStatusBarItem { get { return m_itemHelp; } }
    }
}
