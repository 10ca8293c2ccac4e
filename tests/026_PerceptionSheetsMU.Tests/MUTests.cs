/*
 * Tests the MU estimation code through its data-sheet readers, the DC page and the AC/DC,
 * mechanical and efficiency calculators, plus the setup, temperature and used-data-sheet forms.
 * Test data reaches the DC page as "key;value" lines, and the page must get LoadTestData before
 * DoCalculations. Calculators are filled through properties and run with Execute. Errors come back
 * only through the onCalculationFinished event. Results are published as pool variables, which any
 * new DataManagerClass can read, so the pool is state shared across the whole test run.
 */
using System;
using System.IO;
using System.Linq;
using DataSrcManager;
using Perception.UserVariables;
using Xunit;

namespace Perception.Sheets.MU.Tests
{
    /// <summary>
    /// The MU Estimation sheet's jobs through its pages and calculators (the sheet and its AC page hold WPF, which
    /// Mono lacks): data sheets, DC, AC and mechanical power, efficiencies, test data, pool variables, setup.
    /// </summary>
    public class MUTests
    {
        /// <summary>
        /// Joins the "key;value" entries that the DC page and the data-sheet readers take, one
        /// entry per line, with the platform's newline.
        /// </summary>
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        /// <summary>
        /// Reads a published numeric pool variable by name. If the entry has no data source, as
        /// after ClearAllPoolVariables, the cast yields null and reading Value throws.
        /// </summary>
        static double Pool(string name) => ((NumericalDataSource)new DataManagerClass().PoolEntries[name].DataSource).Value;

        /// <summary>
        /// Loads the torque sensor from the T12 data sheet through Pages.Sensor, given the sheet's
        /// type, its folder and its file.
        /// </summary>
        static TorqueSensor T12() => Pages.Sensor(new TorqueSensor("T"), "Torque", "TorqueSensors", "T12_100Nm.txt");

        /// <summary>
        /// Loads the BELROFEN current transducer described by the CTS200ID data sheet.
        /// </summary>
        static BELROFENSensor CTS200ID() => Pages.Sensor(new BELROFENSensor("B"), "BELROFENSensor", "BELROFENSensors", "CTS200ID.txt");

        [Fact]
        public void DataSheets_AreRead_AndAFileWithoutNameIsRefused()
        {
            GENRecorder gn310 = Pages.Recorder("GN310B.txt"), gn610 = Pages.Recorder("GN610B.txt");
            // The GN310 measures current in amperes, while the GN610 (next assertion) gives its
            // current range in volts.
            Assert.Equal(("GN310B", RecorderModel.GN310, "A"), (gn310.Name, gn310.RecorderModel, gn310.CurrentRange.Unit));
            // Each current range has one shunt factor at the same index.
            Assert.Equal(gn310.CurrentRange.Values.Length, gn310.CurrentShuntFactors.Length);
            Assert.Equal(new[] { "Only card", "Card + CT" }, gn310.CurrentMethodes);
            Assert.Equal((RecorderModel.GN610, "V", 1000.0), (gn610.RecorderModel, gn610.CurrentRange.Unit, gn610.VoltageRange.Values.Last()));

            BELROFENSensor ct = CTS200ID();
            // The 400 passed to the error getters is a frequency in hertz, as the AC test shows.
            Assert.Equal(("CTS200ID", 500.0, 0.4, 0.005, 0.01), (ct.Name, ct.CurrentFactor, ct.RangeSecondary_DC, ct.GetAmplitudeError(400), ct.GetPhaseError(400)));
            LEM lem = Pages.Sensor(new LEM("L"), "LEM", "LEMS", "DCCT500.txt");
            Assert.Equal((50.0, 10.0, 10.0), (lem.ElecOff, lem.LinPPM, lem.GetNoiseLevel(500000)));
            TorqueSensor t12 = T12();
            Assert.Equal((TorqueSensorType.T12, 200.0, true), (t12.TorqueSensorType, t12.NominalTorqueValues[1], t12.SpeedOption));
            // For the 200 nominal torque at index 1, the sensor offers two pulse counts per
            // revolution.
            Assert.Equal(new double[] { 1024, 512 }, t12.GetPulsesPerRevolution(200));

            string file = Path.GetTempFileName();
            // A recorder sheet with a type and a model but no name line must be refused.
            File.WriteAllText(file, Lines("Type;Recorder", "Model;GN610"));
            Assert.False(new GENRecorder("GN").ReadFromFile(file, out string msg));
            Assert.Contains("does not have a name field", msg);
            // A sheet whose type is Recorder is refused by the LEM reader, and the message names
            // the expected type.
            Assert.False(new LEM("L").ReadFromFile("LEM", Pages.DataSheet("Recorders", "GN310B.txt"), out msg));
            Assert.Contains("not related to 'LEM'", msg);
            File.Delete(file);
        }
    
