/*
 * Tests the Power Wizard's RPC conversions between classic integer-keyed values and creator string
 * keys, the reading of channel inputs from recorder settings XML, and how the meter's menu follows
 * restrictions. KeyPairs fakes the classic partner's collections and SheetIds fakes the per-sheet
 * restriction ID. The meter tests build a Host first, because its constructor installs the mocked
 * program, and with it the restrictions manager, that the controls look up.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Perception.Components;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.RPC;
using Perception.Sheets.eDrive;
using PerceptionCommon;
using Xunit;

namespace Perception.PowerWizard.Tests
{
    public class RuleTests
    {
        /// <summary>Classic numeric or text values by key, as an RPC partner hands them in.</summary>
        private sealed class KeyPairs<T> : IKeyValuePairs, IKeyStringPairs
        {
            /// <summary>
            /// Every SetValue appends, so a key converted from several creator aliases can appear
            /// more than once.
            /// </summary>
            internal readonly List<KeyValuePair<int, T>> Items = new List<KeyValuePair<int, T>>();

            public int Count => Items.Count;

            public void Item(int Index, ref int Key, ref double Value)
            {
                Key = Items[Index].Key;
                // The value is cast through object, so it only works when T is double; a
                // KeyPairs<string> throws InvalidCastException here.
                Value = (double)(object)Items[Index].Value;
            }

            public void Item(int Index, ref int Key, ref string Value)
            {
                Key = Items[Index].Key;
                Value = (string)(object)Items[Index].Value;
            }

            public void SetValue(int Key, double Value) => Items.Add(new KeyValuePair<int, T>(Key, (T)(object)Value));

            public void SetValue(int Key, string Value) => Items.Add(new KeyValuePair<int, T>(Key, (T)(object)Value));
        }

        [Fact]
        public void ClassicValues_GoToEveryCreatorAlias_AndComeBackUnderTheirKey_UnknownKeysListed()
        {
            // Invariant culture fixes how 400 is written as the creator's text value.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var classic = new KeyPairs<double>();
            classic.SetValue((int)eDriveConfigKey.PowersourceElectricalSetupVoltage, 400);
            // 9999 maps to no creator key, so it must come back in the unknown list.
            classic.SetValue(9999, 1);
            var creator = new StringPairs();

            var unknown = RPCClassicToCreatorConverter.ConvertClassicValuesToCreator(classic, ref creator);

            Assert.Equal(new[] { (eDriveConfigKey)9999 }, unknown);
            // One classic voltage key fans out to three creator aliases, one for each power source
            // output.
            Assert.Equal(new[] { "Powersource.out!IPWElectricalConfigSetup.VoltageSpan", "Powersource.out1!IPWElectricalConfigSetup.VoltageSpan", "Powersource.out2!IPWElectricalConfigSetup.VoltageSpan" }, creator.Keys);
            Assert.All(creator.Keys, k => Assert.Equal("400", ((IStringPairs)creator).GetValue(k)));

            ((IStringPairs)creator).SetValue("NotAClassicKey", "1");
            IKeyValuePairs back = new KeyPairs<double>();
            var creatorOnly = RPCClassicToCreatorConverter.ConvertCreatorToClassicValues(creator, ref back);
            Assert.Equal(new[] { "NotAClassicKey" }, creatorOnly);
            // The three aliases all come back under the one classic key with the value 400.
            Assert.All(((KeyPairs<double>)back).Items, p => Assert.Equal(new KeyValuePair<int, double>((int)eDriveConfigKey.PowersourceElectricalSetupVoltage, 400), p));
        }

        [Fact]
        public void ClassicSensorStrings_MapToTheirCreatorKeys_BothWays()
        {
            var classic = new KeyPairs<string>();
            classic.SetValue((int)eDriveConfigStringKey.OP1_I2_SENSOR, "LEM 500");
            var creator = new StringPairs();

            Assert.Empty(RPCClassicToCreatorConverter.ConvertClassicToCreatorString(classic, ref creator));
            Assert.Equal(new[] { "Powersource.out!i_2_Powersource.out.Sensor", "Powersource.out1!i_2_Powersource.out1.Sensor" }, creator.Keys);

            IKeyStringPairs back = new KeyPairs<string>();
            Assert.Empty(RPCClassicToCreatorConverter.ConvertCreatorToClassicString(creator, ref back));
            // Distinct is needed because both aliases convert back to the same classic key.
            Assert.Equal(new[] { (int)eDriveConfigStringKey.OP1_I2_SENSOR }, ((KeyPairs<string>)back).Items.Select(p => p.Key).Distinct());
            Assert.All(((KeyPairs<string>)back).Items, p => Assert.Equal("LEM 500", p.Value));
        }

        /// <summary>The restriction IDs the program's sheet manager hands each sheet's components.</summary>
        private sealed class SheetIds : IRestrictionsID_Callback
        {
            private readonly int _id;

            internal SheetIds(int id)
            {
                _id = id;
            }

            /// <summary>
            /// Returns the same base ID for every item. The restriction looked up is that base plus
            /// the PWMeterRestrictionsID value, as the restricted ID 1000 + Rename shows.
            /// </summary>
            public int GetRestrictionsID(object item) => _id;
        }

        [Fact]
        public void EngineSettings_GiveEachPowerGroupChannelItsInputAndTheSpanInAnyCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In German culture the decimal separator is a comma, yet the span "12.5" must still
            // read as 12.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var settings = new XmlDocument();
                settings.LoadXml("<Recorders><Recorder><RecorderSettings><RecorderInfoSettings><PhysicalName>R01</PhysicalName></RecorderInfoSettings>"
                    + "<RecorderCommonSettings><Name>Rec A</Name></RecorderCommonSettings></RecorderSettings><MainframeData><Name>Bench 2</Name></MainframeData>"
                    + "<Channels><Channel><ChannelInfoSettings><PhysicalName>A3</PhysicalName></ChannelInfoSettings><Common><Name>U1</Name></Common>"
                    + "<ModeSpecific><Range><Span>12.5</Span></Range></ModeSpecific></Channel></Channels><TimerCounterChannels /></Recorder></Recorders>");
                var inputs = new Dictionary<string, IPWChannelFormulaInput>();

                // Calls the private static reader by reflection, passing the power group's name,
                // the settings root and the dictionary it fills.
                typeof(PowerWizardUserControl).GetMethod("GetChannelsFromNode", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { "ePowerGroup", settings.DocumentElement, inputs });

                // The key joins the mainframe name (space replaced by an underscore), the
                // recorder's physical name and the channel's physical name with "~".
                IPWChannelFormulaInput input = inputs["Bench_2~R01~A3"];
                // The expression is built from the group, the recorder's display name (space
                // replaced by an underscore) and the channel's name.
                Assert.Equal("Active.ePowerGroup.Rec_A.U1", input.RealTimeExpression);
                Assert.Equal(12.5, input.Span);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MeterMenu_FollowsTheRestrictionsOfItsOwnSheet()
        {
            var host = new Host();
            // Only sheet 1000's Rename item is restricted.
            host.Restricted.Add(1000 + (int)PWMeterRestrictionsID.Rename);
            using (var onFirst = new PowerWizardMeterControl("meter") { RestrictionsID_Callback = new SheetIds(1000) })
            using (var onSecond = new PowerWizardMeterControl("meter") { RestrictionsID_Callback = new SheetIds(2000) })
            {
                Assert.DoesNotContain("Rename", ((ISheetComponent)onFirst).GetDynamicMenu().Select(i => i.Text));
                Assert.Contains("Rename", ((ISheetComponent)onSecond).GetDynamicMenu().Select(i => i.Text));
            }
        }

        [Fact]
        public void MeterMenu_WithoutARestrictionsManager_ShowsItsItems()
        {
            var host = new Host();
            // With no restrictions manager, the menu must show its items rather than hide them.
            host.Program.Setup(p => p.RestrictionsManager).Returns((IRestrictionsManager)null);
            using (var meter = new PowerWizardMeterControl("meter"))
            {
                Assert.Contains("Rename", ((ISheetComponent)meter).GetDynamicMenu().Select(i => i.Text));
            }
        }
    }
}
