/*
 * Turns triggered signal data delivered by a data slicer into Setpoint objects and passes them to
 * the setpoint processors and to NewSetpoints subscribers. SetupControl registers the collector
 * with a slicer and subscribes to the hardware manager, whose AcquisitionState changes start or
 * stop that slicer. Each DataAvailable call reads the relevant providers and groups their values
 * by trigger time into setpoints. It then drops setpoints that are incomplete, not yet averageable
 * by every provider, or too close to the previous one, and finally adds the latest value of
 * untriggered CAN and temperature providers. _lastHandledSetpoint carries state between calls so
 * that an accepted trigger is not delivered again in the same run, and Started resets it.
 */
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Consumes xml signal output to produce Perception.PowerWizard.Data.Setpoint instances
    /// and register then with Perception.PowerWizard.Data.SetpointManager.
    /// </summary>
    internal class SetpointCollector : IPWDataConsumer, IDisposable
    {
        /// <summary>
        /// Slicer this collector is registered with as a consumer; it supplies the provider list in
        /// DataAvailable and is started and stopped by SetAcquisitionState.
        /// </summary>
        private IPWDataSlicer _dataSlicer;
        /// <summary>
        /// Hardware manager whose AcquisitionState property changes drive the slicer; it may be
        /// null, and it is replaced only through SetPowerWizardHardwareManager so its event
        /// subscription stays paired.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        private const double TRIGGERDELTA = 0.1; //minimum difference in seconds required between two setpoints
        /// <summary>
        /// Setpoint manager given to the constructor; it supplies the start time stamped on new
        /// setpoints, and it is unhooked and cleared on dispose, after which DataAvailable falls
        /// back to DateTime.UtcNow.
        /// </summary>
        private IPWSetpointManager _manager;

        /// <summary>
        /// Number of DataAvailable calls that logged a warning since the last Started, capped at
        /// MAXASSERTCOUNT; once it reaches the cap, AssertWarningCounted logs nothing more.
        /// </summary>
        private int _assertCounter = 0;
        private const int MAXASSERTCOUNT = 5;
        /// <summary>
        /// Minimum gap, in trigger-time units, between an accepted setpoint and
        /// _lastHandledSetpoint. It is stricter than TRIGGERDELTA: with a last handled setpoint at
        /// 10.0, a trigger at 10.3 passes the 0.1 collection filter but is rejected here because
        /// 0.3 &lt; 0.5.
        /// </summary>
        private const double SETPOINTDELTA = 0.5;
        /// <summary>
        /// Set while a DataAvailable call is running so that a nested call is logged and skipped
        /// instead of processing overlapping data.
        /// </summary>
        private bool _reentranceHandling = false;

        /// <summary>
        /// Receives a fresh list for each batch, so subscribers can keep or change it without
        /// affecting the collector.
        /// </summary>
        internal delegate void NewSetpointsDelegate(List<IPWSetpoint> newPoints);

        /// <summary>
        /// Raised after the setpoint processors have received the same batch, and only when at
        /// least one setpoint survived the filters.
        /// </summary>
        internal event NewSetpointsDelegate NewSetpoints;

        /// <summary>
        /// Filled by callers through SetpointProcessors; null entries are tolerated because every
        /// use goes through the null-conditional operator.
        /// </summary>
        private ObservableCollection<IPWSetpointProcessor> _setpointProcessors = new ObservableCollection<IPWSetpointProcessor>();
        /// <summary>
        /// Time of the latest accepted setpoint, or NaN when none has been accepted since Started.
        /// It sets where triggered providers start their search, and both the TRIGGERDELTA and
        /// SETPOINTDELTA filters measure from it.
        /// </summary>
        private double _lastHandledSetpoint = double.NaN;

        public SetpointCollector(IPWSetpointManager manager)
        {
            // The manager is stored before Hook so that DisposeInternal can later unhook the same
            // instance.
            _manager = manager;
            Hook(_manager);
        }

        /// <summary>
        /// Setup SetpointCollector.
        /// </summary>
        /// <param name="dataSlicer">Perception.PowerWizard.Data.DataHandling.PowerWizardDataSlicer</param>
        /// <param name="powerWizardHardwareManager">Perception.PowerWizard.Data.PowerWizardHardware.ChannelManager</param>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWHardwareManager powerWizardHardwareManager)
        {
            // The slicer must be set before the hardware manager, so that SetAcquisitionState
            // below starts or stops the new slicer rather than the old one; passing nulls detaches
            // the collector from both.
            SetDataSlicer(dataSlicer);
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            if (_powerWizardHardwareManager != null)
            {
                 // Applies the current state at once, because the property-changed handler only
                 // reacts to later changes.
                 SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }
        }

        /// <summary>
        /// The live collection, not a copy: processors added or removed here are the ones
        /// AddSetpoints and Started iterate.
        /// </summary>
        internal ObservableCollection<IPWSetpointProcessor> SetpointProcessors
        {
            get
            {
                return _setpointProcessors;
            }
        }

        private void SetDataSlicer(IPWDataSlicer dataSlicer)
        {
            if (_dataSlicer != null)
            {
                // Unregistering from the previous slicer first keeps the collector from receiving
                // DataAvailable calls from two slicers.
                _dataSlicer.UnregisterConsumer(this);
            }

            _dataSlicer = dataSlicer;

            if (_dataSlicer != null)
            {
                _dataSlicer.RegisterConsumer(this);
            }
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // The old manager is unhooked before the field is overwritten; otherwise its handler
            // would stay attached with nothing left to remove it.
            UnhookPowerWizardChannelManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardChannelManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Idle stops the slicer; Starting, Record and Paused start it; any other state leaves
        /// it unchanged. The timeout is set from the current averager settings before Start so it
        /// applies to this run.
        /// </summary>
        private void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            if (acquisitionState == PWAcquisitionState.Idle)
            {
                if (_dataSlicer != null)
                {
                    _dataSlicer.Stop();
                }

                return;
            }
            else if (acquisitionState != PWAcquisitionState.Starting && acquisitionState != PWAcquisitionState.Record && acquisitionState != PWAcquisitionState.Paused)
            {
                return;
            }

            if (_dataSlicer != null)
            {
                // The timeout is recomputed from the averager settings on every start, so changed
                // preferences apply to the next acquisition.
                _dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
                _dataSlicer.Start();
            }
        }

        private double CollectSetpoints(PWSignalType signalType, string name, double[] values, string units, double[] times, double[] triggerTimes, IPWAveragerSettings averagerSettings, List<Setpoint> setpoints, double minTriggerTime, DateTime startTimeUtc)
        {
            // minTriggerTime is _lastHandledSetpoint and may be NaN. In that case the first
            // accepted trigger replaces it. For example, with NaN and triggers 3.0 and 5.0 the
            // result is 5.0, and with 2.0 and no trigger above 2.1 the result stays 2.0.
            double maxTriggerTime = minTriggerTime;

            if (triggerTimes != null)
            {
                foreach (double triggerTime in triggerTimes)
                {
                    // Skips triggers already covered by the last handled setpoint plus
                    // TRIGGERDELTA. A trigger at 10.05 after a last setpoint of 10.0 is ignored;
                    // one at 10.2 is collected.
                    if (double.IsNaN(_lastHandledSetpoint) || triggerTime > (_lastHandledSetpoint + TRIGGERDELTA))
                    {
                        // Values from different providers that share a trigger time within
                        // DoubleCompare's tolerance land in the same Setpoint; this merging is how
                        // a setpoint gathers one value per provider.
                        Setpoint setpoint = GetSetpoint(triggerTime, setpoints, startTimeUtc);
                        setpoint.AddValue(name, values, times, units, averagerSettings);

                        if (double.IsNaN(maxTriggerTime))
                        {
                            // Math.Max returns NaN if either argument is NaN, so the NaN start
                            // value has to be replaced before the comparison below.
                            maxTriggerTime = triggerTime;
                        }
                        
                        maxTriggerTime = Math.Max(maxTriggerTime, triggerTime);
                    }
                }
            }

            return maxTriggerTime;
        }

        private void AddLastValueToSetpoints(string name, double[] values, string units, List<Setpoint> setpoints)
        {
            // A null array adds nothing; an empty array still reaches AddLastValue for every
            // setpoint.
            if (values == null)
            {
                return;
            }

            foreach (Setpoint setpoint in setpoints)
            {
                // Every setpoint in the batch gets the same value set from this untriggered
                // provider, because it has no trigger times of its own to match against.
                setpoint.AddLastValue(name, values, units);
            }
        }

        private Setpoint GetSetpoint(double triggerTime, List<Setpoint> setpoints, DateTime startTimeUtc)
        {
            // Linear search, so a batch with many distinct triggers costs time proportional to the
            // setpoints already collected; the first match within tolerance wins.
            foreach (Setpoint setpoint in setpoints)
            {
                if (DoubleCompare(setpoint.Time, triggerTime))
                {
                    return setpoint;
                }
            }

            // The new setpoint keeps the first trigger time seen, and later providers match
            // against that time rather than their own.
            Setpoint newSetpoint = new Setpoint(triggerTime, startTimeUtc);
            setpoints.Add(newSetpoint);
            return newSetpoint;
        }

        private bool DoubleCompare(double d1, double d2)
        {
            // The tolerance is relative to d1, so it scales with the trigger time: d1 = 100.0
            // gives 0.001, so 100.0005 matches but 100.002 does not.
            double tolerance = 0.00001 * Math.Abs(d1);

            if (tolerance == 0)
            {
                // When d1 is exactly zero the relative tolerance would be zero and nothing could
                // match, so a fixed absolute tolerance of 0.00001 is used.
                tolerance = 0.00001;
            }

            return Compare(d1, d2, tolerance) == 0;
        }

        private int Compare(double d1, double d2, double tolerance)
        {
            // Strictly less than, so a difference exactly equal to the tolerance counts as unequal
            // and the sign decides the result.
            if (Math.Abs(d1 - d2) < tolerance)
            {
                return 0;
            }
            else if (d1 > d2)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        private void AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            // Every processor receives the same list instance as a read-only view, in collection
            // order.
            foreach (IPWSetpointProcessor setpointProcessor in _setpointProcessors)
            {
                // Null entries in the processor collection are skipped.
                setpointProcessor?.AddSetpoints(setpoints);
            }
        }

        /// <summary>
        /// Fills three parallel lists with fixed values, where the entries at the same index belong
        /// together and each Add group appends one entry to all three lists; nothing in the
        /// collector's processing path uses the result.
        /// </summary>
        private void GetSetpoints2TestData(out List<double> lstTorque, out List<double> lstSpeed, out List<double> lstEfficiency)
        {
            lstTorque = new List<double>();
            lstSpeed = new List<double>();
            lstEfficiency = new List<double>();

            lstTorque.Add(8.709212835);
            lstSpeed.Add(249.9918588);
            lstEfficiency.Add(76.83809735);

            lstTorque.Add(17.43885569);
            lstSpeed.Add(249.9934912);
            lstEfficiency.Add(72.45739896);

            lstTorque.Add(27.05660605);
            lstSpeed.Add(249.9997931);
            lstEfficiency.Add(75.93098376);

            lstTorque.Add(43.39724047);
            lstSpeed.Add(249.9893591);
            lstEfficiency.Add(68.61545612);

            lstTorque.Add(53.68101994);
            lstSpeed.Add(249.9881028);
            lstEfficiency.Add(70.26806667);

            lstTorque.Add(62.2497085);
            lstSpeed.Add(249.9776311);
            lstEfficiency.Add(68.20683309);

            lstTorque.Add(65.4914652);
            lstSpeed.Add(250.0124698);
            lstEfficiency.Add(61.4969161);

            lstTorque.Add(79.23801458);
            lstSpeed.Add(249.9934119);
            lstEfficiency.Add(64.08107271);

            lstTorque.Add(87.00473634);
            lstSpeed.Add(250.0055933);
            lstEfficiency.Add(62.2351932);

            lstTorque.Add(8.489874773);
            lstSpeed.Add(499.9659489);
            lstEfficiency.Add(82.69943229);

            lstTorque.Add(18.33606438);
            lstSpeed.Add(499.9766778);
            lstEfficiency.Add(85.07719737);

            lstTorque.Add(26.80867775);
            lstSpeed.Add(499.9749632);
            lstEfficiency.Add(84.79804731);

            lstTorque.Add(35.67879724);
            lstSpeed.Add(499.9909888);
            lstEfficiency.Add(83.91950831);

            lstTorque.Add(45.29739258);
            lstSpeed.Add(499.9771192);
            lstEfficiency.Add(82.7120728);

            lstTorque.Add(53.32580581);
            lstSpeed.Add(499.9859808);
            lstEfficiency.Add(81.55021653);

            lstTorque.Add(61.8475734);
            lstSpeed.Add(500.0088139);
            lstEfficiency.Add(80.19125134);

            lstTorque.Add(70.05084609);
            lstSpeed.Add(499.9839776);
            lstEfficiency.Add(78.82046939);

            lstTorque.Add(78.72293903);
            lstSpeed.Add(499.9951904);
            lstEfficiency.Add(77.30461678);

            lstTorque.Add(86.44142472);
            lstSpeed.Add(500.0020234);
            lstEfficiency.Add(75.96470263);

            lstTorque.Add(8.504200727);
            lstSpeed.Add(749.9586794);
            lstEfficiency.Add(85.88911594);

            lstTorque.Add(18.17227565);
            lstSpeed.Add(749.9669521);
            lstEfficiency.Add(87.96797727);

            lstTorque.Add(26.61217339);
            lstSpeed.Add(749.9609425);
            lstEfficiency.Add(88.1185652);

            lstTorque.Add(35.46570726);
            lstSpeed.Add(749.9699569);
            lstEfficiency.Add(87.6915393);

            lstTorque.Add(45.04703979);
            lstSpeed.Add(749.9684545);
            lstEfficiency.Add(86.92542514);

            lstTorque.Add(53.047498043);
            lstSpeed.Add(749.9729617);
            lstEfficiency.Add(86.11584761);

            lstTorque.Add(61.53152503);
            lstSpeed.Add(749.9714593);
            lstEfficiency.Add(85.1700113);

            lstTorque.Add(69.68053209);
            lstSpeed.Add(749.9729617);
            lstEfficiency.Add(84.14159991);

            lstTorque.Add(78.33622114);
            lstSpeed.Add(749.986054);
            lstEfficiency.Add(83.02295208);

            lstTorque.Add(85.99521564);
            lstSpeed.Add(749.9957449);
            lstEfficiency.Add(81.98538096);

            lstTorque.Add(8.359804945);
            lstSpeed.Add(999.968855);
            lstEfficiency.Add(86.91731468);

            lstTorque.Add(17.89887582);
            lstSpeed.Add(999.9566774);
            lstEfficiency.Add(89.43119546);

            lstTorque.Add(26.27349383);
            lstSpeed.Add(999.9756698);
            lstEfficiency.Add(89.82910274);

            lstTorque.Add(35.07594946);
            lstSpeed.Add(999.9767999);
            lstEfficiency.Add(89.65531967);

            lstTorque.Add(44.60383984);
            lstSpeed.Add(999.9513351);
            lstEfficiency.Add(89.14317619);

            lstTorque.Add(52.5653537);
            lstSpeed.Add(999.9769369);
            lstEfficiency.Add(88.57200269);

            lstTorque.Add(60.99957218);
            lstSpeed.Add(1000.004573);
            lstEfficiency.Add(87.85655358);

            lstTorque.Add(69.09130158);
            lstSpeed.Add(999.9609786);
            lstEfficiency.Add(87.06048651);

            lstTorque.Add(77.63031698);
            lstSpeed.Add(999.9862516);
            lstEfficiency.Add(86.13543489);

            lstTorque.Add(85.19744186);
            lstSpeed.Add(1000.032414);
            lstEfficiency.Add(85.31424994);

            lstTorque.Add(8.234604884);
            lstSpeed.Add(1250.006636);
            lstEfficiency.Add(87.4824843);

            lstTorque.Add(17.65382391);
            lstSpeed.Add(1249.981702);
            lstEfficiency.Add(90.31888547);

            lstTorque.Add(25.92459515);
            lstSpeed.Add(1250.006636);
            lstEfficiency.Add(90.81597234);

            lstTorque.Add(34.65161544);
            lstSpeed.Add(1249.949289);
            lstEfficiency.Add(90.78539654);

            lstTorque.Add(44.13467291);
            lstSpeed.Add(1249.984196);
            lstEfficiency.Add(90.47847689);

            lstTorque.Add(52.04855972);
            lstSpeed.Add(1250.004142);
            lstEfficiency.Add(90.06339662);

            lstTorque.Add(60.39638512);
            lstSpeed.Add(1249.944905);
            lstEfficiency.Add(89.48779051);

            lstTorque.Add(68.39902923);
            lstSpeed.Add(1249.984196);
            lstEfficiency.Add(88.86509005);

            lstTorque.Add(76.834213);
            lstSpeed.Add(1250.007828);
            lstEfficiency.Add(88.09794535);

            lstTorque.Add(84.31333291);
            lstSpeed.Add(1249.949289);
            lstEfficiency.Add(87.38495769);

            lstTorque.Add(8.136676132);
            lstSpeed.Add(1499.975971);
            lstEfficiency.Add(87.77739137);

            lstTorque.Add(17.4557965);
            lstSpeed.Add(1499.978976);
            lstEfficiency.Add(90.78534766);

            lstTorque.Add(25.68855179);
            lstSpeed.Add(1499.978976);
            lstEfficiency.Add(91.4533303);

            lstTorque.Add(34.40562849);
            lstSpeed.Add(1499.975971);
            lstEfficiency.Add(91.6093721);

            lstTorque.Add(43.88342733);
            lstSpeed.Add(1499.981981);
            lstEfficiency.Add(91.41826958);

            lstTorque.Add(51.79656882);
            lstSpeed.Add(1499.973793);
            lstEfficiency.Add(91.11221232);

            lstTorque.Add(60.1467893);
            lstSpeed.Add(1499.978976);
            lstEfficiency.Add(90.66326779);

            lstTorque.Add(68.117659732);
            lstSpeed.Add(1499.98799);
            lstEfficiency.Add(90.103849359);

            lstTorque.Add(76.52687858);
            lstSpeed.Add(1499.984986);
            lstEfficiency.Add(89.45359644);

            lstTorque.Add(84.00649972);
            lstSpeed.Add(1499.984986);
            lstEfficiency.Add(88.87230144);

            lstTorque.Add(8.002401715);
            lstSpeed.Add(1749.994567);
            lstEfficiency.Add(87.91710615);

            lstTorque.Add(17.20371416);
            lstSpeed.Add(1749.962451);
            lstEfficiency.Add(91.1684193);

            lstTorque.Add(25.36808945);
            lstSpeed.Add(1749.995298);
            lstEfficiency.Add(91.93325905);

            lstTorque.Add(34.06099752);
            lstSpeed.Add(1749.960204);
            lstEfficiency.Add(92.19195851);

            lstTorque.Add(43.51053326);
            lstSpeed.Add(1749.993);
            lstEfficiency.Add(92.07745425);

            lstTorque.Add(51.3953717);
            lstSpeed.Add(1749.957489);
            lstEfficiency.Add(91.835021246);

            lstTorque.Add(59.74728228);
            lstSpeed.Add(1749.957384);
            lstEfficiency.Add(91.49390091);

            lstTorque.Add(67.70662533);
            lstSpeed.Add(1749.99206);
            lstEfficiency.Add(91.0336428);

            lstTorque.Add(75.98675743);
            lstSpeed.Add(1749.964591);
            lstEfficiency.Add(90.5166328);

            lstTorque.Add(83.2682335);
            lstSpeed.Add(1749.960831);
            lstEfficiency.Add(90.04475073);

            lstTorque.Add(7.889965583);
            lstSpeed.Add(2000.008164);
            lstEfficiency.Add(88.1078191);

            lstTorque.Add(16.97590664);
            lstSpeed.Add(1999.966677);
            lstEfficiency.Add(91.51127653);

            lstTorque.Add(25.07654344);
            lstSpeed.Add(2000.010858);
            lstEfficiency.Add(92.3328314);

            lstTorque.Add(33.70930365);
            lstSpeed.Add(2000.004123);
            lstEfficiency.Add(92.596211233);

            lstTorque.Add(43.14742107);
            lstSpeed.Add(1999.970448);
            lstEfficiency.Add(92.58761616);

            lstTorque.Add(50.98012195);
            lstSpeed.Add(2000.022981);
            lstEfficiency.Add(92.41085457);

            lstTorque.Add(58.86275088);
            lstSpeed.Add(2000.002506);
            lstEfficiency.Add(92.11781188);

            lstTorque.Add(68.45708829);
            lstSpeed.Add(1999.965195);
            lstEfficiency.Add(90.98364984);

            lstTorque.Add(73.87634064);
            lstSpeed.Add(2000.01894);
            lstEfficiency.Add(89.92265262);

            lstTorque.Add(77.99708909);
            lstSpeed.Add(1999.998735);
            lstEfficiency.Add(88.9263887);

            lstTorque.Add(7.546438123);
            lstSpeed.Add(2499.981508);
            lstEfficiency.Add(87.75751932);

            lstTorque.Add(16.30503007);
            lstSpeed.Add(2499.981508);
            lstEfficiency.Add(91.59803855);

            lstTorque.Add(22.41732681);
            lstSpeed.Add(2499.980871);
            lstEfficiency.Add(92.45196469);

            lstTorque.Add(34.3021683);
            lstSpeed.Add(2500.001889);
            lstEfficiency.Add(92.02562055);

            lstTorque.Add(40.72329693);
            lstSpeed.Add(2499.975352);
            lstEfficiency.Add(91.12815648);

            lstTorque.Add(46.28747349);
            lstSpeed.Add(2499.980447);
            lstEfficiency.Add(89.79426146);

            lstTorque.Add(50.67811295);
            lstSpeed.Add(2500.001889);
            lstEfficiency.Add(87.74542726);

            lstTorque.Add(53.38143885);
            lstSpeed.Add(2499.976201);
            lstEfficiency.Add(86.77340116);

            lstTorque.Add(53.26666534);
            lstSpeed.Add(2499.986603);
            lstEfficiency.Add(86.72623221);

            lstTorque.Add(53.38771854);
            lstSpeed.Add(2499.999766);
            lstEfficiency.Add(86.6965826);

            lstTorque.Add(7.372184984);
            lstSpeed.Add(2749.977839);
            lstEfficiency.Add(87.86540895);

            lstTorque.Add(15.16756629);
            lstSpeed.Add(2749.989);
            lstEfficiency.Add(91.60441937);

            lstTorque.Add(26.00987118);
            lstSpeed.Add(2749.979361);
            lstEfficiency.Add(92.13385931);

            lstTorque.Add(32.67135711);
            lstSpeed.Add(2749.977839);
            lstEfficiency.Add(91.15212659);

            lstTorque.Add(38.51421509);
            lstSpeed.Add(2749.991283);
            lstEfficiency.Add(89.7439963);

            lstTorque.Add(43.07046686);
            lstSpeed.Add(2749.976317);
            lstEfficiency.Add(87.57263269);

            lstTorque.Add(46.05039709);
            lstSpeed.Add(2749.985449);
            lstEfficiency.Add(85.79993769);

            lstTorque.Add(46.13087321);
            lstSpeed.Add(2749.994327);
            lstEfficiency.Add(85.76786479);

            lstTorque.Add(46.18590507);
            lstSpeed.Add(2749.977839);
            lstEfficiency.Add(85.76184599);

            lstTorque.Add(46.19635369);
            lstSpeed.Add(2749.985449);
            lstEfficiency.Add(85.72168991);

            lstTorque.Add(7.249219424);
            lstSpeed.Add(2999.975973);
            lstEfficiency.Add(87.46381428);

            lstTorque.Add(17.98565929);
            lstSpeed.Add(2999.976422);
            lstEfficiency.Add(91.68827994);

            lstTorque.Add(25.1421885);
            lstSpeed.Add(2999.981524);
            lstEfficiency.Add(91.3778931);

            lstTorque.Add(31.47958256);
            lstSpeed.Add(2999.976281);
            lstEfficiency.Add(90.2433262);

            lstTorque.Add(36.73511582);
            lstSpeed.Add(2999.978748);
            lstEfficiency.Add(88.24824738);

            lstTorque.Add(40.06546261);
            lstSpeed.Add(2999.981832);
            lstEfficiency.Add(84.96367287);

            lstTorque.Add(40.36478925);
            lstSpeed.Add(2999.97659);
            lstEfficiency.Add(84.80046931);

            lstTorque.Add(40.38029287);
            lstSpeed.Add(2999.973814);
            lstEfficiency.Add(84.75587307);

            lstTorque.Add(40.26670342);
            lstSpeed.Add(2999.981832);
            lstEfficiency.Add(84.69690306);

            lstTorque.Add(40.35356579);
            lstSpeed.Add(2999.978132);
            lstEfficiency.Add(84.68220593);

            lstTorque.Add(7.015675522);
            lstSpeed.Add(3249.973979);
            lstEfficiency.Add(87.11135028);

            lstTorque.Add(17.41603762);
            lstSpeed.Add(3249.967469);
            lstEfficiency.Add(91.23892527);

            lstTorque.Add(24.30413538);
            lstSpeed.Add(3249.967469);
            lstEfficiency.Add(90.6340255);

            lstTorque.Add(30.10069019);
            lstSpeed.Add(3249.98049);
            lstEfficiency.Add(88.82139938);

            lstTorque.Add(33.85088161);
            lstSpeed.Add(3249.967469);
            lstEfficiency.Add(85.11650184);

            lstTorque.Add(33.83874093);
            lstSpeed.Add(3249.973979);
            lstEfficiency.Add(84.86530196);

            lstTorque.Add(33.82681872);
            lstSpeed.Add(3249.98049);
            lstEfficiency.Add(84.86107249);

            lstTorque.Add(33.81289566);
            lstSpeed.Add(3249.98049);
            lstEfficiency.Add(84.80841852);

            lstTorque.Add(33.76493646);
            lstSpeed.Add(3249.973979);
            lstEfficiency.Add(84.76008764);

            lstTorque.Add(33.7525416);
            lstSpeed.Add(3249.973979);
            lstEfficiency.Add(84.74273579);

            lstTorque.Add(6.621773073);
            lstSpeed.Add(3499.963022);
            lstEfficiency.Add(86.83005092);

            lstTorque.Add(16.68080583);
            lstSpeed.Add(3499.976378);
            lstEfficiency.Add(90.70545456);

            lstTorque.Add(22.86896787);
            lstSpeed.Add(3499.964852);
            lstEfficiency.Add(89.50194126);

            lstTorque.Add(27.47034513);
            lstSpeed.Add(3499.971639);
            lstEfficiency.Add(86.64613847);

            lstTorque.Add(28.22741484);
            lstSpeed.Add(3499.974224);
            lstEfficiency.Add(84.7368795);

            lstTorque.Add(28.21510966);
            lstSpeed.Add(3499.963022);
            lstEfficiency.Add(84.72373866);

            lstTorque.Add(28.17835402);
            lstSpeed.Add(3499.983702);
            lstEfficiency.Add(84.67297637);

            lstTorque.Add(28.17078138);
            lstSpeed.Add(3499.983702);
            lstEfficiency.Add(84.62836302);

            lstTorque.Add(28.17756541);
            lstSpeed.Add(3499.956129);
            lstEfficiency.Add(84.66829061);

            lstTorque.Add(28.18740741);
            lstSpeed.Add(3499.983702);
            lstEfficiency.Add(84.65780069);

            lstTorque.Add(6.134201474);
            lstSpeed.Add(3749.969863);
            lstEfficiency.Add(86.58291918);

            lstTorque.Add(16.25694199);
            lstSpeed.Add(3749.970352);
            lstEfficiency.Add(90.195751);

            lstTorque.Add(22.09381513);
            lstSpeed.Add(3749.97084);
            lstEfficiency.Add(88.66836076);

            lstTorque.Add(25.07217923);
            lstSpeed.Add(3749.975234);
            lstEfficiency.Add(85.2501106);

            lstTorque.Add(25.06899391);
            lstSpeed.Add(3749.969375);
            lstEfficiency.Add(85.22400624);

            lstTorque.Add(24.9861529);
            lstSpeed.Add(3749.976387);
            lstEfficiency.Add(85.22198428);

            lstTorque.Add(25.00694918);
            lstSpeed.Add(3749.970352);
            lstEfficiency.Add(85.15725519);

            lstTorque.Add(24.97633425);
            lstSpeed.Add(3749.970352);
            lstEfficiency.Add(85.15939288);

            lstTorque.Add(25.00442071);
            lstSpeed.Add(3749.963028);
            lstEfficiency.Add(85.16145423);

            lstTorque.Add(24.9854163);
            lstSpeed.Add(3749.963028);
            lstEfficiency.Add(85.1490979);

            lstTorque.Add(8.966272523);
            lstSpeed.Add(3999.973955);
            lstEfficiency.Add(88.78503493);

            lstTorque.Add(15.84587936);
            lstSpeed.Add(4000.007437);
            lstEfficiency.Add(89.47812943);

            lstTorque.Add(20.92028711);
            lstSpeed.Add(3999.965027);
            lstEfficiency.Add(87.04772746);

            lstTorque.Add(21.75181413);
            lstSpeed.Add(3999.994045);
            lstEfficiency.Add(85.08968686);

            lstTorque.Add(21.86090608);
            lstSpeed.Add(4000.007437);
            lstEfficiency.Add(85.19355244);

            lstTorque.Add(21.58213305);
            lstSpeed.Add(3999.984);
            lstEfficiency.Add(84.99287758);

            lstTorque.Add(21.87916035);
            lstSpeed.Add(3999.97842);
            lstEfficiency.Add(85.13451061);

            lstTorque.Add(21.46491348);
            lstSpeed.Add(3999.999625);
            lstEfficiency.Add(84.94155346);

            lstTorque.Add(21.88928474);
            lstSpeed.Add(3999.984);
            lstEfficiency.Add(85.17567927);

            lstTorque.Add(21.49616136);
            lstSpeed.Add(3999.97842);
            lstEfficiency.Add(85.04064542);

            lstTorque.Add(8.809784816);
            lstSpeed.Add(4250.016911);
            lstEfficiency.Add(88.5080327);

            lstTorque.Add(15.43320335);
            lstSpeed.Add(4249.980854);
            lstEfficiency.Add(88.8862252);

            lstTorque.Add(19.51007521);
            lstSpeed.Add(4250.005321);
            lstEfficiency.Add(85.36412384);

            lstTorque.Add(19.63877157);
            lstSpeed.Add(4249.98021);
            lstEfficiency.Add(85.44679491);

            lstTorque.Add(19.65125286);
            lstSpeed.Add(4249.98021);
            lstEfficiency.Add(85.42010713);

            lstTorque.Add(19.59604225);
            lstSpeed.Add(4250.013692);
            lstEfficiency.Add(85.37950627);

            lstTorque.Add(19.54976932);
            lstSpeed.Add(4249.963469);
            lstEfficiency.Add(85.36394816);

            lstTorque.Add(19.52813962);
            lstSpeed.Add(4249.98858);
            lstEfficiency.Add(85.32613572);

            lstTorque.Add(19.51791621);
            lstSpeed.Add(4250.013692);
            lstEfficiency.Add(85.27546283);

            lstTorque.Add(19.50839392);
            lstSpeed.Add(4249.956386);
            lstEfficiency.Add(85.30731592);
        }

        #region IPWDataConsumer members

        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            // Only a call made while another is still running is rejected; the flag is cleared in
            // finally, so early returns and exceptions never leave it set.
            if (_reentranceHandling)
            {
                DiagnosticsLogger.AssertWarning(false, String.Format("Re-entrance, previous DataAvailable not finished, skipping DataAvailable for {0} - {1} ({2}).", start, end, reason));
                return;
            }

            // Tracks whether this call produced warnings, so finally can raise the throttle
            // counter at most once per call however many messages were logged.
            bool loggedWarning = false;

            try
            {
                _reentranceHandling = true;

                // The provider list is read once at the start; providers registered during the
                // call are not seen until the next DataAvailable.
                IReadOnlyList<IPWDataProvider> dataProviders = _dataSlicer?.RegisteredDataProviders;

                if (dataProviders == null)
                {
                    // This return still runs finally, so the reentrance flag is cleared.
                    return;
                }

                List<Setpoint> setpointList = new List<Setpoint>();
                List<NoLiveTriggerDataProviderObject> noTriggerDataProviders = new List<NoLiveTriggerDataProviderObject>();
                //retrieve data from all data providers
                List<string> emptySignalsLog = new List<string>();
                // Will hold the smallest, across triggered providers, of each provider's last
                // trigger that could be averaged. Setpoints later than it are held back because at
                // least one provider cannot yet supply a value for them.
                double firstHandledTriggerTime = double.NaN;
                // The settings are read once so that every provider in this call is averaged with
                // the same settings.
                IPWAveragerSettings averagerSettings = Preferences.Instance.AveragerSettings;

                foreach (IPWDataProvider dataProvider in dataProviders)
                {
                    if (dataProvider == null)
                    {
                        continue;
                    }

                    // Only asynchronously calculated providers and temperature providers take
                    // part; providers of any other data type are not read here.
                    if (dataProvider.DataType == PWDataType.Calculated_async || dataProvider.SignalType == PWSignalType.Temperature)
                    {
                        // Temperature providers always go to the untriggered list, while CAN
                        // providers do so only when they are calculated asynchronously; the rest
                        // are read as triggered signals.
                        if (dataProvider.SignalType == PWSignalType.CAN || dataProvider.SignalType == PWSignalType.Temperature)
                        {
                            noTriggerDataProviders.Add(new NoLiveTriggerDataProviderObject(dataProvider));
                        }
                        else
                        {
                            double[] samples = null;
                            double[] times = null;
                            double[] triggerTimes = null;

                            // Triggered providers are read from the last handled setpoint up to
                            // the slice end, ignoring the slice start. This lets a trigger that
                            // was held back in an earlier call be found again; with nothing
                            // handled yet, reading starts at time 0.
                            double startSearchTime = 0;
                            if (!double.IsNaN(_lastHandledSetpoint))
                            {
                                startSearchTime = _lastHandledSetpoint;
                            }

                            dataProvider.GetData(startSearchTime, end, out samples, out times, out triggerTimes);

                            // The empty-data entry is only recorded here. Whether the call then
                            // stops is decided by SetpointDataPresent below, or by the check after
                            // the provider loop.
                            if (samples == null || samples.Length == 0 || times == null || times.Length == 0 || triggerTimes == null || triggerTimes.Length == 0)
                            {
                                emptySignalsLog.Add(
                                    String.Format("{0}, Values: {1}, Times: {2}, Triggers: {3}", 
                                        dataProvider.Name,
                                        samples?.Length,
                                        times?.Length,
                                        triggerTimes?.Length
                                    )
                                );
                            }

                            // A single provider without averageable data for its first new trigger
                            // ends the whole call, so no partial batch is delivered and
                            // _lastHandledSetpoint stays unchanged for the next slice.
                            if (!SetpointDataPresent(samples, times, triggerTimes, averagerSettings, out double lastValidTriggerTime))
                            {
                                return;
                            }

                            if (double.IsNaN(firstHandledTriggerTime))
                            {
                                firstHandledTriggerTime = lastValidTriggerTime;
                            }
                            else
                            {
                                // For example, if provider A is averageable up to trigger 12.0 and
                                // provider B only up to 11.0, the cutoff becomes 11.0.
                                firstHandledTriggerTime = Math.Min(firstHandledTriggerTime, lastValidTriggerTime);
                            }

                            // Every setpoint created in this call is stamped with the manager's
                            // start time; with no manager the current UTC time is used.
                            DateTime startTimeUtc = _manager != null ? _manager.GetStartTimeUtc() : DateTime.UtcNow;

                            // The returned maximum trigger time is not needed here, because
                            // setpointList itself carries the collected times.
                            CollectSetpoints(dataProvider.SignalType, dataProvider.Name, samples, dataProvider.Units, times, triggerTimes, averagerSettings, setpointList, _lastHandledSetpoint, startTimeUtc);
                        }
                    }
                }

                // Nothing collected, so no warnings are counted, nothing is delivered and the
                // state is left as it was.
                if (setpointList.Count <= 0)
                {
                    return;
                }

                // Any triggered provider with empty data discards the whole batch after the
                // warnings are logged; the same triggers are then searched again on the next
                // slice.
                if (emptySignalsLog.Count > 0)
                {
                    foreach (string log in emptySignalsLog)
                    {
                        AssertWarningCounted("Missing setpoint data from '" + log + "'");
                    }

                    loggedWarning = true;

                    return;
                }

                List<Setpoint> listOfSkippedSetpoints = new List<Setpoint>();
                foreach (Setpoint setpoint in setpointList)
                {
                    // Continuing the example with cutoff 11.0, a setpoint at 12.0 is removed here.
                    // Because _lastHandledSetpoint does not advance past it, it is collected again
                    // in a later call once every provider can average it.
                    if (setpoint.Time > firstHandledTriggerTime)
                    {
                        listOfSkippedSetpoints.Add(setpoint);
                    }
                }
                // The removal happens in a second loop because a List cannot be changed while a
                // foreach over it is running.
                foreach (Setpoint setpoint in listOfSkippedSetpoints)
                {
                    setpointList.Remove(setpoint);
                }

                int countOfValues = 0;
                foreach (Setpoint setpoint in setpointList)
                {
                    // The largest number of values in any setpoint stands for "all triggered
                    // providers reported". A setpoint with fewer values is missing at least one
                    // provider and is treated as invalid below.
                    countOfValues = Math.Max(countOfValues, setpoint.Values.Count);
                }

                //remove setpoint if not all datasources reported for a setpoint or
                //if less then minSetpointDelta time delta compared to last handled setpoint

                List<Setpoint> listWithValidSetpoints = new List<Setpoint>();
                List<Setpoint> listWithInvalidSetpoints = new List<Setpoint>();

                foreach (Setpoint setpoint in setpointList)
                {
                    if (setpoint.Values.Count == countOfValues)
                    {
                        // _lastHandledSetpoint is updated inside this loop, so two setpoints less
                        // than SETPOINTDELTA apart in one batch are checked against each other.
                        // Once the first in list order is accepted, a later one within 0.5 of it
                        // is rejected.
                        if (double.IsNaN(_lastHandledSetpoint) || (setpoint.Time - _lastHandledSetpoint) >= SETPOINTDELTA)
                        {
                            listWithValidSetpoints.Add(setpoint);

                            if (double.IsNaN(_lastHandledSetpoint))
                            {
                                _lastHandledSetpoint = setpoint.Time;
                            }
                            else
                            {
                                _lastHandledSetpoint = Math.Max(_lastHandledSetpoint, setpoint.Time);
                            }
                        }
                        else
                        {
                            // This warning does not set loggedWarning, so on its own it does not
                            // raise the per-run throttle counter.
                            AssertWarningCounted(String.Format("Setpoint {0} skipped because it was to close to last handled setpoint at {1}", setpoint.Time, _lastHandledSetpoint));
                        }
                    }
                    else
                    {
                        // Incomplete setpoints are only reported, never delivered, and they do not
                        // move _lastHandledSetpoint.
                        listWithInvalidSetpoints.Add(setpoint);
                    }
                }

                // Missing values can only be named when a complete setpoint exists to compare
                // against. If every setpoint is incomplete, nothing is logged and an empty batch
                // is delivered further down.
                if (listWithInvalidSetpoints.Count > 0 && listWithValidSetpoints.Count > 0)
                {
                    // The first valid setpoint is taken as holding the full set of value names,
                    // because every valid setpoint has the same count of values.
                    IPWSetpoint validSetpoint = listWithValidSetpoints[0];

                    foreach (IPWSetpoint invalidSetpoint in listWithInvalidSetpoints)
                    {
                        AssertWarningCounted(String.Format("Setpoint {0} skipped because of missing values:", invalidSetpoint.Time));

                        foreach (IPWSetpointSingleValue setpointValue in validSetpoint.Values)
                        {
                            // The indexer yields null for a name the setpoint has no value for,
                            // which identifies the provider that did not report.
                            if (invalidSetpoint[setpointValue.Name] == null)
                            {
                                AssertWarningCounted("Missing value from '" + setpointValue.Name + "'");
                            }
                        }

                        loggedWarning = true;
                    }
                }

                //get a value of all sources WITHOUT trigger
                //some of these queries need a prefound range (triggered sources)
                Parallel.ForEach(noTriggerDataProviders, otherProvider => 
                { 
                    // Each wrapper stores its results in its own properties, so the parallel reads
                    // write no shared state. Untriggered providers are read over the slice's own
                    // start and end, not from _lastHandledSetpoint.
                    otherProvider.GetData(start, end); 
                });
                
                // The results are processed sequentially after Parallel.ForEach has returned, so
                // all reads have finished and warnings keep the provider order.
                foreach (NoLiveTriggerDataProviderObject otherProvider in noTriggerDataProviders)
                {
                    if (otherProvider.Values == null || otherProvider.Values.Length == 0)
                    {
                        emptySignalsLog.Add(
                            String.Format("{0}, Values: {1}, Times: {2}, Triggers: {3}", 
                                otherProvider.DataProvider?.Name,
                                otherProvider.Values?.Length,
                                otherProvider.Times?.Length,
                                otherProvider.TriggerTimes?.Length
                            )
                        );
                    }
                    else
                    {
                        // Values go only to the accepted setpoints; held-back and incomplete
                        // setpoints never receive untriggered data.
                        AddLastValueToSetpoints(otherProvider.DataProvider.Name, otherProvider.Values, otherProvider.DataProvider.Units, listWithValidSetpoints);
                    }
                }

                // Unlike empty triggered data, missing CAN or temperature data only produces
                // warnings, and the batch is still delivered without those values.
                if (emptySignalsLog.Count > 0)
                {
                    foreach (string log in emptySignalsLog)
                    {
                        AssertWarningCounted("Missing CAN/TEMP setpoint data from '" + log + "'");
                    }

                    loggedWarning = true;
                }
                
                // Processors are fed before the event is raised, so NewSetpoints subscribers can
                // rely on the processors already holding the batch.
                AddSetpoints(listWithValidSetpoints);

                if (NewSetpoints != null)
                {
                    NewSetpoints(new List<IPWSetpoint>(listWithValidSetpoints));
                }
            }
            catch (Exception e)
            {
                // Exceptions from providers, processors or subscribers are reported and not
                // rethrown, so the slicer's call returns normally; setpoints accepted before the
                // failure keep their effect on _lastHandledSetpoint.
                DiagnosticsLogger.ReportException(e);
            }
            finally
            {
                // The counter rises by at most one per call and stops at MAXASSERTCOUNT, so
                // warnings are logged during at most five warning-producing calls per run.
                if(loggedWarning && _assertCounter < MAXASSERTCOUNT)
                {
                    _assertCounter++;
                }

                _reentranceHandling = false;
            }
        }

        /// <summary>
        /// Holds one untriggered provider together with the arrays from its last read, so parallel
        /// reads have separate places to store their results.
        /// </summary>
        private class NoLiveTriggerDataProviderObject
        {
            internal NoLiveTriggerDataProviderObject(IPWDataProvider dataProvider)
            {
                DataProvider = dataProvider;
            }

            internal IPWDataProvider DataProvider { get; private set; }
            internal double[] Values { get; private set; }
            internal double[] Times { get; private set; }
            internal double[] TriggerTimes { get; private set; }

            /// <summary>
            /// Overwrites all three arrays on each call, so after a read they always belong to the
            /// same request.
            /// </summary>
            internal void GetData(double start, double end)
            {
                double[] values = null;
                double[] times = null;
                double[] triggerTimes = null;

                DataProvider.GetData(start, end, out values, out times, out triggerTimes);
                
                this.Values = values;
                this.Times = times;
                this.TriggerTimes = triggerTimes;
            }
        }

        private bool SetpointDataPresent(double[] samples, double[] times, double[] triggerTimes, IPWAveragerSettings averagerSettings, out double lastValidTriggerTime)
        {
            bool returnValue = false;
            // Stays NaN when no trigger newer than the last handled setpoint plus TRIGGERDELTA
            // exists; in that case the method also returns false.
            lastValidTriggerTime = double.NaN;

            // Null trigger times are treated as an empty array, so the method returns false
            // instead of throwing.
            foreach (double triggerTime in triggerTimes ?? new double[0])
            {
                if (double.IsNaN(_lastHandledSetpoint) || triggerTime > (_lastHandledSetpoint + TRIGGERDELTA))
                {
                    double setPointValue;
                    // The first new trigger that cannot be averaged ends the scan. With triggers
                    // 5.0, 6.0 and 7.0, where 7.0 fails, the method returns true with 6.0; if 5.0
                    // fails, it returns false.
                    if (!Setpoint.GetValueAfterTrigger(samples, times, triggerTime, averagerSettings, out setPointValue))
                    {
                        return returnValue;
                    }
                    lastValidTriggerTime = triggerTime;
                    returnValue = true;
                }
            }
            return returnValue;
        }

        private void AssertWarningCounted(string logText)
        {
            // Once MAXASSERTCOUNT calls have logged warnings, every further warning in this run is
            // dropped until Started resets the counter.
            if (_assertCounter >= MAXASSERTCOUNT)
            {
                return;
            }

            DiagnosticsLogger.AssertWarning(false, logText);
        }

        void IPWDataConsumer.Started()
        {
            // A new run starts with fresh warning throttling and no handled setpoint, so the first
            // DataAvailable searches triggered providers from time 0.
            _assertCounter = 0;
            _lastHandledSetpoint = double.NaN;

            foreach (IPWSetpointProcessor setpointProcessor in _setpointProcessors)
            {
                // Setpoints from the previous run are removed from every processor so that a new
                // run begins empty.
                setpointProcessor?.RemoveAllSetpoints();
            }
        }

        void IPWDataConsumer.Stopped()
        {
        }

        PWConsumerType IPWDataConsumer.ConsumerType
        {
            get { return PWConsumerType.Data; }
        }

        #endregion

        private void Hook(IPWSetpointManager manager)
        {
            // Only managers that implement INotifyPropertyChanged are subscribed; others are held
            // without notifications.
            if (manager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += SetpointManagerPropertyChanged;
            }
        }

        private void Unhook(IPWSetpointManager manager)
        {
            if (manager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= SetpointManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Subscribed in the constructor and removed in DisposeInternal; the handler body performs
        /// no action.
        /// </summary>
        private void SetpointManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void HookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // The check and the subscription use the same type test as the unhook method, so every
            // subscription made here can be removed again.
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AcquisitionState changes matter, and the value is read back from the stored
            // manager rather than from the sender.
            if (e.PropertyName == "AcquisitionState" && _powerWizardHardwareManager != null)
            {                
                SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }
        }                

        #region IDisposable Support

        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The manager is unhooked before the field is cleared, because Unhook needs the
                // instance to remove the handler.
                Unhook(_manager);
                _manager = null;

                // Passing null through the setters unregisters from the slicer and unsubscribes
                // from the hardware manager, reusing the same pairing logic as SetupControl.
                SetDataSlicer(null);
                SetPowerWizardHardwareManager(null);

                // Clearing the collection drops the processors' references from the collector, but
                // the processors themselves are not disposed.
                _setpointProcessors?.Clear();
            }
        }

        private void Dispose(bool disposing)
        {
            // The flag makes every Dispose after the first one do nothing.
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {            
            // No finalizer calls Dispose(false), so the disposing path is the only one that ever
            // runs.
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