        [Fact]
        public void DcPage_LoadsTestData_ChoosesRanges_AndPublishesPowerWithItsUncertainty()
        {
            using (var pages = new Pages())
            {
                // 15 A straight into the card: the highest current range (20 A, shunt 0.1 Ohm) is chosen.
                Assert.True(pages.DC.LoadTestData(Lines("Card;GN310B", "Ambient Units;Celsius", "Ambient Low;20", "Ambient High;35",
                    "Voltage Method;Only card", "VoltageRangeSelection;Automatically", "Current method;Only card",
                    "CurrentRangeSelection;Automatically", "U_in;50", "I_in;15")));
                Assert.True(pages.DC.DoCalculations());
                ACDCCalculator c = pages.DC.Calculator;
                // No sensor is in the path, so the card's current range and the overall current
                // range are the same 20 A. The 50 V range holds the 50 V input exactly.
                Assert.Equal((50.0, 20.0, 20.0, 0.1, RecorderModel.GN310), (c.U_Range, c.I_Range, c.I_RangeCard, c.I_Amplifier_Shunt, c.SelectedRecorderModel));
                // On DC both values are plain products: P = 50 V · 15 A = 750 W, and the range is
                // 50 V · 20 A = 1000 W.
                Assert.Equal((750.0, 1000.0), (c.P, c.P_Range));
                Assert.InRange(c.P_Uncertainty_Rel, 1e-5, 1e-2);
                Assert.Equal(c.P_Uncertainty_Rel * 750, c.P_Uncertainty_Abs, 9);
                // MU.DC.w holds the relative uncertainty in percent, 100 times the calculator's
                // fraction.
                Assert.Equal((750.0, 1000.0, 100 * c.P_Uncertainty_Rel), (Pool("MU.DC.P"), Pool("MU.DC.Range"), Pool("MU.DC.w")));
                // The card is published as its model name, GN310, not as the data sheet's name
                // GN310B.
                Assert.Equal("GN310", ((StringDataSource)new DataManagerClass().PoolEntries["MU.DC.Input.Card"].DataSource).Value);

                // Ranges chosen by hand; the results and their pool variables are reset first.
                Assert.True(pages.DC.LoadTestData(Lines("Card;GN310B", "VoltageRangeSelection;Manually", "VoltageRange;100",
                    "Current method;Only card", "CurrentRangeSelection;Manually", "CurrentRange;5", "U_in;50", "I_in;4")));
                Assert.True(double.IsNaN(Pool("MU.DC.P")));
                Assert.True(pages.DC.DoCalculations());
                // The manual ranges are used as given: P = 50 · 4 = 200 W and the range is 100 V ·
                // 5 A = 500 W.
                Assert.Equal((100.0, 5.0, 200.0, 500.0), (c.U_Range, c.I_Range, c.P, c.P_Range));

                // A voltage method that the list doesn't hold leaves the method unselected.
                pages.DC.LoadTestData(Lines("Card;GN310B", "Voltage Method;Clamp", "U_in;50", "I_in;4"));

                // Clearing removes every pool variable's data source, so Pool would throw from
                // here on.
                pages.Parent.DataSourceMan.ClearAllPoolVariables();
                Assert.Null(new DataManagerClass().PoolEntries["MU.DC.P"].DataSource);
            }
        }
    
