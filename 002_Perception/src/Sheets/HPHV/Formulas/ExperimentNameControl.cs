/*
 * Shows the experiment name as an editable text part plus a sequence number, and keeps both in
 * step with a recording manager in each direction. On Load, and on every later
 * CurrentRecordingNameChanged event, the manager's recording name is split into its trailing
 * digits and the text before them, and both boxes are filled on the UI thread. Edits the user
 * makes in either box go back through SetUserNameAndNumber. The _bBusy flag stops the control's
 * own writes from being echoed back. Acquisition state events allow editing only while idle and
 * switch the label between next and current name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.ILO.Engine;
using Perception.Core.ExtensionMethods;
using Perception.Sheets.HPHV.Formulas.Properties;

// ReSharper disable once CheckNamespace
namespace Perception.Sheets.HPHV.Formulas
{
    internal partial class ExperimentNameControl : UserControl
    {
        #region Fields ...

        /// <summary>
        /// Makes CleanUp run its work at most once, since Dispose may be called more than once.
        /// </summary>
        private bool _bDisposed;

        private RecordingManager _recordingManager;
        /// <summary>
        /// True only while DoCurrentRecordingNameChanged writes into the boxes, so the change
        /// events those writes raise are ignored by SetExperimentName instead of being sent back to
        /// the manager.
        /// </summary>
        private bool _bBusy;
        private CtrlAcquisitionSystem _acquisitionSystem;

        #endregion 
        #region Constructors and Destructor ...

        public ExperimentNameControl()
        {
            InitializeComponent();

            // Used only to read whether storage is active when acquisition is stopping or paused.
            _acquisitionSystem = CtrlAcquisitionSystemFactory.Create(); 

            // The text box's change event is wired in InitializeComponent and this wires the
            // number box, so both inputs lead to SetExperimentName.
            nudExpirimentNameNumber.TextChanged += NudExpirimentName_NumberChanged;

            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);

            SetStyle(ControlStyles.ResizeRedraw, false);

            InitExperimentNameControlLayout();

            // No recording manager exists in the designer, so Load and SetExperimentName return
            // early there.
            if (!IsInDesignMode) {
                CreateAndInitRecordingManager();
            }
        }

        #endregion
        #region Private Properties ...

        /// <summary>
        /// DesignMode is still false while the constructor runs, so the LicenseManager check is
        /// needed for the design-time test made in the constructor.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode)
                {
                    return true;
                }

                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }
        #endregion
        #region Internal Events ...

        /// <summary>
        /// Marshals the state counts onto the UI thread before any control is touched.
        /// </summary>
        internal void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            this.InvokeOnUI(() => DoAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle));
        }

        internal void DoAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            AcquisitionState_HPHVType state;

            // Running or one-shot wins over everything else. For example, Running=0, OneShot=0,
            // Stopping=1 gives Recording if storage is active and Preview if not, and all counts
            // at zero give Idle.
            if (Running > 0 || OneShot > 0)
            {
                state = AcquisitionState_HPHVType.Recording;
            }
            else if (Stopping > 0 || Paused > 0)
            {
                var bStorageActive = false;

                // If storage is active we are in the middle of an online test and not a preview 
                if (_acquisitionSystem?.Groups?.GroupAll != null)
                {
                    bStorageActive = _acquisitionSystem.Groups.GroupAll.StorageActive;
                }

                if (bStorageActive)
                {
                    state = AcquisitionState_HPHVType.Recording;
                }
                else
                {
                    state = AcquisitionState_HPHVType.Preview;
                }
            }
            else
            {
                state = AcquisitionState_HPHVType.Idle;
            }

            SetAcquisitionState_UI(state);
        }

        private void SetAcquisitionState_UI(AcquisitionState_HPHVType value)
        {
            // Only Idle allows editing. Preview and Idle both show the next-name text, and only
            // Recording shows the current-name text.
            var bEnabled = (value == AcquisitionState_HPHVType.Idle);

            cbtbExperimentName.Enabled = nudExpirimentNameNumber.Enabled = bEnabled;

            if (bEnabled)
            {
                tllExperiment.Text = Resources.IDS_NEXT_EXPERIMENT_NAME;
            }
            else
            {
                if (value == AcquisitionState_HPHVType.Recording)
                {
                    tllExperiment.Text = Resources.IDS_CURRENT_EXPERIMENT_NAME;
                }
                else
                {
                    tllExperiment.Text = Resources.IDS_NEXT_EXPERIMENT_NAME;
                }
            }
        }
        #endregion
        #region Init ...

        /// <summary>
        /// Sets the label's line colours from ColorHelper after the designer's values have been
        /// applied, and gives all three controls one shared tooltip.
        /// </summary>
        private void InitExperimentNameControlLayout()
        {
            tllExperiment.LineColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
            tllExperiment.LineShadowColor = Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;

            var toolTipText = Resources.IDS_TOOLTIP_ENTER_EXPERIMENT_NAME;
            toolTip1.SetToolTip(tllExperiment, toolTipText);
            toolTip1.SetToolTip(cbtbExperimentName, toolTipText);
            toolTip1.SetToolTip(nudExpirimentNameNumber, toolTipText);
        }

        private void CreateAndInitRecordingManager()
        {
            _recordingManager = RecordingManagerFactory.Create();
        }
        #endregion
        #region ExperimentNameControl - Event handlers ...

        /// <summary>
        /// With no manager (design mode) nothing is synced. Otherwise the boxes are first filled
        /// from the current name, then the manager's event is hooked for later changes.
        /// </summary>
        private void ExperimentNameControl_Load(object sender, EventArgs e)
        {
            if (_recordingManager == null)
            {
                return;
            }
            CurrentRecordingNameChanged(sender, _recordingManager.CurrentRecordingName, _recordingManager.CurrentRecordingPath);
            HookToRecordingManager();
        }
        #endregion
        #region RecordingManager - Event handlers ...

        private void CurrentRecordingNameChanged(object sender, string recName, string fullName)
        {
            this.InvokeOnUI(() => DoCurrentRecordingNameChanged(sender, recName, fullName));
        }

        private void DoCurrentRecordingNameChanged(object sender, string recName, string fullName)
        {
            // For example, "D:\rec\Run042.dat" gives cUserName "Run" and nSeqNumber 42.
            GetFileNameAndNumber(recName, out var cUserName, out var nSeqNumber);

            try {
                _bBusy = true;
                cbtbExperimentName.Text = cUserName;
                // Setting Value outside Minimum..Maximum (1..1000000) throws, so the number is
                // clamped first. A name with no trailing digits yields 0, which becomes 1.
                if (nSeqNumber < nudExpirimentNameNumber.Minimum) {
                    nSeqNumber = (int)nudExpirimentNameNumber.Minimum;
                }
                if (nSeqNumber > nudExpirimentNameNumber.Maximum) {
                    nSeqNumber = (int)nudExpirimentNameNumber.Maximum;
                }
                nudExpirimentNameNumber.Value = nSeqNumber;
            } finally {
                _bBusy = false;
            }
        }

        private void HookToRecordingManager()
        {
            // Unhooks first, so that hooking twice leaves one subscription, not two.
            if (_recordingManager != null) {
                UnHookFromRecordingManager();
                _recordingManager.CurrentRecordingNameChanged += CurrentRecordingNameChanged;
            }
        }

        private void UnHookFromRecordingManager()
        {
            if (_recordingManager != null)
            {
                try
                {
                    _recordingManager.CurrentRecordingNameChanged -= CurrentRecordingNameChanged;
                } catch {}
            }
        }
        #endregion

        /// <summary>
        /// Walks back from the end of the file name (extension removed), collecting digits until
        /// the first non-digit. For "Run042" that gives "Run" and 42. An empty name gives "" and 0.
        /// An all-digit name such as "123" keeps "123" as text and also yields 123. Digits too long
        /// for an int fail TryParse and leave 0.
        /// </summary>
        private void GetFileNameAndNumber(string cInpName, out string cUserName, out int nSeqNumber)
        {
            var cName = Path.GetFileNameWithoutExtension(cInpName);
            nSeqNumber = 0;
            cUserName = cName;
            var cNum = "";
            for (var i = cName.Length - 1; i >= 0; i--) {
                if (char.IsDigit(cName[i])) {
                    cNum = cName[i] + cNum;
                } else {
                    cUserName = cName.Substring(0, i + 1);
                    break;
                }
            }
            if (int.TryParse(cNum, out var nNum)) {
                nSeqNumber = nNum;
            }
        }

        // ReSharper disable once UnusedMember.Global
        public static bool IsCharDigit(char c)
        {
            // Accepts only ASCII '0' to '9', which is narrower than char.IsDigit, used in
            // GetFileNameAndNumber.
            return ((c >= '0')
                    && !(c > '9'));
        }
        #region EventHandlers ...

        private void CbtbExperimentName_TextChanged(object sender, EventArgs e)
        {
            SetExperimentName();
        }

        private void NudExpirimentName_NumberChanged(object sender, EventArgs e)
        {
            SetExperimentName();
        }

        private void SetExperimentName()
        {
            if (_bBusy) {
                return;
            }
            if (_recordingManager == null) {
                return;
            }
            var cName = cbtbExperimentName.Text;
            // Parses the box's Text rather than Value. Text that does not parse, such as empty
            // text mid-edit, is sent as 1.
            if (!int.TryParse(nudExpirimentNameNumber.Text, out var nNumber)) {
                nNumber = 1;
            }
            _recordingManager.SetUserNameAndNumber(cName, nNumber);
        }
        #endregion

        private void CleanUp()
        {
            if (_bDisposed) {
                return;
            }
            try
            {
                UnHookFromRecordingManager();

                if (_acquisitionSystem != null)
                {
                    _acquisitionSystem = null;
                }
            } catch { }
            _bDisposed = true;
        }

        /// <summary>
        /// CleanUp runs on both disposal paths, so the manager event is unhooked even when
        /// disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CleanUp();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
