/*
 * Exercises the TALBEVIO hardware provider against the shared Engine fixture: its channel list,
 * its real-time and post-processing formula databases and factories, live formula data, the
 * data-source manager, the comment handler, the setting restrictors and the acquisition state.
 * Every test works on the same mainframe, formula table and acquisition group, so tests clear the
 * table first and put back what they change (acquisition state, group sample rate, capability
 * updaters, ProgramProvider.Program) in finally blocks. Formula deployment always runs BeginDefer,
 * then DeployRegion, then EndDefer. The Deploy helper wraps that sequence around a two-line
 * region. Host proxies supply only the program, sheet manager and info sheet members that the
 * comment handler calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataSrcManager;
using Perception.Common;
using Perception.FormulaDatabase;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.Sheets;
using Xunit;

namespace Perception.PowerWizard.TALBEVIO.Tests
{
    /// <summary>
    /// The jobs of the TALBEVIO plug-in on the engine stand-in's acquisition system, from 020's
    /// PowerWizardSetup (which composes the plug-ins beside it) or from the exported classes as MEF
    /// creates them.
    /// </summary>
    [Collection("Engine")]
    public class JobTests
    {
        /// <summary>
        /// The marker lines that the databases write around generated regions. The expected line
        /// lists compare against them verbatim, so they must match the provider's text character
        /// for character.
        /// </summary>
        const string Start = "*** Automatic formulas are created below this line, you can add your own formulas at the bottom ***";
        const string End = "*** Automatic created formulas are finished, below this line you can add your own formulas ***";

        /// <summary>
        /// xUnit injects the fixture through the "Engine" collection. Tests in one collection do
        /// not run in parallel, so any state left on E carries over into the next test.
        /// </summary>
        readonly Engine E;

        public JobTests(Engine engine)
        {
            E = engine;
        }

        [Fact]
        public void HardwareProvider_FoundByMef_ListsTheChannelsByKindAndFollowsTheMainframe()
        {
            IPWSetup setup = new PowerWizardSetup();
            // Building PowerWizardSetup composes the plug-ins, and Single fails unless exactly one
            // hardware provider is found.
            IPWHardwareProvider provider = Assert.Single(setup.PowerWizardHardwareManager.Providers);
            Assert.IsType<TALBEVIOPowerWizardHardwareProvider>(provider);
            Assert.Equal(24, provider.Channels.Count);

            var u1 = provider.Channel("U1");
            // One analog input implements four channel interfaces, so the wizard can use it as a
            // voltage, current, analog speed or analog torque source.
            Assert.True(u1 is IPWVoltageChannel && u1 is IPWCurrentChannel && u1 is IPWAnalogSpeedChannel && u1 is IPWAnalogTorqueChannel);
            Assert.Equal(800, ((IPWVoltageChannel)u1).Span);
            Assert.Contains(2000, ((IPWVoltageChannel)u1).AvailableSpans);
            // The real-time expression is the bare channel name used in the mainframe table. The
            // post-processing expression is the full data-source path through mainframe MF1 and
            // recorder Power.
            Assert.Equal("U1", ((IPWFormulaInput)u1).RealTimeExpression);
            Assert.Equal("Active.MF1.Power.U1", ((IPWFormulaInput)u1).PostProcessingExpression);
            Assert.Equal("Power", u1.ChannelGroup.RecorderName);
            Assert.Equal("MF1", u1.MainframeName);
            var t1 = (IPWDataProvider)provider.Channel("T1");
            Assert.Equal(PWSignalType.Temperature, t1.SignalType);
            Assert.Equal(-100, t1.DisplayFrom);
            var torque = provider.Channels.OfType<IPWDigitalTorqueChannel>().Single();
            Assert.Equal("TC1", torque.Name);
            Assert.Equal("EventBit12", torque.Raw_Pulse_Channel.Name);
            var speed = provider.Channels.OfType<IPWDigitalSpeedChannel>().Single();
            // The speed channel's pulses map in A, B, Ref order to EventBit3, EventBit2 and
            // EventBit1.
            Assert.Equal(new[] { "EventBit3", "EventBit2", "EventBit1" }, new[] { speed.A_Pulse_Channel.Name, speed.B_Pulse_Channel.Name, speed.Ref_Pulse_Channel.Name });
            Assert.Equal(12, provider.Channels.OfType<IPWEventBitChannel>().Count());
            Assert.Equal(PWSignalType.CAN, ((IPWFormulaInput)provider.Channel("Speed")).SignalType);
            // No channel from a recorder named "Iso" is offered.
            Assert.DoesNotContain(provider.Channels, c => c.ChannelGroup.RecorderName == "Iso");

            // The default fast rate is 1000. The restrictor test sets the group back to 1000 in
            // its finally block to restore this value.
            Assert.Equal(1000, provider.AcquisitionSampleRateFast);
            Assert.Equal(new double[] { 100, 1000, 10000, 100000 }, provider.AvailableAcquisitionSampleRatesFast);
            Assert.Equal(PWAcquisitionState.Idle, provider.AcquisitionState);
            Assert.True(provider.RealTimeFormulaDatabaseInitialized);
            // The wizard starts with the power card's voltage and current inputs off until a setup uses them.
            Assert.False(E.MainFrame.Recorders[1].Channels[1].Enabled);
            Assert.True(E.MainFrame.Recorders[1].Channels[3].Enabled);
            string name = "P in/out 1";
            // MakeValidName rewrites the name through its ref argument. In this example the spaces
            // and the slash each become an underscore, so "P in/out 1" turns into "P_in_out_1".
            provider.MakeValidName(ref name);
            Assert.Equal("P_in_out_1", name);

            // The mainframe goes and comes back: its channels go and come back with it.
            E.MainFrame.Disconnect();
            // After a disconnect the list is emptied instead of keeping the old channel objects.
            Assert.Empty(provider.Channels);
            E.Connect();
            Assert.Equal(24, provider.Channels.Count);
            // The rebuilt U1 carries the same identifier as the instance taken before the
            // disconnect.
            Assert.Equal(u1.Identification.Identifier, provider.Channel("U1").Identification.Identifier);
        }

        [Fact]
        public void RealTimeDatabase_DeploysRenamesAndRemovesRegionsBetweenTheMarkers()
        {
            // This test builds a fresh provider instead of using the one MEF finds. Clearing the
            // table makes the expected list start at the Start marker.
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var db = provider.RealTimeFormulaDatabase;
            var table = E.Table;
            table.Clear();
            Deploy(provider, "Power");
            // In the table, a dotted region name becomes an underscore prefix: "Power.P" is
            // written as Power_P. The S line refers to it by that name because S was built from
            // the P operation.
            Assert.Equal(new[] { Start, "#region Power", "Power_P=U1 * I1", "Power_S=Power_P + U1", "#endregion Power", End }, Helpers.Lines(table));
            // Reading ErrorInfos shows that the Power_P reference in Power_S resolves.
            Assert.Empty(table["Power_S"].ErrorInfos.GetErrors());

            // A user formula on the table's last line uses the region; a publishing setting is changed.
            table[table.Count].Name = "User";
            table[table.Count].Expression = "Power.P * 2";
            // A publishing setting on a generated line, used to check that it survives the rename.
            table["Power_P"].NumberFormatting = "0.000";

            // The caller opens the deferral, and Deploy runs with begin false. This way the rename
            // and the redeploy are applied together by the single EndDefer inside Deploy.
            db.BeginDefer();
            db.AddRegionToRename("Power", "Drive");
            Deploy(provider, "Drive", begin: false);
            // The user line moves below the End marker, and its reference is rewritten from
            // Power.P to Drive.P.
            Assert.Equal(new[] { Start, "#region Drive", "Drive_P=U1 * I1", "Drive_S=Drive_P + U1", "#endregion Drive", End, "User=Drive.P * 2" }, Helpers.Lines(table));
            // The number format follows the line from Power_P to Drive_P. Drive_S had no format
            // and stays empty, with null counted as empty.
            Assert.Equal("0.000", table["Drive_P"].NumberFormatting);
            Assert.Equal(string.Empty, table["Drive_S"].NumberFormatting ?? string.Empty);

            // A deferral that deploys nothing takes the generated lines out; the user's line stays.
            db.BeginDefer();
            // This deferral only removes a region and deploys nothing. The expected result below
            // also has no Start or End marker.
            db.AddRegionToRemove("Drive");
            Helpers.EndDefer(db);
            Assert.Equal(new[] { "User=Drive.P * 2" }, Helpers.Lines(table));
        }

        /// <summary>
        /// Builds region.P = U1 * I1 and region.S = P + U1, deploys both lines into one region, and
        /// ends the deferral through Helpers.EndDefer. When begin is false, the caller must already
        /// have called BeginDefer.
        /// </summary>
        void Deploy(IPWHardwareProvider provider, string region, bool begin = true)
        {
            var db = provider.RealTimeFormulaDatabase;
            var f = db.FormulaFactory;
            if (begin)
                db.BeginDefer();
            var p = f.Op(PWFormulas.Multiply, region + ".P", provider.Input("U1"), provider.Input("I1"));
            ((IPWFormulaOperation)p).StorageEnabled = true;
            // S receives the P operation itself as an input, so its expression names P instead of
            // repeating U1 * I1.
            db.DeployRegion(region, new[] { (IPWFormulaOperation)p, (IPWFormulaOperation)f.Op(PWFormulas.Add, region + ".S", p, provider.Input("U1")) });
            Helpers.EndDefer(db);
        }

        [Fact]
        public void PostProcessingDatabase_RebuildsItsMarkersAndDeploysBetweenThem()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var db = provider.PostProcessingFormulaDatabase;
            var f = db.FormulaFactory;
            // The post-processing database writes into the global FormulaDB.Instance.Formulas
            // list. The test seeds that list with one unmarked "stray" line, and the expected
            // result below contains no such line.
            var list = FormulaDB.Instance.Formulas;
            list.Clear();
            list.Insert(1, 1);
            list[1].Expression = "stray";

            db.BeginDefer();
            var p = f.Op(PWFormulas.Multiply, "Power.P", provider.Input("U1"), provider.Input("I1"));
            db.DeployRegion("Power", new[] { (IPWFormulaOperation)p, (IPWFormulaOperation)f.Op(PWFormulas.CycleRMS, "Power.Urms", provider.Input("U1"), p) });
            Assert.True(db.EndDefer());
            string[] lines = list.Cast<Formula>().Where(x => !string.IsNullOrEmpty(x.Expression)).Select(x => x.Expression).ToArray();
            // Post-processing expressions use full source paths. Another formula of the region
            // appears as Formula.Power_P, the arguments are separated by ';', and the factory
            // places 1 between the two inputs.
            Assert.Equal(new[] { Start, "#region Power", "Active.MF1.Power.U1 * Active.MF1.Power.I1",
                "@" + Perception.FormulaDatabase.StandardFunctions.Cycle.CycleRMSFunctionInfo.Name + " ( Active.MF1.Power.U1 ; 1 ; Formula.Power_P )", "#endregion Power", End }, lines);
            // In this list the name keeps its dot, unlike the Power_P name used in the real-time
            // table.
            Assert.Equal("Power.P", list[3].Name);
        }

        [Fact]
        public void FormulaFactories_BuildEveryFormulaTheyListAsExpressionText()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var rt = provider.RealTimeFormulaDatabase.FormulaFactory;
            var pp = provider.PostProcessingFormulaDatabase.FormulaFactory;
            Assert.True(rt.IsRTFDB);
            Assert.False(pp.IsRTFDB);
            // Eight text inputs, "x0" to "x6" and then "0", are enough arguments for any operation
            // type.
            var inputs = Enumerable.Range(0, 8).Select(i => (IPWFormulaInput)new Text(i == 7 ? "0" : "x" + i)).ToArray();
            // The real-time factory supports every enum value. The post-processing factory
            // supports all of them except AsyncBool and StartStopTriggerOnBooleanChange, and
            // returns null for those two.
            foreach (PWFormulas type in Enum.GetValues(typeof(PWFormulas)))
            {
                Assert.True(rt.OperationSupported(type), type.ToString());
                Assert.NotNull(((IPWFormulaInput)rt.CreateOperation(type, inputs)).RealTimeExpression);
                bool post = type != PWFormulas.AsyncBool && type != PWFormulas.StartStopTriggerOnBooleanChange;
                Assert.Equal(post, pp.OperationSupported(type));
                Assert.Equal(post, pp.CreateOperation(type, inputs) != null);
            }
            IPWFormulaInput a = new Text("a"), b = new Text("b"), c = new Text("c");
            // Add chains all of its inputs with " + ", not just the first two.
            Assert.Equal("a + b + c", rt.Op(PWFormulas.Add, null, a, b, c).RealTimeExpression);
            Assert.Equal("@" + Perception.RTFormulaDatabase.StandardFunctions.RTCycleRMSInfo.Name + " ( a ; b )", rt.Op(PWFormulas.CycleRMS, null, a, b).RealTimeExpression);
            // A nested lower-precedence operation is bracketed: Subtract inside Multiply gives "a
            // * ( b - c )".
            Assert.Equal("a * ( b - c )", rt.Op(PWFormulas.Multiply, null, a, rt.Op(PWFormulas.Subtract, null, b, c)).RealTimeExpression);
            // An Alias of a named operation yields the operation's name, not its expression.
            Assert.Equal("Sum", rt.Op(PWFormulas.Alias, null, rt.Op(PWFormulas.Add, "Sum", a, b)).RealTimeExpression);
            Assert.Equal("#region R", rt.Op(PWFormulas.RegionStart, null, new Text("R")).RealTimeExpression);
            Assert.Equal("#endregion R", pp.Op(PWFormulas.RegionEnd, null, new Text("R")).PostProcessingExpression);
            Assert.Equal("// note", pp.Op(PWFormulas.Comment, null, new Text("// note")).PostProcessingExpression);
            // In post-processing, the named operand "Sum.1" is referenced as Formula.Sum_1, with
            // the dot becoming an underscore.
            Assert.Equal("Formula.Sum_1 / b", pp.Op(PWFormulas.Divide, null, pp.Op(PWFormulas.Add, "Sum.1", a, b), b).PostProcessingExpression);
        }

        [Fact]
        public void FormulaResult_IsLiveDataWhileTheAcquisitionPreviews()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var db = provider.RealTimeFormulaDatabase;
            // Storage is enabled on Live.P so the provider also lists it among its additional data
            // providers.
            E.Table.Clear();
            db.BeginDefer();
            var p = db.FormulaFactory.Op(PWFormulas.Multiply, "Live.P", provider.Input("U1"), provider.Input("I1"));
            ((IPWFormulaOperation)p).StorageEnabled = true;
            db.DeployRegion("Live", new[] { (IPWFormulaOperation)p });
            Helpers.EndDefer(db);
            var data = (IPWDataProvider)p;
            // The stored formulas of the mainframe's table are also offered as real-time formula data.
            Assert.Contains(((IPWAdditionalDataProvider)provider).AdditionalDataProviders, d => d.Name == "Live_P" && d.SignalType == PWSignalType.RTFDB);
            // The display range of the data item is read from the table line's LowerValue and
            // UpperValue.
            E.Table["Live_P"].LowerValue = -1000;
            E.Table["Live_P"].UpperValue = 5000;
            Assert.Equal(-1000, data.DisplayFrom);
            Assert.Equal(5000, data.DisplayTo);
            Assert.Equal(PWDataType.Calculated_async, data.DataType);
            Assert.Equal("Active.RTFormulas.MF1_Formulas.Live_P", ((ISourceNamesProvider)p).DataSourceName);

            // Starts at NaN, so every "added > 0.3" comparison is false until the first DataAdded
            // event arrives.
            double added = double.NaN;
            data.DataAdded += (sender, start, end) => added = end;
            // Data is produced only while the acquisition runs. Preview starts it without storage.
            provider.AcquisitionState = PWAcquisitionState.Preview;
            try
            {
                Assert.True(data.ProvidingAllowed);
                data.StartProviding();
                // Polls up to 100 times at 100 ms, about 10 seconds, until the reported end passes
                // 0.3.
                for (int i = 0; i < 100 && !(added > 0.3); i++)
                    Thread.Sleep(100);
                Assert.True(added > 0.3);
                data.GetData(0, added, false, out double[] values, out double xStep, out double[] triggers);
                Assert.NotEmpty(values);
                Assert.True(xStep > 0);
                // At least one value exceeds 100 in magnitude, which shows real products of U1 and
                // I1 arriving.
                Assert.Contains(values, v => Math.Abs(v) > 100);

                // Disposing the item ends its subscription as well.
                ((IDisposable)p).Dispose();
                Assert.DoesNotContain(new DataManagerClass().PoolEntries.Cast<PoolEntry>(), e => e.Name.StartsWith("Subscription.") && e.Name.EndsWith("Live_P") && e.DataSource != null);
            }
            finally
            {
                // The finally block stops providing and returns to Idle so the next test finds the
                // group idle.
                data.StopProviding();
                provider.AcquisitionState = PWAcquisitionState.Idle;
            }
        }

        [Fact]
        public void DataSourceManagerAndCommentHandler_FollowThePoolAndTheInfoSheet()
        {
            IPWDataSourceManager manager = new TALBEVIOPowerWizardDataSourceManager();
            PoolEntries pool = new DataManagerClass().PoolEntries;
            // The group is paused while the register is attached and is stopped in the finally
            // block.
            E.System.Groups.GroupAll.Pause();
            try
            {
                // A register of live formula values comes and goes.
                var entry = pool["Active.RTFormulas.MF1_Formulas.Test.Value"];
                // The entry becomes a register that borrows T1's data source. The manager then
                // lists it under "Active.RTFormulas", the prefix of its name.
                entry.EntryType = PoolEntryType.Register;
                entry.DataSource = pool["Active.MF1.Power.T1"].DataSource;
                var listed = Assert.Single(manager.DataSources, d => d.Name == entry.Name);
                Assert.Equal("Active.RTFormulas", listed.GroupName);
                // Removing the data source takes the entry out of the manager's list again.
                entry.RemoveDataSource(null);
                Assert.DoesNotContain(manager.DataSources, d => d.Name == entry.Name);
            }
            finally
            {
                E.System.Groups.GroupAll.Stop();
            }

            // Without an info sheet the handler creates one, hidden, and writes the comment into it.
            var comments = new CommentSource();
            var sheets = new List<ISheet>();
            var hidden = new List<ISheet>();
            // Host keys are CLR member names, so a property getter appears as
            // "get_CommentDataSource".
            var info = Host<IInfoSheet>.Create(new Dictionary<string, Func<object[], object>> { ["get_CommentDataSource"] = a => comments });
            var sheetManager = Host<ISheetManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetAllOfType"] = a => sheets.Cast<IInfoSheet>().ToList().AsReadOnly(),
                ["GetAllLoadedTypes"] = a => new List<Type> { typeof(IInfoSheet) },
                ["Create"] = a => { sheets.Add(info); return null; },
                ["Hide"] = a => { hidden.Add((ISheet)a[0]); return null; }
            });
            // ProgramProvider.Program is static, so the finally block resets it to null for later
            // tests.
            ProgramProvider.Program = Host<IProgram>.Create(new Dictionary<string, Func<object[], object>> { ["get_SheetManager"] = a => sheetManager });
            try
            {
                IPWCommentHandler handler = new TALBEVIOPowerWizardCommentHandler();
                // Constructing the handler alone creates the info sheet and hides it.
                Assert.Equal(new[] { (ISheet)info }, hidden);
                handler.Comment = "run 1";
                Assert.Equal("run 1", comments.OriginalText);
                // Writing a comment activates the data source, which clears ReadOnlyDS. Reading
                // the handler's Comment afterwards returns the sheet's current text.
                Assert.False(comments.ReadOnlyDS);
                comments.OriginalText = "edited on the sheet";
                Assert.Equal("edited on the sheet", handler.Comment);
            }
            finally
            {
                ProgramProvider.Program = null;
            }
        }

        [Fact]
        public void CommentHandler_KeepsTheCommentOfAnInfoSheetThatHoldsOne()
        {
            var comments = new CommentSource { OriginalText = "stored on the sheet" };
            var info = Host<IInfoSheet>.Create(new Dictionary<string, Func<object[], object>> { ["get_CommentDataSource"] = a => comments });
            // This test has no Create entry: any other call returns null or the default value, and
            // a sheet already exists.
            var sheetManager = Host<ISheetManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetAllOfType"] = a => new List<IInfoSheet> { info }.AsReadOnly()
            });
            ProgramProvider.Program = Host<IProgram>.Create(new Dictionary<string, Func<object[], object>> { ["get_SheetManager"] = a => sheetManager });
            try
            {
                IPWCommentHandler handler = new TALBEVIOPowerWizardCommentHandler();
                // Construction leaves the sheet's existing comment unchanged.
                Assert.Equal("stored on the sheet", comments.OriginalText);
                Assert.Equal("stored on the sheet", handler.Comment);
            }
            finally
            {
                ProgramProvider.Program = null;
            }
        }

        /// <summary>Gives every capability device scope, the scope the restrictors narrow to user scope.</summary>
        class DeviceScope : ICapabilitiesUpdater<CtrlChannelCapabilities>, ICapabilitiesUpdater<RTFormulaCapabilities>
        {
            public void Update(CtrlChannelCapabilities item, object sender, ref Capabilities args) => args.SettingUsage = CtrlSettingUsage.Device;
            public void Update(RTFormulaCapabilities item, object sender, ref Capabilities args) => args.SettingUsage = CtrlSettingUsage.Device;
        }

        /// <summary>
        /// Reads the usage of the channel's input-range setting, which shows whether a restrictor
        /// locked the channel.
        /// </summary>
        static CtrlSettingUsage Usage(CtrlChannel channel)
        {
            channel.GetCapabilities(CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE, out Capabilities caps);
            return caps.SettingUsage;
        }

        [Fact]
        public void Restrictors_LockTheSettingsTheWizardUses_UntilUnblocked()
        {
            var device = new DeviceScope();
            // Both updaters raise every capability to Device, so a result of User shows that a
            // restrictor narrowed it. They are unregistered in the finally block.
            CtrlChannel.RegisterCapabilitiesUpdater(device);
            RTFormula.RegisterCapabilitiesUpdater(device);
            var provider = new TALBEVIOPowerWizardHardwareProvider();
            IPWHardwareProvider hw = provider;
            var group = E.System.Groups.GroupAll;
            try
            {
                CtrlChannel u1 = E.MainFrame.Recorders[1].Channels[1], i1 = E.MainFrame.Recorders[1].Channels[2];
                // An empty Host setup answers defaults for all members. Assigning it marks U1 in
                // use.
                hw.Channel("U1").Setup = Host<IPWConfigSetup>.Create(new Dictionary<string, Func<object[], object>>());
                Assert.True(hw.Channel("U1").InUse);
                // Only the channel in use is narrowed to User; I1 keeps Device.
                Assert.Equal(CtrlSettingUsage.User, Usage(u1));
                Assert.Equal(CtrlSettingUsage.Device, Usage(i1));

                // The sample rate the wizard sets is the only one the group offers others.
                hw.AcquisitionSampleRateFast = 10000;
                Assert.Equal(10000, group.SampleRate);
                group.GetCapabilities(CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_SAMPLINGRATE, out Capabilities rates);
                // The capability list then allows only the rate the wizard set.
                Assert.True(rates.IsListItemAllowed(10000));
                Assert.False(rates.IsListItemAllowed(1000));

                Deploy(hw, "Locked");
                // On a deployed line the expression is locked to User, while the field bus name
                // keeps Device.
                Assert.Equal(CtrlSettingUsage.User, E.Table["Locked_P"].GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_Expression).SettingUsage);
                Assert.Equal(CtrlSettingUsage.Device, E.Table["Locked_P"].GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_FieldBusName).SettingUsage);

                // /UnblockeDriveSettings on the command line lifts every lock.
                SetUnblocked(true);
                Assert.Equal(CtrlSettingUsage.Device, Usage(u1));
                SetUnblocked(false);
                // With the setup removed, U1 is not in use and its setting returns to Device, even
                // with unblocking off.
                hw.Channel("U1").Setup = null;
                Assert.Equal(CtrlSettingUsage.Device, Usage(u1));
            }
            finally
            {
                SetUnblocked(false);
                CtrlChannel.UnregisterCapabilitiesUpdater(device);
                RTFormula.UnregisterCapabilitiesUpdater(device);
                // The provider is disposed and the group sample rate returns to its 1000 default.
                provider.Dispose();
                group.SampleRate = 1000;
            }
        }

        /// <summary>
        /// Sets the non-public static UnblockAllSettings through reflection. If the type or
        /// property name changes, GetType or GetProperty returns null and this call throws.
        /// </summary>
        static void SetUnblocked(bool value) =>
            typeof(TALBEVIOPowerWizardHardwareProvider).Assembly.GetType("Perception.PowerWizard.TALBEVIO.Helpers.RestrictionHelper")
                .GetProperty("UnblockAllSettings", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, value);

        [Fact]
        public void AcquisitionState_FollowsTheEngineAndSendsItsCommands()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var states = new List<PWAcquisitionState>();
            ((System.ComponentModel.INotifyPropertyChanged)provider).PropertyChanged += (s, e) => { if (e.PropertyName == "AcquisitionState") states.Add(provider.AcquisitionState); };
            var group = E.System.Groups.GroupAll;
            try
            {
                // Requesting Starting ends in Record, and Starting itself is not reported as a
                // change.
                provider.AcquisitionState = PWAcquisitionState.Starting;
                Assert.Equal(PWAcquisitionState.Record, provider.AcquisitionState);
                Assert.True(group.StorageActive);
                provider.GenerateTrigger();
                // The trigger count is the eighth out argument.
                group.GetTriggerState(out _, out _, out _, out _, out _, out _, out _, out int triggers, out _);
                Assert.True(triggers > 0);
                provider.AcquisitionState = PWAcquisitionState.Idle;
                Assert.True(group.AcquisitionIdle);
                Assert.Equal(PWAcquisitionState.Idle, provider.AcquisitionState);
                provider.AcquisitionState = PWAcquisitionState.Preview;
                Assert.False(group.StorageActive);
                Assert.Equal(PWAcquisitionState.Preview, provider.AcquisitionState);
                provider.AcquisitionState = PWAcquisitionState.Record;
                Assert.True(group.StorageActive);
                Assert.Equal(PWAcquisitionState.Record, provider.AcquisitionState);
                // Stopping a recording ends its storage before the acquisition: Record, Preview, Idle.
                Assert.Equal(new[] { PWAcquisitionState.Record, PWAcquisitionState.Preview, PWAcquisitionState.Idle, PWAcquisitionState.Preview, PWAcquisitionState.Record }, states.ToArray());
            }
            finally
            {
                // Stops the group so later tests start from an idle acquisition.
                group.Stop();
            }
        }
    }
}