        /// <summary>
        /// A 280 V, 94 A, 400 Hz input with a 5° phase angle, given in radians. The CTS200ID
        /// transducer feeds the card's 0.5 range. The temperature band is 20–35 °C, given in kelvin
        /// (273.15 K is added).
        /// </summary>
        static ACDCCalculator AcCalculator() => new ACDCCalculator
        {
            Uin = 280, Iin = 94, F = 400, Fi = 5 * Math.PI / 180, U_Range = 500, I_Range = 250, I_RangeCard = 0.5,
            SelectedRecorderModel = RecorderModel.GN310, CurrentSensor = CTS200ID(), Temperature_Min_K = 293.15, Temperature_Max_K = 308.15
        };

        [Fact]
        public void AcPower_OneAndThreePhases_WithCurrentTransducerAndBurdenResistor()
        {
            ACDCCalculator ac = AcCalculator();
            Assert.True(ac.Execute());
            // P = U·I·cos φ = 280 · 94 · cos 5° ≈ 26,220 W.
            double p1 = 280 * 94 * Math.Cos(5 * Math.PI / 180), stat1 = ac.P_Uncertainty_Rel_Stat;
            Assert.Equal(p1, ac.P, 9);
            // On AC the power range is half the product of the ranges: 500 · 250 / 2 = 62,500 W.
            // On DC the full product is used.
            Assert.Equal(500 * 250 / 2.0, ac.P_Range, 9);
            Assert.True(ac.P_Uncertainty_Rel_Systematic > 0, "the transducer's amplitude and phase errors at 400 Hz");
            // The total relative uncertainty combines the systematic and statistical parts through
            // MUHelper.SQRT.
            Assert.Equal(MUHelper.SQRT(ac.P_Uncertainty_Rel_Systematic, stat1), ac.P_Uncertainty_Rel, 12);

            // Three phases with the same calibration age: three times the power, the phases' statistical parts average out.
            ac.SinglePhase = false;
            Assert.True(ac.Execute());
            Assert.Equal(3 * p1, ac.P, 9);
            Assert.Equal(stat1, ac.P_Uncertainty_Rel_Stat, 12);
            // The per-phase statistical value stays as it was, but the total uses it divided by
            // √3.
            Assert.Equal(MUHelper.SQRT(ac.P_Uncertainty_Rel_Systematic, stat1 / Math.Sqrt(3)), ac.P_Uncertainty_Rel, 12);
            // Only phase 3's transducer is made older.
            ac.TimeInMonths_CT3 = 60;
            Assert.True(ac.Execute());
            Assert.True(ac.P_Uncertainty_Rel_Stat > stat1, "an older transducer on phase 3");

            // GN610: the current is measured over a burden resistor, which the calculation needs.
            ac.SelectedRecorderModel = RecorderModel.GN610;
            // The GN610 reads the voltage over the burden resistor, so the card range changes to
            // 2.
            ac.I_RangeCard = 2;
            ac.BurdenResistor = new BurdenResistors().Resistors.Single(r => r.Resistance == 5);
            Assert.True(ac.Execute());
            Assert.True(ac.P_Uncertainty_Rel > 0);
            // The card reads the voltage over the burden resistor: 94 A over 1 Ω and 18.8 A over 5 Ω give it the
            // same reading, so its uncertainty is the same.
            Func<double, double, double> gn610 = (current, ohm) =>
            {
                var amplifier = new MU_Amplifier(RecorderModel.GN610) { Uin = 280, Iin = current, F = 400, DeltaT = 10, U_Range = 500, I_RangeCard = 2,
                    CurrentFactor = 500, BurdenResistor = new BurdenResistors().Resistors.Single(r => r.Resistance == ohm) };
                string msg = null, title = null;
                Assert.True(amplifier.Calculate(ref msg, ref title));
                return amplifier.Wp_GN610;
            };
            // Both current·resistance products are 94, so the card sees the same voltage for any
            // current factor.
            Assert.Equal(gn610(94, 1), gn610(94 / 5.0, 5), 12);
            ac.BurdenResistor = null;
            string error = null;
            // The handler must be subscribed before Execute, because the failure message is
            // delivered only through this event.
            ac.onCalculationFinished += (sender, failed, msg, title) => error = failed ? msg : null;
            Assert.False(ac.Execute());
            Assert.Equal(Properties.Resources.IDS_DC_BurdenResistorHasNotBeenSelected, error);
            // A failed run leaves the uncertainty as NaN instead of keeping the GN310 result.
            Assert.True(double.IsNaN(ac.P_Uncertainty_Rel));
            ac.SelectedRecorderModel = RecorderModel.Unknown;
            Assert.False(ac.Execute());
            // An unknown model is reported with a literal text rather than a resource string.
            Assert.Equal("Unsupported Recorder model", error);
        }

