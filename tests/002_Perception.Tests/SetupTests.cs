/*
 * Tests that the HPHV setup screen carries a setup object into its controls and back out
 * unchanged. They also check that the result persists through SaveToSettings, so a freshly
 * constructed HPHVSetup reads it back. The short-circuit OC form shows seconds as milliseconds and
 * moves a disabled travel timing elsewhere, and the two entry forms keep one shared splitter
 * position. Tests that write settings clear SheetCollection.DefaultSettings at the end, so later
 * tests in the "Sheet" collection start from the defaults.
 */
using System.Windows.Forms;
using Perception.Controls;
using Xunit;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// The setup screen: the side menu and the test entry forms become an HPHVSetup, stored in the
    /// HPHV_Setup setting.
    /// </summary>
    [Collection("Sheet")]
    public class SetupTests
    {
        [Fact]
        public void SetupScreen_GivesTheSetup_StoredInTheSettingAndReadBack()
        {
            // Both the no-load part and the OCO part get values, so the ToString comparisons below
            // cover both entry forms and not only the one the NoLoad test type selects.
            var setup = new HPHVSetup();
            setup.CommonSetup.TestType = HPHV_MeasurementType.NoLoad;
            setup.CommonSetup.SinglePhase = false;
            setup.CommonSetup.Frequency = 60;
            setup.CommonSetup.UseTravelSignal = false;
            setup.CommonSetup.GenerateUserTable = false;
            setup.HPHVSwitchGearNoLoad.Ucs1 = "SimGEN3i.Card_1.U1";
            setup.HPHVSwitchGearNoLoad.Ucs3 = "SimGEN3i.Card_1.U3";
            setup.HPHVSwitchGearNoLoad.SwitchingSequence = HPHV_SwitchingSequence.OCO;
            setup.HPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.OpenCloseSignals;
            setup.HPHVSwitchGearOCO.I2 = "SimGEN3i.Card_2.I2";
            setup.HPHVSwitchGearOCO.CS_OpeningTime = 0.045;
            setup.HPHVSwitchGearOCO.UseUserKeyOverruling = true;
            setup.HPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.Trigger;

            using (var form = new HPHV_SetupForm())
            {
                form.SetSetup(setup);
                // GetSetup fills a separate, fresh object, so every value compared next must have
                // come out of the form's controls rather than from the original setup.
                var read = new HPHVSetup();
                form.GetSetup(read);
                Assert.Equal(setup.ToString(), read.ToString());

                read.SaveToSettings();
                // Nothing is copied into this new object, so the assertions show that its
                // constructor reads back what SaveToSettings wrote to the HPHV_Setup setting.
                var stored = new HPHVSetup();
                Assert.Equal(HPHV_MeasurementType.NoLoad, stored.CommonSetup.TestType);
                Assert.Equal(60, stored.CommonSetup.Frequency);
                Assert.Equal("SimGEN3i.Card_1.U3", stored.HPHVSwitchGearNoLoad.Ucs3);
                Assert.Equal(0.045, stored.HPHVSwitchGearOCO.CS_OpeningTime);
                Assert.Equal(setup.ToString(), stored.ToString());
            }
            SheetCollection.DefaultSettings.Clear();
        }

        [Fact]
        public void ShortCircuitOC_ShowsMilliseconds_AndMovesOffADisabledTimeControl()
        {
            using (var form = new ShortCircuitOC())
            {
                // The form shows seconds as milliseconds: 0.0638 appears as 63.8 and -0.0446 as
                // -44.6. The expected text is built with ToString so the decimal separator follows
                // the current culture.
                var oco = new HPHVSwitchGearOCO { CS_OpeningTime = 0.0638, CC_LevelClose = -0.0446, TimeControlMethod = HPHV_TimeControlMethod.Travel };
                form.UseTravelSignal = true;
                form.SetSetup(oco);
                Assert.Equal((63.8).ToString(), Host.Field<NumericTextBox>(form, "numOpeningTime1").Text);
                Assert.Equal((-44.6).ToString(), Host.Field<NumericTextBox>(form, "numTravelCC_LevelClose").Text);

                // The reverse conversion: "70" typed in milliseconds comes back as 0.07 seconds.
                // The comparison is to 9 decimal places because 70 / 1000 need not be exact in
                // binary.
                Host.Field<NumericTextBox>(form, "numClosingTime").Text = "70";
                form.GetSetup(oco);
                Assert.Equal(0.07, oco.CC_ClosingTime, 9);

                // Travel no longer measured: the timing moves to the open/close signals, or the trigger without them.
                form.UseOpenCloseControllingSignal = false;
                // Both signals are switched off before GetSetup reads the form, so the Travel
                // method set above comes back as Trigger.
                form.UseTravelSignal = false;
                form.GetSetup(oco);
                Assert.Equal(HPHV_TimeControlMethod.Trigger, oco.TimeControlMethod);
                // With no travel signal, the travel option stays visible but cannot be chosen.
                Assert.False(Host.Field<RadioButton>(form, "radioTimeControl_Travel").Enabled);
            }
        }

        [Fact]
        public void EntryForms_ShareTheDividerPosition_KeptInTheSetting()
        {
            // The setup form is docked in a shown, sized window and events are pumped, so layout
            // runs and the splitter change can propagate.
            using (var host = new Form { Size = new System.Drawing.Size(1000, 600) })
            using (var form = new HPHV_SetupForm { Dock = DockStyle.Fill })
            {
                host.Controls.Add(form);
                host.Show();
                Application.DoEvents();
                ShortCircuitOC oc = Host.Field<ShortCircuitOC>(form, "shortCircuitOC1");
                ShortCircuitNoLoad noLoad = Host.Field<ShortCircuitNoLoad>(form, "shortCircuitNoLoad1");
                // Moving one form's splitter writes Properties.Settings.Default.SplitterDistance,
                // and the other entry form takes the same position.
                oc.SplitterDistance = 300;
                Application.DoEvents();
                Assert.Equal(300, Properties.Settings.Default.SplitterDistance);
                Assert.Equal(300, noLoad.SplitterDistance);
            }
            SheetCollection.DefaultSettings.Clear();
        }
    }
}
