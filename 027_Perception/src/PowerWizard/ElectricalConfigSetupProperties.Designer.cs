namespace Perception.PowerWizard
{
    partial class ElectricalConfigSetupProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElectricalConfigSetupProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbCurrent = new System.Windows.Forms.PictureBox();
            this.pnlSpan = new System.Windows.Forms.Panel();
            this.pnlHeaderSpan = new System.Windows.Forms.Panel();
            this.cbSpan = new System.Windows.Forms.Button();
            this.tllSpan = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlTransducer_Current = new System.Windows.Forms.Panel();
            this.tlpTransducer_Current_Setup = new System.Windows.Forms.TableLayoutPanel();
            this.tlpTransducer_Current = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.scTransducersCurrents = new Perception.Controls.Search.SearchControl();
            this.lblTransducersCurrents = new System.Windows.Forms.Label();
            this.pnlHeaderCurrentTransducer = new System.Windows.Forms.Panel();
            this.tllTransducer_Current = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbCurrent = new System.Windows.Forms.Button();
            this.pnlTransducer_Voltage = new System.Windows.Forms.Panel();
            this.tlpTransducer_Voltage = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.scTransducersVoltages = new Perception.Controls.Search.SearchControl();
            this.lblTransducersVoltages = new System.Windows.Forms.Label();
            this.pnlHeaderVoltageTransducer = new System.Windows.Forms.Panel();
            this.tllTransducer_Voltage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbVoltage = new System.Windows.Forms.Button();
            this.electricalFilterProperties = new Perception.PowerWizard.ElectricalFilterProperties();
            this.electricalCurrentInvertProperties = new Perception.PowerWizard.ElectricalCurrentInvertProperties();
            this.electricalSpanProperties = new Perception.PowerWizard.ElectricalSpanProperties();
            this.tlpTransducer_Voltage_Setup = new System.Windows.Forms.TableLayoutPanel();
            this.electricalVoltageInvertProperties = new Perception.PowerWizard.ElectricalVoltageInvertProperties();
            ((System.ComponentModel.ISupportInitialize)(this.pbCurrent)).BeginInit();
            this.pnlSpan.SuspendLayout();
            this.pnlHeaderSpan.SuspendLayout();
            this.pnlTransducer_Current.SuspendLayout();
            this.tlpTransducer_Current_Setup.SuspendLayout();
            this.tlpTransducer_Current.SuspendLayout();
            this.pnlHeaderCurrentTransducer.SuspendLayout();
            this.pnlTransducer_Voltage.SuspendLayout();
            this.tlpTransducer_Voltage.SuspendLayout();
            this.pnlHeaderVoltageTransducer.SuspendLayout();
            this.tlpTransducer_Voltage_Setup.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbCurrent
            // 
            resources.ApplyResources(this.pbCurrent, "pbCurrent");
            this.pbCurrent.BackColor = System.Drawing.Color.Transparent;
            this.pbCurrent.Name = "pbCurrent";
            this.pbCurrent.TabStop = false;
            this.toolTip.SetToolTip(this.pbCurrent, resources.GetString("pbCurrent.ToolTip"));
            // 
            // pnlSpan
            // 
            resources.ApplyResources(this.pnlSpan, "pnlSpan");
            this.pnlSpan.Controls.Add(this.electricalSpanProperties);
            this.pnlSpan.Controls.Add(this.pnlHeaderSpan);
            this.pnlSpan.Name = "pnlSpan";
            // 
            // pnlHeaderSpan
            // 
            this.pnlHeaderSpan.Controls.Add(this.cbSpan);
            this.pnlHeaderSpan.Controls.Add(this.tllSpan);
            resources.ApplyResources(this.pnlHeaderSpan, "pnlHeaderSpan");
            this.pnlHeaderSpan.Name = "pnlHeaderSpan";
            // 
            // cbSpan
            // 
            resources.ApplyResources(this.cbSpan, "cbSpan");
            this.cbSpan.Image = Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbSpan.Name = "cbSpan";
            // 
            // tllSpan
            // 
            resources.ApplyResources(this.tllSpan, "tllSpan");
            this.tllSpan.LineColor = System.Drawing.Color.LightGray;
            this.tllSpan.Name = "tllSpan";
            // 
            // pnlTransducer_Current
            // 
            resources.ApplyResources(this.pnlTransducer_Current, "pnlTransducer_Current");
            this.pnlTransducer_Current.Controls.Add(this.tlpTransducer_Current_Setup);
            this.pnlTransducer_Current.Controls.Add(this.pnlHeaderCurrentTransducer);
            this.pnlTransducer_Current.Name = "pnlTransducer_Current";
            // 
            // tlpTransducer_Current_Setup
            // 
            resources.ApplyResources(this.tlpTransducer_Current_Setup, "tlpTransducer_Current_Setup");
            this.tlpTransducer_Current_Setup.Controls.Add(this.tlpTransducer_Current, 0, 0);
            this.tlpTransducer_Current_Setup.Controls.Add(this.electricalCurrentInvertProperties, 0, 2);
            this.tlpTransducer_Current_Setup.Name = "tlpTransducer_Current_Setup";
            // 
            // tlpTransducer_Current
            // 
            resources.ApplyResources(this.tlpTransducer_Current, "tlpTransducer_Current");
            this.tlpTransducer_Current.Controls.Add(this.scTransducersCurrents, 1, 0);
            this.tlpTransducer_Current.Controls.Add(this.lblTransducersCurrents, 0, 0);
            this.tlpTransducer_Current.Name = "tlpTransducer_Current";
            // 
            // scTransducersCurrents
            // 
            this.scTransducersCurrents.CategorySeperator = '\0';
            resources.ApplyResources(this.scTransducersCurrents, "scTransducersCurrents");
            this.scTransducersCurrents.Name = "scTransducersCurrents";
            this.scTransducersCurrents.SearchControlInfoProvider = null;
            this.scTransducersCurrents.SearchText = "Search";
            this.scTransducersCurrents.ShowDropDown = true;
            this.scTransducersCurrents.SortContent = true;
            // 
            // lblTransducersCurrents
            // 
            resources.ApplyResources(this.lblTransducersCurrents, "lblTransducersCurrents");
            this.lblTransducersCurrents.Name = "lblTransducersCurrents";
            // 
            // pnlHeaderCurrentTransducer
            // 
            this.pnlHeaderCurrentTransducer.Controls.Add(this.tllTransducer_Current);
            this.pnlHeaderCurrentTransducer.Controls.Add(this.cbCurrent);
            this.pnlHeaderCurrentTransducer.Controls.Add(this.pbCurrent);
            resources.ApplyResources(this.pnlHeaderCurrentTransducer, "pnlHeaderCurrentTransducer");
            this.pnlHeaderCurrentTransducer.Name = "pnlHeaderCurrentTransducer";
            // 
            // tllTransducer_Current
            // 
            resources.ApplyResources(this.tllTransducer_Current, "tllTransducer_Current");
            this.tllTransducer_Current.ForeColor = System.Drawing.Color.Black;
            this.tllTransducer_Current.LineColor = System.Drawing.Color.LightGray;
            this.tllTransducer_Current.Name = "tllTransducer_Current";
            // 
            // cbCurrent
            // 
            resources.ApplyResources(this.cbCurrent, "cbCurrent");
            this.cbCurrent.Image = Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbCurrent.Name = "cbCurrent";
            // 
            // pnlTransducer_Voltage
            // 
            resources.ApplyResources(this.pnlTransducer_Voltage, "pnlTransducer_Voltage");
            this.pnlTransducer_Voltage.Controls.Add(this.tlpTransducer_Voltage_Setup);
            this.pnlTransducer_Voltage.Controls.Add(this.pnlHeaderVoltageTransducer);
            this.pnlTransducer_Voltage.Name = "pnlTransducer_Voltage";
            // 
            // tlpTransducer_Voltage
            // 
            resources.ApplyResources(this.tlpTransducer_Voltage, "tlpTransducer_Voltage");
            this.tlpTransducer_Voltage.Controls.Add(this.scTransducersVoltages, 1, 0);
            this.tlpTransducer_Voltage.Controls.Add(this.lblTransducersVoltages, 0, 0);
            this.tlpTransducer_Voltage.Name = "tlpTransducer_Voltage";
            // 
            // scTransducersVoltages
            // 
            this.scTransducersVoltages.CategorySeperator = '\0';
            resources.ApplyResources(this.scTransducersVoltages, "scTransducersVoltages");
            this.scTransducersVoltages.Name = "scTransducersVoltages";
            this.scTransducersVoltages.SearchControlInfoProvider = null;
            this.scTransducersVoltages.SearchText = "Search";
            this.scTransducersVoltages.ShowDropDown = true;
            this.scTransducersVoltages.SortContent = true;
            // 
            // lblTransducersVoltages
            // 
            resources.ApplyResources(this.lblTransducersVoltages, "lblTransducersVoltages");
            this.lblTransducersVoltages.Name = "lblTransducersVoltages";
            // 
            // pnlHeaderVoltageTransducer
            // 
            this.pnlHeaderVoltageTransducer.Controls.Add(this.tllTransducer_Voltage);
            this.pnlHeaderVoltageTransducer.Controls.Add(this.cbVoltage);
            resources.ApplyResources(this.pnlHeaderVoltageTransducer, "pnlHeaderVoltageTransducer");
            this.pnlHeaderVoltageTransducer.Name = "pnlHeaderVoltageTransducer";
            // 
            // tllTransducer_Voltage
            // 
            resources.ApplyResources(this.tllTransducer_Voltage, "tllTransducer_Voltage");
            this.tllTransducer_Voltage.ForeColor = System.Drawing.Color.Black;
            this.tllTransducer_Voltage.LineColor = System.Drawing.Color.LightGray;
            this.tllTransducer_Voltage.Name = "tllTransducer_Voltage";
            // 
            // cbVoltage
            // 
            resources.ApplyResources(this.cbVoltage, "cbVoltage");
            this.cbVoltage.Image = Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbVoltage.Name = "cbVoltage";
            // 
            // electricalFilterProperties
            // 
            resources.ApplyResources(this.electricalFilterProperties, "electricalFilterProperties");
            this.electricalFilterProperties.Name = "electricalFilterProperties";
            // 
            // electricalCurrentInvertProperties
            // 
            resources.ApplyResources(this.electricalCurrentInvertProperties, "electricalCurrentInvertProperties");
            this.electricalCurrentInvertProperties.Name = "electricalCurrentInvertProperties";
            // 
            // electricalSpanProperties
            // 
            resources.ApplyResources(this.electricalSpanProperties, "electricalSpanProperties");
            this.electricalSpanProperties.Name = "electricalSpanProperties";
            // 
            // tlpTransducer_Voltage_Setup
            // 
            resources.ApplyResources(this.tlpTransducer_Voltage_Setup, "tlpTransducer_Voltage_Setup");
            this.tlpTransducer_Voltage_Setup.Controls.Add(this.tlpTransducer_Voltage, 0, 0);
            this.tlpTransducer_Voltage_Setup.Controls.Add(this.electricalVoltageInvertProperties, 0, 2);
            this.tlpTransducer_Voltage_Setup.Name = "tlpTransducer_Voltage_Setup";
            // 
            // electricalVoltageInvertProperties
            // 
            resources.ApplyResources(this.electricalVoltageInvertProperties, "electricalVoltageInvertProperties");
            this.electricalVoltageInvertProperties.Name = "electricalVoltageInvertProperties";
            // 
            // ElectricalConfigSetupProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.electricalFilterProperties);
            this.Controls.Add(this.pnlTransducer_Voltage);
            this.Controls.Add(this.pnlTransducer_Current);
            this.Controls.Add(this.pnlSpan);
            resources.ApplyResources(this, "$this");
            this.Name = "ElectricalConfigSetupProperties";
            ((System.ComponentModel.ISupportInitialize)(this.pbCurrent)).EndInit();
            this.pnlSpan.ResumeLayout(false);
            this.pnlSpan.PerformLayout();
            this.pnlHeaderSpan.ResumeLayout(false);
            this.pnlTransducer_Current.ResumeLayout(false);
            this.pnlTransducer_Current.PerformLayout();
            this.tlpTransducer_Current_Setup.ResumeLayout(false);
            this.tlpTransducer_Current_Setup.PerformLayout();
            this.tlpTransducer_Current.ResumeLayout(false);
            this.tlpTransducer_Current.PerformLayout();
            this.pnlHeaderCurrentTransducer.ResumeLayout(false);
            this.pnlTransducer_Voltage.ResumeLayout(false);
            this.pnlTransducer_Voltage.PerformLayout();
            this.tlpTransducer_Voltage.ResumeLayout(false);
            this.tlpTransducer_Voltage.PerformLayout();
            this.pnlHeaderVoltageTransducer.ResumeLayout(false);
            this.tlpTransducer_Voltage_Setup.ResumeLayout(false);
            this.tlpTransducer_Voltage_Setup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlSpan;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSpan;
        private System.Windows.Forms.Panel pnlTransducer_Current;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllTransducer_Current;
        private System.Windows.Forms.Panel pnlTransducer_Voltage;
        private Perception.Controls.DoubleBufferedTableLayoutPanel tlpTransducer_Current;
        private System.Windows.Forms.Label lblTransducersCurrents;
        private Perception.Controls.Search.SearchControl scTransducersCurrents;
        private Perception.Controls.DoubleBufferedTableLayoutPanel tlpTransducer_Voltage;
        private Perception.Controls.Search.SearchControl scTransducersVoltages;
        private System.Windows.Forms.Label lblTransducersVoltages;
        private ElectricalSpanProperties electricalSpanProperties;
        private System.Windows.Forms.Button cbCurrent;
        private System.Windows.Forms.Button cbVoltage;
        private ElectricalFilterProperties electricalFilterProperties;
        private System.Windows.Forms.PictureBox pbCurrent;
        private System.Windows.Forms.Panel pnlHeaderSpan;
        private System.Windows.Forms.Panel pnlHeaderCurrentTransducer;
        private System.Windows.Forms.Panel pnlHeaderVoltageTransducer;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllTransducer_Voltage;
        private System.Windows.Forms.Button cbSpan;
        private System.Windows.Forms.TableLayoutPanel tlpTransducer_Current_Setup;
        private ElectricalCurrentInvertProperties electricalCurrentInvertProperties;
        private System.Windows.Forms.TableLayoutPanel tlpTransducer_Voltage_Setup;
        private ElectricalVoltageInvertProperties electricalVoltageInvertProperties;
    }
}