        [Fact]
        public void DcPower_ThroughACurrentTransducer_HasNoSystematicPart_AndGrowsWithTheTemperatureBand()
        {
            // DC (F = 0) through the transducer, with a 20–30 °C band.
            var dc = new ACDCCalculator { Uin = 800, Iin = 100, F = 0, U_Range = 1000, I_Range = 100, I_RangeCard = 0.2,
                SelectedRecorderModel = RecorderModel.GN310, CurrentSensor = CTS200ID(), Temperature_Min_K = 293.15, Temperature_Max_K = 303.15 };
            Assert.True(dc.Execute());
            // P = 800 · 100 = 80,000 W and the range is 1000 · 100 = 100,000 W. Unlike the 400 Hz
            // case, the systematic part is zero.
            Assert.Equal((80000.0, 100000.0, 0.0), (dc.P, dc.P_Range, dc.P_Uncertainty_Rel_Systematic));
            double narrow = dc.P_Uncertainty_Rel;
            // Widening the band to 20–50 °C must raise the uncertainty.
            dc.Temperature_Max_K = 323.15;
            Assert.True(dc.Execute());
            Assert.True(dc.P_Uncertainty_Rel > narrow);
        }

        /// <summary>
        /// 57 Nm at 12,000 rpm, against a 100 Nm / 12,000 rpm nominal point and a −30 to 80 Nm
        /// measuring range. The 1024 speed increments match one of the T12's pulse counts.
        /// </summary>
        static MechanicalCalculator MechanicalCalculator(TorqueSensor sensor) => new MechanicalCalculator
        {
            M = 57, n = 12000, Mnom = 100, Nnom = 12000, M_RangeMin = -30, M_RangeMax = 80, FreqTorque = 60000,
            MechanicalSpeedIncrements = 1024, MeasuringTime = 0.1, IrregStress = 10,
            SelectedRecorderModel = RecorderModel.GN610, TorqueSensor = sensor, Temperature_Min_K = 293.15, Temperature_Max_K = 308.15
        };

