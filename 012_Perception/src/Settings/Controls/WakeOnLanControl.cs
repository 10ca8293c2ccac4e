/*
 * Lets the user pick a retention in days for a WakeOnLAN object (disabled, 3, 7, 15 or 30) and
 * clear its cache. Each list entry wraps a day count and compares equal by that count. This lets
 * the constructor select the entry for the current Retention by building a fresh item. A committed
 * choice is written straight back to Retention. With no object given, the list still fills, but
 * nothing is selected or changed.
 */
using System;
using System.Windows.Forms;
using Perception.Properties;

namespace Perception.Settings.Controls
{
    internal class WakeOnLanComboItem
    {
        internal int Days { get; private set; }
        public WakeOnLanComboItem(int days)
        {
            Days = days;
        }
        public override string ToString()
        {
            if (Days == 0)
            {
                return Resources.IDS_WOL_DISABLED;
            }
            return String.Format(Resources.IDS_WOL_DAYS, Days);
        }
        /// <summary>
        /// Value equality lets FillCombo find the matching list entry with a new instance. An
        /// argument that is not an item falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            WakeOnLanComboItem other = obj as WakeOnLanComboItem;
            if (other != null)
            {
                return other.Days == Days;
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return Days;
        }
    }
    internal class WakeOnLanControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label label1;
        private Label lblRetention;
        private Button btnClearCache;
        private ComboBox cmbWakeOnLan;
        private WakeOnLAN _wol;

        internal WakeOnLanControl(WakeOnLAN wol)
        {
            _wol = wol;
            InitializeComponent();
            FillCombo();
        }
        private void FillCombo()
        {
            cmbWakeOnLan.Items.Add(new WakeOnLanComboItem(0));
            cmbWakeOnLan.Items.Add(new WakeOnLanComboItem(3));
            cmbWakeOnLan.Items.Add(new WakeOnLanComboItem(7));
            cmbWakeOnLan.Items.Add(new WakeOnLanComboItem(15));
            cmbWakeOnLan.Items.Add(new WakeOnLanComboItem(30));
            if (_wol != null)
            {
                // If Retention is not one of the five listed counts, say 10, no entry matches and
                // the list shows no selection.
                cmbWakeOnLan.SelectedItem = new WakeOnLanComboItem(_wol.Retention);
            }
        }
        private void OnClearCache(object sender, EventArgs e)
        {
            if (_wol != null)
            {
                _wol.ClearCache();
            }
        }

        /// <summary>
        /// Wired to SelectionChangeCommitted, which fires only on a user choice, so the selection
        /// made in FillCombo does not write Retention back. Picking the 15-day entry sets Retention
        /// to 15.
        /// </summary>
        private void OnNumberOfDaysCommitted(object sender, EventArgs e)
        {
            if (_wol != null)
            {
                _wol.Retention = (cmbWakeOnLan.SelectedItem as WakeOnLanComboItem).Days;
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WakeOnLanControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmbWakeOnLan = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblRetention = new System.Windows.Forms.Label();
            this.btnClearCache = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.cmbWakeOnLan);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblRetention);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cmbWakeOnLan
            // 
            this.cmbWakeOnLan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWakeOnLan.FormattingEnabled = true;
            resources.ApplyResources(this.cmbWakeOnLan, "cmbWakeOnLan");
            this.cmbWakeOnLan.Name = "cmbWakeOnLan";
            this.cmbWakeOnLan.SelectionChangeCommitted += new System.EventHandler(this.OnNumberOfDaysCommitted);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblRetention
            // 
            resources.ApplyResources(this.lblRetention, "lblRetention");
            this.lblRetention.Name = "lblRetention";
            // 
            // btnClearCache
            // 
            resources.ApplyResources(this.btnClearCache, "btnClearCache");
            this.btnClearCache.Name = "btnClearCache";
            this.btnClearCache.Click += new System.EventHandler(this.OnClearCache);
            // 
            // WakeOnLanControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnClearCache);
            this.Controls.Add(this.groupBox1);
            this.Name = "WakeOnLanControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
