namespace Perception.PowerWizard
{
    partial class GenericSettingsBase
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericSettingsBase));
            this.cbShowResourceUsage = new System.Windows.Forms.CheckBox();
            this.cbShowReferencePulse = new System.Windows.Forms.CheckBox();
            this.cbUseVoltageTransducers = new System.Windows.Forms.CheckBox();
            this.cmbSetpointOutput = new System.Windows.Forms.ComboBox();
            this.lblSetpointOutput = new System.Windows.Forms.Label();
            this.cmbAveragingMethod = new System.Windows.Forms.ComboBox();
            this.lblAveraging = new System.Windows.Forms.Label();
            this.cmbFilterSelection = new System.Windows.Forms.ComboBox();
            this.lblFilterSelection = new System.Windows.Forms.Label();
            this.lblTransducersSelection = new System.Windows.Forms.Label();
            this.cmbTransducersSelection = new System.Windows.Forms.ComboBox();
            this.cbUseGreekChars = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cbUseColoredMeters = new System.Windows.Forms.CheckBox();
            this.cbShowSetupOnDoubleClick = new System.Windows.Forms.CheckBox();
            this.cbUseDigitalMeters = new System.Windows.Forms.CheckBox();
            this.cbUseShortenedMeterNames = new System.Windows.Forms.CheckBox();
            this.pbTransducersSelection = new System.Windows.Forms.PictureBox();
            this.pbSetpointStorage = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbTimeFormat = new System.Windows.Forms.ComboBox();
            this.lblTimeConstant = new System.Windows.Forms.Label();
            this.cmbTimeConstant = new System.Windows.Forms.ComboBox();
            this.lblAveragingDuration = new System.Windows.Forms.Label();
            this.cmbAveragingInterval = new System.Windows.Forms.ComboBox();
            this.lblAveragingCycleEvents = new System.Windows.Forms.Label();
            this.nudAveragingCycleEvents = new System.Windows.Forms.NumericUpDown();
            this.cbShowRTFDBAverageWarning = new System.Windows.Forms.CheckBox();
            this.pbAveraging = new System.Windows.Forms.PictureBox();
            this.pbFluctuation = new System.Windows.Forms.PictureBox();
            this.nudFluctuationCycleEvents = new System.Windows.Forms.NumericUpDown();
            this.lblFluctuationCycleEvents = new System.Windows.Forms.Label();
            this.cmbFluctuationInterval = new System.Windows.Forms.ComboBox();
            this.lblFluctuationDuration = new System.Windows.Forms.Label();
            this.cmbFluctuationMethod = new System.Windows.Forms.ComboBox();
            this.lblFluctuation = new System.Windows.Forms.Label();
            this.tllFluctuation = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllAveraging = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllSetupMode = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllSetpointStorage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbTransducersSelection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAveragingCycleEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAveraging)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFluctuation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFluctuationCycleEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // cbShowResourceUsage
            // 
            resources.ApplyResources(this.cbShowResourceUsage, "cbShowResourceUsage");
            this.cbShowResourceUsage.Name = "cbShowResourceUsage";
            // 
            // cbShowReferencePulse
            // 
            resources.ApplyResources(this.cbShowReferencePulse, "cbShowReferencePulse");
            this.cbShowReferencePulse.Name = "cbShowReferencePulse";
            // 
            // cbUseVoltageTransducers
            // 
            resources.ApplyResources(this.cbUseVoltageTransducers, "cbUseVoltageTransducers");
            this.cbUseVoltageTransducers.Name = "cbUseVoltageTransducers";
            // 
            // cmbSetpointOutput
            // 
            resources.ApplyResources(this.cmbSetpointOutput, "cmbSetpointOutput");
            this.cmbSetpointOutput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSetpointOutput.FormattingEnabled = true;
            this.cmbSetpointOutput.Name = "cmbSetpointOutput";
            // 
            // lblSetpointOutput
            // 
            resources.ApplyResources(this.lblSetpointOutput, "lblSetpointOutput");
            this.lblSetpointOutput.Name = "lblSetpointOutput";
            // 
            // cmbAveragingMethod
            // 
            resources.ApplyResources(this.cmbAveragingMethod, "cmbAveragingMethod");
            this.cmbAveragingMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAveragingMethod.FormattingEnabled = true;
            this.cmbAveragingMethod.Name = "cmbAveragingMethod";
            // 
            // lblAveraging
            // 
            resources.ApplyResources(this.lblAveraging, "lblAveraging");
            this.lblAveraging.Name = "lblAveraging";
            // 
            // cmbFilterSelection
            // 
            resources.ApplyResources(this.cmbFilterSelection, "cmbFilterSelection");
            this.cmbFilterSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterSelection.FormattingEnabled = true;
            this.cmbFilterSelection.Name = "cmbFilterSelection";
            // 
            // lblFilterSelection
            // 
            resources.ApplyResources(this.lblFilterSelection, "lblFilterSelection");
            this.lblFilterSelection.Name = "lblFilterSelection";
            // 
            // lblTransducersSelection
            // 
            resources.ApplyResources(this.lblTransducersSelection, "lblTransducersSelection");
            this.lblTransducersSelection.Name = "lblTransducersSelection";
            // 
            // cmbTransducersSelection
            // 
            resources.ApplyResources(this.cmbTransducersSelection, "cmbTransducersSelection");
            this.cmbTransducersSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTransducersSelection.FormattingEnabled = true;
            this.cmbTransducersSelection.Name = "cmbTransducersSelection";
            // 
            // cbUseGreekChars
            // 
            resources.ApplyResources(this.cbUseGreekChars, "cbUseGreekChars");
            this.cbUseGreekChars.Name = "cbUseGreekChars";
            // 
            // cbUseColoredMeters
            // 
            resources.ApplyResources(this.cbUseColoredMeters, "cbUseColoredMeters");
            this.cbUseColoredMeters.Name = "cbUseColoredMeters";
            // 
            // cbShowSetupOnDoubleClick
            // 
            resources.ApplyResources(this.cbShowSetupOnDoubleClick, "cbShowSetupOnDoubleClick");
            this.cbShowSetupOnDoubleClick.Name = "cbShowSetupOnDoubleClick";
            // 
            // cbUseDigitalMeters
            // 
            resources.ApplyResources(this.cbUseDigitalMeters, "cbUseDigitalMeters");
            this.cbUseDigitalMeters.Name = "cbUseDigitalMeters";
            // 
            // cbUseShortenedMeterNames
            // 
            resources.ApplyResources(this.cbUseShortenedMeterNames, "cbUseShortenedMeterNames");
            this.cbUseShortenedMeterNames.Name = "cbUseShortenedMeterNames";
            // 
            // pbTransducersSelection
            // 
            resources.ApplyResources(this.pbTransducersSelection, "pbTransducersSelection");
            this.pbTransducersSelection.Name = "pbTransducersSelection";
            this.pbTransducersSelection.TabStop = false;
            // 
            // pbSetpointStorage
            // 
            resources.ApplyResources(this.pbSetpointStorage, "pbSetpointStorage");
            this.pbSetpointStorage.Name = "pbSetpointStorage";
            this.pbSetpointStorage.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbTimeFormat
            // 
            resources.ApplyResources(this.cmbTimeFormat, "cmbTimeFormat");
            this.cmbTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimeFormat.FormattingEnabled = true;
            this.cmbTimeFormat.Name = "cmbTimeFormat";
            // 
            // lblTimeConstant
            // 
            resources.ApplyResources(this.lblTimeConstant, "lblTimeConstant");
            this.lblTimeConstant.Name = "lblTimeConstant";
            // 
            // cmbTimeConstant
            // 
            resources.ApplyResources(this.cmbTimeConstant, "cmbTimeConstant");
            this.cmbTimeConstant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimeConstant.FormattingEnabled = true;
            this.cmbTimeConstant.Name = "cmbTimeConstant";
            // 
            // lblAveragingDuration
            // 
            resources.ApplyResources(this.lblAveragingDuration, "lblAveragingDuration");
            this.lblAveragingDuration.Name = "lblAveragingDuration";
            // 
            // cmbAveragingInterval
            // 
            resources.ApplyResources(this.cmbAveragingInterval, "cmbAveragingInterval");
            this.cmbAveragingInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAveragingInterval.FormattingEnabled = true;
            this.cmbAveragingInterval.Name = "cmbAveragingInterval";
            // 
            // lblAveragingCycleEvents
            // 
            resources.ApplyResources(this.lblAveragingCycleEvents, "lblAveragingCycleEvents");
            this.lblAveragingCycleEvents.Name = "lblAveragingCycleEvents";
            // 
            // nudAveragingCycleEvents
            // 
            resources.ApplyResources(this.nudAveragingCycleEvents, "nudAveragingCycleEvents");
            this.nudAveragingCycleEvents.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudAveragingCycleEvents.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudAveragingCycleEvents.Name = "nudAveragingCycleEvents";
            this.nudAveragingCycleEvents.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbShowRTFDBAverageWarning
            // 
            resources.ApplyResources(this.cbShowRTFDBAverageWarning, "cbShowRTFDBAverageWarning");
            this.cbShowRTFDBAverageWarning.Name = "cbShowRTFDBAverageWarning";
            // 
            // pbAveraging
            // 
            resources.ApplyResources(this.pbAveraging, "pbAveraging");
            this.pbAveraging.Name = "pbAveraging";
            this.pbAveraging.TabStop = false;
            // 
            // pbFluctuation
            // 
            resources.ApplyResources(this.pbFluctuation, "pbFluctuation");
            this.pbFluctuation.Name = "pbFluctuation";
            this.pbFluctuation.TabStop = false;
            // 
            // nudFluctuationCycleEvents
            // 
            resources.ApplyResources(this.nudFluctuationCycleEvents, "nudFluctuationCycleEvents");
            this.nudFluctuationCycleEvents.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudFluctuationCycleEvents.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudFluctuationCycleEvents.Name = "nudFluctuationCycleEvents";
            this.nudFluctuationCycleEvents.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblFluctuationCycleEvents
            // 
            resources.ApplyResources(this.lblFluctuationCycleEvents, "lblFluctuationCycleEvents");
            this.lblFluctuationCycleEvents.Name = "lblFluctuationCycleEvents";
            // 
            // cmbFluctuationInterval
            // 
            resources.ApplyResources(this.cmbFluctuationInterval, "cmbFluctuationInterval");
            this.cmbFluctuationInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFluctuationInterval.FormattingEnabled = true;
            this.cmbFluctuationInterval.Name = "cmbFluctuationInterval";
            // 
            // lblFluctuationDuration
            // 
            resources.ApplyResources(this.lblFluctuationDuration, "lblFluctuationDuration");
            this.lblFluctuationDuration.Name = "lblFluctuationDuration";
            // 
            // cmbFluctuationMethod
            // 
            resources.ApplyResources(this.cmbFluctuationMethod, "cmbFluctuationMethod");
            this.cmbFluctuationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFluctuationMethod.FormattingEnabled = true;
            this.cmbFluctuationMethod.Name = "cmbFluctuationMethod";
            // 
            // lblFluctuation
            // 
            resources.ApplyResources(this.lblFluctuation, "lblFluctuation");
            this.lblFluctuation.Name = "lblFluctuation";
            // 
            // tllFluctuation
            // 
            resources.ApplyResources(this.tllFluctuation, "tllFluctuation");
            this.tllFluctuation.Name = "tllFluctuation";
            // 
            // tllAveraging
            // 
            resources.ApplyResources(this.tllAveraging, "tllAveraging");
            this.tllAveraging.Name = "tllAveraging";
            // 
            // transparentLinedLabel1
            // 
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
            // 
            // tllSetupMode
            // 
            resources.ApplyResources(this.tllSetupMode, "tllSetupMode");
            this.tllSetupMode.Name = "tllSetupMode";
            // 
            // tllSetpointStorage
            // 
            resources.ApplyResources(this.tllSetpointStorage, "tllSetpointStorage");
            this.tllSetpointStorage.Name = "tllSetpointStorage";
            // 
            // GenericSettingsBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbFluctuation);
            this.Controls.Add(this.nudFluctuationCycleEvents);
            this.Controls.Add(this.lblFluctuationCycleEvents);
            this.Controls.Add(this.cmbFluctuationInterval);
            this.Controls.Add(this.lblFluctuationDuration);
            this.Controls.Add(this.tllFluctuation);
            this.Controls.Add(this.cmbFluctuationMethod);
            this.Controls.Add(this.lblFluctuation);
            this.Controls.Add(this.pbAveraging);
            this.Controls.Add(this.cbShowRTFDBAverageWarning);
            this.Controls.Add(this.nudAveragingCycleEvents);
            this.Controls.Add(this.lblAveragingCycleEvents);
            this.Controls.Add(this.cmbAveragingInterval);
            this.Controls.Add(this.lblAveragingDuration);
            this.Controls.Add(this.tllAveraging);
            this.Controls.Add(this.cmbTimeConstant);
            this.Controls.Add(this.lblTimeConstant);
            this.Controls.Add(this.cmbTimeFormat);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pbSetpointStorage);
            this.Controls.Add(this.pbTransducersSelection);
            this.Controls.Add(this.cbUseShortenedMeterNames);
            this.Controls.Add(this.cbUseDigitalMeters);
            this.Controls.Add(this.transparentLinedLabel1);
            this.Controls.Add(this.cbShowSetupOnDoubleClick);
            this.Controls.Add(this.cbUseColoredMeters);
            this.Controls.Add(this.cmbSetpointOutput);
            this.Controls.Add(this.lblSetpointOutput);
            this.Controls.Add(this.cbShowResourceUsage);
            this.Controls.Add(this.cmbAveragingMethod);
            this.Controls.Add(this.tllSetupMode);
            this.Controls.Add(this.lblAveraging);
            this.Controls.Add(this.tllSetpointStorage);
            this.Controls.Add(this.cbShowReferencePulse);
            this.Controls.Add(this.cbUseVoltageTransducers);
            this.Controls.Add(this.cbUseGreekChars);
            this.Controls.Add(this.lblTransducersSelection);
            this.Controls.Add(this.cmbTransducersSelection);
            this.Controls.Add(this.lblFilterSelection);
            this.Controls.Add(this.cmbFilterSelection);
            this.Name = "GenericSettingsBase";
            ((System.ComponentModel.ISupportInitialize)(this.pbTransducersSelection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAveragingCycleEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAveraging)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFluctuation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFluctuationCycleEvents)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cmbFilterSelection;
        private System.Windows.Forms.ComboBox cmbTransducersSelection;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lblFilterSelection;
        private System.Windows.Forms.Label lblTransducersSelection;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllSetpointStorage;
        private System.Windows.Forms.Label lblAveraging;
        private System.Windows.Forms.ComboBox cmbAveragingMethod;
        private System.Windows.Forms.ComboBox cmbSetpointOutput;
        private System.Windows.Forms.Label lblSetpointOutput;
        private System.Windows.Forms.CheckBox cbShowResourceUsage;
        private System.Windows.Forms.CheckBox cbShowReferencePulse;
        private System.Windows.Forms.CheckBox cbUseVoltageTransducers;
        private System.Windows.Forms.CheckBox cbUseGreekChars;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllSetupMode;
        private System.Windows.Forms.CheckBox cbUseColoredMeters;
        private System.Windows.Forms.CheckBox cbShowSetupOnDoubleClick;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel1;
        private System.Windows.Forms.CheckBox cbUseDigitalMeters;
        private System.Windows.Forms.CheckBox cbUseShortenedMeterNames;
        private System.Windows.Forms.PictureBox pbTransducersSelection;
        private System.Windows.Forms.PictureBox pbSetpointStorage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbTimeFormat;
        private System.Windows.Forms.Label lblTimeConstant;
        private System.Windows.Forms.ComboBox cmbTimeConstant;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllAveraging;
        private System.Windows.Forms.Label lblAveragingDuration;
        private System.Windows.Forms.ComboBox cmbAveragingInterval;
        private System.Windows.Forms.Label lblAveragingCycleEvents;
        private System.Windows.Forms.NumericUpDown nudAveragingCycleEvents;
        private System.Windows.Forms.CheckBox cbShowRTFDBAverageWarning;
        private System.Windows.Forms.PictureBox pbAveraging;
        private System.Windows.Forms.PictureBox pbFluctuation;
        private System.Windows.Forms.NumericUpDown nudFluctuationCycleEvents;
        private System.Windows.Forms.Label lblFluctuationCycleEvents;
        private System.Windows.Forms.ComboBox cmbFluctuationInterval;
        private System.Windows.Forms.Label lblFluctuationDuration;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllFluctuation;
        private System.Windows.Forms.ComboBox cmbFluctuationMethod;
        private System.Windows.Forms.Label lblFluctuation;
    }
}