        [Fact]
        public void MechanicalPower_FromTorqueAndSpeedSensors_WithIrregularStress()
        {
            MechanicalCalculator mech = MechanicalCalculator(T12());
            Assert.True(mech.Execute());
            // P = 2π/60 · n · M = 1256.6 rad/s · 57 Nm ≈ 71,628 W.
            Assert.Equal(2 * Math.PI / 60 * 57 * 12000, mech.P, 9);
            // Index 0 holds the measured torque and index 1 the nominal torque. Index 3 holds the
            // torque's relative uncertainty.
            Assert.Equal(new[] { 57, 100, mech.TorqueResults[2], mech.TorqueResults[3] }, mech.TorqueResults);
            // The power's relative uncertainty combines the torque and speed values at index 3.
            Assert.Equal(mech.P_Uncertainty_Rel, MUHelper.SQRT(mech.TorqueResults[3], mech.SpeedResults[3]), 12);
            double torqueRel = mech.TorqueResults[3];

            // The irregular stress is the parasitic loads in percent of their limits, added up.
            using (var form = new IrregularStressDetailedForm { LongitudinalForceLimit = 5000, LateralForceLimit = 1000, BendingTorqueLimit = 50 })
            {
                form.LongitudinalMax = 1000;
                form.LateralMax = 200;
                form.BendingMax = 5;
                // 1000/5000 = 20 %, 200/1000 = 20 % and 5/50 = 10 % add up to 50 %.
                Assert.Equal(50, form.TotalErrorPercentage, 9);
                mech.IrregStress = form.TotalErrorPercentage;
            }
            Assert.True(mech.Execute());
            Assert.True(mech.TorqueResults[3] > torqueRel);

            string error = null;
            mech.onCalculationFinished += (sender, failed, msg, title) => error = failed ? msg : null;
            mech.SelectedRecorderModel = RecorderModel.GN310;
            // The mechanical calculation supports the GN610 but not the GN310.
            Assert.False(mech.Execute());
            Assert.Equal(Properties.Resources.IDS_UnsupportedRecorderModel, error);
            mech.SelectedRecorderModel = RecorderModel.GN610;
            // This changes the shared T12 sensor object itself, which the calculator holds.
            mech.TorqueSensor.TorqueSensorType = TorqueSensorType.T40;
            Assert.False(mech.Execute());
            Assert.Equal(Properties.Resources.IDS_TORQUE_SENSOR_MU_NotSupported, error);
        }

        [Fact]
        public void Efficiencies_FollowThePowers_TheirUncertaintiesAndTheEnergyFlow()
        {
            ACDCCalculator dc = new ACDCCalculator { Uin = 800, Iin = 100, F = 0, U_Range = 1000, I_Range = 100, I_RangeCard = 0.2,
                SelectedRecorderModel = RecorderModel.GN310, CurrentSensor = CTS200ID() };
            ACDCCalculator ac = AcCalculator();
            ac.SinglePhase = false;
            MechanicalCalculator mech = MechanicalCalculator(T12());
            // All three powers are calculated before they are wired into the efficiency panel,
            // which only reads their results.
            Assert.True(dc.Execute() && ac.Execute() && mech.Execute());
            using (var panel = new EfficiencyOverallControl())
            {
                panel.CalculatorDC_AC.CalculatorIn = dc;
                panel.CalculatorDC_AC.CalculatorOut = ac;
                panel.CalculatorAC_Mech.CalculatorIn = ac;
                panel.CalculatorAC_Mech.CalculatorOut = mech;
                panel.CalculatorDC_Mech.CalculatorIn = dc;
                panel.CalculatorDC_Mech.CalculatorOut = mech;
                // Recomputes all three input/output pairs from the calculators' current results.
                panel.ShowEfficiencyResults();

                EfficiencyCalculator dcMech = panel.CalculatorDC_Mech, acMech = panel.CalculatorAC_Mech;
                // Here the output is smaller than the input (about 71,628 W against 80,000 W), so
                // η = P_mech / P_DC ≈ 0.895.
                Assert.Equal((mech.P / dc.P, EnergyFlow.Right), (dcMech.Efficiency, dcMech.EnergyFlowDirection));
                // The systematic parts are added before being combined with the statistical parts.
                Assert.Equal(MUHelper.SQRT(dc.P_Uncertainty_Rel_Systematic + mech.P_Uncertainty_Rel_Systematic,
                    MUHelper.SQRT(dc.P_Uncertainty_Rel_Stat, mech.P_Uncertainty_Rel_Stat)), dcMech.Efficiency_Uncertainty_Rel, 12);
                // Three phases reduce the statistical part of the AC power.
                Assert.Equal((mech.P / ac.P, EnergyFlow.Right), (acMech.Efficiency, acMech.EnergyFlowDirection));
                Assert.Equal(MUHelper.SQRT(ac.P_Uncertainty_Rel_Systematic, MUHelper.SQRT(ac.P_Uncertainty_Rel_Stat / Math.Sqrt(3), mech.P_Uncertainty_Rel_Stat)),
                    acMech.Efficiency_Uncertainty_Rel, 12);
                // One phase gives less power than the shaft: the energy flows from the mechanical side.
                ac.SinglePhase = true;
                Assert.True(ac.Execute());
                panel.ShowEfficiencyResults();
                // The single-phase AC power (about 26,220 W) is below the shaft power, so the
                // ratio is inverted to P_AC / P_mech.
                Assert.Equal((ac.P / mech.P, EnergyFlow.Left), (acMech.Efficiency, acMech.EnergyFlowDirection));

                mech.M = -57;
                Assert.True(mech.Execute());
                panel.ShowEfficiencyResults();
                // A negative shaft power gives no flow direction, and the efficiency becomes NaN.
                Assert.Equal(EnergyFlow.Unknown, dcMech.EnergyFlowDirection);
                Assert.True(double.IsNaN(dcMech.Efficiency));
            }
        }

