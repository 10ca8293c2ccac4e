/*
 * Tests the HPHV sheet plug-in: loading through PluginManager and the licence gate, and the
 * dynamic menu and toolbar items that follow setup mode and the idle state. They also cover the
 * restriction check on setup mode, the refused start in setup mode, and saving and loading
 * settings files, including the workbench post-load. The last test covers the configuration update
 * that generates formulas, display traces, the user table and user keys. Most tests build the
 * sheet through Create, in the program's own construction order, then drive the inner
 * HPHV_SheetControl reached by reflection. Dialogs are answered through Host.Answer, and the list
 * it returns holds the texts that were shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Moq;
using Perception.Common;
using Perception.Common.EventArgs;
using Perception.FormulaDatabase;
using Perception.PluginManager;
using Xunit;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// The sheet as the program creates it (SheetManager: the type's default constructor, then
    /// Initialize with the program); behind the licence gate, its page host initialized with the program.
    /// </summary>
    [Collection("Sheet")]
    public class SheetTests
    {
        /// <summary>
        /// The page is initialized directly with the same program, so the tests can reach it even
        /// when the outer Initialize stops at the licence gate.
        /// </summary>
        private static SheetControl Create(Host host, out HPHV_SheetControl page)
        {
            var sheet = (SheetControl)Activator.CreateInstance(typeof(SheetControl));
            sheet.Initialize(host.Program.Object);
            page = Host.Field<HPHV_SheetControl>(sheet, "hphV_SheetControl1");
            page.Initialize(host.Program.Object);
            return sheet;
        }

        [Fact]
        public void FoundInTheSheetsFolder_ButWithoutTheLicenceOptionsItFailsAndRegistersNothing()
        {
            // The program's sheet plug-ins: the Sheets folder, signed assemblies only while option 256 is refused.
            string folder = Path.Combine(Path.GetTempPath(), "hphv-sheets-" + Guid.NewGuid().ToString("N"));
            // Only the sheet assembly is copied into a fresh folder, so the plug-in manager finds
            // exactly one type; Single throws if it finds none or more than one.
            Directory.CreateDirectory(folder);
            File.Copy(typeof(SheetControl).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(SheetControl).Assembly.Location)));
            // UseAppDomain is false, so the plug-in loads into this process. The public key check
            // applies only while licence option 256 is not allowed.
            var plugins = new PluginManager<ISheet>(folder) { UseAppDomain = false, PublicKeyCheckNeeded = data => !SecurityKeyHelper.Instance.OptionAllowed(256) };
            plugins.AddStandardExclusions();
            plugins.Start();
            string type = plugins.Types.Single();
            // The copied assembly must pass the signature check, since the key check is active
            // whenever option 256 is refused.
            Assert.True(PluginManager<ISheet>.CheckAssemblySignature(Path.Combine(folder, "Perception.Sheets.HPHV.Formulas.dll")));
            Directory.Delete(folder, true);
            object information;
            // The sheet reports its licence options as a one-element list holding 8 | 512 | 2048,
            // that is 2568.
            new SheetControlInfoRetriever().GetInformation(InformationItem.LicenseKeyOption, out information);
            Assert.Equal(new List<long> { 8 | 512 | 2048 }, information);

            var host = new Host();
            var sheet = (ISheet)Activator.CreateInstance(Type.GetType(type));
            // The test host does not grant those options, so Initialize fails, keeps
            // InitializationFailed as its state and adds no components to the host.
            Assert.Equal(InitializeState.InitializationFailed, sheet.Initialize(host.Program.Object));
            Assert.Equal(InitializeState.InitializationFailed, sheet.InitializeState);
            Assert.Empty(host.Components);
        }

        [Fact]
        public void DynamicItems_FollowTheSetupModeAndTheAcquisition()
        {
            var host = new Host();
            HPHV_SheetControl page;
            SheetControl sheet = Create(host, out page);
            int toolItemsUpdated = 0;
            sheet.ToolItemsUpdated += (s, e) => toolItemsUpdated++;

            // Outside setup mode the update item is missing from the menu, while the setup mode
            // item is enabled and tagged with the EditMode restriction.
            ToolStripItem[] menu = sheet.GetDynamicMenu();
            Assert.DoesNotContain(menu, i => i.Name == "ToolStripMenuItemUpdateSetup");
            ToolStripItem setupMode = menu.Single(i => i.Name == "setupModeToolStripMenuItem");
            Assert.True(setupMode.Enabled);
            Assert.Equal(HPHVRestrictionID.EditMode, setupMode.Tag);

            // Clicking the item switches the page into edit mode and raises ToolItemsUpdated, so
            // the program is told to fetch the items again.
            setupMode.PerformClick();
            Assert.True(page.EditMode);
            Assert.True(toolItemsUpdated > 0);
            menu = sheet.GetDynamicMenu();
            // In edit mode the update item sits at index 4. The second GetDynamicMenu call shows
            // that asking again does not add it twice.
            Assert.Equal(4, menu.ToList().FindIndex(i => i.Name == "ToolStripMenuItemUpdateSetup"));
            Assert.Single(sheet.GetDynamicMenu(), i => i.Name == "ToolStripMenuItemUpdateSetup");
            Assert.Contains(sheet.GetDynamicToolBar(), i => i.Name == "toolStripButtonUpdateSetup");
            Assert.True(((ToolStripMenuItem)setupMode).Checked);

            // While the page is not idle, both the setup mode menu item and the setup toolbar item
            // are disabled.
            page.IsIdle = false;
            Assert.False(sheet.GetDynamicMenu().Single(i => i.Name == "setupModeToolStripMenuItem").Enabled);
            Assert.False(sheet.GetDynamicToolBar().Single(i => i.Name == "toolStripSetup").Enabled);
        }

        [Fact]
        public void SetupMode_IsRefusedByTheRestrictions_ButNotInDefinerMode()
        {
            var host = new Host();
            var restrictions = new Mock<Perception.Interfaces.IRestrictionsManager>();
            // Restriction 3 reports restricted through the mocked RestrictionsManager that the
            // program hands to the page.
            restrictions.Setup(r => r.GetRestriction(3)).Returns(RestrictionsType.RESTRICTION_RESTRICTED);
            host.Program.Setup(p => p.RestrictionsManager).Returns(restrictions.Object);
            HPHV_SheetControl page;
            Create(host, out page);

            // Refused, the sheet leaves the setup mode: a setup that differs from the form asks for an update.
            Host.Answer(() => page.EditMode = true, DialogResult.No);
            Assert.False(page.EditMode);
            // With DefinerMode on, the same restriction no longer blocks edit mode and no dialog
            // has to be answered.
            host.Program.Setup(p => p.DefinerMode).Returns(true);
            page.EditMode = true;
            Assert.True(page.EditMode);
        }

        [Fact]
        public void PreStart_RefusesTheStartInSetupMode()
        {
            var host = new Host();
            HPHV_SheetControl page;
            Create(host, out page);
            string details = null;
            Sheets.StartCondition condition = Sheets.StartCondition.Message;

            // The condition starts as Message so the assertion proves PreStart changed it. Outside
            // setup mode the result is Continue with empty details.
            Host.Answer(() => condition = page.PreStart(null, out details));
            Assert.Equal(Sheets.StartCondition.Continue, condition);
            Assert.Equal(string.Empty, details);

            page.EditMode = true;
            // In setup mode PreStart shows exactly one message, answered OK, and returns
            // SC_RESTRICTED with the edit mode text as details.
            List<string> shown = Host.Answer(() => condition = page.PreStart(null, out details), DialogResult.OK);
            Assert.Equal(Sheets.StartCondition.SC_RESTRICTED, condition);
            Assert.Equal(Properties.Resources.IDS_CAN_NOT_START_IN_EDIT_MODE, details);
            Assert.Single(shown);
        }

        [Fact]
        public void Settings_SaveToAWorkbenchFileAndLoadBack_WithTheLoadNotified()
        {
            var host = new Host();
            HPHV_SheetControl page;
            SheetControl sheet = Create(host, out page);
            // The saved values are overwritten before Load, so the assertions prove they came back
            // from the file.
            page.hPHVSetup.CommonSetup.Frequency = 60;
            page.hPHVSetup.HPHVSwitchGearOCO.I1 = "SimGEN3i.Card_2.I1";
            string file = Path.Combine(host.Folder, "settings.hphv");

            Assert.True(sheet.Save(file));
            page.hPHVSetup.CommonSetup.Frequency = 50;
            page.hPHVSetup.HPHVSwitchGearOCO.I1 = string.Empty;
            Assert.True(((ISaveLoadSheet)sheet).Load(file));
            Assert.Equal(60, page.hPHVSetup.CommonSetup.Frequency);
            Assert.Equal("SimGEN3i.Card_2.I1", page.hPHVSetup.HPHVSwitchGearOCO.I1);
            // A file that does not exist makes Load return false instead of throwing.
            Assert.False(((ISaveLoadSheet)sheet).Load(Path.Combine(host.Folder, "missing.hphv")));

            // After a workbench load the program asks the sheet to read its data from the workbench file.
            var notified = new List<int>();
            ProgressNotifierDelegate callback = (s, e) => notified.Add(e.ActionPercentage);
            // The callback records the percentages reported under "LoadVwb"; PostLoad reports 0
            // and then 100 around its read.
            ProgressNotifier.RegisterCallBack("LoadVwb", callback);
            page.hPHVSetup.CommonSetup.Frequency = 50;
            var workbench = Mock.Get(host.Program.Object.Workbench);
            // The mocked workbench names the saved file as the current one, so PostLoad reads
            // frequency 60 back over the 50 set just before.
            workbench.Setup(w => w.CurrentVwb).Returns(file);
            sheet.PostLoad();
            ProgressNotifier.UnregisterCallBack("LoadVwb", callback);
            Assert.Equal(new[] { 0, 100 }, notified);
            Assert.Equal(60, page.hPHVSetup.CommonSetup.Frequency);
        }

        [Fact]
        public void UpdateConfiguration_ListsTheActions_StopsWithoutAFormulaSheet_AndAppliesOnYes()
        {
            var host = new Host();
            Host.ConnectEngine();
            HPHV_SheetControl page;
            Create(host, out page);
            page.EditMode = true;
            HPHV_SetupForm form = Host.Field<HPHV_SetupForm>(page, "hphV_SetupForm1");
            var setup = new HPHVSetup();
            setup.CommonSetup.TestType = HPHV_MeasurementType.OCO;
            setup.CommonSetup.SinglePhase = true;
            setup.HPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.Trigger;
            setup.HPHVSwitchGearOCO.I1 = "SimGEN3i.Card_2.I1";
            // The form now holds a setup that differs from the page's setup, which gives the
            // update something to apply.
            form.SetSetup(setup);

            // No formula sheet is registered yet, so the update stops after a single message
            // carrying the no-formula-sheet text.
            List<string> shown = Host.Answer(page.AskForUpdateConfiguration, DialogResult.OK);
            Assert.Single(shown);
            Assert.Contains(Properties.Resources.IDS_FORMULA_GENERATION_NO_FORMULA_SHEET, shown[0]);

            // A mocked formula sheet lets the update go on. Clearing the formulas makes the count
            // below show that a No answer adds nothing.
            host.FormulaSheets.Add(new Mock<IFormulaSheet>().Object);
            FormulaDB.Instance.Formulas.Clear();
            // The confirmation lists the actions, among them removing the previous formulas and
            // setting the user table. Answering No leaves the formula database empty.
            shown = Host.Answer(page.AskForUpdateConfiguration, DialogResult.No);
            Assert.Contains(Properties.Resources.IDS_CONFIRM_2_PREVIOUS_FORMULAS_REMOVED, shown[0]);
            Assert.Contains(Properties.Resources.IDS_CONFIRM_6_USERTABLE_WILL_BE_SET, shown[0]);
            Assert.Equal(0, FormulaDB.Instance.Formulas.Count);

            // Answering Yes applies the setup with no further message. The switching sequence
            // comes out as OC even though this setup never set it.
            shown = Host.Answer(page.AskForUpdateConfiguration, DialogResult.Yes);
            Assert.Single(shown);
            Assert.Contains(FormulaDB.Instance.Formulas, f => f.Name == "I1" && f.Expression == "SimGEN3i.Card_2.I1");
            Assert.Equal(HPHV_SwitchingSequence.OC, page.hPHVSetup.HPHVSwitchGearOCO.SwitchingSequence);
            HPHV_OperationForm operation = Host.Field<HPHV_OperationForm>(page, "hphV_ControlForm1");
            // The applied setup reaches the operation form: I1 becomes a trace's data source, the
            // user table gets an opening time header, and the user key container holds four keys.
            TimeView.DPage display = Host.Field<Perception.CSI.Support.PerceptionDisplay>(operation, "HPHV_Display").pDisplay.TimeDisplay.CtlLayout.Pages[1];
            Assert.Equal("SimGEN3i.Card_2.I1", display.Panes[1].Traces[1].TraceProp.DataSourceName);
            Assert.Equal("Opening time O1", Host.Field<HPHV_Table>(operation, "hphV_Table1").table1.UserTable.Columns[1].Cells[2].OriginalText);
            Assert.Equal(4, Host.Field<UserKeyContainer>(Host.Field<HPHVTabbedUserkeyContainer>(
                Host.Field<MainMenu>(operation, "mainMenu1"), "hphvTabbedUserkeyContainer1"), "userKeyContainer1").NumberOfUserKeys());
            // The applied setup is also stored, as its ToString text, in the HPHV_Setup setting.
            Assert.Equal(page.hPHVSetup.ToString(), Properties.Settings.Default.HPHV_Setup);
            SheetCollection.DefaultSettings.Clear();
        }
    }
}
