/*
 * Checks the cockpit's view models against a live acquisition system shared through the "Engine"
 * collection fixture, so every test works on the same system. Each test gets a new class instance.
 * The constructor resets the shared setup to a known baseline and builds a fresh cockpit on it.
 * Dispose releases the cockpit and stops all groups so the next test starts idle. Tests drive one
 * side and read the other: they set view-model properties and read the setup, or change the setup
 * or acquisition state (Pause, Run, Stop) and read the view models, with Changes recording the
 * PropertyChanged names raised in between.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Perception.Controls.Engine.ViewModels;
using Perception.Core.Binding;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Xunit;

namespace Perception.Controls.Engine.Tests
{
    /// <summary>
    /// The cockpit's view models as the cockpit creates them on the engine's acquisition setup and system:
    /// each edit is written to the engine's setup, and the view models follow the engine's state and setup.
    /// </summary>
    [Collection("Engine")]
    public class CockpitTests : IDisposable
    {
        /// <summary>
        /// The fixture's system outlives each test, so whatever one test writes into its setup is
        /// still there for the next unless the constructor resets it.
        /// </summary>
        private readonly CtrlAcquisitionSystem m_System;
        private readonly IAcquisitionSetup m_Setup;
        private readonly AcquisitionSetupCockpitViewModel m_Cockpit;

        public CockpitTests(Engine engine)
        {
            m_System = engine.System;
            m_Setup = m_System.AcquisitionSetup;
            // Baseline: continuous storage, post-trigger off, manual stop only, five sweeps, auto
            // trigger, no stop trigger, rising external input with 1 ms debounce; the asserts
            // below are written against these starting values.
            m_Setup.DataStorageMode = CtrlDataStorageMode.Continuous;
            m_Setup.PostTriggerMode = CtrlPostTriggerMode.Off;
            m_Setup.StopFlags = CtrlRecordingStopMode.OnManualStop;
            m_Setup.SweepCount = 5;
            m_Setup.TriggerSetup.TriggerSourceMask = CtrlTriggerSourceMask.Auto;
            m_Setup.TriggerSetup.StopTriggerSourceMask = CtrlStopTriggerSourceMask.None;
            m_Setup.ExternalTriggerIn = new ExternalInput(CtrlDirection.Rising, CtrlDebounceFilterTime.Debounce1ms, CtrlExternalInputBehavior.Both);
            // Built after the baseline is in place, so the view models start from the values
            // written above.
            m_Cockpit = new AcquisitionSetupCockpitViewModel(m_Setup, m_System.AcquisitionSystem);
        }

        public void Dispose()
        {
            m_Cockpit.Dispose();
            // Returns the shared system to idle; tests that call Pause would otherwise leave the
            // next test with editing disabled.
            m_System.Groups.GroupAll.Stop();
        }

        /// <summary>
        /// Returns a live list that grows with the name of each property the view model raises from
        /// now on; earlier changes are not seen, and the handler is never detached, so the list
        /// keeps filling while the view model raises events.
        /// </summary>
        private static List<string> Changes(object viewModel)
        {
            var changes = new List<string>();
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            return changes;
        }

        [Fact]
        public void IdleStateFollowsPreviewRunAndStopAndGatesEditing()
        {
            StartDataRecordingViewModel vm = m_Cockpit.StartDataRecording;
            List<string> changes = Changes(vm);
            Assert.True(vm.IsAcquisitionIdle);
            Assert.True(vm.IsEnabledDataStorageMode);

            // Leaving idle disables storage-mode editing and raises its change, so a bound control
            // hears about it and not only a later read.
            m_System.Groups.GroupAll.Pause();
            Assert.False(vm.IsAcquisitionIdle);
            Assert.False(vm.IsEnabledDataStorageMode);
            Assert.Contains(nameof(vm.IsEnabledDataStorageMode), changes);

            // Run from a paused state still counts as not idle.
            m_System.Groups.GroupAll.Run();
            Assert.False(vm.IsAcquisitionIdle);

            // Back to idle, the pre-trigger edit is enabled again along with the others.
            m_System.Groups.GroupAll.Stop();
            Assert.True(vm.IsAcquisitionIdle);
            Assert.True(vm.IsEnabledPretrigger);
        }

        /// <summary>
        /// Opens the protected IsCapabilityEnabled of AcquisitionStateViewModel so the theory can
        /// call it with a capability collection of its choice; the base is disposable, hence the
        /// using in the theory.
        /// </summary>
        private class Probe : AcquisitionStateViewModel
        {
            public Probe(IAcquisitionSystem system) : base(system) { }

            public bool Enabled(ICapabilitiesCollection capabilities, string name) => IsCapabilityEnabled(capabilities, name);
        }

        /// <summary>
        /// Reports the same SettingUsage for every property name and never raises PropertyChanged,
        /// so only Value and the acquisition state decide the answer.
        /// </summary>
        private class Usage : ICapabilitiesCollection
        {
            public CtrlSettingUsage Value;
            public event PropertyChangedEventHandler PropertyChanged;
            public Capabilities this[string propertyName] => new Capabilities { SettingUsage = Value };
        }

        /// <summary>
        /// Undefined and real-time usages are editable in both states, read-only and not-visible in
        /// neither, and idle-only usage only while idle.
        /// </summary>
        [Theory]
        [InlineData(CtrlSettingUsage.aquUndefined, true, true)]
        [InlineData(CtrlSettingUsage.aquReadOnly, false, false)]
        [InlineData(CtrlSettingUsage.CtrlSettingUsage_NotVisible, false, false)]
        [InlineData(CtrlSettingUsage.CtrlSettingUsage_Idle, true, false)]
        [InlineData(CtrlSettingUsage.CtrlSettingUsage_RealTime, true, true)]
        public void SettingUsageDecidesWhetherASettingIsEditable(CtrlSettingUsage usage, bool whenIdle, bool whenAcquiring)
        {
            using (var probe = new Probe(m_System.AcquisitionSystem))
            {
                var capabilities = new Usage { Value = usage };
                Assert.Equal(whenIdle, probe.Enabled(capabilities, "DataStorageMode"));
                m_System.Groups.GroupAll.Pause();
                Assert.Equal(whenAcquiring, probe.Enabled(capabilities, "DataStorageMode"));
                // A null collection counts as editable, even while acquiring.
                Assert.True(probe.Enabled(null, "DataStorageMode"));
            }
        }

        [Fact]
        public void StorageModeAndPreTriggerAreWrittenToTheSetup()
        {
            StartDataRecordingViewModel vm = m_Cockpit.StartDataRecording;
            vm.IsDualMode = true;
            Assert.Equal(CtrlDataStorageMode.Dual, m_Setup.DataStorageMode);
            Assert.True(vm.IsDualMode);
            // Clearing a mode's radio flag does not switch the storage mode; only setting another
            // mode does.
            vm.IsContinousMode = false;
            Assert.Equal(CtrlDataStorageMode.Dual, m_Setup.DataStorageMode);

            // The "m" suffix scales by one thousandth: "5 m" is stored as 0.005 s.
            vm.PreTrigger = "5 m";
            Assert.Equal(0.005, m_Setup.PreTriggerInSeconds, 9);
            List<string> changes = Changes(vm);
            // Text that does not parse leaves the setup at 0.005 s, yet PreTrigger's change is
            // still raised.
            vm.PreTrigger = "soon";
            Assert.Equal(0.005, m_Setup.PreTriggerInSeconds, 9);
            Assert.Contains(nameof(vm.PreTrigger), changes);
        }

        [Fact]
        public void SlowSweepsStoreOneSweepUnlessRecordingStopsAtOnce()
        {
            StartDataRecordingViewModel vm = m_Cockpit.StartDataRecording;
            // With post-trigger off (stop at once) the slow-sweep mode keeps it off.
            vm.IsSlowSweepMode = true;
            Assert.Equal(CtrlDataStorageMode.MultipleSweeps, m_Setup.DataStorageMode);
            Assert.Equal(CtrlPostTriggerMode.Off, m_Setup.PostTriggerMode);

            vm.IsFastSweepMode = true;
            m_Setup.PostTriggerMode = CtrlPostTriggerMode.EachTrigger;
            // From any other post-trigger mode, here EachTrigger, selecting slow sweep turns it
            // into SingleSweep.
            vm.IsSlowSweepMode = true;
            Assert.Equal(CtrlPostTriggerMode.SingleSweep, m_Setup.PostTriggerMode);
        }

        [Fact]
        public void StartTriggerEditsTheTriggerSetup()
        {
            var vm = (StartTriggerViewModel)m_Cockpit.StartTrigger;
            IAcquisitionTriggerSetup trigger = m_Setup.TriggerSetup;

            // The external source is added to the mask, and the Auto bit already there stays.
            vm.IsCheckedExternalTrigger = true;
            Assert.Equal(CtrlTriggerSourceMask.External | CtrlTriggerSourceMask.Auto, trigger.TriggerSourceMask);
            Assert.True(vm.IsEnabledExternalTrigger);
            // The timeout check box is the Auto bit: clearing it leaves only External and disables
            // the timeout value.
            vm.IsCheckedTimeoutTrigger = false;
            Assert.Equal(CtrlTriggerSourceMask.External, trigger.TriggerSourceMask);
            Assert.False(vm.IsEnabledTimeoutTriggerValue);

            // Falling and rising are exclusive: checking falling writes Falling to the external
            // input and unchecks rising.
            vm.IsCheckedExternalTriggerFalling = true;
            vm.ExternalTriggerDebounceTime = CtrlDebounceFilterTime.Debounce10ms;
            Assert.Equal(CtrlDirection.Falling, m_Setup.ExternalTriggerIn.Direction);
            Assert.Equal(CtrlDebounceFilterTime.Debounce10ms, m_Setup.ExternalTriggerIn.DebounceTime);
            Assert.False(vm.IsCheckedExternalTriggerRising);

            // A TimeSpan of 2.5 s is written as 2.5 seconds.
            vm.TimeoutTriggerTime = TimeSpan.FromSeconds(2.5);
            Assert.Equal(2.5, trigger.AutoTriggerTimeout);
            vm.IsCheckedTriggerArm = true;
            Assert.True(trigger.TriggerArmEnabled);

            // Edits made straight to the setup reach the view model: adding the RTab bit checks
            // its RTFDB trigger.
            trigger.TriggerSourceMask |= CtrlTriggerSourceMask.RTab;
            Assert.True(vm.IsCheckedRTFDBTrigger);

            // Leaving idle disables the trigger edits.
            m_System.Groups.GroupAll.Pause();
            Assert.False(vm.IsEnabledExternalTrigger);
            Assert.False(vm.IsEnabledTriggerArm);
        }

        [Fact]
        public void SettingsLinksRunTheSettingsPagesCommands()
        {
            var vm = (StartTriggerViewModel)m_Cockpit.StartTrigger;
            Assert.False(vm.CommandChannelTrigger.CanExecute(null));
            int opened = 0;
            CommandProvider.RegisterCommand("settings://ChannelTrigger", new CommandHandler(() => opened++));
            vm.CommandChannelTrigger.Execute(null);
            // The RTFDB link runs a different command, so the counter stays at one.
            vm.CommandRTFDB.Execute(null);
            Assert.Equal(1, opened);
        }

        [Fact]
        public void StopConditionsEditTheStopFlagsDurationAndSweepCount()
        {
            StopAcquisitionViewModel vm = m_Cockpit.StopAcquisition;
            // Each check box adds its own stop flag to the baseline's manual stop.
            vm.IsCANStopEnabled = true;
            vm.IsCheckedDuration = true;
            Assert.Equal(CtrlRecordingStopMode.OnManualStop | CtrlRecordingStopMode.OnCANAcqStopSignal | CtrlRecordingStopMode.OnRecordingTimeReached, m_Setup.StopFlags);
            vm.IsManualStopEnabled = false;
            Assert.Equal(CtrlRecordingStopMode.OnCANAcqStopSignal | CtrlRecordingStopMode.OnRecordingTimeReached, m_Setup.StopFlags);
            Assert.True(vm.IsEnabledDurationValue);

            // Seconds are rounded up: 2.3 s is stored as 3.
            vm.Duration = TimeSpan.FromSeconds(2.3);
            Assert.Equal(3, m_Setup.DurationInSeconds);
            // Sweep counts are cut down: 4.9 is stored as 4.
            vm.SweepCount = 4.9m;
            Assert.Equal(4, m_Setup.SweepCount);

            // Multiple-sweeps storage shows one sweep, forces sweep count on and disables the
            // count choice and the duration.
            m_Setup.DataStorageMode = CtrlDataStorageMode.MultipleSweeps;
            Assert.Equal(1, vm.SweepCount);
            Assert.True(vm.IsCheckedSweepCount);
            Assert.False(vm.IsEnabledSweepCountSelection);
            Assert.False(vm.IsEnabledDuration);

            // Leaving multiple sweeps shows the stored 4 again, since the forced 1 was never
            // written to the setup.
            m_Setup.DataStorageMode = CtrlDataStorageMode.FastSweep;
            Assert.Equal(4, vm.SweepCount);
            Assert.True(vm.IsEnabledSweepCountSelection);
        }

        [Fact]
        public void StopAtOnceRemembersTheLastPostTriggerMode()
        {
            StopDataRecordingViewModel vm = m_Cockpit.StopDataRecording;
            m_Setup.DataStorageMode = CtrlDataStorageMode.FastSweep;
            vm.IsPosttriggerEachTrigger = true;
            Assert.Equal(CtrlPostTriggerMode.EachTrigger, m_Setup.PostTriggerMode);
            Assert.False(vm.IsEnabledEachTrigger);
            Assert.True(vm.IsEnabledStopAcquisition);

            // Stop-at-once writes Off, and end-of-post-trigger then restores the last mode it
            // replaced, EachTrigger.
            vm.IsStopAcquisition = true;
            Assert.Equal(CtrlPostTriggerMode.Off, m_Setup.PostTriggerMode);
            Assert.False(vm.IsEndOfPosttrigger);
            vm.IsEndOfPosttrigger = true;
            Assert.Equal(CtrlPostTriggerMode.EachTrigger, m_Setup.PostTriggerMode);

            // Off is set again, yet dual storage switches back to the remembered EachTrigger and
            // disables stop-at-once.
            vm.IsStopAcquisition = true;
            m_Setup.DataStorageMode = CtrlDataStorageMode.Dual;
            Assert.Equal(CtrlPostTriggerMode.EachTrigger, m_Setup.PostTriggerMode);
            Assert.True(vm.IsEnabledStopTrigger);
            Assert.False(vm.IsEnabledStopAcquisition);

            // "2.5" with no suffix is read as seconds; "later" does not parse and leaves 2.5 in
            // place.
            vm.PostTrigger = "2.5";
            vm.PostTrigger = "later";
            Assert.Equal(2.5, m_Setup.PostTriggerInSeconds);

            // In continuous storage the view model shows stop-at-once and disables both
            // post-trigger choices.
            m_Setup.DataStorageMode = CtrlDataStorageMode.Continuous;
            Assert.True(vm.IsStopAcquisition);
            Assert.False(vm.IsEnabledEndOfPosttrigger);
            Assert.False(vm.IsEnabledStopAcquisition);
        }

        [Fact]
        public void ExternalStopTriggerSetsBothMasksAndClearsOnlyTheStopMask()
        {
            var vm = (StopTriggerViewModel)m_Cockpit.StopTrigger;
            IAcquisitionTriggerSetup trigger = m_Setup.TriggerSetup;
            // Checking the external stop trigger also adds External to the start mask, next to
            // Auto.
            vm.IsCheckedExternalTrigger = true;
            Assert.Equal(CtrlTriggerSourceMask.External | CtrlTriggerSourceMask.Auto, trigger.TriggerSourceMask);
            Assert.Equal(CtrlStopTriggerSourceMask.External, trigger.StopTriggerSourceMask);
            Assert.True(vm.IsCheckedExternalTrigger);

            // Unchecking clears only the stop mask; the External start bit stays.
            vm.IsCheckedExternalTrigger = false;
            Assert.Equal(CtrlTriggerSourceMask.External | CtrlTriggerSourceMask.Auto, trigger.TriggerSourceMask);
            Assert.Equal(CtrlStopTriggerSourceMask.None, trigger.StopTriggerSourceMask);

            // A stop mask written to the setup replaces the external choice in the view model.
            trigger.StopTriggerSourceMask = CtrlStopTriggerSourceMask.RTFDBEvent;
            Assert.True(vm.IsCheckedRTFDBTrigger);
            Assert.False(vm.IsCheckedExternalTrigger);
        }

        [Fact]
        public void TimebaseGroupRatesAreWrittenToTheEnginesGroup()
        {
            // The row for the system's first group is found by name; exactly one must match.
            TimebaseGroupViewModel vm = Assert.Single(m_Cockpit.TimebaseGroups, g => g.Name == m_System.Groups.First().Name);
            CtrlGroup group = m_System.Groups.First();
            // The offered rates follow the group's rates in the same order, and the current rate
            // is one of them.
            Assert.Equal(group.SampleRates, vm.SampleRates.Select(r => r.Rate));
            Assert.Contains(vm.SampleRate, vm.SampleRates);

            List<string> changes = Changes(vm);
            vm.SampleRate = new SampleRate(group.SampleRates.Last());
            Assert.Equal(group.SampleRates.Last(), group.SampleRate);
            Assert.Contains(nameof(vm.SampleRate), changes);
            // Null is ignored: the group keeps the rate set before.
            vm.SampleRate = null;
            Assert.Equal(group.SampleRates.Last(), group.SampleRate);
            vm.ReducedSampleRate = new SampleRate(group.ReducedSampleRates.First());
            Assert.Equal(group.ReducedSampleRates.First(), vm.ReducedSampleRate.Rate);
            Assert.Contains(nameof(vm.ReducedSampleRate), changes);

            // Selecting the reduced rate and clearing the full rate stores the reduced rate and
            // raises IsSampleRateSelected.
            vm.IsReducedRateSelected = true;
            vm.IsSampleRateSelected = false;
            Assert.Equal(CtrlRateStorageSelection.StorageReducedRate, group.RateStorageSelection);
            Assert.Contains(nameof(vm.IsSampleRateSelected), changes);
        }

        [Fact]
        public void AutomationRowsRunTheirOwnAutomationCommands()
        {
            AutomationSetupViewModel vm = m_Cockpit.AutomationSetup;
            var ran = new List<string>();
            foreach (string name in new[] { "StartAcquisition", "StopAcquisition", "BeforeDataRecorded", "AfterDataRecorded" })
                CommandProvider.RegisterCommand("automation://" + name, new CommandHandler(() => ran.Add(name)));
            vm.StartAcquisitionSetup.Command.Execute(null);
            vm.StopAcquisitionSetup.Command.Execute(null);
            vm.BeforeDataRecordedSetup.Command.Execute(null);
            vm.AfterDataRecordedSetup.Command.Execute(null);
            Assert.Equal(new[] { "StartAcquisition", "StopAcquisition", "BeforeDataRecorded", "AfterDataRecorded" }, ran);
            Assert.Equal(Properties.Resources.IDS_AUTOMATION_STOP_CAPTION, vm.StopAcquisitionSetup.Caption);
        }

        [Fact]
        public void DisposedCockpitNoLongerFollowsTheEngine()
        {
            List<string> changes = Changes(m_Cockpit.StopAcquisition);
            m_Setup.SweepCount = 7;
            Assert.Contains(nameof(StopAcquisitionViewModel.SweepCount), changes);

            // After Dispose, setup and state changes reach neither event nor value:
            // IsAcquisitionIdle keeps reading true even though Pause has run.
            m_Cockpit.Dispose();
            changes.Clear();
            m_Setup.SweepCount = 8;
            m_System.Groups.GroupAll.Pause();
            Assert.Empty(changes);
            Assert.True(m_Cockpit.StopAcquisition.IsAcquisitionIdle);
        }
    }
}
