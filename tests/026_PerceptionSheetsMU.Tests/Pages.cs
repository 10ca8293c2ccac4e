/*
 * Builds the MU sheet's DC and mechanical pages for tests. The constructor loads two recorder data
 * sheets from the MUSetup folder and places them, with a data-source manager and the efficiency
 * panel, in a calculations page made without running its constructor. It then wires the efficiency
 * panel's three calculator pairs between the pages, shows the DC page on a form and runs its load
 * handler. Dispose clears the data-source manager's pool variables before disposing the form, so
 * every instance must be disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Sheets.MU.Tests
{
    /// <summary>
    /// The shipped data sheets, and the DC and mechanical pages joined to their calculations page as the sheet joins
    /// them. The calculations page itself holds the AC page (WPF, which Mono lacks), so it stands here uncreated
    /// with the fields the pages use: the recorder cards, the data-source manager and the efficiency panel.
    /// </summary>
    internal sealed class Pages : IDisposable
    {
        /// <summary>
        /// Resolves against the run's base directory, so folder "Recorders" and file "GN310B.txt"
        /// give &lt;base&gt;/MUSetup/Recorders/GN310B.txt.
        /// </summary>
        internal static string DataSheet(string folder, string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MUSetup", folder, file);

        internal static GENRecorder Recorder(string file)
        {
            var recorder = new GENRecorder("GN");
            // A failed read throws with the reader's message instead of returning a half-filled
            // recorder.
            Assert(recorder.ReadFromFile(DataSheet("Recorders", file), out string msg), msg);
            return recorder;
        }

        internal static T Sensor<T>(T sensor, string type, string folder, string file) where T : BaseSensor
        {
            Assert(sensor.ReadFromFile(type, DataSheet(folder, file), out string msg), msg);
            return sensor;
        }

        static void Assert(bool condition, string msg) { if (!condition) throw new InvalidOperationException(msg); }

        internal readonly Form Form = new Form { Size = new System.Drawing.Size(1400, 1000) };
        internal readonly DCPowerControl DC = new DCPowerControl { Dock = DockStyle.Fill };
        internal readonly MechanicalPowerControl Mechanical = new MechanicalPowerControl();
        internal readonly EfficiencyOverallControl Efficiency = new EfficiencyOverallControl();
        /// <summary>
        /// GetUninitializedObject skips every constructor and field initializer, so only the fields
        /// set by reflection below hold values; all others stay null.
        /// </summary>
        internal readonly MU_CalculationsControl Parent = (MU_CalculationsControl)FormatterServices.GetUninitializedObject(typeof(MU_CalculationsControl));

        internal Pages()
        {
            ProgramProvider.SilentMode = true;
            var recorders = (GENRecorders)FormatterServices.GetUninitializedObject(typeof(GENRecorders));
            Set(recorders, "_recorders", new List<GENRecorder> { Recorder("GN310B.txt"), Recorder("GN610B.txt") });
            Set(Parent, "_recorders", recorders);
            Set(Parent, "_dataSourceMan", new DataSourceManager());
            Set(Parent, "efficiencyOverallControl1", Efficiency);
            // The AC calculator made here is the output of DC_AC and also the input of AC_Mech, so
            // the three pairs chain DC to AC to mechanical.
            Efficiency.CalculatorDC_Mech.CalculatorIn = DC.Calculator;
            Efficiency.CalculatorDC_Mech.CalculatorOut = Mechanical.Calculator;
            Efficiency.CalculatorDC_AC.CalculatorIn = DC.Calculator;
            Efficiency.CalculatorDC_AC.CalculatorOut = new ACDCCalculator();
            Efficiency.CalculatorAC_Mech.CalculatorIn = Efficiency.CalculatorDC_AC.CalculatorOut;
            Efficiency.CalculatorAC_Mech.CalculatorOut = Mechanical.Calculator;
            DC.ParentControl = Parent;
            Mechanical.ParentControl = Parent;
            Form.Controls.Add(DC);
            Form.Show();
            DC.Main_Load(null, EventArgs.Empty);
        }

        /// <summary>
        /// Looks only at private instance fields of the runtime type; a misspelt name makes
        /// GetField return null, and the call then fails with a NullReferenceException.
        /// </summary>
        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

        public void Dispose()
        {
            Parent.DataSourceMan.ClearAllPoolVariables();
            Form.Dispose();
        }
    }
}
