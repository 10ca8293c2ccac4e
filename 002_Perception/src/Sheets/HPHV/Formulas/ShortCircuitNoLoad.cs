/*
 * Entry form for the no-load short-circuit setup, moving the fields of an HPHVSwitchGearNoLoad
 * object into signal selectors and radio buttons and back. InitSupportItems sets base-class
 * support flags, and UpdateUI and UpdatePicture read the base-class flags for three-phase, travel
 * and open/close signals to show or hide inputs and pick a matching diagram. SetSetup loads an
 * object into the controls and GetSetup writes the controls back into one. UpdateUI can move the
 * checked time-control radio, so calling it between SetSetup and GetSetup can change the method
 * that gets saved.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.Common;
using Perception.Sheets.HPHV.Formulas.Properties;
using Perception.Controls.Extended_Controls;

namespace Perception.Sheets.HPHV.Formulas {

    public class ShortCircuitNoLoad : BaseEntryForm {
        private IContainer components;
        private TransparentLinedLabel transparentLinedLabel2;
        private UserDatasourceSelector uds_Travel;
        private UserDatasourceSelector uds_ItrClose;
        private UserDatasourceSelector uds_ItrOpen;
        private UserDatasourceSelector uds_U3;
        private UserDatasourceSelector uds_U2;
        private UserDatasourceSelector uds_U1;
        private Panel pnlSwitchingSequence;
        private RadioButton radioOCO;
        private RadioButton radioOC;
        private TransparentLinedLabel transparentLinedLabel1;
        private Panel pnlSignalTimeControlSelection;
        private RadioButton radioTimeControl_Trigger;
        private RadioButton radioTimeControl_OpenCloseSignals;
        private RadioButton radioTimeControl_Travel;
        private TransparentLinedLabel transparentLinedLabel3;

        public ShortCircuitNoLoad() {
            // After the designer code runs, OC and the travel time-control radio are checked until
            // SetSetup or UpdateUI changes them.
            InitializeComponent();
        }

        /// <summary>
        /// Turns on all four support flags this form sets; the fields belong to the base class and
        /// keep its spelling.
        /// </summary>
        internal override void InitSupportItems() {
            _bTreePhaseSupported = true;
            _bTravelSupported = true;
            _bOpenCloseSignalsSupport = true;
            _bFrequencySupported = true;
        }
        internal override void UpdateUI() {
            // The base update runs first, and the flags tested below are base-class fields.
            base.UpdateUI();

            // Hiding U2 and U3 does not clear them, and GetSetup still copies their source names
            // into the object.
            if (_bThreePhase) {
                uds_U2.Visible = true;
                uds_U3.Visible = true;
            } else {
                uds_U2.Visible = false;
                uds_U3.Visible = false;
            }

            if (_bUseTravelSignal) {
                uds_Travel.Visible = true;
                radioTimeControl_Travel.Enabled = true;
            } else {
                uds_Travel.Visible = false;
                // A hidden travel signal cannot stay the checked method, so the choice moves to
                // open/close signals if those are in use, else to trigger. For example, with
                // travel off and open/close on, a checked travel radio becomes open/close.
                if (radioTimeControl_Travel.Checked) {
                    if (_bUseOpenCloseControllingSignal) {
                        radioTimeControl_OpenCloseSignals.Checked = true;
                    } else {
                        radioTimeControl_Trigger.Checked = true;
                    }
                }
                radioTimeControl_Travel.Enabled = false;
            }

            if (_bUseOpenCloseControllingSignal) {
                uds_ItrOpen.Visible = true;
                uds_ItrClose.Visible = true;
                radioTimeControl_OpenCloseSignals.Enabled = true;
            } else {
                // Same rule for open/close signals, falling back to travel, then trigger. Because
                // the travel block runs first, with both flags off either radio ends on trigger
                // and both are disabled.
                if (radioTimeControl_OpenCloseSignals.Checked) {
                    if (_bUseTravelSignal) {
                        radioTimeControl_Travel.Checked = true;
                    } else {
                        radioTimeControl_Trigger.Checked = true;
                    }
                }
                uds_ItrOpen.Visible = false;
                uds_ItrClose.Visible = false;
                radioTimeControl_OpenCloseSignals.Enabled = false;
            }
        }
        internal override void UpdatePicture() {
            // Each phase mode has four diagrams chosen by the travel and open/close flags; the
            // combined image needs both flags set.
            if (_bThreePhase) {
                if (_bUseTravelSignal && _bUseOpenCloseControllingSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_3Phase_NoLoad_Travel_OpenClose;
                } else if (_bUseTravelSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_3Phase_NoLoad_Travel;
                } else if (_bUseOpenCloseControllingSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_3Phase_NoLoad_OpenClose;
                } else {
                    pictureBox1.Image = Resources.ShortCircuit_3Phase_NoLoad;
                }
            } else {
                if (_bUseTravelSignal && _bUseOpenCloseControllingSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_SinglePhase_NoLoad_Travel_OpenClose;
                } else if (_bUseTravelSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_SinglePhase_NoLoad_Travel;
                } else if (_bUseOpenCloseControllingSignal) {
                    pictureBox1.Image = Resources.ShortCircuit_SinglePhase_NoLoad_OpenClose;
                } else {
                    pictureBox1.Image = Resources.ShortCircuit_SinglePhase_NoLoad;
                }
            }
        }

        /// <summary>
        /// Copies every signal source name into its selector, whether or not that selector is
        /// currently visible.
        /// </summary>
        internal void SetSetup(HPHVSwitchGearNoLoad hPHVSwitchGearNoLoad) {
            uds_U1.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.Ucs1;
            uds_U2.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.Ucs2;
            uds_U3.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.Ucs3;
            uds_ItrOpen.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.ItrOpen;
            uds_ItrClose.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.ItrClose;
            uds_Travel.dataSourceSelector1.DataSourceName = hPHVSwitchGearNoLoad.Travel;
            // Any sequence other than OCO is shown as OC; both radios are set explicitly so
            // exactly one stays checked.
            if (hPHVSwitchGearNoLoad.SwitchingSequence == HPHV_SwitchingSequence.OCO) {
                radioOCO.Checked = true;
                radioOC.Checked = false;
            } else {
                radioOCO.Checked = false;
                radioOC.Checked = true;
            }
            // Trigger and any unknown method share the default branch, so an unrecognised value
            // still leaves one time-control radio checked.
            switch (hPHVSwitchGearNoLoad.TimeControlMethod) {
            case HPHV_TimeControlMethod.Travel:
                radioTimeControl_Travel.Checked = true;
                break;
            case HPHV_TimeControlMethod.OpenCloseSignals:
                radioTimeControl_OpenCloseSignals.Checked = true;
                break;
            case HPHV_TimeControlMethod.Trigger:
            default:
                radioTimeControl_Trigger.Checked = true;
                break;
            }
        }
        /// <summary>
        /// Reads all six selectors regardless of visibility, so hidden inputs keep whatever names
        /// they last held.
        /// </summary>
        internal void GetSetup(HPHVSwitchGearNoLoad hPHVSwitchGearNoLoad) {
            hPHVSwitchGearNoLoad.Ucs1 = uds_U1.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearNoLoad.Ucs2 = uds_U2.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearNoLoad.Ucs3 = uds_U3.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearNoLoad.ItrOpen = uds_ItrOpen.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearNoLoad.ItrClose = uds_ItrClose.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearNoLoad.Travel = uds_Travel.dataSourceSelector1.DataSourceName;
            if (radioOCO.Checked) {
                hPHVSwitchGearNoLoad.SwitchingSequence = HPHV_SwitchingSequence.OCO;
            } else {
                hPHVSwitchGearNoLoad.SwitchingSequence = HPHV_SwitchingSequence.OC;
            }
            // Checks travel first, then open/close, and treats anything else, including nothing
            // checked, as trigger.
            if (radioTimeControl_Travel.Checked) {
                hPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.Travel;
            } else if (radioTimeControl_OpenCloseSignals.Checked) {
                hPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.OpenCloseSignals;
            } else {
                hPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.Trigger;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The component container is released only during explicit disposal, not when called
            // from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortCircuitNoLoad));
            this.transparentLinedLabel2 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.uds_Travel = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.uds_ItrClose = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.uds_ItrOpen = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.uds_U3 = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.uds_U2 = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.uds_U1 = new Perception.Sheets.HPHV.Formulas.UserDatasourceSelector();
            this.pnlSwitchingSequence = new System.Windows.Forms.Panel();
            this.radioOCO = new System.Windows.Forms.RadioButton();
            this.radioOC = new System.Windows.Forms.RadioButton();
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlSignalTimeControlSelection = new System.Windows.Forms.Panel();
            this.radioTimeControl_Trigger = new System.Windows.Forms.RadioButton();
            this.radioTimeControl_OpenCloseSignals = new System.Windows.Forms.RadioButton();
            this.radioTimeControl_Travel = new System.Windows.Forms.RadioButton();
            this.transparentLinedLabel3 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSwitchingSequence.SuspendLayout();
            this.pnlSignalTimeControlSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer.Panel2.Controls.Add(this.pnlSignalTimeControlSelection);
            this.splitContainer.Panel2.Controls.Add(this.uds_U1);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel3);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel2);
            this.splitContainer.Panel2.Controls.Add(this.pnlSwitchingSequence);
            this.splitContainer.Panel2.Controls.Add(this.uds_U2);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel1);
            this.splitContainer.Panel2.Controls.Add(this.uds_U3);
            this.splitContainer.Panel2.Controls.Add(this.uds_Travel);
            this.splitContainer.Panel2.Controls.Add(this.uds_ItrOpen);
            this.splitContainer.Panel2.Controls.Add(this.uds_ItrClose);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.ShortCircuit_3Phase_OC_Travel_Open_Close;
            // 
            // transparentLinedLabel2
            // 
            this.transparentLinedLabel2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel2.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            resources.ApplyResources(this.transparentLinedLabel2, "transparentLinedLabel2");
            this.transparentLinedLabel2.Name = "transparentLinedLabel2";
            // 
            // uds_Travel
            // 
            resources.ApplyResources(this.uds_Travel, "uds_Travel");
            this.uds_Travel.Name = "uds_Travel";
            this.uds_Travel.SignalName = "Travel";
            // 
            // uds_ItrClose
            // 
            resources.ApplyResources(this.uds_ItrClose, "uds_ItrClose");
            this.uds_ItrClose.Name = "uds_ItrClose";
            this.uds_ItrClose.SignalName = "ItrClose";
            // 
            // uds_ItrOpen
            // 
            resources.ApplyResources(this.uds_ItrOpen, "uds_ItrOpen");
            this.uds_ItrOpen.Name = "uds_ItrOpen";
            this.uds_ItrOpen.SignalName = "ItrOpen";
            // 
            // uds_U3
            // 
            resources.ApplyResources(this.uds_U3, "uds_U3");
            this.uds_U3.Name = "uds_U3";
            this.uds_U3.SignalName = "Ucs3";
            // 
            // uds_U2
            // 
            resources.ApplyResources(this.uds_U2, "uds_U2");
            this.uds_U2.Name = "uds_U2";
            this.uds_U2.SignalName = "Ucs2";
            // 
            // uds_U1
            // 
            resources.ApplyResources(this.uds_U1, "uds_U1");
            this.uds_U1.Name = "uds_U1";
            this.uds_U1.SignalName = "Ucs1";
            // 
            // pnlSwitchingSequence
            // 
            this.pnlSwitchingSequence.Controls.Add(this.radioOCO);
            this.pnlSwitchingSequence.Controls.Add(this.radioOC);
            resources.ApplyResources(this.pnlSwitchingSequence, "pnlSwitchingSequence");
            this.pnlSwitchingSequence.Name = "pnlSwitchingSequence";
            // 
            // radioOCO
            // 
            resources.ApplyResources(this.radioOCO, "radioOCO");
            this.radioOCO.Name = "radioOCO";
            // 
            // radioOC
            // 
            resources.ApplyResources(this.radioOC, "radioOC");
            this.radioOC.Checked = true;
            this.radioOC.Name = "radioOC";
            this.radioOC.TabStop = true;
            // 
            // transparentLinedLabel1
            // 
            this.transparentLinedLabel1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel1.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
            // 
            // pnlSignalTimeControlSelection
            // 
            this.pnlSignalTimeControlSelection.Controls.Add(this.radioTimeControl_Trigger);
            this.pnlSignalTimeControlSelection.Controls.Add(this.radioTimeControl_OpenCloseSignals);
            this.pnlSignalTimeControlSelection.Controls.Add(this.radioTimeControl_Travel);
            resources.ApplyResources(this.pnlSignalTimeControlSelection, "pnlSignalTimeControlSelection");
            this.pnlSignalTimeControlSelection.Name = "pnlSignalTimeControlSelection";
            // 
            // radioTimeControl_Trigger
            // 
            resources.ApplyResources(this.radioTimeControl_Trigger, "radioTimeControl_Trigger");
            this.radioTimeControl_Trigger.Name = "radioTimeControl_Trigger";
            // 
            // radioTimeControl_OpenCloseSignals
            // 
            resources.ApplyResources(this.radioTimeControl_OpenCloseSignals, "radioTimeControl_OpenCloseSignals");
            this.radioTimeControl_OpenCloseSignals.Name = "radioTimeControl_OpenCloseSignals";
            // 
            // radioTimeControl_Travel
            // 
            resources.ApplyResources(this.radioTimeControl_Travel, "radioTimeControl_Travel");
            this.radioTimeControl_Travel.Checked = true;
            this.radioTimeControl_Travel.Name = "radioTimeControl_Travel";
            this.radioTimeControl_Travel.TabStop = true;
            // 
            // transparentLinedLabel3
            // 
            this.transparentLinedLabel3.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel3.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            resources.ApplyResources(this.transparentLinedLabel3, "transparentLinedLabel3");
            this.transparentLinedLabel3.Name = "transparentLinedLabel3";
            // 
            // ShortCircuitNoLoad
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ShortCircuitNoLoad";
            this.Title = "No-Load";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSwitchingSequence.ResumeLayout(false);
            this.pnlSwitchingSequence.PerformLayout();
            this.pnlSignalTimeControlSelection.ResumeLayout(false);
            this.pnlSignalTimeControlSelection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
