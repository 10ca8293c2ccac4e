namespace Perception.Sheets.MU
{
    partial class MechanicalPowerControl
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
            this.lbl_MechanicalPower = new System.Windows.Forms.Label();
            this.grpBx_Mech_UsedHardware = new System.Windows.Forms.GroupBox();
            this.num_t_meas_in = new Perception.Sheets.MU.muNumInput();
            this.muSel_Card = new Perception.Sheets.MU.muSelectionInput();
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor = new System.Windows.Forms.RadioButton();
            this.rdBttn_Mech_TorqueSensorWithSpeedOption = new System.Windows.Forms.RadioButton();
            this.grpBx_Mech_Torque = new System.Windows.Forms.GroupBox();
            this.muSelTorqueFrequency = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_TorqueMnom = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_TorqueSensor = new Perception.Sheets.MU.muSelectionInput();
            this.grpBx_Mech_TorqueRange = new System.Windows.Forms.GroupBox();
            this.numTorqueRangeMax = new Perception.Sheets.MU.muNumInput();
            this.numTorqueRangeMin = new Perception.Sheets.MU.muNumInput();
            this.grpBx_Mech_TorqueIrregularStress = new System.Windows.Forms.GroupBox();
            this.btnIrregularStress = new System.Windows.Forms.Button();
            this.muIrregularStressOutput1 = new Perception.Sheets.MU.muIrregularStressOutput();
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc = new System.Windows.Forms.RadioButton();
            this.rdBttn_Mech_TorqueIrregularStress_Default = new System.Windows.Forms.RadioButton();
            this.grpBx_Mech_Speed = new System.Windows.Forms.GroupBox();
            this.muSpeedControl1 = new Perception.Sheets.MU.muSpeedControl();
            this.muSel_SpeedOption = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_SpeedIncrements = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_SpeedMnom = new Perception.Sheets.MU.muSelectionInput();
            this.muSel_SpeedSensor = new Perception.Sheets.MU.muSelectionInput();
            this.grpBx_Mech_InputSignals = new System.Windows.Forms.GroupBox();
            this.num_n_in = new Perception.Sheets.MU.muNumInput();
            this.num_M_in = new Perception.Sheets.MU.muNumInput();
            this.timer_Mech_ProcessErrorCountDown = new System.Windows.Forms.Timer(this.components);
            this.tlTp_Range = new System.Windows.Forms.ToolTip(this.components);
            this.timer_Mech_ProcessDone = new System.Windows.Forms.Timer(this.components);
            this.timer_MechHighlightGroupBox = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.muCalculatePanel1 = new Perception.Sheets.MU.muCalculatePanel();
            this.temperatureControl1 = new Perception.Sheets.MU.TemperatureControl();
            this.grpBx_Mech_UsedHardware.SuspendLayout();
            this.grpBx_Mech_Torque.SuspendLayout();
            this.grpBx_Mech_TorqueRange.SuspendLayout();
            this.grpBx_Mech_TorqueIrregularStress.SuspendLayout();
            this.grpBx_Mech_Speed.SuspendLayout();
            this.grpBx_Mech_InputSignals.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_MechanicalPower
            // 
            this.lbl_MechanicalPower.BackColor = System.Drawing.Color.Transparent;
            this.lbl_MechanicalPower.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbl_MechanicalPower.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_MechanicalPower.Location = new System.Drawing.Point(0, 0);
            this.lbl_MechanicalPower.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_MechanicalPower.Name = "lbl_MechanicalPower";
            this.lbl_MechanicalPower.Size = new System.Drawing.Size(559, 22);
            this.lbl_MechanicalPower.TabIndex = 0;
            this.lbl_MechanicalPower.Text = "Mechanical Power";
            this.lbl_MechanicalPower.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // grpBx_Mech_UsedHardware
            // 
            this.grpBx_Mech_UsedHardware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBx_Mech_UsedHardware.Controls.Add(this.num_t_meas_in);
            this.grpBx_Mech_UsedHardware.Controls.Add(this.muSel_Card);
            this.grpBx_Mech_UsedHardware.Controls.Add(this.rdBttn_Mech_TorqueSensorPlusSpeedSensor);
            this.grpBx_Mech_UsedHardware.Controls.Add(this.rdBttn_Mech_TorqueSensorWithSpeedOption);
            this.grpBx_Mech_UsedHardware.Location = new System.Drawing.Point(7, 25);
            this.grpBx_Mech_UsedHardware.Name = "grpBx_Mech_UsedHardware";
            this.grpBx_Mech_UsedHardware.Size = new System.Drawing.Size(544, 101);
            this.grpBx_Mech_UsedHardware.TabIndex = 1;
            this.grpBx_Mech_UsedHardware.TabStop = false;
            this.grpBx_Mech_UsedHardware.Text = "Used Acquisition Card";
            // 
            // num_t_meas_in
            // 
            this.num_t_meas_in.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.num_t_meas_in.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.num_t_meas_in.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.num_t_meas_in.DefaultValue = 0.002D;
            this.num_t_meas_in.Delay = 1800;
            this.num_t_meas_in.Location = new System.Drawing.Point(9, 69);
            this.num_t_meas_in.Name = "num_t_meas_in";
            this.num_t_meas_in.Size = new System.Drawing.Size(170, 20);
            this.num_t_meas_in.TabIndex = 2;
            this.num_t_meas_in.ToolTip = "Measurement time (in seconds) selected for the acquisition card to determine the frequency of the sensor signal";
            this.num_t_meas_in.Unit = "s";
            this.num_t_meas_in.VariableName = "t measure:";
            this.num_t_meas_in.Width_OutputValue = 70;
            this.num_t_meas_in.onValueChanged += new System.EventHandler(this.num_t_meas_in_onValueChanged);
            // 
            // muSel_Card
            // 
            this.muSel_Card.DisplayMember = "Name";
            this.muSel_Card.EnableQuestionmarkButton = false;
            this.muSel_Card.Location = new System.Drawing.Point(8, 19);
            this.muSel_Card.Name = "muSel_Card";
            this.muSel_Card.SelectedIndex = -1;
            this.muSel_Card.SelectedItem = null;
            this.muSel_Card.Size = new System.Drawing.Size(189, 21);
            this.muSel_Card.TabIndex = 0;
            this.muSel_Card.ToolTip = "Select the type of acquisition card";
            this.muSel_Card.VariableName = "&Card:";
            this.muSel_Card.SelectedItemChanged += new System.EventHandler(this.muSelCardSelectedItemChanged);
            // 
            // rdBttn_Mech_TorqueSensorPlusSpeedSensor
            // 
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.AutoSize = true;
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.Location = new System.Drawing.Point(214, 46);
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.Name = "rdBttn_Mech_TorqueSensorPlusSpeedSensor";
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.Size = new System.Drawing.Size(174, 17);
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.TabIndex = 1;
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.Text = "Torque Sensor + Speed Sensor";
            this.tlTp_Range.SetToolTip(this.rdBttn_Mech_TorqueSensorPlusSpeedSensor, "Select this when there are separate sensors for torque and speed");
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.UseVisualStyleBackColor = true;
            this.rdBttn_Mech_TorqueSensorPlusSpeedSensor.Click += new System.EventHandler(this.rdBttn_Mech_SameSensor_CheckedChanged);
            // 
            // rdBttn_Mech_TorqueSensorWithSpeedOption
            // 
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.AutoSize = true;
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.Location = new System.Drawing.Point(9, 46);
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.Name = "rdBttn_Mech_TorqueSensorWithSpeedOption";
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.Size = new System.Drawing.Size(181, 17);
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.TabIndex = 0;
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.Text = "Torque Sensor with speed option";
            this.tlTp_Range.SetToolTip(this.rdBttn_Mech_TorqueSensorWithSpeedOption, "Select this when the torque sensor also measures the speed");
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.UseVisualStyleBackColor = true;
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.CheckedChanged += new System.EventHandler(this.rdBttn_Mech_TorqueSensorWithSpeedOption_CheckedChanged);
            this.rdBttn_Mech_TorqueSensorWithSpeedOption.Click += new System.EventHandler(this.rdBttn_Mech_SameSensor_CheckedChanged);
            // 
            // grpBx_Mech_Torque
            // 
            this.grpBx_Mech_Torque.Controls.Add(this.muSelTorqueFrequency);
            this.grpBx_Mech_Torque.Controls.Add(this.muSel_TorqueMnom);
            this.grpBx_Mech_Torque.Controls.Add(this.muSel_TorqueSensor);
            this.grpBx_Mech_Torque.Controls.Add(this.grpBx_Mech_TorqueRange);
            this.grpBx_Mech_Torque.Controls.Add(this.grpBx_Mech_TorqueIrregularStress);
            this.grpBx_Mech_Torque.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBx_Mech_Torque.Location = new System.Drawing.Point(3, 3);
            this.grpBx_Mech_Torque.Name = "grpBx_Mech_Torque";
            this.grpBx_Mech_Torque.Size = new System.Drawing.Size(269, 313);
            this.grpBx_Mech_Torque.TabIndex = 0;
            this.grpBx_Mech_Torque.TabStop = false;
            this.grpBx_Mech_Torque.Text = "Torque";
            // 
            // muSelTorqueFrequency
            // 
            this.muSelTorqueFrequency.EnableQuestionmarkButton = false;
            this.muSelTorqueFrequency.Location = new System.Drawing.Point(7, 168);
            this.muSelTorqueFrequency.Name = "muSelTorqueFrequency";
            this.muSelTorqueFrequency.SelectedIndex = -1;
            this.muSelTorqueFrequency.SelectedItem = null;
            this.muSelTorqueFrequency.ShowQuestionmarkButton = false;
            this.muSelTorqueFrequency.Size = new System.Drawing.Size(189, 21);
            this.muSelTorqueFrequency.TabIndex = 3;
            this.muSelTorqueFrequency.ToolTip = "Select the torque sensor zero-torque frequency";
            this.muSelTorqueFrequency.VariableName = "&Frequency:";
            this.muSelTorqueFrequency.SelectedItemChanged += new System.EventHandler(this.muSelTorqueFrequency_SelectedItemChanged);
            // 
            // muSel_TorqueMnom
            // 
            this.muSel_TorqueMnom.EnableQuestionmarkButton = false;
            this.muSel_TorqueMnom.Location = new System.Drawing.Point(7, 46);
            this.muSel_TorqueMnom.Name = "muSel_TorqueMnom";
            this.muSel_TorqueMnom.SelectedIndex = -1;
            this.muSel_TorqueMnom.SelectedItem = null;
            this.muSel_TorqueMnom.ShowQuestionmarkButton = false;
            this.muSel_TorqueMnom.Size = new System.Drawing.Size(189, 21);
            this.muSel_TorqueMnom.TabIndex = 1;
            this.muSel_TorqueMnom.ToolTip = "Select the used nominal torque value";
            this.muSel_TorqueMnom.VariableName = "&M_nom:";
            this.muSel_TorqueMnom.SelectedItemChanged += new System.EventHandler(this.muSel_TorqueMnom_SelectedItemChanged);
            // 
            // muSel_TorqueSensor
            // 
            this.muSel_TorqueSensor.DisplayMember = "Name";
            this.muSel_TorqueSensor.EnableQuestionmarkButton = false;
            this.muSel_TorqueSensor.Location = new System.Drawing.Point(7, 19);
            this.muSel_TorqueSensor.Name = "muSel_TorqueSensor";
            this.muSel_TorqueSensor.SelectedIndex = -1;
            this.muSel_TorqueSensor.SelectedItem = null;
            this.muSel_TorqueSensor.Size = new System.Drawing.Size(189, 21);
            this.muSel_TorqueSensor.TabIndex = 0;
            this.muSel_TorqueSensor.ToolTip = "Select the torque sensor";
            this.muSel_TorqueSensor.VariableName = "&Sensor:";
            this.muSel_TorqueSensor.SelectedItemChanged += new System.EventHandler(this.muSel_TorqueSensor_SelectedItemChanged);
            // 
            // grpBx_Mech_TorqueRange
            // 
            this.grpBx_Mech_TorqueRange.BackColor = System.Drawing.Color.Transparent;
            this.grpBx_Mech_TorqueRange.Controls.Add(this.numTorqueRangeMax);
            this.grpBx_Mech_TorqueRange.Controls.Add(this.numTorqueRangeMin);
            this.grpBx_Mech_TorqueRange.Location = new System.Drawing.Point(6, 83);
            this.grpBx_Mech_TorqueRange.Name = "grpBx_Mech_TorqueRange";
            this.grpBx_Mech_TorqueRange.Size = new System.Drawing.Size(179, 76);
            this.grpBx_Mech_TorqueRange.TabIndex = 2;
            this.grpBx_Mech_TorqueRange.TabStop = false;
            this.grpBx_Mech_TorqueRange.Text = "Working range";
            // 
            // numTorqueRangeMax
            // 
            this.numTorqueRangeMax.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numTorqueRangeMax.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numTorqueRangeMax.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numTorqueRangeMax.DefaultValue = 500D;
            this.numTorqueRangeMax.Delay = 1800;
            this.numTorqueRangeMax.Left_OutputValue = 55;
            this.numTorqueRangeMax.Location = new System.Drawing.Point(9, 45);
            this.numTorqueRangeMax.Name = "numTorqueRangeMax";
            this.numTorqueRangeMax.Size = new System.Drawing.Size(170, 20);
            this.numTorqueRangeMax.TabIndex = 1;
            this.numTorqueRangeMax.ToolTip = "Enter the maximum torque working range in Nm";
            this.numTorqueRangeMax.Unit = "Nm";
            this.numTorqueRangeMax.VariableName = "Max:";
            this.numTorqueRangeMax.Width_OutputValue = 70;
            this.numTorqueRangeMax.onValueChanged += new System.EventHandler(this.numTorqueRangeMax_onValueChanged);
            // 
            // numTorqueRangeMin
            // 
            this.numTorqueRangeMin.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.numTorqueRangeMin.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.numTorqueRangeMin.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.numTorqueRangeMin.DefaultValue = 0D;
            this.numTorqueRangeMin.Delay = 1800;
            this.numTorqueRangeMin.Left_OutputValue = 55;
            this.numTorqueRangeMin.Location = new System.Drawing.Point(9, 19);
            this.numTorqueRangeMin.Name = "numTorqueRangeMin";
            this.numTorqueRangeMin.Size = new System.Drawing.Size(170, 20);
            this.numTorqueRangeMin.TabIndex = 0;
            this.numTorqueRangeMin.ToolTip = "Enter the minimum torque working range in Nm";
            this.numTorqueRangeMin.Unit = "Nm";
            this.numTorqueRangeMin.VariableName = "Min:";
            this.numTorqueRangeMin.Width_OutputValue = 70;
            this.numTorqueRangeMin.onValueChanged += new System.EventHandler(this.numTorqueRangeMin_onValueChanged);
            // 
            // grpBx_Mech_TorqueIrregularStress
            // 
            this.grpBx_Mech_TorqueIrregularStress.BackColor = System.Drawing.Color.Transparent;
            this.grpBx_Mech_TorqueIrregularStress.Controls.Add(this.btnIrregularStress);
            this.grpBx_Mech_TorqueIrregularStress.Controls.Add(this.muIrregularStressOutput1);
            this.grpBx_Mech_TorqueIrregularStress.Controls.Add(this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc);
            this.grpBx_Mech_TorqueIrregularStress.Controls.Add(this.rdBttn_Mech_TorqueIrregularStress_Default);
            this.grpBx_Mech_TorqueIrregularStress.Location = new System.Drawing.Point(6, 199);
            this.grpBx_Mech_TorqueIrregularStress.Name = "grpBx_Mech_TorqueIrregularStress";
            this.grpBx_Mech_TorqueIrregularStress.Size = new System.Drawing.Size(178, 103);
            this.grpBx_Mech_TorqueIrregularStress.TabIndex = 4;
            this.grpBx_Mech_TorqueIrregularStress.TabStop = false;
            this.grpBx_Mech_TorqueIrregularStress.Text = "Influence of parasitic load:";
            // 
            // btnIrregularStress
            // 
            this.btnIrregularStress.Location = new System.Drawing.Point(134, 42);
            this.btnIrregularStress.Name = "btnIrregularStress";
            this.btnIrregularStress.Size = new System.Drawing.Size(31, 20);
            this.btnIrregularStress.TabIndex = 2;
            this.btnIrregularStress.Text = "...";
            this.tlTp_Range.SetToolTip(this.btnIrregularStress, "Enter detailed values for parasitic load calculations");
            this.btnIrregularStress.UseVisualStyleBackColor = true;
            this.btnIrregularStress.Click += new System.EventHandler(this.btnIrregularStress_Click);
            // 
            // muIrregularStressOutput1
            // 
            this.muIrregularStressOutput1.Location = new System.Drawing.Point(6, 70);
            this.muIrregularStressOutput1.Name = "muIrregularStressOutput1";
            this.muIrregularStressOutput1.RawValue = 0D;
            this.muIrregularStressOutput1.Size = new System.Drawing.Size(154, 22);
            this.muIrregularStressOutput1.TabIndex = 3;
            this.muIrregularStressOutput1.ToolTip = "";
            this.muIrregularStressOutput1.Unit = "%";
            this.muIrregularStressOutput1.VariableName = "Result:";
            // 
            // rdBttn_Mech_TorqueIrregularStress_AccurateCalc
            // 
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.AutoSize = true;
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Location = new System.Drawing.Point(7, 44);
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Name = "rdBttn_Mech_TorqueIrregularStress_AccurateCalc";
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Size = new System.Drawing.Size(118, 17);
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.TabIndex = 1;
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Text = "Detailed calculation";
            this.tlTp_Range.SetToolTip(this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc, "Select this option if there is specific parasitic information available");
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.UseVisualStyleBackColor = true;
            this.rdBttn_Mech_TorqueIrregularStress_AccurateCalc.CheckedChanged += new System.EventHandler(this.rdBttn_Mech_TorqueIrregularStress_Default_CheckedChanged);
            // 
            // rdBttn_Mech_TorqueIrregularStress_Default
            // 
            this.rdBttn_Mech_TorqueIrregularStress_Default.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rdBttn_Mech_TorqueIrregularStress_Default.AutoSize = true;
            this.rdBttn_Mech_TorqueIrregularStress_Default.Location = new System.Drawing.Point(7, 20);
            this.rdBttn_Mech_TorqueIrregularStress_Default.Name = "rdBttn_Mech_TorqueIrregularStress_Default";
            this.rdBttn_Mech_TorqueIrregularStress_Default.Size = new System.Drawing.Size(155, 17);
            this.rdBttn_Mech_TorqueIrregularStress_Default.TabIndex = 0;
            this.rdBttn_Mech_TorqueIrregularStress_Default.Text = "Approx. 10% of total budget";
            this.tlTp_Range.SetToolTip(this.rdBttn_Mech_TorqueIrregularStress_Default, "Select this option if there is no specific parasitic information available in this case 10% of the total budget will be used");
            this.rdBttn_Mech_TorqueIrregularStress_Default.UseVisualStyleBackColor = true;
            this.rdBttn_Mech_TorqueIrregularStress_Default.CheckedChanged += new System.EventHandler(this.rdBttn_Mech_TorqueIrregularStress_Default_CheckedChanged);
            // 
            // grpBx_Mech_Speed
            // 
            this.grpBx_Mech_Speed.Controls.Add(this.muSpeedControl1);
            this.grpBx_Mech_Speed.Controls.Add(this.muSel_SpeedOption);
            this.grpBx_Mech_Speed.Controls.Add(this.muSel_SpeedIncrements);
            this.grpBx_Mech_Speed.Controls.Add(this.muSel_SpeedMnom);
            this.grpBx_Mech_Speed.Controls.Add(this.muSel_SpeedSensor);
            this.grpBx_Mech_Speed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBx_Mech_Speed.Location = new System.Drawing.Point(278, 3);
            this.grpBx_Mech_Speed.Name = "grpBx_Mech_Speed";
            this.grpBx_Mech_Speed.Size = new System.Drawing.Size(269, 313);
            this.grpBx_Mech_Speed.TabIndex = 1;
            this.grpBx_Mech_Speed.TabStop = false;
            this.grpBx_Mech_Speed.Text = "Speed";
            // 
            // muSpeedControl1
            // 
            this.muSpeedControl1.Editable = false;
            this.muSpeedControl1.Label = "n_nom:";
            this.muSpeedControl1.LabelForeColor = System.Drawing.SystemColors.ControlText;
            this.muSpeedControl1.Location = new System.Drawing.Point(7, 128);
            this.muSpeedControl1.Name = "muSpeedControl1";
            this.muSpeedControl1.Size = new System.Drawing.Size(181, 21);
            this.muSpeedControl1.Speed = double.NaN;
            this.muSpeedControl1.TabIndex = 4;
            this.muSpeedControl1.ToolTip = "Nominal speed";
            this.muSpeedControl1.Units = "RPM";
            // 
            // muSel_SpeedOption
            // 
            this.muSel_SpeedOption.EnableQuestionmarkButton = false;
            this.muSel_SpeedOption.Left_OutputValue = 68;
            this.muSel_SpeedOption.Location = new System.Drawing.Point(7, 100);
            this.muSel_SpeedOption.Name = "muSel_SpeedOption";
            this.muSel_SpeedOption.SelectedIndex = -1;
            this.muSel_SpeedOption.SelectedItem = null;
            this.muSel_SpeedOption.ShowQuestionmarkButton = false;
            this.muSel_SpeedOption.Size = new System.Drawing.Size(193, 21);
            this.muSel_SpeedOption.TabIndex = 3;
            this.muSel_SpeedOption.ToolTip = "Select speed";
            this.muSel_SpeedOption.VariableName = "&Speed(M/H):";
            this.muSel_SpeedOption.SelectedItemChanged += new System.EventHandler(this.muSel_SpeedOption_SelectedItemChanged);
            // 
            // muSel_SpeedIncrements
            // 
            this.muSel_SpeedIncrements.EnableQuestionmarkButton = false;
            this.muSel_SpeedIncrements.Left_OutputValue = 68;
            this.muSel_SpeedIncrements.Location = new System.Drawing.Point(7, 73);
            this.muSel_SpeedIncrements.Name = "muSel_SpeedIncrements";
            this.muSel_SpeedIncrements.SelectedIndex = -1;
            this.muSel_SpeedIncrements.SelectedItem = null;
            this.muSel_SpeedIncrements.ShowQuestionmarkButton = false;
            this.muSel_SpeedIncrements.Size = new System.Drawing.Size(193, 21);
            this.muSel_SpeedIncrements.TabIndex = 2;
            this.muSel_SpeedIncrements.ToolTip = "Enter the number of pulses per revolution";
            this.muSel_SpeedIncrements.VariableName = "&Pulses/rev:";
            this.muSel_SpeedIncrements.SelectedItemChanged += new System.EventHandler(this.muSel_SpeedIncrements_SelectedItemChanged);
            // 
            // muSel_SpeedMnom
            // 
            this.muSel_SpeedMnom.EnableQuestionmarkButton = false;
            this.muSel_SpeedMnom.Left_OutputValue = 68;
            this.muSel_SpeedMnom.Location = new System.Drawing.Point(7, 46);
            this.muSel_SpeedMnom.Name = "muSel_SpeedMnom";
            this.muSel_SpeedMnom.SelectedIndex = -1;
            this.muSel_SpeedMnom.SelectedItem = null;
            this.muSel_SpeedMnom.ShowQuestionmarkButton = false;
            this.muSel_SpeedMnom.Size = new System.Drawing.Size(193, 21);
            this.muSel_SpeedMnom.TabIndex = 1;
            this.muSel_SpeedMnom.ToolTip = "";
            this.muSel_SpeedMnom.VariableName = "&M_nom:";
            this.muSel_SpeedMnom.SelectedItemChanged += new System.EventHandler(this.muSel_SpeedMnom_SelectedItemChanged);
            // 
            // muSel_SpeedSensor
            // 
            this.muSel_SpeedSensor.DisplayMember = "Name";
            this.muSel_SpeedSensor.EnableQuestionmarkButton = false;
            this.muSel_SpeedSensor.Left_OutputValue = 68;
            this.muSel_SpeedSensor.Location = new System.Drawing.Point(7, 19);
            this.muSel_SpeedSensor.Name = "muSel_SpeedSensor";
            this.muSel_SpeedSensor.SelectedIndex = -1;
            this.muSel_SpeedSensor.SelectedItem = null;
            this.muSel_SpeedSensor.Size = new System.Drawing.Size(193, 21);
            this.muSel_SpeedSensor.TabIndex = 0;
            this.muSel_SpeedSensor.ToolTip = "Select the speed sensor";
            this.muSel_SpeedSensor.VariableName = "&Sensor:";
            this.muSel_SpeedSensor.SelectedItemChanged += new System.EventHandler(this.muSel_SpeedSensor_SelectedItemChanged);
            // 
            // grpBx_Mech_InputSignals
            // 
            this.grpBx_Mech_InputSignals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBx_Mech_InputSignals.Controls.Add(this.num_n_in);
            this.grpBx_Mech_InputSignals.Controls.Add(this.num_M_in);
            this.grpBx_Mech_InputSignals.Location = new System.Drawing.Point(7, 489);
            this.grpBx_Mech_InputSignals.Name = "grpBx_Mech_InputSignals";
            this.grpBx_Mech_InputSignals.Size = new System.Drawing.Size(544, 160);
            this.grpBx_Mech_InputSignals.TabIndex = 4;
            this.grpBx_Mech_InputSignals.TabStop = false;
            this.grpBx_Mech_InputSignals.Text = "Input Signals";
            // 
            // num_n_in
            // 
            this.num_n_in.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.num_n_in.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.num_n_in.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.num_n_in.DefaultValue = 60D;
            this.num_n_in.Delay = 1800;
            this.num_n_in.Location = new System.Drawing.Point(6, 45);
            this.num_n_in.Name = "num_n_in";
            this.num_n_in.Size = new System.Drawing.Size(170, 20);
            this.num_n_in.TabIndex = 10;
            this.num_n_in.ToolTip = "The speed value in RPM at the operating point";
            this.num_n_in.Unit = "RPM";
            this.num_n_in.VariableName = "n:";
            this.num_n_in.Width_OutputValue = 70;
            this.num_n_in.onValueChanged += new System.EventHandler(this.num_n_in_onValueChanged);
            // 
            // num_M_in
            // 
            this.num_M_in.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
            this.num_M_in.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
            this.num_M_in.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
            this.num_M_in.DefaultValue = 400D;
            this.num_M_in.Delay = 1800;
            this.num_M_in.Location = new System.Drawing.Point(6, 19);
            this.num_M_in.Name = "num_M_in";
            this.num_M_in.Size = new System.Drawing.Size(170, 20);
            this.num_M_in.TabIndex = 9;
            this.num_M_in.ToolTip = "The torque value in Nm at the operating point";
            this.num_M_in.Unit = "Nm";
            this.num_M_in.VariableName = "M:";
            this.num_M_in.Width_OutputValue = 70;
            this.num_M_in.onValueChanged += new System.EventHandler(this.num_M_in_onValueChanged);
            // 
            // timer_Mech_ProcessErrorCountDown
            // 
            this.timer_Mech_ProcessErrorCountDown.Tick += new System.EventHandler(this.timer_Mech_ProcessErrorCountDown_Tick);
            // 
            // timer_Mech_ProcessDone
            // 
            this.timer_Mech_ProcessDone.Interval = 5000;
            this.timer_Mech_ProcessDone.Tick += new System.EventHandler(this.timer_Mech_ProcessDone_Tick);
            // 
            // timer_MechHighlightGroupBox
            // 
            this.timer_MechHighlightGroupBox.Interval = 3000;
            this.timer_MechHighlightGroupBox.Tick += new System.EventHandler(this.timer_MechHighlightGroupBox_Tick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpBx_Mech_Speed, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpBx_Mech_Torque, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 132);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(550, 319);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // muCalculatePanel1
            // 
            this.muCalculatePanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.muCalculatePanel1.CalculationType = Perception.Sheets.MU.CalculationType.Mechanical;
            this.muCalculatePanel1.Location = new System.Drawing.Point(7, 655);
            this.muCalculatePanel1.Name = "muCalculatePanel1";
            this.muCalculatePanel1.ShowDetailsButton = true;
            this.muCalculatePanel1.Size = new System.Drawing.Size(544, 208);
            this.muCalculatePanel1.TabIndex = 5;
            this.muCalculatePanel1.OnCalculationRequest += new System.EventHandler(this.muCalculatePanel1_OnCalculationRequest);
            this.muCalculatePanel1.OnShowDetails += new System.EventHandler(this.muCalculatePanel1_OnShowDetails);
            // 
            // temperatureControl1
            // 
            this.temperatureControl1.LabelEntry = "Ambient:";
            this.temperatureControl1.Location = new System.Drawing.Point(9, 457);
            this.temperatureControl1.MaximumTemperatureValue = 200D;
            this.temperatureControl1.MinimumTemperaturValue = -273.15D;
            this.temperatureControl1.Name = "temperatureControl1";
            this.temperatureControl1.Size = new System.Drawing.Size(189, 26);
            this.temperatureControl1.TabIndex = 3;
            this.temperatureControl1.TemperatureForeColor = System.Drawing.SystemColors.ControlText;
            this.temperatureControl1.TemperatureFrom = 20D;
            this.temperatureControl1.TemperatureTo = 30D;
            this.temperatureControl1.ToolTip = "Enter the ambient temperature interval";
            this.temperatureControl1.onValueChanged += new System.EventHandler(this.temperatureControl1_onValueChanged);
            // 
            // MechanicalPowerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.muCalculatePanel1);
            this.Controls.Add(this.grpBx_Mech_InputSignals);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.temperatureControl1);
            this.Controls.Add(this.grpBx_Mech_UsedHardware);
            this.Controls.Add(this.lbl_MechanicalPower);
            this.Name = "MechanicalPowerControl";
            this.Size = new System.Drawing.Size(559, 866);
            this.Load += new System.EventHandler(this.Main_Load);
            this.grpBx_Mech_UsedHardware.ResumeLayout(false);
            this.grpBx_Mech_UsedHardware.PerformLayout();
            this.grpBx_Mech_Torque.ResumeLayout(false);
            this.grpBx_Mech_TorqueRange.ResumeLayout(false);
            this.grpBx_Mech_TorqueIrregularStress.ResumeLayout(false);
            this.grpBx_Mech_TorqueIrregularStress.PerformLayout();
            this.grpBx_Mech_Speed.ResumeLayout(false);
            this.grpBx_Mech_InputSignals.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lbl_MechanicalPower;
        private System.Windows.Forms.GroupBox grpBx_Mech_UsedHardware;
        private System.Windows.Forms.RadioButton rdBttn_Mech_TorqueSensorPlusSpeedSensor;
        private System.Windows.Forms.RadioButton rdBttn_Mech_TorqueSensorWithSpeedOption;
        private System.Windows.Forms.GroupBox grpBx_Mech_Torque;
        private System.Windows.Forms.GroupBox grpBx_Mech_TorqueRange;
        private System.Windows.Forms.GroupBox grpBx_Mech_TorqueIrregularStress;
        private System.Windows.Forms.RadioButton rdBttn_Mech_TorqueIrregularStress_AccurateCalc;
        private System.Windows.Forms.RadioButton rdBttn_Mech_TorqueIrregularStress_Default;
        private System.Windows.Forms.GroupBox grpBx_Mech_Speed;
        private System.Windows.Forms.GroupBox grpBx_Mech_InputSignals;
        private System.Windows.Forms.Timer timer_Mech_ProcessErrorCountDown;
        private System.Windows.Forms.ToolTip tlTp_Range;
        private System.Windows.Forms.Timer timer_Mech_ProcessDone;
        private System.Windows.Forms.Timer timer_MechHighlightGroupBox;
        private TemperatureControl temperatureControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private muCalculatePanel muCalculatePanel1;
        private muIrregularStressOutput muIrregularStressOutput1;
        private muSelectionInput muSel_Card;
        private muNumInput num_M_in;
        private muNumInput num_n_in;
        private muNumInput num_t_meas_in;
        private muSelectionInput muSel_TorqueSensor;
        private muSelectionInput muSel_SpeedSensor;
        private muSelectionInput muSel_TorqueMnom;
        private muSelectionInput muSel_SpeedMnom;
        private muNumInput numTorqueRangeMin;
        private muNumInput numTorqueRangeMax;
        private muSelectionInput muSelTorqueFrequency;
        private muSelectionInput muSel_SpeedIncrements;
        private muSelectionInput muSel_SpeedOption;
        private System.Windows.Forms.Button btnIrregularStress;
        private muSpeedControl muSpeedControl1;
    }
}