        [Fact]
        public void Setup_TemperatureUnits_AndTheTemperatureControlConversions()
        {
            using (var setup = new SetupForm { TemperatureUnits = TemperatureUnits.Fahrenheit, MarkMissingInformation = true })
            {
                Assert.Equal((TemperatureUnits.Fahrenheit, true), (setup.TemperatureUnits, setup.MarkMissingInformation));
                setup.TemperatureUnits = (TemperatureUnits)7;
                // A value outside the enum falls back to Kelvin.
                Assert.Equal(TemperatureUnits.Kelvin, setup.TemperatureUnits);
            }
            using (var temperature = new TemperatureControl())
            {
                temperature.SetTemperaturesCelsius(20, 35);
                temperature.TemperatureUnits = TemperatureUnits.Fahrenheit;
                // 20 °C → 68 °F and 35 °C → 95 °F.
                Assert.Equal((68.0, 95.0), (temperature.TemperatureFrom, temperature.TemperatureTo));
                temperature.TemperatureUnits = TemperatureUnits.Kelvin;
                // In Kelvin, 273.15 is added to both values.
                Assert.Equal((293.15, 308.15), (temperature.TemperatureFrom, temperature.TemperatureTo));
                Assert.Equal((293.15, 308.15), (temperature.TemperatureFromK, temperature.TemperatureToK));
                temperature.GetTemperaturesCelsius(out double from, out double to);
                // The Celsius round trip passes through floating point, so it is compared after
                // rounding to nine digits.
                Assert.Equal((20.0, 35.0), (Math.Round(from, 9), Math.Round(to, 9)));
                // 400 is taken in the units currently shown, Kelvin here, and the entry becomes
                // invalid.
                temperature.TemperatureFrom = 400;
                Assert.False(temperature.IsValidEntry);
            }
        }
    
        [Fact]
        public void UsedDataSheets_AreListedByCategory()
        {
            using (var pages = new Pages())
            using (var form = new UsedDataSheetsForm())
            {
                // The grid is the designer's control, found by name in all nested controls.
                System.Windows.Forms.DataGridView grid = form.Controls.Find("dataGridView1", true).OfType<System.Windows.Forms.DataGridView>().Single();
                form.ShowDocuments(pages.Parent, false, DocCategory.Card);
                // A category header comes first, followed by one row per card data sheet. The
                // fifth row has no name.
                Assert.Equal(new object[] { "Cards:", "BELROFEN", "GN310B", "GN610B", null },
                    grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Take(5).Select(r => r.Cells[0].Value));
                // Row 2 is GN310B; the second and third columns hold values from its data sheet.
                Assert.Equal(("Isolated input card", "03.2019"), ((string)grid.Rows[2].Cells[1].Value, (string)grid.Rows[2].Cells[2].Value));
                form.ShowDocuments(pages.Parent, false, DocCategory.MechnicalTransducer);
                // Each category gets its own header text, which is checked in the first row.
                Assert.Equal("Torque/Speed Transducer:", grid.Rows[0].Cells[0].Value);
            }
        }
    }
}
