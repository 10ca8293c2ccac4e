/*
 * Hosts a remote probe status control inside a sheet, with a menu and a toolbar that let the user
 * show or hide advanced status and pick a temperature unit (Celsius, Fahrenheit, Kelvin) and an
 * optical power unit (dBm, mW). The three choices live in fields that the deserializing
 * constructor reads, GetObjectData writes back, and InitializeColumns pushes into both the menu
 * check marks and the embedded control. The host reads the menu and toolbar entries through
 * GetDynamicMenu and GetDynamicToolBar, which tag each entry with a restriction ID first.
 * Initialize links the status control to the acquisition system's all-group unless the program
 * runs in technician mode. Designer setup must run before any update method, because those methods
 * write to the menu items it creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception;
using Perception.Common;
using Perception.Common.EventArgs;
using Perception.ILO.Engine;
using Perception.Interfaces.EngineCommon;
using Perception.Sheets.ProbeStatus.Status_Control;
using Perception.Win32;
using Perception.XmlTools.Enumerations;

namespace Perception.Sheets.ProbeStatus
{
    /// <summary>
    /// These attributes name the classes that describe the sheet to the host: a description, the
    /// Pro and MultiProbe license options and a base ID from one, and the name, the shared icon and
    /// a preferred index of -1 from the other.
    /// </summary>
    [SheetInfoRetriever(typeof(StatusSheetInfoRetriever))]
    [SheetInformationProvider(typeof(SheetControlInfoProvider))]
    public class SheetControl : SheetBase, IProbeStatusSheet, ISerializable
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem statusToolStripMenuItem;
        private RemoteProbeStatusControl ExtendedStatusCtrl;
        private System.Windows.Forms.ToolStripMenuItem temperatureUnitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem celsiusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fahrenheitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kelvinToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripShowAdvancedStatus;
        private System.Windows.Forms.ToolStripMenuItem showAdvancedStatusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem opticalPowerUnitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dBmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mWToolStripMenuItem;

        /// <summary>
        /// MenuName returns this value, or the resource string when it is null or empty.
        /// </summary>
        private string m_strUserName = Sheets.ProbeStatus.Properties.Resources.IDS_USERNAME;
        /// <summary>
        /// The sheet starts Idle, and the UIState setter only stores a changed value without
        /// raising anything.
        /// </summary>
        private UIState m_UIState = UIState.Idle;

        public SheetControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the update methods set Checked on the
            // designer-created items; here it applies the field defaults: advanced hidden,
            // Celsius, dBm.
            InitializeColumns();
        }

        /// <summary>
        /// Once a window handle exists, the status control is refreshed, given the current advanced
        /// flag, and the host is told the tool items changed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ExtendedStatusCtrl.ForceUpdate();
            ExtendedStatusCtrl.ShowAdvancedStatusItems(m_bShowAdvancedStatus);
            OnToolItemsUpdated();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }

        private void InitializeColumns()
        {
            UpdateShowAdvancedStatusItems();
            UpdateTemperatureUnit();
            UpdateOpticalPowerUnit();
        }

        #region SheetBase
        /// <summary>
        /// The getter returns the resource string, while the setter stores the value in the base
        /// class, so a value set here is not what this getter reads back.
        /// </summary>
        public override string UserName
        {
            get
            {
                return Sheets.ProbeStatus.Properties.Resources.IDS_USERNAME;
            }
            set
            {
                base.UserName = value;
            }
        }
        public override string MenuName
        {
            get
            {
                if (string.IsNullOrEmpty(m_strUserName))
                    return Sheets.ProbeStatus.Properties.Resources.IDS_USERNAME;
                else
                    return m_strUserName;
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return GetSheetIcon(); }
        }
        public override bool DeleteActiveItemSupported
        {
            get { return false; }
        }

        public override UIState UIState
        {
            get
            {
                return m_UIState;
            }
            set
            {
                if (value == m_UIState)
                    return;
                m_UIState = value;
            }
        }
        /// <summary>
        /// Callers on other threads are posted to the UI thread with BeginInvoke and do not wait;
        /// on the UI thread it raises the protected overload with empty event args.
        /// </summary>
        public void OnToolItemsUpdated()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnToolItemsUpdated));
                return;
            }
            OnToolItemsUpdated(System.EventArgs.Empty);
        }

        protected override void OnToolItemsUpdated(EventArgs e)
        {
            base.OnToolItemsUpdated(e);
        }

        public override void UpdateMenuItems()
        {
        }

        public override void DeleteActiveItem()
        {
        }

        public override void AutoConfig()
        {
        }

        /// <summary>
        /// In technician mode the sheet reports Initialized without linking any group; otherwise
        /// the state is set to InitializationFailed first, so an exception from creating the
        /// acquisition system or linking the group leaves the failed state in place.
        /// </summary>
        public override InitializeState Initialize(IProgram iProgram)
        {
            base.Initialize(iProgram);
            InitializeState = Sheets.InitializeState.Initialized;
            if (IProgram.UserMode == UserMode.Technician)
                return InitializeState;

            InitializeState = Sheets.InitializeState.InitializationFailed;

            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            ExtendedStatusCtrl.SetLinkedGroup(system.Groups.GroupAll);
            InitializeState = Sheets.InitializeState.Initialized;
            return InitializeState;
        }
        /// <summary>
        /// True when the key allows either Pro or MultiProbe, the same two options
        /// StatusSheetInfoRetriever reports as license key options.
        /// </summary>
        private bool SecurityCheck()
        {
            return SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyOption.Pro) ||
                SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyOption.MultiProbe);
        }

        public override void PostLoad() { }

        /// <summary>
        /// Returns null once the control is disposed; otherwise it hands the host the Status menu's
        /// entries, tagged with restriction IDs.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed)
                return null;

            ToolStripMenuItem menu = statusToolStripMenuItem;
            if (menu == null)
                return null;

            // The array holds only the Status menu's three direct entries; the unit items stay in
            // their parents' drop-downs, and tagging after the copy still reaches them because the
            // array holds the same item objects.
            var menus = new ToolStripItem[menu.DropDownItems.Count];
            menu.DropDownItems.CopyTo(menus, 0);
            showAdvancedStatusToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.ShowAdvancedStatus;
            temperatureUnitsToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.TemperatureUnits;
            celsiusToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Celsius;
            fahrenheitToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Fahrenheit;
            kelvinToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Kelvin;
            opticalPowerUnitToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.OpticalPowerUnits;
            dBmToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.dBm;
            mWToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.mW;

            return menus;
        }

        /// <summary>
        /// Works like GetDynamicMenu but for the toolbar, whose only item is the advanced status
        /// button.
        /// </summary>
        public override ToolStripItem[] GetDynamicToolBar()
        {
            ToolStrip toolbar = toolStrip1;
            if (IsDisposed || toolbar == null)
                return null;

            ToolStripItem[] toolbars = null;
            toolbars = new ToolStripItem[toolbar.Items.Count];
            toolbar.Items.CopyTo(toolbars, 0);
            toolStripShowAdvancedStatus.Tag = ProbeStatusSheetRestrictionID.ShowAdvancedStatus;
            return toolbars;
        }

        #endregion

        #region Constructor/Serialize
        /// <summary>
        /// this() first builds the UI with default settings, then a progress notice at 0 is sent,
        /// the three saved settings are read, a notice at 100 is sent, and InitializeColumns pushes
        /// the restored values into the menus and the status control.
        /// </summary>
        public SheetControl(SerializationInfo info, StreamingContext context)
            : this()
        {
            string SheetName = this.UserName;
            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(0, 
                    string.Format(CultureInfo.InvariantCulture, 
                        Tools.GetInvariantResourceString(Sheets.ProbeStatus.Properties.Resources.ResourceManager, "IDS_LOAD_SHEET"), 
                        SheetName, Environment.MachineName, string.Empty),
                    string.Format(CultureInfo.InvariantCulture, 
                        Sheets.ProbeStatus.Properties.Resources.IDS_LOAD_SHEET, 
                        SheetName, Environment.MachineName, string.Empty), "Sheet", EntryType.Information));
            // Each read passes the field's current default value as its third argument.
            m_bShowAdvancedStatus = Tools.GetValue(info, "ShowAdvancedStatus", m_bShowAdvancedStatus);
            m_TempUnit = Tools.GetValue(info, "TemperatureUnit", m_TempUnit);
            m_OpticalPowerUnit = Tools.GetValue(info, "OpticalPowerUnit", m_OpticalPowerUnit);
            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(100, 
                    string.Format(CultureInfo.InvariantCulture, 
                        Tools.GetInvariantResourceString(Sheets.ProbeStatus.Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_END"), 
                        SheetName, Environment.MachineName, string.Empty),
                    string.Format(CultureInfo.InvariantCulture, 
                        Sheets.ProbeStatus.Properties.Resources.IDS_LOAD_SHEET_END, 
                        SheetName, Environment.MachineName, string.Empty), 
                        "Sheet", EntryType.Information));
            InitializeColumns();
        }
        /// <summary>
        /// Writes the same three keys the deserializing constructor reads, so a key renamed in one
        /// place must be renamed in the other.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ShowAdvancedStatus", m_bShowAdvancedStatus);
            info.AddValue("TemperatureUnit", m_TempUnit);
            info.AddValue("OpticalPowerUnit", m_OpticalPowerUnit);
        }
        #endregion

        #region Sheet Information
        internal static Icon SheetIcon
        {
            get
            {
                return SheetControl.GetSheetIcon();
            }
        }
        #endregion

        #region Sheet GUI support
        /// <summary>
        /// Toggled by both the toolbar button and the menu item, which share one click handler.
        /// </summary>
        bool m_bShowAdvancedStatus = false;
        #region spectorometer support
        private TemperatureUnit m_TempUnit = TemperatureUnit.Celsius;
        private OpticalPowerUnit m_OpticalPowerUnit = OpticalPowerUnit.dBm;
        #endregion
        /// <summary>
        /// Built lazily by GetSheetIcon and shared by all instances and by
        /// SheetControlInfoProvider.
        /// </summary>
        private static Icon _sheetIcon;

        /// <summary>
        /// GetHicon creates a native icon handle and Icon.FromHandle only wraps it, so the icon is
        /// cloned into an object of its own before the wrapper is disposed and the native handle is
        /// released with DestroyIcon.
        /// </summary>
        private static Icon GetSheetIcon()
        {
            if (_sheetIcon == null)
            {
                using (Bitmap icon = new Bitmap(Perception.Sheets.ProbeStatus.Properties.Resources.SheetIcon))
                {
                    IntPtr hicon = icon.GetHicon();
                    Icon serviceIcon = Icon.FromHandle(hicon);
                    _sheetIcon = (Icon)serviceIcon.Clone();
                    serviceIcon.Dispose();
                    User32.DestroyIcon(hicon);
                }
            }
            return _sheetIcon;
        }
        #endregion

        #region Sheet GUI code
        /// <summary>
        /// Marshals to the UI thread synchronously with Invoke, then sets both advanced-status
        /// check marks and the status control from the flag and tells the host the tool items
        /// changed.
        /// </summary>
        private void UpdateShowAdvancedStatusItems()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateShowAdvancedStatusItems));
                return;
            }
            showAdvancedStatusToolStripMenuItem.Checked = m_bShowAdvancedStatus;
            toolStripShowAdvancedStatus.Checked = m_bShowAdvancedStatus;
            ExtendedStatusCtrl.ShowAdvancedStatusItems(m_bShowAdvancedStatus);
            OnToolItemsUpdated(System.EventArgs.Empty);
        }

        /// <summary>
        /// Reuses the click handlers with a null sender, so the check marks and the control follow
        /// the restored unit; a value outside the three cases changes nothing.
        /// </summary>
        private void UpdateTemperatureUnit()
        {
            switch (m_TempUnit)
            {
                case TemperatureUnit.Celsius:
                    celsiusToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case TemperatureUnit.Fahrenheit:
                    fahrenheitToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case TemperatureUnit.Kelvin:
                    kelvinToolStripMenuItem_Click(null, new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Same approach as UpdateTemperatureUnit, for the two optical power units.
        /// </summary>
        private void UpdateOpticalPowerUnit()
        {
            switch (m_OpticalPowerUnit)
            {
                case OpticalPowerUnit.dBm:
                    dBmToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case OpticalPowerUnit.mW:
                    mWToolStripMenuItem_Click(null, new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Flips the flag, so each click alternates between showing and hiding the advanced items.
        /// </summary>
        private void showShowAdvancedStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bShowAdvancedStatus = !m_bShowAdvancedStatus;
            UpdateShowAdvancedStatusItems();

        }
        /// <summary>
        /// Each temperature handler stores its unit, checks exactly one of the three items, and
        /// passes the unit to the status control.
        /// </summary>
        private void celsiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Celsius;
            celsiusToolStripMenuItem.Checked = true;
            fahrenheitToolStripMenuItem.Checked = false;
            kelvinToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Celsius);
        }

        private void fahrenheitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Fahrenheit;
            celsiusToolStripMenuItem.Checked = false;
            fahrenheitToolStripMenuItem.Checked = true;
            kelvinToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Fahrenheit);
        }

        private void kelvinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Kelvin;
            celsiusToolStripMenuItem.Checked = false;
            fahrenheitToolStripMenuItem.Checked = false;
            kelvinToolStripMenuItem.Checked = true;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Kelvin);
        }

        /// <summary>
        /// The two power handlers keep exactly one of dBm and mW checked and pass the unit to the
        /// status control.
        /// </summary>
        private void dBmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_OpticalPowerUnit = OpticalPowerUnit.dBm;
            mWToolStripMenuItem.Checked = false;
            dBmToolStripMenuItem.Checked = true;
            ExtendedStatusCtrl.SetOpticalPowerUnit(OpticalPowerUnit.dBm);
        }

        private void mWToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_OpticalPowerUnit = OpticalPowerUnit.mW;
            mWToolStripMenuItem.Checked = true;
            dBmToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetOpticalPowerUnit(OpticalPowerUnit.mW);
        }

        /// <summary>
        /// The container is disposed only on an explicit dispose with a non-null container, and the
        /// base class is always disposed after it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Builds a toolbar with one advanced-status button and a Status menu holding the advanced
        /// toggle and the two unit submenus, wires each item to its click handler, and takes texts
        /// and layout from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SheetControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripShowAdvancedStatus = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showAdvancedStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.temperatureUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.celsiusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fahrenheitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kelvinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opticalPowerUnitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dBmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mWToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtendedStatusCtrl = new Perception.Sheets.ProbeStatus.Status_Control.RemoteProbeStatusControl();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripShowAdvancedStatus});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripShowAdvancedStatus
            // 
            this.toolStripShowAdvancedStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripShowAdvancedStatus.Image = Perception.Sheets.ProbeStatus.Properties.Resources.Info_16x16;
            resources.ApplyResources(this.toolStripShowAdvancedStatus, "toolStripShowAdvancedStatus");
            this.toolStripShowAdvancedStatus.Name = "toolStripShowAdvancedStatus";
            this.toolStripShowAdvancedStatus.Click += new System.EventHandler(this.showShowAdvancedStatusToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAdvancedStatusToolStripMenuItem,
            this.temperatureUnitsToolStripMenuItem,
            this.opticalPowerUnitToolStripMenuItem});
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            resources.ApplyResources(this.statusToolStripMenuItem, "statusToolStripMenuItem");
            // 
            // showAdvancedStatusToolStripMenuItem
            // 
            this.showAdvancedStatusToolStripMenuItem.Image = Perception.Sheets.ProbeStatus.Properties.Resources.Info_16x16;
            this.showAdvancedStatusToolStripMenuItem.Name = "showAdvancedStatusToolStripMenuItem";
            resources.ApplyResources(this.showAdvancedStatusToolStripMenuItem, "showAdvancedStatusToolStripMenuItem");
            this.showAdvancedStatusToolStripMenuItem.Click += new System.EventHandler(this.showShowAdvancedStatusToolStripMenuItem_Click);
            // 
            // temperatureUnitsToolStripMenuItem
            // 
            this.temperatureUnitsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.celsiusToolStripMenuItem,
            this.fahrenheitToolStripMenuItem,
            this.kelvinToolStripMenuItem});
            this.temperatureUnitsToolStripMenuItem.Name = "temperatureUnitsToolStripMenuItem";
            resources.ApplyResources(this.temperatureUnitsToolStripMenuItem, "temperatureUnitsToolStripMenuItem");
            // 
            // celsiusToolStripMenuItem
            // 
            this.celsiusToolStripMenuItem.Name = "celsiusToolStripMenuItem";
            resources.ApplyResources(this.celsiusToolStripMenuItem, "celsiusToolStripMenuItem");
            this.celsiusToolStripMenuItem.Click += new System.EventHandler(this.celsiusToolStripMenuItem_Click);
            // 
            // fahrenheitToolStripMenuItem
            // 
            this.fahrenheitToolStripMenuItem.Name = "fahrenheitToolStripMenuItem";
            resources.ApplyResources(this.fahrenheitToolStripMenuItem, "fahrenheitToolStripMenuItem");
            this.fahrenheitToolStripMenuItem.Click += new System.EventHandler(this.fahrenheitToolStripMenuItem_Click);
            // 
            // kelvinToolStripMenuItem
            // 
            this.kelvinToolStripMenuItem.Name = "kelvinToolStripMenuItem";
            resources.ApplyResources(this.kelvinToolStripMenuItem, "kelvinToolStripMenuItem");
            this.kelvinToolStripMenuItem.Click += new System.EventHandler(this.kelvinToolStripMenuItem_Click);
            // 
            // opticalPowerUnitToolStripMenuItem
            // 
            this.opticalPowerUnitToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dBmToolStripMenuItem,
            this.mWToolStripMenuItem});
            this.opticalPowerUnitToolStripMenuItem.Name = "opticalPowerUnitToolStripMenuItem";
            resources.ApplyResources(this.opticalPowerUnitToolStripMenuItem, "opticalPowerUnitToolStripMenuItem");
            // 
            // dBmToolStripMenuItem
            // 
            this.dBmToolStripMenuItem.Name = "dBmToolStripMenuItem";
            resources.ApplyResources(this.dBmToolStripMenuItem, "dBmToolStripMenuItem");
            this.dBmToolStripMenuItem.Click += new System.EventHandler(this.dBmToolStripMenuItem_Click);
            // 
            // mWToolStripMenuItem
            // 
            this.mWToolStripMenuItem.Name = "mWToolStripMenuItem";
            resources.ApplyResources(this.mWToolStripMenuItem, "mWToolStripMenuItem");
            this.mWToolStripMenuItem.Click += new System.EventHandler(this.mWToolStripMenuItem_Click);
            // 
            // ExtendedStatusCtrl
            // 
            this.ExtendedStatusCtrl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ExtendedStatusCtrl, "ExtendedStatusCtrl");
            this.ExtendedStatusCtrl.Name = "ExtendedStatusCtrl";
            // 
            // SheetControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ExtendedStatusCtrl);
            this.Name = "SheetControl";
            resources.ApplyResources(this, "$this");
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
