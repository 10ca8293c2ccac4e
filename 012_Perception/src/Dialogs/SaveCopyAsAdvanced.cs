/*
 * Shows a modal dialog where the user picks a file name and extension and which part of the active
 * recording to save: the whole recording, the span between cursors, a displayed or zoomed view, or
 * a set of sweeps. The constructor captures the active sheet's time display once in SetupControl,
 * which reads cursor, view and sweep state from it and enables only the options that state
 * supports. Whenever a checked option becomes disabled, the selection falls back to radComplete,
 * or to radSweepAll inside the sweep panel. After the dialog closes with OK, the caller reads
 * FileNameBuilder and SaveWhat and passes a SaveRecording to ConfigureSaveRecording, which adds
 * one Area segment or one or more Sweep segments. If the dialog is cancelled, the file-name
 * control restores its backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TimeView;
using TimeDisplayLib;

using RecordingInterface;
using Perception.Core.FileSystem;

namespace Perception.Dialogs {

    internal partial class SaveCopyAsAdvanced : Perception.DXperience.PerceptionForm {
        #region Members

        /// <summary>
        /// Time display of the active sheet, set once by SetupControl. It is null when there is no
        /// IUserSheet or display, and most helpers below then return their NaN, -1 or false
        /// defaults.
        /// </summary>
        private ITimeDisplay m_itfDisplay;

        /// <summary>
        /// Set by CheckDisplay when any non-empty trace on the active page takes its data from a
        /// source whose name starts with "Active.".
        /// </summary>
        private bool m_bActiveRecordingInDisplay;
        /// <summary>
        /// Set by CheckDisplay when one of those sources returns a numeric value at the active
        /// cursor's time.
        /// </summary>
        private bool m_bActiveCursorIsOnData;
        /// <summary>
        /// Set by CheckDisplay when one of those sources has data inside the cursor interval: any
        /// data segment in data review, or overlap with the shown sweep in sweep review.
        /// </summary>
        private bool m_bDataBetweenCursors;
        /// <summary>
        /// True when GetActiveRecordingSweepCount finds at least one sweep; this gates radSweeps
        /// and radSweepSweeps.
        /// </summary>
        private bool m_bSweepedDataAvailable;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Constructor for the Save Copy As dialog
        /// </summary>
        /// <param name="lstExtensions"> A list of extensions already formatted for display </param>
        /// <param name="Builder"> A FileNameBuilder class to use for this dialog </param>
        public SaveCopyAsAdvanced(List<string> lstExtensions, FileNameBuilder Builder) {
            // Creates the controls, so it must run before anything below touches them.
            InitializeComponent();

            // Hands the extension list and builder to the file-name control; the FileNameBuilder
            // property later returns that control's Builder.
            fnbFileNameSetup.SetupControl(lstExtensions, Builder);

            // Runs before any CheckedChanged handler is attached, so the handlers it needs are
            // called directly at its end rather than through events.
            SetupControl();

            // Sets the defaults after SetupControl. Because the handlers are not wired yet, these
            // assignments do not re-run radSweeps_CheckedChanged, and pnlSweeps stays disabled as
            // SetupControl left it.
            radComplete.Checked = true;
            radSweepAll.Checked = true;

            // Each handler attached here is detached again in Dispose.
            radSweeps.CheckedChanged    += new System.EventHandler(radSweeps_CheckedChanged     );

            radSweepAll.CheckedChanged  += new System.EventHandler(radSweep_CheckedChanged      );
            radSweepCur.CheckedChanged  += new System.EventHandler(radSweep_CheckedChanged      );
            radSweepActive.CheckedChanged += new System.EventHandler(radSweep_CheckedChanged    );

            radSweepSweeps.CheckedChanged += new System.EventHandler(radSweepSweeps_CheckedChanged);
        }

        /// <summary>
        /// Forwards to the main constructor using the wrapper's RealBuilder.
        /// </summary>
        [Obsolete]
        public SaveCopyAsAdvanced(List<string> lstExtensions, Perception.Controls.FileNameBuilder Builder) : this(lstExtensions, Builder.RealBuilder) { }

        /// <summary>
        /// Both the radio being unchecked and the one being checked raise CheckedChanged, so the
        /// unchecked sender returns early and the text is rebuilt only once. A null sender, as in
        /// the direct call from radSweeps_CheckedChanged, always passes. Only the three automatic
        /// modes overwrite edtSweeps, so text the user typed for radSweepSweeps is kept.
        /// </summary>
        private void radSweep_CheckedChanged(object sender, EventArgs e) {
            RadioButton rbeSender = sender as RadioButton;
            if((rbeSender != null) && !rbeSender.Checked) return;

            if(radSweepAll.Checked || radSweepCur.Checked || radSweepActive.Checked) edtSweeps.Text = GetSweepsString();
        }

        private void radSweepSweeps_CheckedChanged(object sender, EventArgs e) {
            // The edit box and its explanation are usable only in typed-list mode.
            lblSweepsExpl.Enabled = edtSweeps.Enabled = radSweepSweeps.Checked;
        }

        /// <summary>
        /// Recomputes which sweep sub-options are allowed whenever the Sweeps option toggles.
        /// radSweepCur copies radBetweenCur.Enabled, so SetupControl must set that button first.
        /// </summary>
        private void radSweeps_CheckedChanged(object sender, EventArgs e) {
            pnlSweeps.Enabled = radSweeps.Checked;

            // Without a display only the panel state follows the checkbox; the sub-option enable
            // states stay as they were.
            if(m_itfDisplay == null) return;

            bool bModified = false;

            radSweepAll.Enabled = true;

            bool bChecked = radSweepActive.Checked;
            // In sweep review the active-sweep option needs only active-recording traces;
            // otherwise the active cursor must also sit on data.
            if(m_itfDisplay.ReviewType == ReviewModeType.ReviewSweeps) {
                radSweepActive.Enabled = m_bActiveRecordingInDisplay;
            }
            else radSweepActive.Enabled = m_bActiveRecordingInDisplay && m_bActiveCursorIsOnData;
            if(bChecked && !radSweepActive.Enabled) bModified = true;

            bChecked = radSweepCur.Checked;
            radSweepCur.Enabled = radBetweenCur.Enabled;
            if(bChecked && !radSweepCur.Enabled) bModified = true;

            bChecked = radSweepSweeps.Checked;
            radSweepSweeps.Enabled = m_bSweepedDataAvailable;
            if(bChecked && !radSweepSweeps.Enabled) bModified = true;

            // Falls back to All when a selected sub-option was just disabled; once the handlers
            // are wired this also raises radSweep_CheckedChanged.
            if(bModified) radSweepAll.Checked = true;

            // The null sender skips the Checked test, so the sweep text is refreshed even when
            // nothing changed.
            radSweep_CheckedChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true as soon as the boxed cursor's display time is a number; the free cursor's
        /// value is read but not tested, and no sweep bounds are consulted.
        /// </summary>
        private bool ActiveCursorIsOnSweep() {
            if(m_itfDisplay == null) return false;

            double dCur1 = double.NaN, dCur2 = double.NaN;
            ///This gets the cursor values in Display Time
            GetCursorTimes(out dCur1, out dCur2);

            if(double.IsNaN(dCur1)) return false;

            return true;
        }

        /// <summary>
        /// The order matters: the display must be found before CheckDisplay and the helpers use
        /// m_itfDisplay, and the flags must be set before the per-option checks. Each option
        /// follows the same pattern: remember whether it was checked, recompute Enabled, and note
        /// whether a checked option was lost.
        /// </summary>
        internal void SetupControl() {
            m_itfDisplay = GetActiveDisplay();

            CheckDisplay(out m_bActiveRecordingInDisplay, out m_bActiveCursorIsOnData, out m_bDataBetweenCursors);

            m_bSweepedDataAvailable = GetActiveRecordingSweepCount() > 0;

            bool bModified = false;

            radComplete.Enabled = true;

            bool bChecked = radBetweenCur.Checked;
            // Requires active-recording traces, data inside the cursor span, and both cursors
            // being distinct and inside the displayed view.
            radBetweenCur.Enabled = m_bActiveRecordingInDisplay && m_bDataBetweenCursors && AreCursorAvailable();
            if(bChecked && !radBetweenCur.Enabled) bModified = true;

            bChecked = radAsDisplayed.Checked;
            radAsDisplayed.Enabled = m_bActiveRecordingInDisplay && IsViewAvailable(DisplayModeType.Display);
            if(bChecked && !radAsDisplayed.Enabled) bModified = true;

            bChecked = radZoomed.Checked;
            // Enabled when either the Primary or the UserTemp view has numeric start and end
            // times; ConfigureSaveRecording tries them in the same order.
            radZoomed.Enabled = m_bActiveRecordingInDisplay && (IsViewAvailable(DisplayModeType.Primary) || IsViewAvailable(DisplayModeType.UserTemp));
            if(bChecked && !radZoomed.Enabled) bModified = true;

            bChecked = radAltZoomed.Checked;
            radAltZoomed.Enabled = m_bActiveRecordingInDisplay && (IsViewAvailable(DisplayModeType.Alternate) || IsViewAvailable(DisplayModeType.UserAltTemp));
            if(bChecked && !radAltZoomed.Enabled) bModified = true;

            bChecked = radSweeps.Checked;
            // radSweeps can only be enabled when a display was found, which the sweep helpers
            // below rely on when they read m_itfDisplay.
            radSweeps.Enabled = (m_itfDisplay != null) && m_bSweepedDataAvailable;
            if(bChecked && !radSweeps.Enabled) bModified = true;

            // All options share groupBox1, so checking radComplete clears whichever one was lost.
            if(bModified) radComplete.Checked = true;

            // Called directly because, during construction, the events are not yet wired to these
            // handlers.
            radSweeps_CheckedChanged(radSweeps, EventArgs.Empty);
            radSweepSweeps_CheckedChanged(radSweepSweeps, EventArgs.Empty);
        }

        /// <summary>
        /// Puts the active cursor's time in dCur1, swapping when the free cursor is the active one,
        /// and converts both times to relative time. It then walks every non-empty trace of the
        /// active page whose source name starts with "Active.". All three outputs start false and
        /// are only ever raised, never lowered.
        /// </summary>
        private void CheckDisplay(out bool bActiveRecordingInDisplay, out bool bActiveCursorIsOnData, out bool bDataBetweenCursors) {
            bActiveRecordingInDisplay = false;
            bActiveCursorIsOnData = false;
            bDataBetweenCursors = false;

            if(m_itfDisplay == null) return;

            //This gets the cursor values in Display Time
            double dCur1 = double.NaN, dCur2 = double.NaN;
            try {
                dCur1 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorBoxed);
                dCur2 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorFree);

                if(m_itfDisplay.Cursors.ActiveItem == m_itfDisplay.Cursors.get_Item((int)CursorsConstants.CursorFree)) {
                    double dSwap = dCur1;
                    dCur1 = dCur2;
                    dCur2 = dSwap;
                }
            }
            catch(Exception exCursors) {
                // If reading the cursors fails, both become NaN, so the cursor tests below are
                // skipped while bActiveRecordingInDisplay can still be raised.
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exCursors);

                dCur1 = dCur2 = double.NaN;
            }
            ///This get the cursor values converted to Relative Time
            Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(m_itfDisplay, ref dCur1, ref dCur2);

            DPage pg = m_itfDisplay.ActivePage;
            if(pg == null) return;

            DPanes panes = pg.Panes;
            if(panes == null) return;

            foreach(DPane pa in panes) {
                if(pa == null) continue;

                DTraces traces = pa.Traces;
                if(traces == null) continue;

                foreach(DTrace tr in traces) {
                    if(tr == null) continue;

                    bool bEmpty = false;
                    bEmpty = tr.IsEmpty;
                    if(bEmpty) continue;

                    DTraceProp prop = tr.TraceProp;
                    if(prop == null) continue;

                    string strDataSourceName = prop.DataSourceName;
                    if(string.IsNullOrEmpty(strDataSourceName) || !strDataSourceName.StartsWith("Active.")) continue;

                    bActiveRecordingInDisplay = true;

                    IDataSrc idsA = prop.DataSrc;
                    if(idsA == null) continue;

                    // A source counts once it returns any numeric value at the active cursor time;
                    // GetDouble maps null or non-numeric results to NaN.
                    if(!double.IsNaN(dCur1) && !bActiveCursorIsOnData) {
                        if(!double.IsNaN(GetDouble(idsA.GetValueAtTime(dCur1)))) {
                            bActiveCursorIsOnData = true;
                        }
                    }

                    if(!double.IsNaN(dCur1) && !double.IsNaN(dCur2) && !bDataBetweenCursors) {
                        // In data review, any segment returned for [min, max] of the cursors
                        // counts. In sweep review, the cursor span must overlap the sweep shown in
                        // the layout; for example, cursors at 5.0 and 2.0 overlap a sweep spanning
                        // 4.0 to 8.0 because 2.0 <= 8.0 and 5.0 >= 4.0.
                        if(m_itfDisplay.ReviewType == ReviewModeType.ReviewData) {
                            object arg = null;
                            idsA.Data(Math.Min(dCur1, dCur2), Math.Max(dCur1, dCur2), out arg);
                            var lstSegments = arg as IDataSegments;
                            if((lstSegments != null) && (lstSegments.Count > 0)) bDataBetweenCursors = true;
                        }
                        else {
                            // Sweeps are indexed from 1 up to Count, so the layout's SweepID must
                            // not exceed Count.
                            if(m_itfDisplay.Layout.SweepID <= idsA.Sweeps.Count) {
                                IDataSweep swpA = idsA.Sweeps[m_itfDisplay.Layout.SweepID];
                                if((swpA != null) && Math.Min(dCur1, dCur2) <= swpA.EndTime && Math.Max(dCur1, dCur2) >= swpA.StartTime) bDataBetweenCursors = true;
                            }
                        }
                    }

                    // Stops scanning once all three flags are set, since later traces can only
                    // raise them again.
                    if(bActiveRecordingInDisplay & bActiveCursorIsOnData & bDataBetweenCursors) return;
                }
            }
        }

        private double GetDouble(object BoxedResult) {
            if(BoxedResult == null) return Double.NaN;

            try {
                return Convert.ToDouble(BoxedResult);
            }
            catch(Exception exDouble) {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exDouble);

                return Double.NaN;
            }
        }

        /// <summary>
        /// A view counts as available only when both its start and end times come back as numbers.
        /// </summary>
        private bool IsViewAvailable(DisplayModeType View) {
            double dStartTime = double.NaN, dEndTime = double.NaN;
            ///This gets the view time in Relative Time
            GetViewTimes(View, out dStartTime, out dEndTime);

            if(double.IsNaN(dStartTime)) return false;
            if(double.IsNaN(dEndTime)) return false;

            return true;
        }

        /// <summary>
        /// Both outputs stay NaN when there is no display or GetViewTime throws, which
        /// IsViewAvailable treats as unavailable.
        /// </summary>
        private void GetViewTimes(DisplayModeType View, out double dStartTime, out double dEndTime) {
            dStartTime = double.NaN;
            dEndTime = double.NaN;

            if(m_itfDisplay == null) return;

            try {
                ///This gets the view time in Relative Time
                m_itfDisplay.GetViewTime(View, ref dStartTime, ref dEndTime);
            }
            catch(Exception exViewTime) {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exViewTime);
            }
        }

        /// <summary>
        /// Always returns the boxed cursor first and the free cursor second, with no swap for the
        /// active cursor as CheckDisplay and GetSweepAtActiveCursor do.
        /// </summary>
        private void GetCursorTimes(out double dCur1, out double dCur2) {
            dCur1 = double.NaN;
            dCur2 = double.NaN;

            if(m_itfDisplay == null) return;

            try {
                ///This gets the cursor values in Display Time
                dCur1 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorBoxed);
                dCur2 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorFree);
            }
            catch(Exception exCursors) {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exCursors);

                dCur1 = dCur2 = double.NaN;
            }
        }

        /// <summary>
        /// Both cursors must be numbers and differ by more than 1e-16. The boxed cursor must not be
        /// before the displayed view's start and the free cursor not after its end; for example,
        /// with a view of 0 to 10, cursors 2 and 8 pass, while a boxed cursor at -1 fails.
        /// </summary>
        private bool AreCursorAvailable() {
            if(m_itfDisplay == null) return false;

            double dCur1 = double.NaN, dCur2 = double.NaN;
            ///This gets the cursor values in Display Time
            GetCursorTimes(out dCur1, out dCur2);

            if(double.IsNaN(dCur1)) return false;
            if(double.IsNaN(dCur2)) return false;
            if(Math.Abs(dCur1 - dCur2) <= 1e-16) return false; ///They are both zero-length or the same time

            double dViewStart = double.NaN, dViewEnd = double.NaN;
            ///This gets the View Time in Relative Time
            GetViewTimes(DisplayModeType.Display, out dViewStart, out dViewEnd);

            if(double.IsNaN(dViewStart)) return false;
            if(double.IsNaN(dViewEnd)) return false;

            if(dCur1 < dViewStart) return false;
            if(dCur2 > dViewEnd) return false;

            return true;
        }

        /// <summary>
        /// Returns null when the active sheet is not an IUserSheet, has no active display, or its
        /// COM interface is not an ITimeDisplay.
        /// </summary>
        private ITimeDisplay GetActiveDisplay() {
            var shtActive = SheetManager.Instance.GetActiveSheet() as Perception.Sheets.IUserSheet;
            if(shtActive == null) return null;

            Perception.Components.IComComponent cmpDisp = (Perception.Components.IComComponent)shtActive.ActiveDisplay;
            if(cmpDisp == null) return null;

            return cmpDisp.ComInterface as ITimeDisplay;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the FileName and Extension built by the user in the dialog
        /// </summary>
        public FileNameBuilder FileNameBuilder { get { return fnbFileNameSetup.Builder; } }

        /// <summary>
        /// Text of the checked option, tested in the same order ConfigureSaveRecording uses; for
        /// sweeps the range text is appended, for example the Sweeps label followed by " 1-12" for
        /// All with 12 sweeps. Falls back to radComplete's text.
        /// </summary>
        public string SaveWhat {
            get {
                if(radBetweenCur.Checked) return radBetweenCur.Text;
                if(radAsDisplayed.Checked) return radAsDisplayed.Text;
                if(radZoomed.Checked) return radZoomed.Text;
                if(radAltZoomed.Checked) return radAltZoomed.Text;
                if(radSweeps.Checked) return radSweeps.Text + " " + GetSweepsString();
                return radComplete.Text;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Each span option fills the two peg times; radComplete uses the full double range. When
        /// both pegs are numbers, one Area segment is added with start and end put in ascending
        /// order, and the method ends. If a span option left NaN, for example cursors that could
        /// not be read, nothing is added and the method returns at the radSweeps test.
        /// </summary>
        internal void ConfigureSaveRecording(RecordingLoaders.SaveRecording mySave) {
            double dPegStartPt = double.NaN, dPegEndPt = double.NaN;

            if(radBetweenCur.Checked) {
                GetCursorTimes(out dPegStartPt, out dPegEndPt);
            }

            if(radAsDisplayed.Checked) {
                GetViewTimes(DisplayModeType.Display, out dPegStartPt, out dPegEndPt);
            }

            if(radZoomed.Checked) {
                if(IsViewAvailable(DisplayModeType.Primary)) {
                    GetViewTimes(DisplayModeType.Primary, out dPegStartPt, out dPegEndPt);
                }
                else if(IsViewAvailable(DisplayModeType.UserTemp)) {
                    GetViewTimes(DisplayModeType.UserTemp, out dPegStartPt, out dPegEndPt);
                }
            }

            if(radAltZoomed.Checked) {
                if(IsViewAvailable(DisplayModeType.Alternate)) {
                    GetViewTimes(DisplayModeType.Alternate, out dPegStartPt, out dPegEndPt);
                }
                else if(IsViewAvailable(DisplayModeType.UserAltTemp)) {
                    GetViewTimes(DisplayModeType.UserAltTemp, out dPegStartPt, out dPegEndPt);
                }
            }

            if(radComplete.Checked) {
                dPegStartPt = double.MinValue;
                dPegEndPt = double.MaxValue;
            }

            if(!double.IsNaN(dPegStartPt) && !double.IsNaN(dPegEndPt)) {
                ///This will convert from Display Time to Relative Time, as long as you aren't saving the complete recording.
                Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(m_itfDisplay, ref dPegStartPt, ref dPegEndPt);

                ISaveSegment ssA;
                mySave.CreateSegment(SaveSegmentType.Area, out ssA);
                ssA.AreaStartTime = Math.Min(dPegStartPt, dPegEndPt);
                ssA.AreaEndTime = Math.Max(dPegStartPt, dPegEndPt);
                return;
            }

            if(!radSweeps.Checked) return;

            List<int> modSweeps;
            // All sweeps become a single Sweep segment covering the full double range instead of
            // one segment per sweep number.
            if(radSweepAll.Checked) {
                ISaveSegment ssA;
                mySave.CreateSegment(SaveSegmentType.Sweep, out ssA);
                ssA.AreaStartTime = double.MinValue;
                ssA.AreaEndTime = double.MaxValue;
                return;
            }

            modSweeps = new List<int>();
            // The typed list wins; otherwise, in sweep review both the Active and Cursors options
            // save only the sweep shown in the layout. This matches the order used in
            // GetSweepsString.
            if(radSweepSweeps.Checked) {
                GetSweeps(edtSweeps.Text, ref modSweeps);
            }
            else if(m_itfDisplay.ReviewType == ReviewModeType.ReviewSweeps) {
                modSweeps.Add(m_itfDisplay.Layout.SweepID);
            }
            else if(radSweepActive.Checked) {
                int intSweepAtActiveCur;
                ///This will return a valid sweep value if the active cursor is within a sweep
                GetSweepAtActiveCursor(out intSweepAtActiveCur);
                // GetSweepAtActiveCursor returns -1 when the active cursor lies in no sweep, and
                // nothing is added then.
                if(intSweepAtActiveCur > 0) {
                    modSweeps.Add(intSweepAtActiveCur);
                }
            }
            else if(radSweepCur.Checked) {
                int intSweepAtCursorStart, intSweepAtCursorEnd;
                ///Oddly, I had to write this to get both sweeps and I haven't written a function that 
                /// returns just the StartSweep or the EndSweep
                GetSweepsBetweenCursors(out intSweepAtCursorStart, out intSweepAtCursorEnd);
                // Adds every sweep from start to end inclusive, for example 3, 4 and 5 for a span
                // of 3 to 5; when start is greater than end, the loop adds nothing.
                if((intSweepAtCursorStart > 0) && (intSweepAtCursorEnd > 0)) {
                    for(int io = intSweepAtCursorStart; io <= intSweepAtCursorEnd; io++) {
                        modSweeps.Add(io);
                    }
                }
            }

            // One Sweep segment per listed number, duplicates included; an empty list adds no
            // segment.
            foreach(var v in modSweeps) {
                ISaveSegment ssA;
                mySave.CreateSegment(SaveSegmentType.Sweep, out ssA);
                ssA.SweepNumber = v;
            }
        }

        /// <summary>
        /// Builds the text shown in edtSweeps and appended by SaveWhat, using the same selection
        /// order as ConfigureSaveRecording. For All it gives "1-12" for 12 sweeps, "1" for one
        /// sweep and an empty string for none.
        /// </summary>
        private string GetSweepsString() {
            if(!radSweeps.Checked) return string.Empty;

            if(radSweepAll.Checked) {
                int intSweepTotal = GetActiveRecordingSweepCount();
                if(intSweepTotal > 0) return intSweepTotal > 1 ? "1-" + intSweepTotal.ToString() : intSweepTotal.ToString();
                return string.Empty;
            }

            if(radSweepSweeps.Checked) return edtSweeps.Text;

            // Reached only with radSweeps checked, which SetupControl enables only when a display
            // was found.
            if(m_itfDisplay.ReviewType == ReviewModeType.ReviewSweeps) {
                int intSweepNumber = m_itfDisplay.Layout.SweepID;
                if(intSweepNumber > 0) return intSweepNumber.ToString();
                return string.Empty;
            }

            if(radSweepActive.Checked) {
                int intSweepAtActiveCur;
                ///This will return a valid sweep value if the active cursor is within a sweep
                GetSweepAtActiveCursor(out intSweepAtActiveCur);
                if(intSweepAtActiveCur > 0) {
                    return intSweepAtActiveCur.ToString();
                }
                return string.Empty;
            }

            if(radSweepCur.Checked) {
                int intSweepAtCursorStart, intSweepAtCursorEnd;
                GetSweepsBetweenCursors(out intSweepAtCursorStart, out intSweepAtCursorEnd);
                if(intSweepAtCursorStart > 0 && intSweepAtCursorEnd > 0) {
                    return intSweepAtCursorStart.ToString() + "-" + intSweepAtCursorEnd.ToString();
                }
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Takes the largest sweep count among recorders, reading each recorder's first channel
        /// (index 1) and its Active data source; for example, recorders with 5 and 8 sweeps give 8.
        /// It returns 0 when there is no active recording.
        /// </summary>
        private int GetActiveRecordingSweepCount() {
            int intSweepTotal = 0;
            IRecording irecA = Perception.Common.RecordingHelper.GetActiveRecording() as IRecording;
            if(irecA == null) return intSweepTotal;

            foreach(IDataRecorder idr in irecA.Recorders) {
                if(idr == null) continue;
                IDataChannels dcls = idr.Channels;
                if((dcls == null) || (dcls.Count == 0)) continue;

                IDataChannel dnlA = dcls[1];
                if(dnlA == null) continue;

                IDataSrc idsA = dnlA.get_DataSource(DataSourceSelect.Active);
                if(idsA == null) continue;

                IDataSweeps idswA = idsA.Sweeps;
                if(idswA == null) continue;
                int intSweeps = idswA.Count;
                if(intSweeps > intSweepTotal) intSweepTotal = intSweeps;
            }

            return intSweepTotal;
        }

        /// <summary>
        /// Uses the same cursor swap as CheckDisplay, so the active cursor's time is in dCur1. It
        /// then returns the first sweep, over active-recording traces in page order, whose
        /// [StartTime, EndTime] contains that time inclusively. The result stays -1 when nothing
        /// matches.
        /// </summary>
        private void GetSweepAtActiveCursor(out int SweepAtActiveCur) {
            SweepAtActiveCur = -1;

            if(m_itfDisplay == null) return;

            //This gets the cursor values in Display Time
            double dCur1 = double.NaN, dCur2 = double.NaN;
            try {
                dCur1 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorBoxed);
                dCur2 = m_itfDisplay.Cursors.get_time((int)CursorsConstants.CursorFree);

                if(m_itfDisplay.Cursors.ActiveItem == m_itfDisplay.Cursors.get_Item((int)CursorsConstants.CursorFree)) {
                    double dSwap = dCur1;
                    dCur1 = dCur2;
                    dCur2 = dSwap;
                }
            }
            catch(Exception exCursors) {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exCursors);

                dCur1 = dCur2 = double.NaN;
            }

            // Only the active cursor matters here, so a NaN free cursor does not stop the search.
            if(double.IsNaN(dCur1)) return;

            ///This gets the cursor values in Relative Time
            Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(m_itfDisplay, ref dCur1, ref dCur2);

            DPage pg = m_itfDisplay.ActivePage;
            if(pg == null) return;

            DPanes panes = pg.Panes;
            if(panes == null) return;

            foreach(DPane pa in panes) {
                if(pa == null) continue;

                DTraces traces = pa.Traces;
                if(traces == null) continue;

                foreach(DTrace tr in traces) {
                    if(tr == null) continue;

                    bool bEmpty = false;
                    bEmpty = tr.IsEmpty;
                    if(bEmpty) continue;

                    DTraceProp prop = tr.TraceProp;
                    if(prop == null) continue;

                    string strDataSourceName = prop.DataSourceName;
                    if(string.IsNullOrEmpty(strDataSourceName) || !strDataSourceName.StartsWith("Active.")) continue;

                    IDataSrc idsA = prop.DataSrc;
                    if(idsA == null) continue;

                    IDataSweeps idsw = idsA.Sweeps;
                    if(idsw == null) continue;

                    int intNumSweeps = idsw.Count;
                    if(intNumSweeps >= 1) {
                        for(int io = 1; io <= intNumSweeps; io++) {
                            IDataSweep idsn = idsw[io];
                            if((idsn != null) && (dCur1 >= idsn.StartTime) && (dCur1 <= idsn.EndTime)) {
                                SweepAtActiveCur = io;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders the cursors ascending before converting them. Over all active-recording traces,
        /// StartSweep becomes the lowest sweep ending after the earlier cursor, and EndSweep the
        /// highest sweep starting before the later one. For example, with sweeps 1 [0,1], 2 [2,3]
        /// and 3 [4,5] and cursors at 2.5 and 4.2, the result is 2 and 3. Both stay -1 when no
        /// sweep qualifies.
        /// </summary>
        private void GetSweepsBetweenCursors(out int StartSweep, out int EndSweep) {
            StartSweep = -1;
            EndSweep = -1;
            if(m_itfDisplay == null) return;

            //This gets the cursor values in Display Time
            double dCur1, dCur2;
            GetCursorTimes(out dCur1, out dCur2);
            if(double.IsNaN(dCur1) || double.IsNaN(dCur2)) return;
            if(dCur2 < dCur1) {
                double dSwap = dCur1;
                dCur1 = dCur2;
                dCur2 = dSwap;
            }

            ///This gets the cursor values in Relative Time
            Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(m_itfDisplay, ref dCur1, ref dCur2);

            DPage pg = m_itfDisplay.ActivePage;
            if(pg == null) return;

            DPanes panes = pg.Panes;
            if(panes == null) return;

            foreach(DPane pa in panes) {
                if(pa == null) continue;

                DTraces traces = pa.Traces;
                if(traces == null) continue;

                foreach(DTrace tr in traces) {
                    if(tr == null) continue;

                    bool bEmpty = false;
                    bEmpty = tr.IsEmpty;
                    if(bEmpty) continue;

                    DTraceProp prop = tr.TraceProp;
                    if(prop == null) continue;

                    string strDataSourceName = prop.DataSourceName;
                    if(string.IsNullOrEmpty(strDataSourceName) || !strDataSourceName.StartsWith("Active.")) continue;

                    IDataSrc idsA = prop.DataSrc;
                    if(idsA == null) continue;

                    IDataSweeps idsw = idsA.Sweeps;
                    if(idsw == null) continue;

                    int intNumSweeps = idsw.Count;
                    if(intNumSweeps >= 1) {
                        for(int io = 1; io <= intNumSweeps; io++) {
                            IDataSweep idsn = idsw[io];
                            if(idsn == null) continue;

                            // Comparisons are strict, so a cursor exactly at a sweep's end or
                            // start does not include that sweep.
                            if(dCur1 < idsn.EndTime) {
                                if((StartSweep < 1) || (io < StartSweep)) {
                                    StartSweep = io;
                                }
                            }

                            if(dCur2 > idsn.StartTime) {
                                if(io > EndSweep) EndSweep = io;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses a comma-separated list. Each item is a plain number, an inclusive range "a-b", or
        /// "a+n", meaning every n-th sweep from a up to the sweep count. For example, "1,3-5,10+4"
        /// with 20 sweeps appends 1, 3, 4, 5, 10, 14 and 18. Matching numbers are appended to the
        /// caller's list; nothing is removed or de-duplicated.
        /// </summary>
        private void GetSweeps(string strItems, ref List<int> lstSweeps) {
            if(string.IsNullOrWhiteSpace(strItems) == true) return;

            var lstItems = new List<string>(strItems.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));

            foreach(var v in lstItems) {
                int intSweep = 0;
                // int.TryParse accepts a sign and surrounding spaces, so items such as "-3" or
                // "+5" are taken here as single numbers, not as a range or a step.
                if(int.TryParse(v, out intSweep) == true) {
                    lstSweeps.Add(intSweep);
                    continue;
                }

                if(v.Contains('-') == true) {
                    var lstSweepRange = new List<string>(v.Split(new char[]{'-'}, 2, StringSplitOptions.RemoveEmptyEntries));
                    if(lstSweepRange.Count < 2) continue;
                    int intSweepStart = 0, intSweepEnd = 0;
                    if(int.TryParse(lstSweepRange[0], out intSweepStart) == false || int.TryParse(lstSweepRange[1], out intSweepEnd) == false) continue;
                    // A reversed range such as "5-3" is skipped.
                    if(intSweepStart > intSweepEnd) continue;

                    for(int io = intSweepStart; io <= intSweepEnd; io++) {
                        lstSweeps.Add(io);
                    }
                }
                
                if(v.Contains('+') == true) {
                    var lstSweepRange = new List<string>(v.Split(new char[] {'+'}, 2, StringSplitOptions.RemoveEmptyEntries));
                    if(lstSweepRange.Count < 2) continue;
                    int intSweepStart = 0, intRepeat = 0;
                    if(int.TryParse(lstSweepRange[0], out intSweepStart) == false || int.TryParse(lstSweepRange[1], out intRepeat) == false) continue;
                    if(intSweepStart <= 0 || intRepeat <= 0) continue;

                    int intNumSweeps = GetActiveRecordingSweepCount();
                    // A start beyond the sweep count returns from the whole method, so the items
                    // after it are not parsed either.
                    if(intNumSweeps < intSweepStart) return;

                    for(int io = intSweepStart; io <= intNumSweeps; io += intRepeat) {
                        lstSweeps.Add(io);
                    }
                }
            }
        }
        #endregion Methods

        #region Event Handling
        protected override void OnFormClosing(FormClosingEventArgs e) {
            // On Cancel the file-name control is asked to restore its backup, leaving the builder
            // as it was handed in.
            if(DialogResult == DialogResult.Cancel && fnbFileNameSetup != null) {
                fnbFileNameSetup.RestoreBackup();
            }
            base.OnFormClosing(e);
        }
        #endregion Event Handling

        #region Dispose
        /// <summary>
        /// Detaches the handlers attached in the constructor; removing a newly created delegate
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                radSweeps.CheckedChanged -= new System.EventHandler(radSweeps_CheckedChanged);
                radSweepAll.CheckedChanged -= new System.EventHandler(radSweep_CheckedChanged);
                radSweepCur.CheckedChanged -= new System.EventHandler(radSweep_CheckedChanged);
                radSweepActive.CheckedChanged -= new System.EventHandler(radSweep_CheckedChanged);
                radSweepSweeps.CheckedChanged -= new System.EventHandler(radSweepSweeps_CheckedChanged);

                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Dispose
    }
}
