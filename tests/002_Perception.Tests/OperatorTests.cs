/*
 * Tests the operator screen and its parts against the acquisition engine, after Host.ConnectEngine
 * has connected its mainframes. They cover the display panes, user keys, user table and XML round
 * trip of HPHV_OperationForm, the file round trips of the key container and the table, the
 * enabling of the acquisition keys through preview and stop, the recording name in both
 * directions, and the digitizer's span. Private designer fields are read with Host.Field and
 * private handlers are invoked by reflection. Controls that need window handles are placed on a
 * shown Form, and Pump waits for changes that arrive through the message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.Components;
using Perception.Controls.Extended_Controls;
using Perception.CSI.Support;
using Perception.ILO.Engine;
using Perception.UserKeys.Usercontrols;
using TimeView;
using Xunit;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// The operator screen: display, user keys, user table, acquisition keys, digitizer and recording
    /// name, on the engine stand-in's connected mainframe.
    /// </summary>
    [Collection("Sheet")]
    public class OperatorTests
    {
        /// <summary>
        /// All six current and voltage channels are named, both coil signals share one channel, the
        /// travel signal is off, and the switching sequence keeps its default.
        /// </summary>
        private static HPHVSetup Oco(bool singlePhase, HPHV_TimeControlMethod method)
        {
            var setup = new HPHVSetup();
            setup.CommonSetup.TestType = HPHV_MeasurementType.OCO;
            setup.CommonSetup.SinglePhase = singlePhase;
            setup.CommonSetup.UseTravelSignal = false;
            setup.HPHVSwitchGearOCO.TimeControlMethod = method;
            setup.HPHVSwitchGearOCO.I1 = "SimGEN3i.Card_2.I1";
            setup.HPHVSwitchGearOCO.I2 = "SimGEN3i.Card_2.I2";
            setup.HPHVSwitchGearOCO.I3 = "SimGEN3i.Card_2.I3";
            setup.HPHVSwitchGearOCO.U1 = "SimGEN3i.Card_1.U1";
            setup.HPHVSwitchGearOCO.U2 = "SimGEN3i.Card_1.U2";
            setup.HPHVSwitchGearOCO.U3 = "SimGEN3i.Card_1.U3";
            setup.HPHVSwitchGearOCO.ItrOpen = "SimGEN3i.Card_1.Sync";
            setup.HPHVSwitchGearOCO.ItrClose = "SimGEN3i.Card_1.Sync";
            return setup;
        }

        /// <summary>
        /// Reads page 1 of the display's time layout. Its Pages, Panes and Traces collections are
        /// walked from 1 to Count, and the result is a 0-based list holding each pane's trace data
        /// source names.
        /// </summary>
        private static List<List<string>> Panes(HPHV_OperationForm form)
        {
            DPage page = Host.Field<PerceptionDisplay>(form, "HPHV_Display").pDisplay.TimeDisplay.CtlLayout.Pages[1];
            var panes = new List<List<string>>();
            for (int p = 1; p <= page.Panes.Count; p++)
            {
                var traces = new List<string>();
                for (int t = 1; t <= page.Panes[p].Traces.Count; t++)
                    traces.Add(page.Panes[p].Traces[t].TraceProp.DataSourceName);
                panes.Add(traces);
            }
            return panes;
        }

        [Fact]
        public void OperatorScreen_LaysOutTheTest_WithKeysAndTable_AndKeepsItsLayout()
        {
            var host = new Host();
            Host.ConnectEngine();
            using (var form = new HPHV_OperationForm())
            {
                form.Initialize(host.Program.Object);
                // Register adds two components, the display's among them, and UnRegister removes
                // both again.
                form.Register();
                Assert.Contains(Host.Field<PerceptionDisplay>(form, "HPHV_Display").pDisplay, host.Components);
                Assert.Equal(2, host.Components.Count);

                HPHVSetup setup = Oco(false, HPHV_TimeControlMethod.OpenCloseSignals);
                form.ConfigureUI(setup);
                List<List<string>> panes = Panes(form);
                // I1, I2, I3, U1, U2, U3 one a pane, then the coils in one pane.
                Assert.Equal(7, panes.Count);
                Assert.Equal(new[] { "SimGEN3i.Card_2.I1" }, panes[0]);
                Assert.Equal(new[] { "SimGEN3i.Card_1.U3" }, panes[5]);
                // The coil pane holds two traces, ItrOpen and ItrClose, even though both name the
                // same channel.
                Assert.Equal(2, panes[6].Count);

                setup.HPHVSwitchGearOCO.DisplayGroupVoltagesCurrents = true;
                setup.CommonSetup.UseOpenCloseControllingTravelSignal = false;
                form.ConfigureUI(setup);
                panes = Panes(form);
                // With voltages and currents grouped, the seven panes collapse to two: currents
                // first, then voltages.
                Assert.Equal(2, panes.Count);
                Assert.Equal(new[] { "SimGEN3i.Card_1.U1", "SimGEN3i.Card_1.U2", "SimGEN3i.Card_1.U3" }, panes[1]);

                // Default user keys (OCThreePhaseOpenClose) and table (Table_OCThreePhaseOpenClose).
                UserKeyContainer keys = Host.Field<UserKeyContainer>(Host.Field<HPHVTabbedUserkeyContainer>(
                    Host.Field<MainMenu>(form, "mainMenu1"), "hphvTabbedUserkeyContainer1"), "userKeyContainer1");
                // Four keys are expected, and key configuration 1 has been written to its
                // temporary file.
                Assert.Equal(4, keys.NumberOfUserKeys());
                Assert.True(File.Exists(Helper.GetTempUserkeyConfigFileName(1)));
                Table table = Host.Field<HPHV_Table>(form, "hphV_Table1").table1;
                // Cell 3 of column 2 holds the formula reference that the table evaluates.
                Assert.Equal("Formula.O1_I1_Breaking", table.UserTable.Columns[2].Cells[3].OriginalText);
                // The temporary table configuration is byte-for-byte the embedded resource.
                Assert.Equal(File.ReadAllBytes(Helper.GetTempTableConfigFileName()), Properties.Resources.Table_OCThreePhaseOpenClose);

                // The sheet's data: display, keys, table and the splitter; read back into a new screen.
                var doc = new System.Xml.XmlDocument();
                System.Xml.XmlNode root = doc.AppendChild(doc.CreateElement("HPHVControlForm"));
                // Everything is written under the one root element, and a fresh form reading it
                // back must restore the pane count, the table's row count and the key count.
                form.SaveToXml(doc, root);
                using (var other = new HPHV_OperationForm())
                {
                    other.Initialize(host.Program.Object);
                    other.LoadFromXml(root);
                    Assert.Equal(2, Panes(other).Count);
                    Assert.Equal(table.TableRowCount, Host.Field<HPHV_Table>(other, "hphV_Table1").table1.TableRowCount);
                    Assert.Equal(4, Host.Field<UserKeyContainer>(Host.Field<HPHVTabbedUserkeyContainer>(
                        Host.Field<MainMenu>(other, "mainMenu1"), "hphvTabbedUserkeyContainer1"), "userKeyContainer1").NumberOfUserKeys());
                }
                form.UnRegister();
                // After UnRegister no component of this form is left with the component manager.
                Assert.Empty(host.Components);
            }
        }

        [Fact]
        public void UserKeys_SavedToAFileAndLoaded_WithTheFileItemsOnlyWhileShiftIsDown()
        {
            var host = new Host();
            using (var keys = new UserKeyContainer())
            {
                keys.Initialize(host.Program.Object);
                var setup = Oco(true, HPHV_TimeControlMethod.Trigger);
                setup.HPHVSwitchGearOCO.SwitchingSequence = HPHV_SwitchingSequence.OCO;
                // SetSetup with GenerateUserKeys left at its default gives four keys, which are
                // then saved.
                keys.SetSetup(setup);
                Assert.Equal(4, keys.NumberOfUserKeys());
                string file = Path.Combine(host.Folder, "keys.UserKeys");
                string error;
                Assert.True(keys.SaveToFile(file, out error), error);

                setup.CommonSetup.GenerateUserKeys = true;
                keys.ID = 2;
                keys.SetSetup(setup);
                // With ID 2 and generated keys, loading the saved file still gives exactly four
                // keys.
                Assert.True(keys.LoadFromFile(file, out error), error);
                Assert.Equal(4, keys.NumberOfUserKeys());
                // A file that does not exist makes LoadFromFile return false.
                Assert.False(keys.LoadFromFile(Path.Combine(host.Folder, "none.UserKeys"), out error));

                ContextMenuStrip menu = Host.Field<UserKeyGroupControl>(keys, "userKeyGroupControl1").ContextMenuStrip;
                ToolStripItem save = Host.Field<ToolStripItem>(keys, "ToolStripMenuItemSavekeysTo");
                // The private opening handler is called directly. The expected availability is
                // computed from the current Shift state, so the test holds whether or not Shift is
                // pressed.
                typeof(UserKeyContainer).GetMethod("ContextMenuStrip_Opening", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(keys, new object[] { menu, new System.ComponentModel.CancelEventArgs() });
                Assert.Equal((Control.ModifierKeys & Keys.Shift) != 0, save.Available);
            }
        }

        [Fact]
        public void Table_SavedToAFileAndLoadedBack()
        {
            using (var table = new HPHV_Table())
            {
                table.SetSetup(Oco(true, HPHV_TimeControlMethod.Travel));
                // With the Travel method, the second-to-last row of column 1 is "Travel O1".
                Assert.Equal("Travel O1", table.table1.UserTable.Columns[1].Cells[table.table1.TableRowCount - 2].OriginalText);
                string file = Path.Combine(Path.GetTempPath(), "hphv-table-" + Guid.NewGuid().ToString("N") + ".Table");
                string error;
                Assert.True(table.SaveToFile(file, out error), error);
                table.table1.UserTable.Columns[1].Cells[1].OriginalText = "changed";
                // Loading restores the saved "Quantity" header over the changed cell.
                Assert.True(table.LoadFromFile(file, out error), error);
                Assert.Equal("Quantity", table.table1.UserTable.Columns[1].Cells[1].OriginalText);
                // A file with another root element, plain text (which also fills error) and a
                // deleted file are all rejected.
                File.WriteAllText(file, "<Other />");
                Assert.False(table.LoadFromFile(file, out error));
                File.WriteAllText(file, "Quantity;Travel O1");
                Assert.False(table.LoadFromFile(file, out error));
                Assert.NotEmpty(error);
                File.Delete(file);
                Assert.False(table.LoadFromFile(file, out error));
            }
        }

        /// <summary>
        /// Runs the message loop with 20 ms sleeps until done is true or 10 s pass. On a timeout it
        /// returns without failing, and the assertion that follows reports the result.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void AcquisitionKeys_FollowTheGroupState_AndTheRecordingNameItsNumber()
        {
            var host = new Host();
            Host.ConnectEngine();
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            using (var window = new Form())
            {
                var keys = new SimpleAcquisitionControl();
                var name = new ExperimentNameControl();
                window.Controls.Add(keys);
                window.Controls.Add(name);
                // The window is shown so the controls have handles and receive state messages.
                window.Show();
                keys.Initialize(host.Program.Object);
                ImagedButton preview = Host.Field<ImagedButton>(keys, "btnPreview");
                ImagedButton start = Host.Field<ImagedButton>(keys, "btnStart");
                // Preview becomes enabled once the connected group reports it is ready.
                Pump(() => preview.Enabled);
                Assert.True(preview.Enabled && start.Enabled);

                // During preview, Preview is disabled while Start stays enabled, labelled as
                // record; Stop then brings Preview back.
                preview.PerformClick();
                Pump(() => !preview.Enabled);
                Assert.False(preview.Enabled);
                Assert.True(start.Enabled);
                Assert.Equal(Properties.Resources.IDS_RECORD, start.Text);

                Host.Field<ImagedButton>(keys, "btnStop").PerformClick();
                Pump(() => preview.Enabled);
                Assert.True(preview.Enabled);
                Assert.Equal(Properties.Resources.IDS_PREVIEW, preview.Text);

                Host.Field<CUEBannerTextBox>(name, "cbtbExperimentName").Text = "Breaker";
                Host.Field<NumericUpDown>(name, "nudExpirimentNameNumber").Value = 7;
                // Name and number go from the control into the recording manager's current name;
                // number 7 appears as "007", at the end.
                Assert.StartsWith("Breaker", RecordingManagerFactory.Create().CurrentRecordingName);
                Assert.EndsWith("007", RecordingManagerFactory.Create().CurrentRecordingName);
                // The reverse direction: setting the number on the manager reaches the control
                // through the message loop.
                RecordingManagerFactory.Create().SetUserNameAndNumber("Test", 12);
                Pump(() => Host.Field<NumericUpDown>(name, "nudExpirimentNameNumber").Value == 12);
                Assert.Equal(12, Host.Field<NumericUpDown>(name, "nudExpirimentNameNumber").Value);
            }
        }

        [Fact]
        public void Digitizer_ShowsTheRateAndSpans_AndEnterCommitsATypedSpan()
        {
            var host = new Host();
            Host.ConnectEngine();
            using (var window = new Form())
            {
                var digitizer = new DigitizerControl();
                window.Controls.Add(digitizer);
                window.Show();
                // SetSetup on the shown control, followed by DoEvents, fills the rate label and
                // the span lists.
                digitizer.SetSetup(Oco(false, HPHV_TimeControlMethod.Trigger));
                Application.DoEvents();
                Label rate = Host.Field<Label>(digitizer, "lblSamplerate");
                ComboBox spanU = Host.Field<ComboBox>(digitizer, "cbxSpanU");
                // The rate label must not show the invalid-value text.
                Assert.NotEqual(Perception.Core.Conversion.FloatingPoint.InvalidValue, rate.Text);
                Assert.Equal("800 V", spanU.Text);

                // Recorders and Channels are 1-based: this is channel 1 of recorder 1.
                CtrlChannel u1 = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll.Recorders[1].Channels[1];
                // The span picked in the list (by the arrow keys) goes to the channel, and to U2 and U3;
                // Enter then moves on with a Tab sent through the Windows-API stand-in.
                spanU.Focus();
                spanU.SelectedIndex = spanU.FindStringExact("400 V");
                typeof(DigitizerControl).GetMethod("CbxKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(digitizer, new object[] { spanU, new KeyEventArgs(Keys.Enter) });
                // Pump waits until the committed span reaches channel 1, and channel 3 is checked
                // for the same span.
                Pump(() => u1.Span == 400);
                Assert.Equal(400, u1.Span);
                Assert.Equal(400, CtrlAcquisitionSystemFactory.Create().Groups.GroupAll.Recorders[1].Channels[3].Span);
                Assert.Equal("400 V", spanU.Text);
            }
        }
    }
}
