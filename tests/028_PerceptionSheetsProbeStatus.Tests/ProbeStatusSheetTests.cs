/*
 * Loads the Probe Status sheet through the plugin manager, as the program does. It initializes the
 * sheet with a minimal IProgram that carries only a user mode, then inspects the sheet's grid and
 * dynamic menu. Grid reaches the grid inside the ExtendedStatusCtrl child. Item finds a menu entry
 * by the restriction ID kept in its Tag. The settings test saves the sheet through GetObjectData
 * and then changes the menu. A sheet built from the saved info must show the state as it was at
 * save time. ChannelRow and the one-time system setup come from the other part of this partial
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PluginManager;
using Perception.Sheets;
using Xunit;

namespace Perception.Sheets.ProbeStatus.Tests
{
    /// <summary>The sheet as the program loads it from its Sheets folder.</summary>
    public partial class ProbeStatusTests
    {
        /// <summary>
        /// The temporary folder serves as the plugin folder; only the assembly that contains
        /// SheetControl is loaded into it.
        /// </summary>
        static SheetControl CreateSheet(UserMode mode, out InitializeState state)
        {
            PluginManager<ISheet> plugins = new PluginManager<ISheet>(Path.GetTempPath());
            plugins.PublicKeyCheckNeeded = data => true;
            Assert.True(plugins.LoadAssembly(typeof(SheetControl).Assembly.Location));
            // Single fails the test when no type, or more than one, carries
            // SheetInformationProviderAttribute.
            string typeName = plugins.Types.Single(t => plugins.GetAttributes<SheetInformationProviderAttribute>(t).Length > 0);
            Assert.Equal(ManuallyCreateType.NormalCreation, plugins.GetAttributes<SheetInformationProviderAttribute>(typeName)[0].InformationProvider.ManuallyCreatable);
            // The sheet type needs a public parameterless constructor for Activator.
            SheetControl sheet = (SheetControl)Activator.CreateInstance(plugins.GetPluginType(typeName));
            state = sheet.Initialize(new TestProgram { UserMode = mode });
            return sheet;
        }

        /// <summary>
        /// The grid is assumed to be the first child of ExtendedStatusCtrl; the cast throws if that
        /// layout changes.
        /// </summary>
        static DataGridView Grid(SheetControl sheet) => (DataGridView)sheet.Controls["ExtendedStatusCtrl"].Controls[0];

        /// <summary>
        /// Searches top-level items and their direct drop-down items only; Tag must be a boxed int
        /// and each restriction ID must be unique, or Single throws.
        /// </summary>
        static ToolStripMenuItem Item(ToolStripItem[] menu, int restrictionId) =>
            menu.OfType<ToolStripMenuItem>().SelectMany(i => new[] { i }.Concat(i.DropDownItems.OfType<ToolStripMenuItem>()))
                .Single(i => i.Tag != null && (int)i.Tag == restrictionId);

        [Fact]
        public void Open_LinksTheGridToGroupAll_AndTechnicianModeSkipsTheLink()
        {
            InitializeState state;
            using (SheetControl sheet = CreateSheet(UserMode.User, out state))
            {
                Assert.Equal(InitializeState.Initialized, state);
                CtrlGroup all = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
                List<string> expected = new List<string>();
                // Rows expected per mainframe in order of first appearance: the mainframe name
                // unindented, each recorder indented by two spaces, and each of its channels
                // indented by four as "physical: name".
                foreach (CtrlMainFrame mf in all.Recorders.Select(r => r.MainFrame).Distinct())
                {
                    expected.Add(mf.PhysicalName);
                    foreach (CtrlRecorder rec in all.Recorders.Where(r => r.MainFrame == mf))
                    {
                        expected.Add("  " + rec.PhysicalName);
                        expected.AddRange(rec.Channels.Select(c => "    " + c.PhysicalName + ": " + c.Name));
                    }
                }
                // Guards against passing on an empty or near-empty system, where the row
                // comparison would prove little.
                Assert.True(expected.Count > 3);
                Assert.Equal(expected, Grid(sheet).Rows.Cast<DataGridViewRow>().Select(r => (string)r.HeaderCell.Value));
                CtrlChannel first = all.Recorders.First().Channels.First();
                // The channel tooltip joins mainframe, recorder and channel name with " - ".
                Assert.Equal(first.Recorder.MainFrame.PhysicalName + " - " + first.Recorder.PhysicalName + " - " + first.Name,
                    ChannelRow(Grid(sheet), first.Name).HeaderCell.ToolTipText);
            }
            using (SheetControl sheet = CreateSheet(UserMode.Technician, out state))
            {
                Assert.Equal(InitializeState.Initialized, state);
                // In technician mode the sheet initializes but links no group, so the grid has no
                // rows.
                Assert.Equal(0, Grid(sheet).Rows.Count);
            }
        }

        [Fact]
        public void StatusMenu_SwitchesUnitsAndColumns_AndTheSettingsAreSavedWithTheSheet()
        {
            InitializeState state;
            // Receives the sheet's settings in the GetObjectData call further down; the same info
            // then builds the reloaded sheet.
            SerializationInfo info = new SerializationInfo(typeof(SheetControl), new FormatterConverter());
            CtrlChannel channel = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll.Recorders.First().Channels.First();
            using (SheetControl sheet = CreateSheet(UserMode.User, out state))
            {
                ToolStripItem[] menu = sheet.GetDynamicMenu();
                // Three top-level entries; the first toolbar button has Tag 5, the same ID as the
                // menu entry that shows the advanced columns.
                Assert.Equal(3, menu.Length);
                Assert.Equal(5, (int)sheet.GetDynamicToolBar()[0].Tag);
                DataGridView grid = Grid(sheet);
                DataGridViewColumn advanced = grid.Columns["dgvcRecSfpTxPower"];
                Assert.False(advanced.Visible);

                // Entry 5 toggles the advanced columns, dgvcRecSfpTxPower among them, and is
                // checked afterwards.
                Item(menu, 5).PerformClick();
                Assert.True(advanced.Visible && Item(menu, 5).Checked);

                // Entries 2, 3 and 4 are mutually exclusive temperature units. Entry 4 shows the
                // channel's 25 °C as 25 + 273.15 = 298.15, printed "298.2 K". Entry 3 shows 25 ×
                // 9/5 + 32 = 77.0 °F.
                Item(menu, 4).PerformClick();
                Assert.True(Item(menu, 4).Checked);
                Assert.False(Item(menu, 2).Checked || Item(menu, 3).Checked);
                Assert.Equal("298.2 K", ChannelRow(grid, channel.Name).Cells["dgvcChTemp"].Value);
                Item(menu, 3).PerformClick();
                Assert.Equal("77.0 \u00B0F", ChannelRow(grid, channel.Name).Cells["dgvcChTemp"].Value);

                // Entries 7 and 8 form a pair of which only one is checked.
                Item(menu, 8).PerformClick();
                Assert.True(Item(menu, 8).Checked && !Item(menu, 7).Checked);
                // Settings are saved here: entries 5, 3 and 8 are on. The clicks on 2 and 7 that
                // follow must not reach the reloaded sheet.
                sheet.GetObjectData(info, new StreamingContext(StreamingContextStates.File));
                Item(menu, 2).PerformClick();
                Item(menu, 7).PerformClick();
            }
            using (SheetControl loaded = new SheetControl(info, new StreamingContext(StreamingContextStates.File)))
            {
                ToolStripItem[] menu = loaded.GetDynamicMenu();
                Assert.True(Item(menu, 5).Checked && Item(menu, 3).Checked && Item(menu, 8).Checked);
                Assert.False(Item(menu, 2).Checked || Item(menu, 4).Checked || Item(menu, 7).Checked);
                // The reloaded grid also has dgvcSatSfpRxPower visible.
                Assert.True(Grid(loaded).Columns["dgvcSatSfpRxPower"].Visible);
            }
        }
    }

    /// <summary>The program as a sheet sees it when initialized: only its user mode.</summary>
    class TestProgram : IProgram
    {
        /// <summary>
        /// Every manager and service returns null, so the sheet must initialize with nothing but a
        /// culture and a user mode.
        /// </summary>
        public IComponentManager ComponentManager => null;
        public ISheetManager SheetManager => null;
        public IWorkbench Workbench => null;
        public IExperiment Experiment => null;
        public ISettings ApplicationSettings => null;
        public CultureInfo UICulture => CultureInfo.InvariantCulture;
        public UserMode UserMode { get; set; }
        public ApplicationMode ApplicationMode => default(ApplicationMode);
        public bool DefinerMode => false;
        public IRestrictionsManager RestrictionsManager => null;
        public Perception.RPC_Callback.IRPC_CallbackManager RPC_CallbackManager => null;
        public IPerceptionObjectManager ExternalObjectManager { get; set; }
        public void RegisterResetCallback(IResetCallback resetCallback) { }
        public bool UnregisterResetCallback(IResetCallback resetCallback) => true;
        /// <summary>
        /// Returns null for any requested manager type.
        /// </summary>
        public T GetManager<T>(ManagerInterfaceType eManager) where T : class => null;
    }
}
