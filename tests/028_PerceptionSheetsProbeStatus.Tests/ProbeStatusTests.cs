/*
 * Fixes the culture once, so that formatted cells such as "25.0 °C" and "2.5E-007" use a period.
 * It also connects every unused mainframe of the simulated configuration once. ChannelRow finds a
 * channel's grid row by the ": name" suffix of its header. Raise fires a CtrlChannel event by
 * reading the event's private backing delegate. It passes the channel as the sender, followed by
 * the event arguments. The tests drive a RemoteProbeStatusControl, and also a
 * DataGridViewStatusRowChannel that sits in no grid.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Sheets.ProbeStatus.Status_Control;
using Xunit;

namespace Perception.Sheets.ProbeStatus.Tests
{
    /// <summary>
    /// The Probe Status sheet and its grid over the engine stand-in's simulated system (one mainframe, two recorders
    /// of four channels each unless a file says otherwise); the units are shared by all grids, so the tests run in turn.
    /// </summary>
    public partial class ProbeStatusTests
    {
        static ProbeStatusTests()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            // Iterates a copied list, so any change Connect makes to the configuration does not
            // disturb the loop.
            foreach (CfgMainFrame cfg in system.Configuration.ToList())
            {
                CtrlMainFrame mainFrame = null;
                // Frames already in use are left as they are; the out mainframe is not used
                // further.
                if (!cfg.InUse)
                    cfg.Connect("", "", "", null, ref mainFrame);
            }
        }

        /// <summary>
        /// The header must end with ": " and the channel name, the channel row format; Single fails
        /// on no match or several.
        /// </summary>
        static DataGridViewRow ChannelRow(DataGridView grid, string channelName) =>
            grid.Rows.Cast<DataGridViewRow>().Single(r => ((string)r.HeaderCell.Value).EndsWith(": " + channelName));

        static void Raise(CtrlChannel channel, string eventName, params object[] args)
        {
            // Reads the non-public field that has the event's own name. It is null when nothing
            // subscribed, so DynamicInvoke then throws NullReferenceException; the row must be
            // hooked first.
            Delegate handler = (Delegate)typeof(CtrlChannel).GetField(eventName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(channel);
            // The arguments must match the delegate's parameters exactly in count, order and type,
            // with the channel as the first one.
            handler.DynamicInvoke(new object[] { channel }.Concat(args).ToArray());
        }

        [Fact]
        public void ChannelRows_FollowStatusEvents_AndFormatTheirCells()
        {
            CtrlChannel channel = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll.Recorders.ElementAt(1).Channels.First();
            using (var control = new RemoteProbeStatusControl())
            {
                // Units are set before linking, so the first values the rows format already use °C
                // and dBm.
                control.SetTemperatureUnit(TemperatureUnit.Celsius);
                control.SetOpticalPowerUnit(OpticalPowerUnit.dBm);
                control.SetLinkedGroup(CtrlAcquisitionSystemFactory.Create().Groups.GroupAll);
                DataGridViewRow row = ChannelRow((DataGridView)control.Controls[0], channel.Name);
                Assert.Equal("25.0 \u00B0C", row.Cells["dgvcSatTemp"].Value);
                Assert.Equal("SFP not present", row.Cells["dgvcGenericSfpStatus"].Value);
                Assert.Equal("---", row.Cells["dgvcRecSfpTxPower"].Value);

                // Quality 2.5e-7 is printed in exponent form as "2.5E-007", and a cable length of
                // 12.4 is rounded to "12 m".
                Raise(channel, "LinkStatusChanged", CtrlLinkStatus.Bad, 2.5e-7, 12.4);
                Assert.Equal("BAD", row.Cells["dgvcSatLinkStatus"].Value);
                Assert.Equal("2.5E-007", row.Cells["dgvcSatLinkQual"].Value);
                Assert.Equal("12 m", row.Cells["dgvcSatLinkCableLen"].Value);

                // 1 mW sent, 0.1 mW received by the receiver SFP; the satellite has none: the worst status shows.
                Raise(channel, "ReceiverSfpStatusChanged", CtrlSfpStatus.LineOk, "Maker", "T", "SN1", 30.0, 1e-3, 1e-4, 3.3, 1.3e-6);
                Assert.Equal("SFP present", row.Cells["dgvcRecSfpStatus"].Value);
                // dBm is 10·log10 of the power in mW: 1e-3 W is 1 mW, giving 0.00 dBm, and 1e-4 W
                // is 0.1 mW, giving -10.00 dBm.
                Assert.Equal("0.00 dBm", row.Cells["dgvcRecSfpTxPower"].Value);
                Assert.Equal("-10.00 dBm", row.Cells["dgvcRecSfpRxPower"].Value);
                Assert.Equal("SFP not present", row.Cells["dgvcGenericSfpStatus"].Value);
                Raise(channel, "SatelliteStatusChanged", CtrlSfpStatus.NotSupported, "M", "T", "SN2", 30.0, 1e-3, 1e-3, 3.3, 1.3e-6, "SAT7");
                // Now the satellite reports NotSupported, which outranks the receiver's LineOk in
                // the generic column; its serial goes to dgvcSatSerial.
                Assert.Equal("SFP unsupported", row.Cells["dgvcGenericSfpStatus"].Value);
                Assert.Equal("SAT7", row.Cells["dgvcSatSerial"].Value);

                // Changing the unit does not reformat cells already shown; the same event is
                // raised again so that 1e-4 W reappears as "0.1000 mW".
                control.SetOpticalPowerUnit(OpticalPowerUnit.mW);
                Raise(channel, "ReceiverSfpStatusChanged", CtrlSfpStatus.LineOk, "Maker", "T", "SN1", 30.0, 1e-3, 1e-4, 3.3, 1.3e-6);
                Assert.Equal("0.1000 mW", row.Cells["dgvcRecSfpRxPower"].Value);

                // Good shows "OK", Low shows "LOW" and CTnotOk shows "NOK", and the 40.0 channel
                // temperature is printed in the chosen °C.
                Raise(channel, "SatelliteChannelInfoChanged", CtrlLinkStatus.Good, 1.0, CtrlPowerStatus.Low, 40.0, "FP1", "PSU2", CtrlCTPowerStatus.CTnotOk);
                Assert.Equal(new object[] { "OK", "FP1", "PSU2", "40.0 \u00B0C", "LOW", "NOK" },
                    new[] { "dgvcChLinkStatus", "dgvcChSerial", "dgvcChCompanion", "dgvcChTemp", "dgvcChPowerStatus", "dgvcChCTPowerStatus" }.Select(c => row.Cells[c].Value));

                // A probe whose data collector is offline shows no link, temperature or optical power.
                Raise(channel, "PowerControlSettingsChanged", CtrlChannelPowerControlSettingItem.PowerStatus, false, false, CtrlChPowerStatus.DataCollectorOffline);
                // The offline state overrides values set by earlier events: the link text becomes
                // "OFFLINE" and the measured cells revert to "---".
                Assert.Equal("OFFLINE", row.Cells["dgvcSatLinkStatus"].Value);
                Assert.Equal("---", row.Cells["dgvcSatTemp"].Value);
                Assert.Equal("---", row.Cells["dgvcRecSfpRxPower"].Value);
                Assert.Equal("---", row.Cells["dgvcChTemp"].Value);
            }
        }

        [Fact]
        public void ChannelRowOutsideAGrid_TakesSettingsEventsWithoutFailing()
        {
            // A row taken out of its grid (the grid is cleared before its rows are disposed) can still get an engine event.
            CtrlChannel channel = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll.Recorders.First().Channels.First();
            // The row has no grid (null); HookChannel subscribes it, so that Raise finds a
            // handler. The test passes when the event handling throws nothing.
            using (var row = new DataGridViewStatusRowChannel(null, channel))
            {
                row.HookChannel();
                Raise(channel, "SignalConditionerCommonSettingsChanged", CtrlChannelSettingItem.SamplingEnabled, default(CtrlChannelSignalConditionerMode),
                    true, channel.Name, 0u, 0u, "", "", "", "", true);
            }
        }
    }
}
