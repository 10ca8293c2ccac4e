/*
 * Hosts an MU_CalculationsControl inside a sheet and forwards menu, toolbar and IMU interface
 * calls to it. The context menu and hidden tool strip built in InitializeComponent are handed to
 * the host as item arrays by GetDynamicMenu and GetDynamicToolBar. User choices for temperature
 * units, missing-information marking and efficiency visibility live in Settings.Default:
 * LoadSettings applies them when the sheet loads, SaveSettings writes the first two, and the
 * efficiency-changed handler stores and saves the third. When the efficiency view toggles, that
 * handler refreshes item captions and icons and then notifies the host so it can pick up the new
 * items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;
using System.IO;
using Perception;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    [SheetInfoRetriever(typeof(SheetControlInfoRetriever))]
    [SheetInformationProvider(typeof(SheetControlInfoProvider))]
    public partial class SheetControl : SheetBase, IMU
    {
        /// <summary>
        /// Set once UnRegister has been attempted, so the Disposed handler does its work a single
        /// time.
        /// </summary>
        private bool _disposed = false;

        public SheetControl()
        {
            Construct();
        }

        /// <summary>
        /// Serialization constructor; it goes through the same Construct path so a restored sheet
        /// gets the same controls and handlers as a new one.
        /// </summary>
        protected SheetControl(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Construct();
        }

        /// <summary>
        /// Shared by both constructors. InitializeComponent runs first so muCalculationsControl1
        /// exists before SheetDisposed, which calls into it, is hooked up.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            this.UserName = MUVersionInfo.Instance.VersionAsTitle;

            // Register for sheet disposed
            this.Disposed += new EventHandler(SheetDisposed);

            this.AutoScroll = true; 
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        #region Public Overrides

        public override System.Drawing.Icon Icon
        {
            get { return Resources.SheetIcon; }
        }

        /// <summary>
        /// Returns the list of dynamic menu items. Since this sheet uses a context menu that 
        /// makes changes to its children, the context menu is used as the basis for rebuilding
        /// the dynamic menu.
        /// </summary>
        /// <returns></returns>
        public override ToolStripItem[] GetDynamicMenu()
        {
            ContextMenuStrip mnu = this.contextMenuStrip1;

            // Returns null rather than an empty array once the sheet is going away, so callers
            // must handle null.
            if (IsDisposed || Disposing || mnu == null)
                return null;

            // The array is new, but CopyTo copies references, so it holds the same ToolStripItem
            // objects the context menu holds.
            ToolStripItem[] items = new ToolStripItem[mnu.Items.Count];
            mnu.Items.CopyTo(items, 0);

            return items;
        }

        /// <summary>
        /// Returns the list of dynamic toolbar items.
        /// </summary>
        /// <returns></returns>
        public override ToolStripItem[] GetDynamicToolBar()
        {
            ToolStrip tb = this.toolStrip1;

            // Same null rule as GetDynamicMenu. The designer sets toolStrip1 itself invisible; its
            // buttons are handed out through this array.
            if (IsDisposed || Disposing || tb == null)
                return null;

            ToolStripItem[] items = new ToolStripItem[tb.Items.Count];
            tb.Items.CopyTo(items, 0);

            return items;
        }

        #endregion Public Overrides

        #region Event Handlers

        /// <summary>
        ///  Handler to deal with sheet disposal. 
        /// </summary>
        private void SheetDisposed(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            
            if (_disposed)
                return;

            // Any exception from UnRegister is swallowed so disposal carries on; _disposed is set
            // afterwards either way, so a failed unregister is not retried.
            try
            {
                UnRegister();
            }
            catch
            {
            }
            _disposed = true;
        }


        private void UnRegister()
        {
            muCalculationsControl1.UnRegister();
        }

        #endregion Event Handlers


        #region Menu Events

        private void setupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Builds the path executable folder, then Sheets, then MUSetup, with nested
            // Path.Combine calls.
            string CS440_Setup_DefauktFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sheets"), "MUSetup");

            using (SetupForm frm = new SetupForm())
            {
                frm.SetupLocation = CS440_Setup_DefauktFolder;
                frm.TemperatureUnits = muCalculationsControl1.TemperatureUnits;
                frm.MarkMissingInformation = muCalculationsControl1.MarkMissingInformation;
                // Values go back to the calculations control and are saved only when the dialog
                // returns OK; any other result leaves both the control and the saved settings
                // untouched.
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    muCalculationsControl1.TemperatureUnits = frm.TemperatureUnits;
                    muCalculationsControl1.MarkMissingInformation = frm.MarkMissingInformation;
                    SaveSettings();
                }
            }
        }

        private void ClearAndRestartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Marking is switched off and persisted before Main_Load reruns, so the reload begins
            // with marking off in both the control and the saved settings.
            muCalculationsControl1.MarkMissingInformation = false;
            SaveSettings();
            muCalculationsControl1.Main_Load(sender, e);
        }

        private void ClearAll_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The All item passes PageSelect.NoSelection; the DC, AC and Mechanical items below
            // pass their own page.
            muCalculationsControl1.Main_Reset(PageSelect.NoSelection);
        }

        private void ClearDC_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.DC);
        }

        private void ClearAC_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.AC);
        }

        private void ClearMechanicaltoolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.Mechanical);
        }

        private void onlyMechanicalPowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.MechnicalTransducer);
        }

        #endregion Menu Events

        #region Settings

        /// <summary>
        /// Loads the settings (settings object is contained in MUCalculationsControl1) into the page.
        /// </summary>
        private void LoadSettings()
        {
            // A negative stored value picks from the current culture: en-US gives Fahrenheit, any
            // other culture Celsius. 0, 1 and 2 map to Fahrenheit, Celsius and Kelvin, and any
            // larger value falls back to Celsius. These values replace the Kelvin default the
            // designer sets.
            int tempSetting = Settings.Default.TemperatureUnits;
            if (tempSetting < 0)
            {
                if (System.Globalization.CultureInfo.CurrentCulture.Name.Equals("en-US"))
                    muCalculationsControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
                else
                    muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            else if (tempSetting == 0)
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            else if (tempSetting == 1)
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
            else if (tempSetting == 2)
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            else
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
            muCalculationsControl1.MarkMissingInformation = Settings.Default.MarkMissingInformation;
            muCalculationsControl1.ShowEfficiencyResults(Settings.Default.ShowEfficiencyResults);
        }
        private void SheetControl_Load(object sender, EventArgs e)
        {
            LoadSettings();
        }

        /// <summary>
        /// Saves the settings (in MUCalculationsControl1) to the settings file.
        /// </summary>
        private void SaveSettings()
        {
            // The enum is stored as its integer value, which LoadSettings reads back through its
            // 0/1/2 ladder. ShowEfficiencyResults is not written here; the efficiency-changed
            // handler saves it.
            int tempSetting = (int)muCalculationsControl1.TemperatureUnits;
            Settings.Default.TemperatureUnits = tempSetting;
            Settings.Default.MarkMissingInformation = muCalculationsControl1.MarkMissingInformation;
            Settings.Default.Save();
        }

        #endregion Settings

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox aboutBox = new AboutBox();

            //Show the form as a modal dialog box.
            aboutBox.ShowDialog(this);
        }

        public bool GetVersionNumber(out string VersionNumber, out string VersionDate)
        {
            try
            {
                // Assembly version as set in Assembly.cs file
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                // Only Major and Minor are kept, so version 3.2 with any build and revision gives
                // "3.2".
                VersionNumber = version.Major.ToString() + "." + version.Minor.ToString();

                // Build is set to last 5 digits of the version number YYDDD
                string tempVersionDate = version.Build.ToString();
                // The build number is read as five digits YYDDD: the first two are a year added to
                // 2000, the next three a day of the year. A build with fewer than five digits
                // makes Substring throw, so the catch returns false with both outputs empty.
                string year = tempVersionDate.Substring(0, 2);

                int iYear = 0;
                if (int.TryParse(year, out iYear))
                    iYear = 2000 + iYear;
                else
                    iYear = DateTime.Now.Year;

                string day = tempVersionDate.Substring(2, 3);
                int iDay = 0;
                if (!int.TryParse(day, out iDay))
                    iDay = 0;

                // Day DDD is added as DDD-1 days to 1 January, so day 1 is 1 January itself and
                // day 0 lands on the last day of the year before; the result is formatted as day,
                // month, year separated by spaces.
                DateTime date = new DateTime(iYear, 1, 1).AddDays(iDay - 1);
                VersionDate = date.ToString("dd MM yyyy");

                return true;
            }
            catch (Exception)
            {
                VersionNumber = string.Empty;
                VersionDate = string.Empty;
            }
            return false;
        }

        /// <summary>
        /// The designer wires the All, DC, AC and Mechanical sample items to this one handler; the
        /// sender passed on is the only thing that distinguishes the four.
        /// </summary>
        private void LoadAllSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.DoLoadSample(sender);
        }

        private void SheetControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the calculations control 20 pixels narrower than the sheet whenever the sheet
            // is resized.
            muCalculationsControl1.Width = this.Width - 20;
        }

        /// <summary>
        /// The IMU members are implemented explicitly and each forwards unchanged to
        /// muCalculationsControl1, so callers reach them only through an IMU reference.
        /// </summary>
        bool IMU.DoCalculations(PageSelect pageSelect)
        {
            return muCalculationsControl1.DoCalculations(pageSelect);
        }

        bool IMU.GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w)
        {
            return muCalculationsControl1.GetPowerResults(pageSelect, out P, out PRange, out u, out w);
        }

        bool IMU.LoadTestData(PageSelect pageSelect, string testData)
        {
            return muCalculationsControl1.LoadTestData(pageSelect, testData);
        }

        bool IMU.GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w)
        {
            return muCalculationsControl1.GetEfficiencyResults(efficiencyType, out P1, out P2, out efficiency, out u, out w);
        }

        private void allToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // All passes true with DocCategory.Card; the three Only items pass false with their
            // transducer category.
            muCalculationsControl1.useDataSheetsCommand(true, DocCategory.Card);
        }

        private void onlyCurrentTransducerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.CurrentTransducer);
        }

        private void onlyVoltageTransducersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.Voltagetransducer);
        }

        private void onlyMechanicalTransducersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.MechnicalTransducer);
        }

        private void quickStartGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string msg;

            // On failure the message produced by OpenSetupPDF is shown as a warning; on success
            // nothing further happens here.
            if (!MUHelper.OpenSetupPDF("Perception_MU_QuickStartGuide.pdf",out msg))
                MessageBox.Show(this, msg, "Show Quick Start Guide", MessageBoxButtons.OK, MessageBoxIcon.Warning);

        }

        private void toolStripButtonShowEfficiencyResults_Click(object sender, EventArgs e)
        {
            // The toolbar button and the menu item both flip EfficiencyVisible; icons, captions
            // and the saved setting are updated by
            // muCalculationsControl1_OnShowEfficiencyResultsChanged when the control raises that
            // event.
            muCalculationsControl1.ShowEfficiencyResults(!muCalculationsControl1.EfficiencyVisible);
        }

        private void toolStripMenuItemShowEfficiency_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.ShowEfficiencyResults(!muCalculationsControl1.EfficiencyVisible);
        }

        private void muCalculationsControl1_OnShowEfficiencyResultsChanged(object sender, EventArgs e)
        {
            // Stores the new visibility so LoadSettings restores it next time, then keeps the
            // toolbar button and menu item in step: while results are visible both show the
            // disabled icon with a Hide caption, otherwise the normal icon with a Show caption.
            Settings.Default.ShowEfficiencyResults = muCalculationsControl1.EfficiencyVisible;

            if (muCalculationsControl1.EfficiencyVisible)
            {
                toolStripButtonShowEfficiencyResults.Image = Perception.Sheets.MU.Properties.Resources.efficiencyDisabled16x16;
                toolStripMenuItemShowEfficiency.Image = Perception.Sheets.MU.Properties.Resources.efficiencyDisabled16x16;
                toolStripButtonShowEfficiencyResults.Text = "Hide Efficiency Results";
                toolStripMenuItemShowEfficiency.Text = "Hide Efficiency Results";
                this.muCalculationsControl1.splitterControl1.UpStatus = true;
            }
            else
            {
                toolStripButtonShowEfficiencyResults.Image = Perception.Sheets.MU.Properties.Resources.efficiency16x16;
                toolStripMenuItemShowEfficiency.Image = Perception.Sheets.MU.Properties.Resources.efficiency16x16;
                toolStripButtonShowEfficiencyResults.Text = "Show Efficiency Results";
                toolStripMenuItemShowEfficiency.Text = "Show Efficiency Results";
                this.muCalculationsControl1.splitterControl1.UpStatus = false;
            }
            Settings.Default.Save();
            // Raised after the items change so the host, which takes its menu and toolbar from
            // GetDynamicMenu and GetDynamicToolBar, can pick up the new captions and icons.
            OnRebuildDynamicMenuRequested(EventArgs.Empty);
            OnToolItemsUpdated(EventArgs.Empty);
        }


    }
}
