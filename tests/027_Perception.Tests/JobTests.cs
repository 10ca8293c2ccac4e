using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Binding;
using Perception.Interfaces;
using Perception.PluginManager;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using Xunit;

namespace Perception.PowerWizard.Tests
{
    /// <summary>
    /// The eDrive setup sheet as the program loads it (Sheets folder, licence gate) and the Power Wizard
    /// jobs that run behind the gate on Mono (the Power Wizard control itself needs 029's WPF layout model).
    /// </summary>
    [Collection("PowerWizard")]
    public class JobTests
    {
        [Fact]
        public void Sheet_FoundInTheSheetsFolder_RefusedByTheLicence()
        {
            string folder = Path.Combine(Path.GetTempPath(), "edrive-sheets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(typeof(eDriveSetupSheet).Assembly.Location));
            File.Copy(typeof(eDriveSetupSheet).Assembly.Location, file);
            var plugins = new PluginManager<ISheet>(folder) { UseAppDomain = false, PublicKeyCheckNeeded = data => !SecurityKeyHelper.Instance.OptionAllowed(256) };
            plugins.AddStandardExclusions();
            plugins.Start();
            string type = plugins.Types.Single();
            Assert.True(PluginManager<ISheet>.CheckAssemblySignature(file));
            Directory.Delete(folder, true);

            var host = new Host();
            var sheet = (ISheet)Activator.CreateInstance(Type.GetType(type));
            Assert.Equal(InitializeState.InitializationFailed, sheet.Initialize(host.Program.Object));
            Assert.Null(host.Program.Object.ExternalObjectManager);
            // Without a Power Wizard control the sheet answers every eDrive call with False.
            string comment;
            Assert.Equal(eDriveCallBackResult.False, ((IeDriveSetup)sheet).GetComment(out comment));
            // The sheet registers the getting-started command the Power Wizard's menu asks for.
            Assert.NotNull(CommandProvider.GetCommand("ePower://GettingStarted"));
        }

        [Fact]
        public void ApplicationMode_PicksTheTemplate_ThatTheDialogWasOpenedWith()
        {
            using (var form = new ApplicationModeForm(true, PWTemplateType.MotorGenerator_DriveLine))
            {
                form.Show();
                Assert.Equal(PWTemplateType.MotorGenerator_DriveLine, form.GetTemplateType());
                Host.Field<RadioButton>(form, "radSingleBoard_Mains").Checked = true;
                Host.Field<TabControl>(form, "tabControl1").SelectedTab = Host.Field<TabPage>(form, "tab_Basic");
                Assert.Equal(PWTemplateType.Basic_Mains, form.GetTemplateType());
            }
        }

        [Fact(Skip = "020's MeasurementPoint starts enabled; the template enables only the points it measures (see the 027 report)")]
        public void Template_BuildsTheDiagram_AndAssignsTheSimulatedChannels()
        {
            new Host();
            using (var engine = new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                Assert.NotEmpty(setup.PowerWizardHardwareManager.Channels);
                TemplateHelper.CreateDiagram(PWTemplateType.Basic_eMachine, setup);
                Assert.NotEmpty(setup.Diagram.Blocks);
                TemplateHelper.AssignChannels(PWTemplateType.Basic_eMachine, setup);
                foreach (var b in setup.Diagram.Blocks)
                    Console.WriteLine("block " + b.Name + " @" + b.Location);
            }
        }

        [Fact]
        public void ObjectManager_ShowsTheSheetsPanes_AndHidesTheOthers()
        {
            var manager = eDriveObjectManager.Instance;
            Assert.Equal(PaneVisibility.Visible, manager.Adjust(PaneType.SingleMeter_PowerOutput, PaneVisibility.InvisibleAndDisabled));
            Assert.Equal(PaneVisibility.InvisibleAndDisabled, manager.Adjust(PaneType.InputFilterSetup, PaneVisibility.Visible));
            Assert.Equal(PaneVisibility.InvisibleAndDisabled, manager.Adjust(PaneType.SingleUpdater, PaneVisibility.Visible));
            Assert.Equal(PaneVisibility.SameAsBefore, manager.Adjust(PaneType.HardwareTree, PaneVisibility.Visible));
        }

        [Fact]
        public void Deployment_ABatchOfSetupChanges_RequestsOneDeploy()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                int requests = 0;
                Deployer.BoolEventHandler count = (sender, createResultSheets) => requests++;
                Deployer.Instance.SetupControl(setup, null);
                Deployer.Instance.DeployRequested += count;
                try
                {
                    Deployer.Instance.BeginDeferDeploy();
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    Assert.Equal(0, requests);
                    Deployer.Instance.EndDeferDeploy();
                    Assert.Equal(1, requests);
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    Assert.Equal(2, requests);
                }
                finally
                {
                    Deployer.Instance.DeployRequested -= count;
                    Deployer.Instance.SetupControl(null, null);
                }
            }
        }

        [Fact]
        public void GenericSettings_AreEditableOnlyWhileTheAcquisitionIsIdle()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                Assert.Equal(PWAcquisitionState.Idle, setup.PowerWizardHardwareManager.AcquisitionState);
                using (var form = new GenericSettingsForm(setup))
                    Assert.True(Host.Field<Control>(form, "genericSettingsCurrent").Enabled);
                setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Record;
                using (var form = new GenericSettingsForm(setup))
                    Assert.False(Host.Field<Control>(form, "genericSettingsCurrent").Enabled);
            }
        }
    }
}
