/*
 * Edits the settings of a short-circuit OC/OCO test: the signal sources for currents, voltages,
 * open/close control signals and travel, the opening/closing times or travel levels, the switching
 * sequence, the time control method and three option checkboxes. SetSetup copies an
 * HPHVSwitchGearOCO into the controls, and GetSetup writes the controls back into one. Numbers are
 * shown 1000 times larger than they are stored. UpdateUI and UpdatePicture read the base-class
 * flags _bThreePhase, _bUseTravelSignal and _bUseOpenCloseControllingSignal to choose which
 * selectors are visible, which radios are enabled and which diagram is shown. Each time-control
 * radio re-runs UpdateUI when its check state changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.HPHV.Formulas.Properties;
using Perception.Win32;

namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Entry form built on BaseEntryForm, whose pictureBox1 and splitContainer it fills and whose
    /// flags it reads.
    /// </summary>
    public class ShortCircuitOC : BaseEntryForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Selectors for the three currents and three voltages; UpdateUI hides the second and third
        /// of each when _bThreePhase is false.
        /// </summary>
        private UserDatasourceSelector uds_I1;
        private UserDatasourceSelector uds_I2;
        private UserDatasourceSelector uds_I3;
        private UserDatasourceSelector uds_U3;
        private UserDatasourceSelector uds_U2;
        private UserDatasourceSelector uds_U1;
        /// <summary>
        /// Shown only while _bUseOpenCloseControllingSignal is set.
        /// </summary>
        private UserDatasourceSelector uds_ItrOpen;
        private UserDatasourceSelector uds_ItrClose;
        /// <summary>
        /// Shown only while _bUseTravelSignal is set.
        /// </summary>
        private UserDatasourceSelector uds_Travel;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel2;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel1;
        private System.Windows.Forms.Panel pnlSwitchingSequence;
        /// <summary>
        /// Exactly one of these two sets SwitchingSequence in GetSetup; radioOC is checked at
        /// design time.
        /// </summary>
        private System.Windows.Forms.RadioButton radioOCO;
        private System.Windows.Forms.RadioButton radioOC;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlTimingEntries;
        /// <summary>
        /// Both time boxes reject negatives and show the stored value times 1000.
        /// </summary>
        private Perception.Controls.NumericTextBox numClosingTime;
        private Perception.Controls.NumericTextBox numOpeningTime1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Shares its position with pnlTimingEntries, and UpdateUI always shows exactly one of the
        /// two.
        /// </summary>
        private System.Windows.Forms.Panel pnlTravelThresholdLevels;
        /// <summary>
        /// Unlike the time boxes, the travel levels accept negative values (RangeMin is
        /// double.MinValue).
        /// </summary>
        private Perception.Controls.NumericTextBox numTravelCS_LevelOpen;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel pnlSignalTimeControlSelection;
        /// <summary>
        /// These three radios pick TimeControlMethod, and all three are wired to
        /// OnSignalTimeControlSelectionChanged.
        /// </summary>
        private System.Windows.Forms.RadioButton radioTimeControl_Trigger;
        private System.Windows.Forms.RadioButton radioTimeControl_OpenCloseSignals;
        private System.Windows.Forms.RadioButton radioTimeControl_Travel;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel3;
        private Perception.Controls.NumericTextBox numTravelCC_LevelClose;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkUseUserKeyOverruling;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel4;
        private System.Windows.Forms.CheckBox chkUseSTLXFunctions;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox chkGroupVoltagesAndCurrents;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel5;

        public ShortCircuitOC()
        {
            InitializeComponent();

            // Runs after InitializeComponent so that both panels exist; it stacks the travel-level
            // panel exactly over the timing panel.
            pnlTravelThresholdLevels.Left = pnlTimingEntries.Left;
            pnlTravelThresholdLevels.Top  = pnlTimingEntries.Top;
        }


        /// <summary>
        /// Sets all four support flags of the base form to true for this form.
        /// </summary>
        internal override void InitSupportItems()
        {
            _bTreePhaseSupported          = true;
            _bTravelSupported             = true;
            _bOpenCloseSignalsSupport     = true;
            _bFrequencySupported          = true;
        }

        internal override void UpdateUI()
        {
            // The base update runs first, so the visibility rules below see its state.
            base.UpdateUI();


            if (this._bThreePhase)
            {
                uds_I2.Visible = true;
                uds_I3.Visible = true;

                uds_U2.Visible = true;
                uds_U3.Visible = true;
            }
            else
            {
                uds_I2.Visible = false;
                uds_I3.Visible = false;

                uds_U2.Visible = false;
                uds_U3.Visible = false;
            }

            if (this._bUseTravelSignal)
            {
                this.uds_Travel.Visible = true;
                radioTimeControl_Travel.Enabled = true;
            }
            else
            {
                this.uds_Travel.Visible = false;
                // A radio that is about to be disabled must not stay checked. The selection falls
                // back to open/close signals when they are in use, otherwise to Trigger. Setting
                // Checked raises CheckedChanged, which re-enters UpdateUI before this call goes
                // on.
                if (radioTimeControl_Travel.Checked)
                {
                    if (this._bUseOpenCloseControllingSignal)
                        radioTimeControl_OpenCloseSignals.Checked = true;
                    else
                        radioTimeControl_Trigger.Checked = true;
                }
                radioTimeControl_Travel.Enabled = false;
            }

            if (this._bUseOpenCloseControllingSignal)
            {
                this.uds_ItrOpen.Visible = true;
                this.uds_ItrClose.Visible = true;
                radioTimeControl_OpenCloseSignals.Enabled = true;
            }
            else
            {
                // This mirrors the travel fallback. For example, with travel in use and open/close
                // signals not in use, a checked open/close radio moves to the travel radio.
                if (radioTimeControl_OpenCloseSignals.Checked)
                {
                    if (this._bUseTravelSignal)
                        radioTimeControl_Travel.Checked = true;
                    else
                        radioTimeControl_Trigger.Checked = true;
                }

                this.uds_ItrOpen.Visible = false;
                this.uds_ItrClose.Visible = false;
                radioTimeControl_OpenCloseSignals.Enabled = false;
            }

            // This step reads the radio state left by the fallbacks above, so it has to stay last.
            // For example, if travel is checked but now unused, the fallback has already moved the
            // selection and the timing panel is shown.
            if (radioTimeControl_Travel.Checked)
            {
                pnlTimingEntries.Visible = false;
                pnlTravelThresholdLevels.Visible = true;
            }
            else
            {
                pnlTimingEntries.Visible = true;
                pnlTravelThresholdLevels.Visible = false;
            }
        }

        /// <summary>
        /// Picks one of eight images from two levels of choice: phase mode first, then the travel
        /// and open/close flags. For example, a three-phase setup with only open/close signals gets
        /// ShortCircuit_3Phase_OC_Open_Close.
        /// </summary>
        internal override void UpdatePicture()
        {
            if (this._bThreePhase)
            {
                if (this._bUseTravelSignal && this._bUseOpenCloseControllingSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_3Phase_OC_Travel_Open_Close;
                }
                else if (this._bUseTravelSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_3Phase_OC_Travel;
                }
                else if (this._bUseOpenCloseControllingSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_3Phase_OC_Open_Close;
                }
                else
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_3Phase_OC;
                }
            }
            else
            {
                if (this._bUseTravelSignal && this._bUseOpenCloseControllingSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_SinglePhase_OC_Travel_Open_Close;
                }
                else if (this._bUseTravelSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_SinglePhase_OC_Travel;
                }
                else if (this._bUseOpenCloseControllingSignal)
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_SinglePhase_OC_Open_Close;
                }
                else
                {
                    this.pictureBox1.Image = Resources.ShortCircuit_SinglePhase_OC;
                }
            }
        }

        /// <summary>
        /// Xml Serializable settings
        /// </summary>

        internal void SetSetup(HPHVSwitchGearOCO hPHVSwitchGearOCO)
        {
            // Only the DataSourceName of each selector's inner dataSourceSelector1 is copied.
            this.uds_I1.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.I1;
            this.uds_I2.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.I2;
            this.uds_I3.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.I3;

            this.uds_U1.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.U1;
            this.uds_U2.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.U2;
            this.uds_U3.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.U3;

            this.uds_ItrOpen.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.ItrOpen;
            this.uds_ItrClose.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.ItrClose;
            this.uds_Travel.dataSourceSelector1.DataSourceName = hPHVSwitchGearOCO.Travel;

            // Stored values are scaled up for display; 0.035 becomes the text "35". ToString uses
            // the current culture, and so does TryParse in GetSetup.
            this.numOpeningTime1.Text = (hPHVSwitchGearOCO.CS_OpeningTime * 1000).ToString();
            this.numClosingTime.Text = (hPHVSwitchGearOCO.CC_ClosingTime  * 1000).ToString();

            // The travel levels get the same ×1000 scaling, so -0.0025 is shown as "-2.5".
            this.numTravelCS_LevelOpen.Text = (hPHVSwitchGearOCO.CS_LevelOpen * 1000).ToString();
            this.numTravelCC_LevelClose.Text = (hPHVSwitchGearOCO.CC_LevelClose * 1000).ToString();

            // Any sequence other than OCO selects the OC radio.
            if (hPHVSwitchGearOCO.SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                this.radioOCO.Checked = true;
                this.radioOC.Checked = false;
            }
            else
            {
                this.radioOCO.Checked = false;
                this.radioOC.Checked = true;
            }

            // There is no default case, so an unlisted value leaves the radios as they were. Each
            // Checked assignment raises CheckedChanged and re-runs UpdateUI.
            switch(hPHVSwitchGearOCO.TimeControlMethod)
            {
                case HPHV_TimeControlMethod.Travel:
                    this.radioTimeControl_Travel.Checked = true;
                    break;

                case HPHV_TimeControlMethod.OpenCloseSignals:
                    this.radioTimeControl_OpenCloseSignals.Checked = true;
                    break;

                case HPHV_TimeControlMethod.Trigger:
                    this.radioTimeControl_Trigger.Checked = true;
                    break;
            }

            this.chkUseUserKeyOverruling.Checked = hPHVSwitchGearOCO.UseUserKeyOverruling;
            this.chkUseSTLXFunctions.Checked = hPHVSwitchGearOCO.UseSTLX;
            this.chkGroupVoltagesAndCurrents.Checked = hPHVSwitchGearOCO.DisplayGroupVoltagesCurrents;

        }

        internal void GetSetup(HPHVSwitchGearOCO hPHVSwitchGearOCO)
        {
            // Reverses SetSetup field by field into the given object.
            hPHVSwitchGearOCO.I1 = this.uds_I1.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.I2 = this.uds_I2.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.I3 = this.uds_I3.dataSourceSelector1.DataSourceName;

            hPHVSwitchGearOCO.U1 = this.uds_U1.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.U2 = this.uds_U2.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.U3 = this.uds_U3.dataSourceSelector1.DataSourceName;

            hPHVSwitchGearOCO.ItrOpen = this.uds_ItrOpen.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.ItrClose = this.uds_ItrClose.dataSourceSelector1.DataSourceName;
            hPHVSwitchGearOCO.Travel = this.uds_Travel.dataSourceSelector1.DataSourceName;

            double d;
            // When text fails to parse, that property keeps its earlier value; otherwise "35" is
            // stored as 0.035.
            if(double.TryParse(this.numOpeningTime1.Text, out d))
                hPHVSwitchGearOCO.CS_OpeningTime = d / 1000;
            if (double.TryParse(this.numClosingTime.Text, out d))
                hPHVSwitchGearOCO.CC_ClosingTime = d / 1000;

            if (double.TryParse(this.numTravelCS_LevelOpen.Text, out d))
                hPHVSwitchGearOCO.CS_LevelOpen = d / 1000;
            if (double.TryParse(this.numTravelCC_LevelClose.Text, out d))
                hPHVSwitchGearOCO.CC_LevelClose = d / 1000;


            // OC is stored unless radioOCO is checked.
            if (this.radioOCO.Checked)
                hPHVSwitchGearOCO.SwitchingSequence = HPHV_SwitchingSequence.OCO;
            else
                hPHVSwitchGearOCO.SwitchingSequence = HPHV_SwitchingSequence.OC;

            // Trigger is the fallback whenever neither Travel nor OpenCloseSignals is checked.
            if (this.radioTimeControl_Travel.Checked)
                hPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.Travel;
            else if (this.radioTimeControl_OpenCloseSignals.Checked)
                hPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.OpenCloseSignals;
            else
                hPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.Trigger;

            hPHVSwitchGearOCO.UseUserKeyOverruling = this.chkUseUserKeyOverruling.Checked;
            hPHVSwitchGearOCO.UseSTLX = this.chkUseSTLXFunctions.Checked;
            hPHVSwitchGearOCO.DisplayGroupVoltagesCurrents = this.chkGroupVoltagesAndCurrents.Checked;
        }

        /// <summary>
        /// Shared by all three time-control radios. One click raises CheckedChanged on both the
        /// radio being unchecked and the one being checked, so UpdateUI can run twice.
        /// </summary>
        private void OnSignalTimeControlSelectionChanged(object sender, EventArgs e)
        {
            ///// Refresh UI              
            this.UpdateUI();
        }

        protected override void Dispose(bool disposing)
        {
            // Frees the designer component container, if one was created, before the base class
            // disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the controls, nests them in the panels of splitContainer and
        /// applies the localized resources from the ShortCircuitOC resource file. radioOC and
        /// radioTimeControl_Travel start checked. Each radio's Checked is set before its
        /// CheckedChanged handler is attached, so the defaults do not call UpdateUI. Layout is
        /// suspended at the start and resumed at the end, so the many property changes cause no
        /// layout passes in between.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortCircuitOC));
            this.uds_I1 = new UserDatasourceSelector();
            this.uds_I2 = new UserDatasourceSelector();
            this.uds_I3 = new UserDatasourceSelector();
            this.uds_U3 = new UserDatasourceSelector();
            this.uds_U2 = new UserDatasourceSelector();
            this.uds_U1 = new UserDatasourceSelector();
            this.uds_ItrOpen = new UserDatasourceSelector();
            this.uds_ItrClose = new UserDatasourceSelector();
            this.uds_Travel = new UserDatasourceSelector();
            this.transparentLinedLabel2 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlSwitchingSequence = new System.Windows.Forms.Panel();
            this.radioOCO = new System.Windows.Forms.RadioButton();
            this.radioOC = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlTimingEntries = new System.Windows.Forms.Panel();
            this.numClosingTime = new Perception.Controls.NumericTextBox();
            this.numOpeningTime1 = new Perception.Controls.NumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlTravelThresholdLevels = new System.Windows.Forms.Panel();
            this.numTravelCC_LevelClose = new Perception.Controls.NumericTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.numTravelCS_LevelOpen = new Perception.Controls.NumericTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.pnlSignalTimeControlSelection = new System.Windows.Forms.Panel();
            this.radioTimeControl_Trigger = new System.Windows.Forms.RadioButton();
            this.radioTimeControl_OpenCloseSignals = new System.Windows.Forms.RadioButton();
            this.radioTimeControl_Travel = new System.Windows.Forms.RadioButton();
            this.transparentLinedLabel3 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel4 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkUseSTLXFunctions = new System.Windows.Forms.CheckBox();
            this.chkUseUserKeyOverruling = new System.Windows.Forms.CheckBox();
            this.transparentLinedLabel5 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkGroupVoltagesAndCurrents = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSwitchingSequence.SuspendLayout();
            this.pnlTimingEntries.SuspendLayout();
            this.pnlTravelThresholdLevels.SuspendLayout();
            this.pnlSignalTimeControlSelection.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer.Panel2.Controls.Add(this.panel2);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel5);
            this.splitContainer.Panel2.Controls.Add(this.pnlTravelThresholdLevels);
            this.splitContainer.Panel2.Controls.Add(this.pnlTimingEntries);
            this.splitContainer.Panel2.Controls.Add(this.panel1);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel4);
            this.splitContainer.Panel2.Controls.Add(this.pnlSignalTimeControlSelection);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel2);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel3);
            this.splitContainer.Panel2.Controls.Add(this.uds_I1);
            this.splitContainer.Panel2.Controls.Add(this.uds_I2);
            this.splitContainer.Panel2.Controls.Add(this.uds_I3);
            this.splitContainer.Panel2.Controls.Add(this.pnlSwitchingSequence);
            this.splitContainer.Panel2.Controls.Add(this.uds_U1);
            this.splitContainer.Panel2.Controls.Add(this.transparentLinedLabel1);
            this.splitContainer.Panel2.Controls.Add(this.uds_U2);
            this.splitContainer.Panel2.Controls.Add(this.uds_Travel);
            this.splitContainer.Panel2.Controls.Add(this.uds_U3);
            this.splitContainer.Panel2.Controls.Add(this.uds_ItrClose);
            this.splitContainer.Panel2.Controls.Add(this.uds_ItrOpen);
            resources.ApplyResources(this.splitContainer, "splitContainer");
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.ShortCircuit_SinglePhase_OC_Travel_Open_Close;
            // 
            // uds_I1
            // 
            resources.ApplyResources(this.uds_I1, "uds_I1");
            this.uds_I1.Name = "uds_I1";
            this.uds_I1.SignalName = "I1";
            // 
            // uds_I2
            // 
            resources.ApplyResources(this.uds_I2, "uds_I2");
            this.uds_I2.Name = "uds_I2";
            this.uds_I2.SignalName = "I2";
            // 
            // uds_I3
            // 
            resources.ApplyResources(this.uds_I3, "uds_I3");
            this.uds_I3.Name = "uds_I3";
            this.uds_I3.SignalName = "I3";
            // 
            // uds_U3
            // 
            resources.ApplyResources(this.uds_U3, "uds_U3");
            this.uds_U3.Name = "uds_U3";
            this.uds_U3.SignalName = "U3";
            // 
            // uds_U2
            // 
            resources.ApplyResources(this.uds_U2, "uds_U2");
            this.uds_U2.Name = "uds_U2";
            this.uds_U2.SignalName = "U2";
            // 
            // uds_U1
            // 
            resources.ApplyResources(this.uds_U1, "uds_U1");
            this.uds_U1.Name = "uds_U1";
            this.uds_U1.SignalName = "U1";
            // 
            // uds_ItrOpen
            // 
            resources.ApplyResources(this.uds_ItrOpen, "uds_ItrOpen");
            this.uds_ItrOpen.Name = "uds_ItrOpen";
            this.uds_ItrOpen.SignalName = "ItrOpen";
            // 
            // uds_ItrClose
            // 
            resources.ApplyResources(this.uds_ItrClose, "uds_ItrClose");
            this.uds_ItrClose.Name = "uds_ItrClose";
            this.uds_ItrClose.SignalName = "ItrClose";
            // 
            // uds_Travel
            // 
            resources.ApplyResources(this.uds_Travel, "uds_Travel");
            this.uds_Travel.Name = "uds_Travel";
            this.uds_Travel.SignalName = "Travel";
            // 
            // transparentLinedLabel2
            // 
            this.transparentLinedLabel2.LineColor = System.Drawing.Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel2.LineShadowColor = System.Drawing.Color.FromArgb(58, 137, 201);
            resources.ApplyResources(this.transparentLinedLabel2, "transparentLinedLabel2");
            this.transparentLinedLabel2.Name = "transparentLinedLabel2";
            // 
            // transparentLinedLabel1
            // 
            this.transparentLinedLabel1.LineColor = System.Drawing.Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel1.LineShadowColor = System.Drawing.Color.FromArgb(58, 137, 201);
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pnlTimingEntries
            // 
            this.pnlTimingEntries.Controls.Add(this.numClosingTime);
            this.pnlTimingEntries.Controls.Add(this.numOpeningTime1);
            this.pnlTimingEntries.Controls.Add(this.label4);
            this.pnlTimingEntries.Controls.Add(this.label3);
            this.pnlTimingEntries.Controls.Add(this.label2);
            this.pnlTimingEntries.Controls.Add(this.label1);
            resources.ApplyResources(this.pnlTimingEntries, "pnlTimingEntries");
            this.pnlTimingEntries.Name = "pnlTimingEntries";
            // 
            // numClosingTime
            // 
            this.numClosingTime.AllowNegative = false;
            this.numClosingTime.BeepIfEmpty = true;
            this.numClosingTime.BeepIfInvalide = true;
            this.numClosingTime.DigitsInGroup = 0;
            this.numClosingTime.ErrorMessage = "Please specify a numeric value greater than or equal to 0.";
            this.numClosingTime.Flags = 65667;
            resources.ApplyResources(this.numClosingTime, "numClosingTime");
            this.numClosingTime.MaxDecimalPlaces = 4;
            this.numClosingTime.MaxWholeDigits = 9;
            this.numClosingTime.Name = "numClosingTime";
            this.numClosingTime.Prefix = "";
            this.numClosingTime.RangeMax = double.MaxValue;
            this.numClosingTime.RangeMin = 0D;
            this.numClosingTime.ShowIconIfEmpty = true;
            this.numClosingTime.ShowIconIfInvalide = false;
            this.numClosingTime.ShowMessageIfEmpty = false;
            this.numClosingTime.ShowMessageIfInvalide = false;
            // 
            // numOpeningTime1
            // 
            this.numOpeningTime1.AllowNegative = false;
            this.numOpeningTime1.BeepIfEmpty = true;
            this.numOpeningTime1.BeepIfInvalide = true;
            this.numOpeningTime1.DigitsInGroup = 0;
            this.numOpeningTime1.ErrorMessage = "Please specify a numeric value greater than or equal to 0.";
            this.numOpeningTime1.Flags = 65667;
            resources.ApplyResources(this.numOpeningTime1, "numOpeningTime1");
            this.numOpeningTime1.MaxDecimalPlaces = 4;
            this.numOpeningTime1.MaxWholeDigits = 9;
            this.numOpeningTime1.Name = "numOpeningTime1";
            this.numOpeningTime1.Prefix = "";
            this.numOpeningTime1.RangeMax = double.MaxValue;
            this.numOpeningTime1.RangeMin = 0D;
            this.numOpeningTime1.ShowIconIfEmpty = true;
            this.numOpeningTime1.ShowIconIfInvalide = false;
            this.numOpeningTime1.ShowMessageIfEmpty = false;
            this.numOpeningTime1.ShowMessageIfInvalide = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pnlTravelThresholdLevels
            // 
            this.pnlTravelThresholdLevels.Controls.Add(this.numTravelCC_LevelClose);
            this.pnlTravelThresholdLevels.Controls.Add(this.label10);
            this.pnlTravelThresholdLevels.Controls.Add(this.label11);
            this.pnlTravelThresholdLevels.Controls.Add(this.numTravelCS_LevelOpen);
            this.pnlTravelThresholdLevels.Controls.Add(this.label5);
            this.pnlTravelThresholdLevels.Controls.Add(this.label7);
            resources.ApplyResources(this.pnlTravelThresholdLevels, "pnlTravelThresholdLevels");
            this.pnlTravelThresholdLevels.Name = "pnlTravelThresholdLevels";
            // 
            // numTravelCC_LevelClose
            // 
            this.numTravelCC_LevelClose.AllowNegative = true;
            this.numTravelCC_LevelClose.BeepIfEmpty = true;
            this.numTravelCC_LevelClose.BeepIfInvalide = true;
            this.numTravelCC_LevelClose.DigitsInGroup = 0;
            this.numTravelCC_LevelClose.ErrorMessage = "Please specify a numeric value greater than or equal to 0.";
            this.numTravelCC_LevelClose.Flags = 131;
            resources.ApplyResources(this.numTravelCC_LevelClose, "numTravelCC_LevelClose");
            this.numTravelCC_LevelClose.MaxDecimalPlaces = 4;
            this.numTravelCC_LevelClose.MaxWholeDigits = 9;
            this.numTravelCC_LevelClose.Name = "numTravelCC_LevelClose";
            this.numTravelCC_LevelClose.Prefix = "";
            this.numTravelCC_LevelClose.RangeMax = double.MaxValue;
            this.numTravelCC_LevelClose.RangeMin = double.MinValue;
            this.numTravelCC_LevelClose.ShowIconIfEmpty = true;
            this.numTravelCC_LevelClose.ShowIconIfInvalide = false;
            this.numTravelCC_LevelClose.ShowMessageIfEmpty = false;
            this.numTravelCC_LevelClose.ShowMessageIfInvalide = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // numTravelCS_LevelOpen
            // 
            this.numTravelCS_LevelOpen.AllowNegative = true;
            this.numTravelCS_LevelOpen.BeepIfEmpty = true;
            this.numTravelCS_LevelOpen.BeepIfInvalide = true;
            this.numTravelCS_LevelOpen.DigitsInGroup = 0;
            this.numTravelCS_LevelOpen.ErrorMessage = "Please specify a numeric value greater than or equal to 0.";
            this.numTravelCS_LevelOpen.Flags = 131;
            resources.ApplyResources(this.numTravelCS_LevelOpen, "numTravelCS_LevelOpen");
            this.numTravelCS_LevelOpen.MaxDecimalPlaces = 4;
            this.numTravelCS_LevelOpen.MaxWholeDigits = 9;
            this.numTravelCS_LevelOpen.Name = "numTravelCS_LevelOpen";
            this.numTravelCS_LevelOpen.Prefix = "";
            this.numTravelCS_LevelOpen.RangeMax = double.MaxValue;
            this.numTravelCS_LevelOpen.RangeMin = double.MinValue;
            this.numTravelCS_LevelOpen.ShowIconIfEmpty = true;
            this.numTravelCS_LevelOpen.ShowIconIfInvalide = false;
            this.numTravelCS_LevelOpen.ShowMessageIfEmpty = false;
            this.numTravelCS_LevelOpen.ShowMessageIfInvalide = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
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
            this.radioTimeControl_Trigger.CheckedChanged += new System.EventHandler(this.OnSignalTimeControlSelectionChanged);
            // 
            // radioTimeControl_OpenCloseSignals
            // 
            resources.ApplyResources(this.radioTimeControl_OpenCloseSignals, "radioTimeControl_OpenCloseSignals");
            this.radioTimeControl_OpenCloseSignals.Name = "radioTimeControl_OpenCloseSignals";
            this.radioTimeControl_OpenCloseSignals.CheckedChanged += new System.EventHandler(this.OnSignalTimeControlSelectionChanged);
            // 
            // radioTimeControl_Travel
            // 
            resources.ApplyResources(this.radioTimeControl_Travel, "radioTimeControl_Travel");
            this.radioTimeControl_Travel.Checked = true;
            this.radioTimeControl_Travel.Name = "radioTimeControl_Travel";
            this.radioTimeControl_Travel.TabStop = true;
            this.radioTimeControl_Travel.CheckedChanged += new System.EventHandler(this.OnSignalTimeControlSelectionChanged);
            // 
            // transparentLinedLabel3
            // 
            this.transparentLinedLabel3.LineColor = System.Drawing.Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel3.LineShadowColor = System.Drawing.Color.FromArgb(58, 137, 201);
            resources.ApplyResources(this.transparentLinedLabel3, "transparentLinedLabel3");
            this.transparentLinedLabel3.Name = "transparentLinedLabel3";
            // 
            // transparentLinedLabel4
            // 
            this.transparentLinedLabel4.LineColor = System.Drawing.Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel4.LineShadowColor = System.Drawing.Color.FromArgb(58, 137, 201);
            resources.ApplyResources(this.transparentLinedLabel4, "transparentLinedLabel4");
            this.transparentLinedLabel4.Name = "transparentLinedLabel4";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkUseSTLXFunctions);
            this.panel1.Controls.Add(this.chkUseUserKeyOverruling);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // chkUseSTLXFunctions
            // 
            resources.ApplyResources(this.chkUseSTLXFunctions, "chkUseSTLXFunctions");
            this.chkUseSTLXFunctions.Name = "chkUseSTLXFunctions";
            // 
            // chkUseUserKeyOverruling
            // 
            resources.ApplyResources(this.chkUseUserKeyOverruling, "chkUseUserKeyOverruling");
            this.chkUseUserKeyOverruling.Name = "chkUseUserKeyOverruling";
            // 
            // transparentLinedLabel5
            // 
            this.transparentLinedLabel5.LineColor = System.Drawing.Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel5.LineShadowColor = System.Drawing.Color.FromArgb(58, 137, 201);
            resources.ApplyResources(this.transparentLinedLabel5, "transparentLinedLabel5");
            this.transparentLinedLabel5.Name = "transparentLinedLabel5";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkGroupVoltagesAndCurrents);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // chkGroupVoltagesAndCurrents
            // 
            resources.ApplyResources(this.chkGroupVoltagesAndCurrents, "chkGroupVoltagesAndCurrents");
            this.chkGroupVoltagesAndCurrents.Name = "chkGroupVoltagesAndCurrents";
            // 
            // ShortCircuitOC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ShortCircuitOC";
            this.Title = "Short Circuit OC / OCO";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSwitchingSequence.ResumeLayout(false);
            this.pnlSwitchingSequence.PerformLayout();
            this.pnlTimingEntries.ResumeLayout(false);
            this.pnlTimingEntries.PerformLayout();
            this.pnlTravelThresholdLevels.ResumeLayout(false);
            this.pnlTravelThresholdLevels.PerformLayout();
            this.pnlSignalTimeControlSelection.ResumeLayout(false);
            this.pnlSignalTimeControlSelection.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
