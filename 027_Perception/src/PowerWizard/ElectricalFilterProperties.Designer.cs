namespace Perception.PowerWizard
{
    partial class ElectricalFilterProperties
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElectricalFilterProperties));
            this.pnlFilters = new System.Windows.Forms.Panel();
            this.pnlFilterSettings = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.cmbCurrentFilterFrequency = new System.Windows.Forms.ComboBox();
            this.cmbFrequenciesAll = new System.Windows.Forms.ComboBox();
            this.chkEnabledVoltage = new System.Windows.Forms.CheckBox();
            this.chkEnabledCurrent = new System.Windows.Forms.CheckBox();
            this.lblVoltages = new System.Windows.Forms.Label();
            this.lblCurrents = new System.Windows.Forms.Label();
            this.cmbVoltageFilterFrequency = new System.Windows.Forms.ComboBox();
            this.chkEnabledAll = new System.Windows.Forms.CheckBox();
            this.lblFiltersAll = new System.Windows.Forms.Label();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.tllFilter = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbFilter = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlFilters.SuspendLayout();
            this.pnlFilterSettings.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFilters
            // 
            resources.ApplyResources(this.pnlFilters, "pnlFilters");
            this.pnlFilters.Controls.Add(this.pnlFilterSettings);
            this.pnlFilters.Controls.Add(this.pnlHeader);
            this.pnlFilters.Name = "pnlFilters";
            // 
            // pnlFilterSettings
            // 
            resources.ApplyResources(this.pnlFilterSettings, "pnlFilterSettings");
            this.pnlFilterSettings.Controls.Add(this.cmbCurrentFilterFrequency, 2, 1);
            this.pnlFilterSettings.Controls.Add(this.cmbFrequenciesAll, 2, 0);
            this.pnlFilterSettings.Controls.Add(this.chkEnabledVoltage, 1, 2);
            this.pnlFilterSettings.Controls.Add(this.chkEnabledCurrent, 1, 1);
            this.pnlFilterSettings.Controls.Add(this.lblVoltages, 0, 2);
            this.pnlFilterSettings.Controls.Add(this.lblCurrents, 0, 1);
            this.pnlFilterSettings.Controls.Add(this.cmbVoltageFilterFrequency, 2, 2);
            this.pnlFilterSettings.Controls.Add(this.chkEnabledAll, 1, 0);
            this.pnlFilterSettings.Controls.Add(this.lblFiltersAll, 0, 0);
            this.pnlFilterSettings.Name = "pnlFilterSettings";
            // 
            // cmbCurrentFilterFrequency
            // 
            resources.ApplyResources(this.cmbCurrentFilterFrequency, "cmbCurrentFilterFrequency");
            this.cmbCurrentFilterFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrentFilterFrequency.FormattingEnabled = true;
            this.cmbCurrentFilterFrequency.Name = "cmbCurrentFilterFrequency";
            // 
            // cmbFrequenciesAll
            // 
            resources.ApplyResources(this.cmbFrequenciesAll, "cmbFrequenciesAll");
            this.cmbFrequenciesAll.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFrequenciesAll.FormattingEnabled = true;
            this.cmbFrequenciesAll.Name = "cmbFrequenciesAll";
            // 
            // chkEnabledVoltage
            // 
            resources.ApplyResources(this.chkEnabledVoltage, "chkEnabledVoltage");
            this.chkEnabledVoltage.Name = "chkEnabledVoltage";
            // 
            // chkEnabledCurrent
            // 
            resources.ApplyResources(this.chkEnabledCurrent, "chkEnabledCurrent");
            this.chkEnabledCurrent.Name = "chkEnabledCurrent";
            // 
            // lblVoltages
            // 
            resources.ApplyResources(this.lblVoltages, "lblVoltages");
            this.lblVoltages.Name = "lblVoltages";
            // 
            // lblCurrents
            // 
            resources.ApplyResources(this.lblCurrents, "lblCurrents");
            this.lblCurrents.Name = "lblCurrents";
            // 
            // cmbVoltageFilterFrequency
            // 
            resources.ApplyResources(this.cmbVoltageFilterFrequency, "cmbVoltageFilterFrequency");
            this.cmbVoltageFilterFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVoltageFilterFrequency.FormattingEnabled = true;
            this.cmbVoltageFilterFrequency.Name = "cmbVoltageFilterFrequency";
            // 
            // chkEnabledAll
            // 
            resources.ApplyResources(this.chkEnabledAll, "chkEnabledAll");
            this.chkEnabledAll.Name = "chkEnabledAll";
            // 
            // lblFiltersAll
            // 
            resources.ApplyResources(this.lblFiltersAll, "lblFiltersAll");
            this.lblFiltersAll.Name = "lblFiltersAll";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.tllFilter);
            this.pnlHeader.Controls.Add(this.cbFilter);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // tllFilter
            // 
            resources.ApplyResources(this.tllFilter, "tllFilter");
            this.tllFilter.LineColor = System.Drawing.Color.LightGray;
            this.tllFilter.Name = "tllFilter";
            // 
            // cbFilter
            // 
            resources.ApplyResources(this.cbFilter, "cbFilter");
            this.cbFilter.Image = Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbFilter.Name = "cbFilter";
            // 
            // ElectricalFilterProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlFilters);
            resources.ApplyResources(this, "$this");
            this.Name = "ElectricalFilterProperties";
            this.pnlFilters.ResumeLayout(false);
            this.pnlFilters.PerformLayout();
            this.pnlFilterSettings.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel pnlFilters;
        private System.Windows.Forms.Button cbFilter;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllFilter;
        private Perception.Controls.DoubleBufferedTableLayoutPanel pnlFilterSettings;
        private System.Windows.Forms.ComboBox cmbVoltageFilterFrequency;
        private System.Windows.Forms.CheckBox chkEnabledAll;
        private System.Windows.Forms.Label lblFiltersAll;
        private System.Windows.Forms.Label lblCurrents;
        private System.Windows.Forms.Label lblVoltages;
        private System.Windows.Forms.ComboBox cmbCurrentFilterFrequency;
        private System.Windows.Forms.ComboBox cmbFrequenciesAll;
        private System.Windows.Forms.CheckBox chkEnabledVoltage;
        private System.Windows.Forms.CheckBox chkEnabledCurrent;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlHeader;
    }
}
