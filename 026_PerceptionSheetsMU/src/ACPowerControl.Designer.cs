namespace Perception.Sheets.MU
{
    partial class ACPowerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.grpBx_Current = new System.Windows.Forms.GroupBox();
            this.muCurrentRangeSelection = new Perception.Sheets.MU.muRangeSelection();
            this.pnl_CT_Information = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.numTimeCT3 = new Perception.Sheets.MU.muNumInput();
            this.numTimeCT1 = new Perception.Sheets.MU.muNumInput();
            this.numTimeCT2 = new Perception.Sheets.MU.muNumInput();
            this.muSel_CT = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_HBR = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_CurrentMethode = new Perception.Sheets.MU.muSelectionInput();
            this.rangeCurrent = new Perception.Sheets.MU.muRangeControl();
            this.grpBx_InputSignals = new System.Windows.Forms.GroupBox();
            this.chartHost = new System.Windows.Forms.Integration.ElementHost();
            this.inputSignalsGraph1 = new Perception.Sheets.MU.Controls.InputSignalsGraph();
            this.numPhi = new Perception.Sheets.MU.muNumInput();
            this.numAC_I_RMS_in = new Perception.Sheets.MU.muNumInput();
            this.numAC_U_RMS_in = new Perception.Sheets.MU.muNumInput();
            this.numf = new Perception.Sheets.MU.muNumInput();
            this.btn_ShowInputSignals = new System.Windows.Forms.Button();
            this.grpBx_Voltage = new System.Windows.Forms.GroupBox();
            this.muVoltageRangeSelection = new Perception.Sheets.MU.muRangeSelection();
            this.grpBx_VoltageSensor = new System.Windows.Forms.GroupBox();
            this.muSel_VoltageProbe = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_VoltageMethode = new Perception.Sheets.MU.muSelectionInput();
            this.rangeVoltage = new Perception.Sheets.MU.muRangeControl();
            this.grpBx_Modul = new System.Windows.Forms.GroupBox();
            this.muFc = new Perception.Sheets.MU.muNumInput();
            this.muSel_ACCard = new Perception.Sheets.MU.muSelectionInput();
            this.rdBtn_ThreePhases = new System.Windows.Forms.RadioButton();
            this.rdBtn_forOnePhase = new System.Windows.Forms.RadioButton();
            this.lbl_CalculateForXphases = new System.Windows.Forms.Label();
            this.lbl_AC_Power = new System.Windows.Forms.Label();
            this.tlTp_Range = new System.Windows.Forms.ToolTip(this.components);
            this.timer_AC_ProcessErrorCountDown = new System.Windows.Forms.Timer(this.components);
            this.timer_ProcessDone = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.timer_ACHighlightGroupBox = new System.Windows.Forms.Timer(this.components);
            this.muCalculatePanel1 = new Perception.Sheets.MU.muCalculatePanel();
            this.temperatureControl1 = new Perception.Sheets.MU.TemperatureControl();
            this.grpBx_Current.SuspendLayout();
            this.pnl_CT_Information.SuspendLayout();
            this.grpBx_InputSignals.SuspendLayout();
            this.grpBx_Voltage.SuspendLayout();
            this.grpBx_Modul.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBx_Current
            // 
            this.grpBx_Current.Controls.Add(this.muCurrentRangeSelection);
            this.grpBx_Current.Controls.Add(this.pnl_CT_Information);
            this.grpBx_Current.Controls.Add(this.muSel_CT);
            this.grpBx_Current.Controls.Add(this.muSel_HBR);
            this.grpBx_Current.Controls.Add(this.muSel_CurrentMethode);
            this.grpBx_Current.Controls.Add(this.rangeCurrent);
            this.grpBx_Current.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBx_Current.Location = new System.Drawing.Point(278, 3);
            this.grpBx_Current.Name = "grpBx_Current";
            this.grpBx_Current.Size = new System.Drawing.Size(269, 313);
            this.grpBx_Current.TabIndex = 1;
            this.grpBx_Current.TabStop = false;
            this.grpBx_Current.Text = "Current";
            // 
            // muCurrentRangeSelection
            // 
            this.muCurrentRangeSelection.Location = new System.Drawing.Point(7, 46);
            this.muCurrentRangeSelection.Name = "muCurrentRangeSelection";
            this.muCurrentRangeSelection.Size = new System.Drawing.Size(167, 39);
            this.muCurrentRangeSelection.TabIndex = 1;
            this.muCurrentRangeSelection.SelectionChanged += new System.EventHandler(this.SelectCurrentRange_CheckedChanged);
            // 
            // pnl_CT_Information
            // 
            this.pnl_CT_Information.Controls.Add(this.label1);
            this.pnl_CT_Information.Controls.Add(this.numTimeCT3);
            this.pnl_CT_Information.Controls.Add(this.numTimeCT1);
            this.pnl_CT_Information.Controls.Add(this.numTimeCT2);
            this.pnl_CT_Information.Location = new System.Drawing.Point(7, 192);
            this.pnl_CT_Information.Name = "pnl_CT_Information";
            this.pnl_CT_Information.Size = new System.Drawing.Size(188, 110);
            this.pnl_CT_Information.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(165, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Elapsed time since last calibration";
            // 
            // numTimeCT3
            // 
            this.numTimeCT3.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numTimeCT3.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numTimeCT3.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numTimeCT3.DefaultValue = 12D;
            this.numTimeCT3.Delay = 1800;
            this.numTimeCT3.Left_OutputValue = 30;
            this.numTimeCT3.Location = new System.Drawing.Point(60, 84);
            this.numTimeCT3.Name = "numTimeCT3";
            this.numTimeCT3.Size = new System.Drawing.Size(107, 20);
            this.numTimeCT3.TabIndex = 3;
            this.numTimeCT3.ToolTip = "Enter the number of months elapsed since the last calibration for the CT used at t" +
    "he third phase";
            this.numTimeCT3.Unit = "Months";
            this.numTimeCT3.VariableName = "CT3:";
            this.numTimeCT3.Width_OutputValue = 25;
            this.numTimeCT3.onValueChanged += new System.EventHandler(this.numTimeCT1_onValueChanged);
            // 
            // numTimeCT1
            // 
            this.numTimeCT1.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numTimeCT1.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numTimeCT1.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numTimeCT1.DefaultValue = 12D;
            this.numTimeCT1.Delay = 1800;
            this.numTimeCT1.Left_OutputValue = 30;
            this.numTimeCT1.Location = new System.Drawing.Point(60, 32);
            this.numTimeCT1.Name = "numTimeCT1";
            this.numTimeCT1.Size = new System.Drawing.Size(107, 20);
            this.numTimeCT1.TabIndex = 1;
            this.numTimeCT1.ToolTip = "Enter the number of months elapsed since the last calibration for the CT used at t" +
    "he first phase";
            this.numTimeCT1.Unit = "Months";
            this.numTimeCT1.VariableName = "CT1:";
            this.numTimeCT1.Width_OutputValue = 25;
            this.numTimeCT1.onValueChanged += new System.EventHandler(this.numTimeCT1_onValueChanged);
            // 
            // numTimeCT2
            // 
            this.numTimeCT2.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numTimeCT2.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numTimeCT2.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numTimeCT2.DefaultValue = 12D;
            this.numTimeCT2.Delay = 1800;
            this.numTimeCT2.Left_OutputValue = 30;
            this.numTimeCT2.Location = new System.Drawing.Point(60, 58);
            this.numTimeCT2.Name = "numTimeCT2";
            this.numTimeCT2.Size = new System.Drawing.Size(107, 20);
            this.numTimeCT2.TabIndex = 2;
            this.numTimeCT2.ToolTip = "Enter the number of months elapsed since the last calibration for the CT used at t" +
    "he second phase";
            this.numTimeCT2.Unit = "Months";
            this.numTimeCT2.VariableName = "CT2:";
            this.numTimeCT2.Width_OutputValue = 25;
            this.numTimeCT2.onValueChanged += new System.EventHandler(this.numTimeCT1_onValueChanged);
            // 
            // muSel_CT
            // 
            this.muSel_CT.EnableQuestionmarkButton = false;
            this.muSel_CT.Location = new System.Drawing.Point(7, 165);
            this.muSel_CT.Name = "muSel_CT";
            this.muSel_CT.SelectedIndex = -1;
            this.muSel_CT.SelectedItem = null;
            this.muSel_CT.Size = new System.Drawing.Size(189, 21);
            this.muSel_CT.TabIndex = 4;
            this.muSel_CT.ToolTip = "Select the AC current CT (current transducer)";
            this.muSel_CT.VariableName = "&CT:";
            this.muSel_CT.SelectedItemChanged += new System.EventHandler(this.muSel_CT_SelectedItemChanged);
            this.muSel_CT.VisibleChanged += new System.EventHandler(this.muSel_CT_VisibleChanged);
            // 
            // muSel_HBR
            // 
            this.muSel_HBR.EnableQuestionmarkButton = false;
            this.muSel_HBR.Location = new System.Drawing.Point(7, 138);
            this.muSel_HBR.Name = "muSel_HBR";
            this.muSel_HBR.SelectedIndex = -1;
            this.muSel_HBR.SelectedItem = null;
            this.muSel_HBR.Size = new System.Drawing.Size(189, 21);
            this.muSel_HBR.TabIndex = 3;
            this.muSel_HBR.ToolTip = "Select the AC current burden resistor";
            this.muSel_HBR.VariableName = "&HBR:";
            this.muSel_HBR.SelectedItemChanged += new System.EventHandler(this.muSel_HBR_SelectedItemChanged);
            this.muSel_HBR.OnReset += new System.EventHandler(this.muSel_HBR_OnReset);
            this.muSel_HBR.VisibleChanged += new System.EventHandler(this.muSel_HBR_VisibleChanged);
            // 
            // muSel_CurrentMethode
            // 
            this.muSel_CurrentMethode.EnableQuestionmarkButton = false;
            this.muSel_CurrentMethode.Location = new System.Drawing.Point(7, 19);
            this.muSel_CurrentMethode.Name = "muSel_CurrentMethode";
            this.muSel_CurrentMethode.SelectedIndex = -1;
            this.muSel_CurrentMethode.SelectedItem = null;
            this.muSel_CurrentMethode.ShowQuestionmarkButton = false;
            this.muSel_CurrentMethode.Size = new System.Drawing.Size(189, 21);
            this.muSel_CurrentMethode.TabIndex = 0;
            this.muSel_CurrentMethode.ToolTip = "Select the method used to measure the AC current input";
            this.muSel_CurrentMethode.VariableName = "&Method:";
            this.muSel_CurrentMethode.SelectedItemChanged += new System.EventHandler(this.muSel_CurrentMethode_SelectedItemChanged);
            // 
            // rangeCurrent
            // 
            this.rangeCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rangeCurrent.FactorBurden = 1D;
            this.rangeCurrent.FactorCT = 1D;
            this.rangeCurrent.Left_OutputValue = 64;
            this.rangeCurrent.Location = new System.Drawing.Point(7, 90);
            this.rangeCurrent.Margin = new System.Windows.Forms.Padding(0);
            this.rangeCurrent.MinimumSize = new System.Drawing.Size(174, 0);
            this.rangeCurrent.Name = "rangeCurrent";
            this.rangeCurrent.RangeForeColor = System.Drawing.Color.Red;
            this.rangeCurrent.SelectedIndex = -1;
            this.rangeCurrent.SelectedItem = null;
            this.rangeCurrent.SelectedSensor = null;
            this.rangeCurrent.Size = new System.Drawing.Size(255, 43);
            this.rangeCurrent.TabIndex = 2;
            this.rangeCurrent.ToolTip = "The used range of the AC current channel";
            this.rangeCurrent.ToolTipPrimary = "The primary range resulting from a combination of selected sensors";
            this.rangeCurrent.ToolTipSecondary = "The range at the input of the card";
            this.rangeCurrent.Units = "";
            this.rangeCurrent.Width_OutputValue = 103;
            this.rangeCurrent.OnValueChanged += new System.EventHandler(this.rangeCurrent_OnValueChanged);
            // 
            // grpBx_InputSignals
            // 
            this.grpBx_InputSignals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBx_InputSignals.Controls.Add(this.chartHost);
            this.grpBx_InputSignals.Controls.Add(this.numPhi);
            this.grpBx_InputSignals.Controls.Add(this.numAC_I_RMS_in);
            this.grpBx_InputSignals.Controls.Add(this.numAC_U_RMS_in);
            this.grpBx_InputSignals.Controls.Add(this.numf);
            this.grpBx_InputSignals.Controls.Add(this.btn_ShowInputSignals);
            this.grpBx_InputSignals.Location = new System.Drawing.Point(7, 489);
            this.grpBx_InputSignals.Name = "grpBx_InputSignals";
            this.grpBx_InputSignals.Size = new System.Drawing.Size(544, 160);
            this.grpBx_InputSignals.TabIndex = 4;
            this.grpBx_InputSignals.TabStop = false;
            this.grpBx_InputSignals.Text = "Input Signals";
            // 
            // chartHost
            // 
            this.chartHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.chartHost.Location = new System.Drawing.Point(181, 13);
            this.chartHost.Name = "chartHost";
            this.chartHost.Size = new System.Drawing.Size(357, 141);
            this.chartHost.TabIndex = 6;
            this.chartHost.Text = "chartHost";
            this.chartHost.Visible = false;
            this.chartHost.VisibleChanged += new System.EventHandler(this.OnChartVisibleChanged);
            this.chartHost.Child = this.inputSignalsGraph1;
            // 
            // numPhi
            // 
            this.numPhi.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numPhi.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numPhi.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numPhi.DefaultValue = 0D;
            this.numPhi.Delay = 1800;
            this.numPhi.Location = new System.Drawing.Point(6, 97);
            this.numPhi.Name = "numPhi";
            this.numPhi.Size = new System.Drawing.Size(177, 20);
            this.numPhi.TabIndex = 3;
            this.numPhi.ToolTip = "Enter the phase shift in degrees between the AC voltage and current signals";
            this.numPhi.Unit = "°";
            this.numPhi.VariableName = "phi:";
            this.numPhi.Width_OutputValue = 70;
            this.numPhi.onValueChanged += new System.EventHandler(this.numPhi_onValueChanged);
            // 
            // numAC_I_RMS_in
            // 
            this.numAC_I_RMS_in.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numAC_I_RMS_in.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numAC_I_RMS_in.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numAC_I_RMS_in.DefaultValue = 180D;
            this.numAC_I_RMS_in.Delay = 1800;
            this.numAC_I_RMS_in.Location = new System.Drawing.Point(6, 45);
            this.numAC_I_RMS_in.Name = "numAC_I_RMS_in";
            this.numAC_I_RMS_in.Size = new System.Drawing.Size(176, 20);
            this.numAC_I_RMS_in.TabIndex = 1;
            this.numAC_I_RMS_in.ToolTip = "Enter the RMS value of the AC operating current";
            this.numAC_I_RMS_in.Unit = "A";
            this.numAC_I_RMS_in.VariableName = "I_RMS:";
            this.numAC_I_RMS_in.Width_OutputValue = 70;
            this.numAC_I_RMS_in.onValueChanged += new System.EventHandler(this.numAC_I_RMS_in_onValueChanged);
            this.numAC_I_RMS_in.onGetDefaultValue += new Perception.Sheets.MU.muNumInput.GetDefaultValueEventHandler(this.numAC_I_RMS_in_onGetDefaultValue);
            // 
            // numAC_U_RMS_in
            // 
            this.numAC_U_RMS_in.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numAC_U_RMS_in.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numAC_U_RMS_in.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numAC_U_RMS_in.DefaultValue = 400D;
            this.numAC_U_RMS_in.Delay = 1800;
            this.numAC_U_RMS_in.Location = new System.Drawing.Point(6, 19);
            this.numAC_U_RMS_in.Name = "numAC_U_RMS_in";
            this.numAC_U_RMS_in.Size = new System.Drawing.Size(176, 20);
            this.numAC_U_RMS_in.TabIndex = 0;
            this.numAC_U_RMS_in.ToolTip = "Enter the RMS value of the AC operating voltage";
            this.numAC_U_RMS_in.Unit = "V";
            this.numAC_U_RMS_in.VariableName = "U_RMS:";
            this.numAC_U_RMS_in.Width_OutputValue = 70;
            this.numAC_U_RMS_in.onValueChanged += new System.EventHandler(this.numAC_U_RMS_in_onValueChanged);
            this.numAC_U_RMS_in.onGetDefaultValue += new Perception.Sheets.MU.muNumInput.GetDefaultValueEventHandler(this.numAC_U_RMS_in_onGetDefaultValue);
            // 
            // numf
            // 
            this.numf.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numf.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numf.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numf.DefaultValue = 50D;
            this.numf.Delay = 1800;
            this.numf.Location = new System.Drawing.Point(6, 71);
            this.numf.Name = "numf";
            this.numf.Size = new System.Drawing.Size(177, 20);
            this.numf.TabIndex = 2;
            this.numf.ToolTip  = "Enter the frequency of the AC input signals";

            this.numf.Unit = "Hz";
            this.numf.VariableName = "f:";
            this.numf.Width_OutputValue = 70;
            this.numf.onValueChanged += new System.EventHandler(this.numf_onValueChanged);
            // 
            // btn_ShowInputSignals
            // 
            this.btn_ShowInputSignals.Location = new System.Drawing.Point(9, 127);
            this.btn_ShowInputSignals.Name = "btn_ShowInputSignals";
            this.btn_ShowInputSignals.Size = new System.Drawing.Size(166, 23);
            this.btn_ShowInputSignals.TabIndex = 5;
            this.btn_ShowInputSignals.Text = "Draw &graph";
            this.btn_ShowInputSignals.UseVisualStyleBackColor = true;
            this.btn_ShowInputSignals.Click += new System.EventHandler(this.btn_ShowInputSignals_Click);
            // 
            // grpBx_Voltage
            // 
            this.grpBx_Voltage.Controls.Add(this.muVoltageRangeSelection);
            this.grpBx_Voltage.Controls.Add(this.grpBx_VoltageSensor);
            this.grpBx_Voltage.Controls.Add(this.muSel_VoltageProbe);
            this.grpBx_Voltage.Controls.Add(this.muSel_VoltageMethode);
            this.grpBx_Voltage.Controls.Add(this.rangeVoltage);
            this.grpBx_Voltage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBx_Voltage.Location = new System.Drawing.Point(3, 3);
            this.grpBx_Voltage.Name = "grpBx_Voltage";
            this.grpBx_Voltage.Size = new System.Drawing.Size(269, 313);
            this.grpBx_Voltage.TabIndex = 0;
            this.grpBx_Voltage.TabStop = false;
            this.grpBx_Voltage.Text = "Voltage";
            // 
            // muVoltageRangeSelection
            // 
            this.muVoltageRangeSelection.Location = new System.Drawing.Point(7, 46);
            this.muVoltageRangeSelection.Name = "muVoltageRangeSelection";
            this.muVoltageRangeSelection.Size = new System.Drawing.Size(167, 39);
            this.muVoltageRangeSelection.TabIndex = 1;
            this.muVoltageRangeSelection.SelectionChanged += new System.EventHandler(this.SelectVoltageRange_CheckedChanged);
            // 
            // grpBx_VoltageSensor
            // 
            this.grpBx_VoltageSensor.Location = new System.Drawing.Point(79, 196);
            this.grpBx_VoltageSensor.Name = "grpBx_VoltageSensor";
            this.grpBx_VoltageSensor.Size = new System.Drawing.Size(112, 64);
            this.grpBx_VoltageSensor.TabIndex = 4;
            this.grpBx_VoltageSensor.TabStop = false;
            this.grpBx_VoltageSensor.Text = "Probe settings";
            this.grpBx_VoltageSensor.Visible = false;
            this.grpBx_VoltageSensor.VisibleChanged += new System.EventHandler(this.grpBx_VoltageSensor_VisibleChanged);
            // 
            // muSel_VoltageProbe
            // 
            this.muSel_VoltageProbe.EnableQuestionmarkButton = false;
            this.muSel_VoltageProbe.Location = new System.Drawing.Point(7, 138);
            this.muSel_VoltageProbe.Name = "muSel_VoltageProbe";
            this.muSel_VoltageProbe.SelectedIndex = -1;
            this.muSel_VoltageProbe.SelectedItem = null;
            this.muSel_VoltageProbe.Size = new System.Drawing.Size(189, 21);
            this.muSel_VoltageProbe.TabIndex = 3;
            this.muSel_VoltageProbe.ToolTip = "Select the AC voltage probe";
            this.muSel_VoltageProbe.VariableName = "&Probe:";
            this.muSel_VoltageProbe.SelectedItemChanged += new System.EventHandler(this.muSel_VoltageProbe_SelectedItemChanged);
            this.muSel_VoltageProbe.VisibleChanged += new System.EventHandler(this.muSel_VoltageProbe_VisibleChanged);
            // 
            // muSel_VoltageMethode
            // 
            this.muSel_VoltageMethode.EnableQuestionmarkButton = false;
            this.muSel_VoltageMethode.Location = new System.Drawing.Point(7, 19);
            this.muSel_VoltageMethode.Name = "muSel_VoltageMethode";
            this.muSel_VoltageMethode.SelectedIndex = -1;
            this.muSel_VoltageMethode.SelectedItem = null;
            this.muSel_VoltageMethode.ShowQuestionmarkButton = false;
            this.muSel_VoltageMethode.Size = new System.Drawing.Size(189, 21);
            this.muSel_VoltageMethode.TabIndex = 0;
            this.muSel_VoltageMethode.ToolTip = "Select the method used to measure the AC voltage input";
            this.muSel_VoltageMethode.VariableName = "&Method:";
            this.muSel_VoltageMethode.SelectedItemChanged += new System.EventHandler(this.muSel_VoltageMethode_SelectedItemChanged);
            this.muSel_VoltageMethode.OnReset += new System.EventHandler(this.muSel_VoltageMethode_OnReset);
            // 
            // rangeVoltage
            // 
            this.rangeVoltage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rangeVoltage.FactorBurden = 1D;
            this.rangeVoltage.FactorCT = 1D;
            this.rangeVoltage.Left_OutputValue = 64;
            this.rangeVoltage.Location = new System.Drawing.Point(7, 90);
            this.rangeVoltage.Margin = new System.Windows.Forms.Padding(0);
            this.rangeVoltage.MinimumSize = new System.Drawing.Size(174, 0);
            this.rangeVoltage.Name = "rangeVoltage";
            this.rangeVoltage.RangeForeColor = System.Drawing.Color.Red;
            this.rangeVoltage.SelectedIndex = -1;
            this.rangeVoltage.SelectedItem = null;
            this.rangeVoltage.SelectedSensor = null;
            this.rangeVoltage.Size = new System.Drawing.Size(255, 43);
            this.rangeVoltage.TabIndex = 2;
            this.rangeVoltage.ToolTip = "The used range of the AC voltage channel";
            this.rangeVoltage.ToolTipPrimary = "The range at the input of the devider";
            this.rangeVoltage.ToolTipSecondary = "The range at the input of the card";
            this.rangeVoltage.Units = "";
            this.rangeVoltage.Width_OutputValue = 103;
            this.rangeVoltage.OnValueChanged += new System.EventHandler(this.rangeVoltage_OnValueChanged);
            // 
            // grpBx_Modul
            // 
            this.grpBx_Modul.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBx_Modul.Controls.Add(this.muFc);
            this.grpBx_Modul.Controls.Add(this.muSel_ACCard);
            this.grpBx_Modul.Controls.Add(this.rdBtn_ThreePhases);
            this.grpBx_Modul.Controls.Add(this.rdBtn_forOnePhase);
            this.grpBx_Modul.Controls.Add(this.lbl_CalculateForXphases);
            this.grpBx_Modul.Location = new System.Drawing.Point(7, 25);
            this.grpBx_Modul.Name = "grpBx_Modul";
            this.grpBx_Modul.Size = new System.Drawing.Size(544, 101);
            this.grpBx_Modul.TabIndex = 1;
            this.grpBx_Modul.TabStop = false;
            this.grpBx_Modul.Text = "Used Aquisition Card";
            // 
            // muFc
            // 
            this.muFc.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.muFc.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.muFc.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.muFc.DefaultValue = 500000D;
            this.muFc.Delay = 1800;
            this.muFc.DoubleValue = 500000D;
            this.muFc.Left_OutputValue = 129;
            this.muFc.Location = new System.Drawing.Point(6, 73);
            this.muFc.Name = "muFc";
            this.muFc.Size = new System.Drawing.Size(233, 20);
            this.muFc.TabIndex = 5;
            this.muFc.ToolTip = "Enter the cutoff frequency of the used card, use 500kHz in case of a wideband filt" +
    "er";
            this.tlTp_Range.SetToolTip(this.muFc, "Filter cut-off frequency ");
            this.muFc.Unit = "Hz";
            this.muFc.VariableName = "Measurement bandwidth:";
            this.muFc.Width_OutputValue = 40;
            this.muFc.onValueChanged += new System.EventHandler(this.muFc_onValueChanged);
            // 
            // muSel_ACCard
            // 
            this.muSel_ACCard.DisplayMember = "Name";
            this.muSel_ACCard.EnableQuestionmarkButton = false;
            this.muSel_ACCard.Location = new System.Drawing.Point(8, 19);
            this.muSel_ACCard.Name = "muSel_ACCard";
            this.muSel_ACCard.SelectedIndex = -1;
            this.muSel_ACCard.SelectedItem = null;
            this.muSel_ACCard.Size = new System.Drawing.Size(189, 21);
            this.muSel_ACCard.TabIndex = 0;
            this.muSel_ACCard.ToolTip = "Select the type of acquisition card";
            this.muSel_ACCard.VariableName = "&Card:";
            this.muSel_ACCard.SelectedItemChanged += new System.EventHandler(this.muSel_ACCard_SelectedItemChanged);
            this.muSel_ACCard.OnReset += new System.EventHandler(this.muSel_ACCard_OnReset);
            // 
            // rdBtn_ThreePhases
            // 
            this.rdBtn_ThreePhases.AutoSize = true;
            this.rdBtn_ThreePhases.Location = new System.Drawing.Point(182, 50);
            this.rdBtn_ThreePhases.Name = "rdBtn_ThreePhases";
            this.rdBtn_ThreePhases.Size = new System.Drawing.Size(90, 17);
            this.rdBtn_ThreePhases.TabIndex = 4;
            this.rdBtn_ThreePhases.Text = "Three phases";
            this.rdBtn_ThreePhases.UseVisualStyleBackColor = true;
            // 
            // rdBtn_forOnePhase
            // 
            this.rdBtn_forOnePhase.AutoSize = true;
            this.rdBtn_forOnePhase.Checked = true;
            this.rdBtn_forOnePhase.Location = new System.Drawing.Point(72, 50);
            this.rdBtn_forOnePhase.Name = "rdBtn_forOnePhase";
            this.rdBtn_forOnePhase.Size = new System.Drawing.Size(86, 17);
            this.rdBtn_forOnePhase.TabIndex = 2;
            this.rdBtn_forOnePhase.TabStop = true;
            this.rdBtn_forOnePhase.Text = "Single phase";
            this.rdBtn_forOnePhase.UseVisualStyleBackColor = true;
            this.rdBtn_forOnePhase.CheckedChanged += new System.EventHandler(this.PhaseSelectionChanged);
            // 
            // lbl_CalculateForXphases
            // 
            this.lbl_CalculateForXphases.AutoSize = true;
            this.lbl_CalculateForXphases.Location = new System.Drawing.Point(7, 52);
            this.lbl_CalculateForXphases.Name = "lbl_CalculateForXphases";
            this.lbl_CalculateForXphases.Size = new System.Drawing.Size(54, 13);
            this.lbl_CalculateForXphases.TabIndex = 1;
            this.lbl_CalculateForXphases.Text = "Calculate:";
            // 
            // lbl_AC_Power
            // 
            this.lbl_AC_Power.BackColor = System.Drawing.Color.Transparent;
            this.lbl_AC_Power.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbl_AC_Power.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_AC_Power.Location = new System.Drawing.Point(0, 0);
            this.lbl_AC_Power.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_AC_Power.Name = "lbl_AC_Power";
            this.lbl_AC_Power.Size = new System.Drawing.Size(559, 22);
            this.lbl_AC_Power.TabIndex = 0;
            this.lbl_AC_Power.Text = "AC Power";
            this.lbl_AC_Power.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timer_AC_ProcessErrorCountDown
            // 
            this.timer_AC_ProcessErrorCountDown.Tick += new System.EventHandler(this.timer_AC_ProcessErrorCountDown_Tick);
            // 
            // timer_ProcessDone
            // 
            this.timer_ProcessDone.Interval = 2500;
            this.timer_ProcessDone.Tick += new System.EventHandler(this.timer_ProcessDone_Tick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpBx_Current, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpBx_Voltage, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 132);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 86.83385F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(550, 319);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // timer_ACHighlightGroupBox
            // 
            this.timer_ACHighlightGroupBox.Interval = 3000;
            this.timer_ACHighlightGroupBox.Tick += new System.EventHandler(this.timer_ACHighlightGroupBox_Tick);
            // 
            // muCalculatePanel1
            // 
            this.muCalculatePanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.muCalculatePanel1.CalculationType = Perception.Sheets.MU.CalculationType.AC;
            this.muCalculatePanel1.Location = new System.Drawing.Point(7, 655);
            this.muCalculatePanel1.Name = "muCalculatePanel1";
            this.muCalculatePanel1.Size = new System.Drawing.Size(544, 208);
            this.muCalculatePanel1.TabIndex = 5;
            this.muCalculatePanel1.OnCalculationRequest += new System.EventHandler(this.muCalculatePanel1_OnCalculationRequest);
            // 
            // temperatureControl1
            // 
            this.temperatureControl1.LabelEntry = "Ambient:";
            this.temperatureControl1.Location = new System.Drawing.Point(9, 457);
            this.temperatureControl1.MaximumTemperatureValue = 200D;
            this.temperatureControl1.MinimumTemperaturValue = -273.15D;
            this.temperatureControl1.Name = "temperatureControl1";
            this.temperatureControl1.Size = new System.Drawing.Size(188, 26);
            this.temperatureControl1.TabIndex = 3;
            this.temperatureControl1.TemperatureForeColor = System.Drawing.SystemColors.ControlText;
            this.temperatureControl1.TemperatureFrom = 20D;
            this.temperatureControl1.TemperatureTo = 30D;
            this.temperatureControl1.ToolTip = "Enter the ambient temperature interval";
            this.temperatureControl1.onValueChanged += new System.EventHandler(this.temperatureControl1_onValueChanged);
            // 
            // ACPowerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.muCalculatePanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.temperatureControl1);
            this.Controls.Add(this.grpBx_InputSignals);
            this.Controls.Add(this.lbl_AC_Power);
            this.Controls.Add(this.grpBx_Modul);
            this.Name = "ACPowerControl";
            this.Size = new System.Drawing.Size(559, 866);
            this.Load += new System.EventHandler(this.Main_Load);
            this.grpBx_Current.ResumeLayout(false);
            this.pnl_CT_Information.ResumeLayout(false);
            this.pnl_CT_Information.PerformLayout();
            this.grpBx_InputSignals.ResumeLayout(false);
            this.grpBx_Voltage.ResumeLayout(false);
            this.grpBx_Modul.ResumeLayout(false);
            this.grpBx_Modul.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        private System.Windows.Forms.GroupBox grpBx_Current;
        private System.Windows.Forms.GroupBox grpBx_InputSignals;
        private Perception.Sheets.MU.TemperatureControl temperatureControl1;
        private System.Windows.Forms.Button btn_ShowInputSignals;
        private System.Windows.Forms.GroupBox grpBx_Voltage;
        private System.Windows.Forms.GroupBox grpBx_Modul;
        private System.Windows.Forms.RadioButton rdBtn_ThreePhases;
        private System.Windows.Forms.RadioButton rdBtn_forOnePhase;
        private System.Windows.Forms.Label lbl_CalculateForXphases;
        private System.Windows.Forms.Label lbl_AC_Power;
        private Perception.Sheets.MU.muRangeControl rangeVoltage;
        private Perception.Sheets.MU.muRangeControl rangeCurrent;
        private System.Windows.Forms.GroupBox grpBx_VoltageSensor;
        private System.Windows.Forms.ToolTip tlTp_Range;
        private Perception.Sheets.MU.muCalculatePanel muCalculatePanel1;
        private System.Windows.Forms.Timer timer_AC_ProcessErrorCountDown;
        private System.Windows.Forms.Timer timer_ProcessDone;
        private Perception.Sheets.MU.muSelectionInput muSel_ACCard;
        private Perception.Sheets.MU.muSelectionInput muSel_VoltageMethode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Perception.Sheets.MU.muSelectionInput muSel_CurrentMethode;
        private System.Windows.Forms.Timer timer_ACHighlightGroupBox;
        private Perception.Sheets.MU.muNumInput numPhi;
        private Perception.Sheets.MU.muNumInput numAC_I_RMS_in;
        private Perception.Sheets.MU.muNumInput numAC_U_RMS_in;
        private Perception.Sheets.MU.muNumInput numf;
        private System.Windows.Forms.Integration.ElementHost chartHost;
        private Perception.Sheets.MU.Controls.InputSignalsGraph inputSignalsGraph1;
        private Perception.Sheets.MU.muSelectionInput muSel_CT;
        private Perception.Sheets.MU.muSelectionInput muSel_HBR;
        private Perception.Sheets.MU.muNumInput muFc;
        private System.Windows.Forms.Panel pnl_CT_Information;
        private System.Windows.Forms.Label label1;
        private Perception.Sheets.MU.muNumInput numTimeCT3;
        private Perception.Sheets.MU.muNumInput numTimeCT1;
        private Perception.Sheets.MU.muNumInput numTimeCT2;
        private Perception.Sheets.MU.muSelectionInput muSel_VoltageProbe;
        private Perception.Sheets.MU.muRangeSelection muCurrentRangeSelection;
        private Perception.Sheets.MU.muRangeSelection muVoltageRangeSelection;
    }
}
