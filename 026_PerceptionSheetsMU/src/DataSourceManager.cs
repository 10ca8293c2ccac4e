/*
 * Publishes measurement-uncertainty results as named pool variables and clears them again, all
 * through one PoolValuesManager created with the prefix "MU.". Each name is a domain sub-prefix
 * (DC., AC., Mechanical.) or an efficiency sub-prefix (Efficiency.DC_AC. and so on), followed by a
 * leaf such as P, u or Input.Uin. Callers hand a calculator to ShowResults or ShowEffResults,
 * which read its results, turn fractions into percent and write each value with its unit. The
 * Reset methods reset the same leaves. The clear methods remove variables under a shared lock, and
 * Dispose clears everything before it disposes and nulls the pool manager.
 */
using System;
using System.Collections.Generic;
using Perception.UserKeys;

namespace Perception.Sheets.MU
{
    public class DataSourceManager : IDisposable
    {
        #region Properties
        
        /// <summary>
        /// Root prefix: the constructor hands it to the pool manager, and ClearMUThree searches the
        /// data manager for names matching this prefix followed by a wildcard.
        /// </summary>
        internal static string PREFIX = "MU.";

        /// <summary>
        /// Domain sub-prefixes; a full name is sub-prefix, optional "Input." and leaf, e.g. NODE_AC
        /// + "Input." + "Phi" gives "AC.Input.Phi".
        /// </summary>
        internal static string NODE_DC = "DC.";
        internal static string NODE_AC = "AC.";
        internal static string NODE_Mechanical = "Mechanical.";

        /// <summary>
        /// Efficiency names join this with one of the three pair nodes below, e.g. "Efficiency." +
        /// "DC_AC." + "η" gives "Efficiency.DC_AC.η".
        /// </summary>
        internal static string PREFIX_Efficiency = "Efficiency.";

        internal static string NODE_Eff_DC_AC = "DC_AC.";
        internal static string NODE_Eff_AC_Mechanical = "AC_Mechanical.";
        internal static string NODE_Eff_DC_Mechanical = "DC_Mechanical.";

        /// <summary>
        /// Created in the constructor and set to null by Dispose; the Set and Reset methods use it
        /// without a null check, so they must not be called after Dispose, while the clear methods
        /// check it first.
        /// </summary>
        PoolValuesManager _poolValuesManager = null;
        public PoolValuesManager PoolValuesManager { get { return _poolValuesManager; } }
        bool _disposed = false;

        #endregion

        #region Constructor

        public DataSourceManager()
        {
            _poolValuesManager = new PoolValuesManager();
            _poolValuesManager.Prefix = PREFIX;
        }

        #endregion


        #region ClearPoolVariables
        /// <summary>
        /// Serializes ClearPoolVariables and ClearAllPoolVariables; the Set and Reset methods do
        /// not take it.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Removes one pool variable by the name exactly as passed in; any exception from Remove is
        /// swallowed, and after Dispose the call does nothing.
        /// </summary>
        public void ClearPoolVariables(string cVarName)
        {
            lock (_lock)
            {
                if (_poolValuesManager != null)
                {
                    try
                    {
                        // neuer Versuch, für jede Variable einzeln den Datasource zu löschen
                        _poolValuesManager.Remove(cVarName);
                    }
                    catch { }
                }
            }
        }
        
        /// <summary>
        /// Maps an efficiency type to its sub-prefix, e.g. ACinMechanicalOut gives
        /// "Efficiency.AC_Mechanical."; any other enum value falls back to the DC_AC node.
        /// </summary>
        private string GetEffSubPrefix(EfficiencyType efficiencyType)
        {
            string effSubPrefix;
            
            switch (efficiencyType)
            {
                case EfficiencyType.DCinACout:
                    effSubPrefix = PREFIX_Efficiency + NODE_Eff_DC_AC;
                    break;
                case EfficiencyType.ACinMechanicalOut:
                    effSubPrefix = PREFIX_Efficiency + NODE_Eff_AC_Mechanical;
                    break;
                case EfficiencyType.DCinMechanicalOut:
                    effSubPrefix = PREFIX_Efficiency + NODE_Eff_DC_Mechanical;
                    break;
                default:
                    effSubPrefix = PREFIX_Efficiency + NODE_Eff_DC_AC;
                    break;
            }
            
            return effSubPrefix;
        }
        
        /// <summary>
        /// Maps a calculation type to its domain sub-prefix; any value other than DC, AC and
        /// Mechanical falls back to "DC.".
        /// </summary>
        private string GetSubPrefix(CalculationType calculationType)
        {
            string subPrefix;
            
            switch (calculationType)
            {
                case CalculationType.DC:
                    subPrefix = NODE_DC;
                    break;
                case CalculationType.AC:
                    subPrefix = NODE_AC;
                    break;
                case CalculationType.Mechanical:
                    subPrefix = NODE_Mechanical;
                    break;
                default:
                    subPrefix = NODE_DC;
                    break;
            }
            return subPrefix;
        }
        
        /// <summary>
        /// Resets the same five leaves that SetEffPoolVariables writes under the chosen efficiency
        /// sub-prefix.
        /// </summary>
        public void ResetEffPoolVariables(EfficiencyType efficiencyType)
        {
            string effSubPrefix = GetEffSubPrefix(efficiencyType);

            _poolValuesManager.ReSetValue(effSubPrefix + "P1");
            _poolValuesManager.ReSetValue(effSubPrefix + "P2");
            _poolValuesManager.ReSetValue(effSubPrefix + "η");
            _poolValuesManager.ReSetValue(effSubPrefix + "u");
            _poolValuesManager.ReSetValue(effSubPrefix + "w");
        }

        /// <summary>
        /// Resets everything one domain contributed: the two efficiency groups that involve that
        /// domain, its input variables, then its four result variables.
        /// </summary>
        public void ResetPoolVariables(CalculationType calculationType)
        {
            string subPrefix = GetSubPrefix(calculationType);

            // E.g. AC resets DC_AC and AC_Mechanical but leaves DC_Mechanical; a value outside the
            // three cases skips this switch, so only the four result leaves under the "DC."
            // fallback are reset.
            switch (calculationType)
            {
            case CalculationType.DC:
                ResetEffPoolVariables(EfficiencyType.DCinACout);
                ResetEffPoolVariables(EfficiencyType.DCinMechanicalOut);
                ResetDCInputPoolVariables();
                break;
            case CalculationType.AC:
                ResetEffPoolVariables(EfficiencyType.DCinACout);
                ResetEffPoolVariables(EfficiencyType.ACinMechanicalOut);
                ResetACInputPoolVariables();
                break;
            case CalculationType.Mechanical:
                ResetEffPoolVariables(EfficiencyType.ACinMechanicalOut);
                ResetEffPoolVariables(EfficiencyType.DCinMechanicalOut);
                ResetMechanicalInputPoolVariables();
                break;
            }
                
            _poolValuesManager.ReSetValue(subPrefix + "P");
            _poolValuesManager.ReSetValue(subPrefix + "Range");
            _poolValuesManager.ReSetValue(subPrefix + "u");
            _poolValuesManager.ReSetValue(subPrefix + "w");
        }

        /// <summary>
        /// Writes a calculator's results and inputs for the given domain by forwarding to
        /// SetPoolVariables.
        /// </summary>
        internal void ShowResults(CalculationType calculationType, Calculator calculator)
        {
            SetPoolVariables(calculationType, calculator);
        }

        internal void ShowEffResults(EfficiencyType efficiencyType, EfficiencyCalculator calculator)
        {
            // Efficiency and its uncertainties arrive as fractions and are stored as percent, e.g.
            // 0.953 becomes 95.3; Pin and Pout pass through unchanged as P1 and P2.
            SetEffPoolVariables(efficiencyType, calculator.Pin, calculator.Pout, 100.0 * calculator.Efficiency, 100.0 * calculator.Efficiency_Uncertainty_Abs, 100.0 * calculator.Efficiency_Uncertainty_Rel);
        }

        /// <summary>
        /// Writes the four result leaves under the domain sub-prefix: power, range and absolute
        /// uncertainty in W, relative uncertainty w in %.
        /// </summary>
        public void SetPoolVariables(CalculationType calculationType, double power, double range, double u, double w)
        {
            string subPrefix = GetSubPrefix(calculationType);

            _poolValuesManager.SetValue(subPrefix + "P", power, "W");
            _poolValuesManager.SetValue(subPrefix + "Range", range, "W");
            _poolValuesManager.SetValue(subPrefix + "u", u, "W");
            _poolValuesManager.SetValue(subPrefix + "w", w, "%");
        }

        public void SetPoolVariables(CalculationType calculationType, Calculator calculator)
        {
            // The relative uncertainty is scaled to percent here, e.g. 0.0025 becomes 0.25; P,
            // range and absolute uncertainty pass unchanged.
            SetPoolVariables(calculationType, calculator.P, calculator.P_Range, calculator.P_Uncertainty_Abs, 100.0 * calculator.P_Uncertainty_Rel);
            
            // Each as-cast yields null when the calculator is not of the expected type; the input
            // setter then writes nothing, and only the four result leaves are set.
            if (calculationType == CalculationType.DC)
            {
                ACDCCalculator dcCalculator = calculator as ACDCCalculator;
                SetDCInputPoolVariables(dcCalculator);
            }
            else if (calculationType == CalculationType.AC)
            {
                ACDCCalculator acCalculator = calculator as ACDCCalculator;
                SetACInputPoolVariables(acCalculator);
            }
            else if (calculationType == CalculationType.Mechanical)
            {
                MechanicalCalculator mechanicalCalculator = calculator as MechanicalCalculator;
                SetMechanicalInputPoolVariables(mechanicalCalculator);
            }
        }

        /// <summary>
        /// Writes the DC input leaves under "DC.Input."; a null calculator writes nothing.
        /// </summary>
        private void SetDCInputPoolVariables(ACDCCalculator dcCalculator)
        {
            if (dcCalculator != null)
            {
                string subPrefix = GetSubPrefix(CalculationType.DC) + "Input.";
                
                _poolValuesManager.SetValue(subPrefix + "U_Range", dcCalculator.U_Range, "V");
                _poolValuesManager.SetValue(subPrefix + "I_Range", dcCalculator.I_Range, "A");
                _poolValuesManager.SetValue(subPrefix + "Uin", dcCalculator.Uin, "V");
                _poolValuesManager.SetValue(subPrefix + "Iin", dcCalculator.Iin, "A");
                // The recorder model is stored in its string form, without a unit.
                _poolValuesManager.SetValue(subPrefix + "Card", dcCalculator.SelectedRecorderModel.ToString());
            
                // When no current sensor or burden resistor is assigned, the literal "None" is
                // stored, so both variables still receive a value.
                string current = "None";
                if (dcCalculator.CurrentSensor != null)
                {
                    current = dcCalculator.CurrentSensor.Name;
                }
                _poolValuesManager.SetValue(subPrefix + "CurrentSensor", current);

                string cBurden = "None";
                if (dcCalculator.BurdenResistor != null)
                {
                    cBurden = dcCalculator.BurdenResistor.Name;
                }
                _poolValuesManager.SetValue(subPrefix + "BurdenResistor", cBurden);
            }
        }

        /// <summary>
        /// Resets exactly the seven leaves that SetDCInputPoolVariables writes.
        /// </summary>
        public void ResetDCInputPoolVariables()
        {
            string subPrefix = GetSubPrefix(CalculationType.DC) + "Input.";

            _poolValuesManager.ReSetValue(subPrefix + "U_Range");
            _poolValuesManager.ReSetValue(subPrefix + "I_Range");
            _poolValuesManager.ReSetValue(subPrefix + "Uin");
            _poolValuesManager.ReSetValue(subPrefix + "Iin");
            _poolValuesManager.ReSetValue(subPrefix + "Card");
            _poolValuesManager.ReSetValue(subPrefix + "CurrentSensor");
            _poolValuesManager.ReSetValue(subPrefix + "BurdenResistor");
        }

        /// <summary>
        /// Writes the same leaves as the DC input, under "AC.Input.", plus frequency F in Hz and
        /// phase angle Phi.
        /// </summary>
        private void SetACInputPoolVariables(ACDCCalculator acCalculator)
        {
            if (acCalculator != null)
            {
                string subPrefix = GetSubPrefix(CalculationType.AC) + "Input.";
                
                _poolValuesManager.SetValue(subPrefix + "U_Range", acCalculator.U_Range, "V");
                _poolValuesManager.SetValue(subPrefix + "I_Range", acCalculator.I_Range, "A");
                _poolValuesManager.SetValue(subPrefix + "Uin", acCalculator.Uin, "V");
                _poolValuesManager.SetValue(subPrefix + "F", acCalculator.F, "Hz");
                // Fi is converted from radians to degrees, e.g. π/6 becomes 30.
                double fi = acCalculator.Fi * 180.0 / Math.PI;
                _poolValuesManager.SetValue(subPrefix + "Phi", fi, "˚");
                _poolValuesManager.SetValue(subPrefix + "Iin", acCalculator.Iin, "A");
                _poolValuesManager.SetValue(subPrefix + "Card", acCalculator.SelectedRecorderModel.ToString());
            
                string current = "None";
                if (acCalculator.CurrentSensor != null)
                {
                    current = acCalculator.CurrentSensor.Name;
                }
                _poolValuesManager.SetValue(subPrefix + "CurrentSensor", current);

                string cBurden = "None";
                if (acCalculator.BurdenResistor != null)
                {
                    cBurden = acCalculator.BurdenResistor.Name;
                }
                _poolValuesManager.SetValue(subPrefix + "BurdenResistor", cBurden);
            }
        }

        /// <summary>
        /// Resets exactly the nine leaves that SetACInputPoolVariables writes.
        /// </summary>
        public void ResetACInputPoolVariables()
        {
            string subPrefix = GetSubPrefix(CalculationType.AC) + "Input.";

            _poolValuesManager.ReSetValue(subPrefix + "U_Range");
            _poolValuesManager.ReSetValue(subPrefix + "I_Range");
            _poolValuesManager.ReSetValue(subPrefix + "Uin");
            _poolValuesManager.ReSetValue(subPrefix + "F");
            _poolValuesManager.ReSetValue(subPrefix + "Phi");
            _poolValuesManager.ReSetValue(subPrefix + "Iin");
            _poolValuesManager.ReSetValue(subPrefix + "Card");
            _poolValuesManager.ReSetValue(subPrefix + "CurrentSensor");
            _poolValuesManager.ReSetValue(subPrefix + "BurdenResistor");
        }

        /// <summary>
        /// Writes the eleven mechanical input leaves under "Mechanical.Input."; a missing torque
        /// sensor is stored as "None", and a null calculator writes nothing.
        /// </summary>
        private void SetMechanicalInputPoolVariables(MechanicalCalculator mechanicalCalculator)
        {
            if (mechanicalCalculator != null)
            {
                string subPrefix = GetSubPrefix(CalculationType.Mechanical) + "Input.";
                
                _poolValuesManager.SetValue(subPrefix + "Card", mechanicalCalculator.SelectedRecorderModel.ToString());
                _poolValuesManager.SetValue(subPrefix + "MeasuringTime", mechanicalCalculator.MeasuringTime, "s");
                _poolValuesManager.SetValue(subPrefix + "MechanicalSpeedIncrements", mechanicalCalculator.MechanicalSpeedIncrements, "Pulses/rev");
                _poolValuesManager.SetValue(subPrefix + "M", mechanicalCalculator.M, "Nm");
                _poolValuesManager.SetValue(subPrefix + "n", mechanicalCalculator.n, "RPM");
                _poolValuesManager.SetValue(subPrefix + "M_nom", mechanicalCalculator.Mnom, "Nm");
                _poolValuesManager.SetValue(subPrefix + "N_nom", mechanicalCalculator.Nnom, "RPM");
                _poolValuesManager.SetValue(subPrefix + "M_RangeMax", mechanicalCalculator.M_RangeMax, "Nm");
                _poolValuesManager.SetValue(subPrefix + "M_RangeMin", mechanicalCalculator.M_RangeMin, "Nm");

                string current = "None";
                if (mechanicalCalculator.TorqueSensor != null)
                {
                    current = mechanicalCalculator.TorqueSensor.Name;
                }
                _poolValuesManager.SetValue(subPrefix + "TorqueSensor", current);

                _poolValuesManager.SetValue(subPrefix + "FrequencyTorque", mechanicalCalculator.FreqTorque, "Hz");
            }
        }

        /// <summary>
        /// Resets the same eleven leaves that SetMechanicalInputPoolVariables writes, in a
        /// different order.
        /// </summary>
        public void ResetMechanicalInputPoolVariables()
        {
            string subPrefix = GetSubPrefix(CalculationType.Mechanical) + "Input.";

            _poolValuesManager.ReSetValue(subPrefix + "Card");
            _poolValuesManager.ReSetValue(subPrefix + "M");
            _poolValuesManager.ReSetValue(subPrefix + "n");
            _poolValuesManager.ReSetValue(subPrefix + "MeasuringTime");
            _poolValuesManager.ReSetValue(subPrefix + "MechanicalSpeedIncrements");
            _poolValuesManager.ReSetValue(subPrefix + "M_nom");
            _poolValuesManager.ReSetValue(subPrefix + "N_nom");
            _poolValuesManager.ReSetValue(subPrefix + "M_RangeMax");
            _poolValuesManager.ReSetValue(subPrefix + "M_RangeMin");
            _poolValuesManager.ReSetValue(subPrefix + "TorqueSensor");
            _poolValuesManager.ReSetValue(subPrefix + "FrequencyTorque");
        }

        /// <summary>
        /// Writes one efficiency group: P1 and P2 in W, and η, u and w in %, so callers must pass
        /// percent values as ShowEffResults does.
        /// </summary>
        public void SetEffPoolVariables(EfficiencyType efficiencyType, double p1, double p2, double efficiency, double u, double w)
        {
            string effSubPrefix = GetEffSubPrefix(efficiencyType);

            _poolValuesManager.SetValue(effSubPrefix + "P1", p1, "W");
            _poolValuesManager.SetValue(effSubPrefix + "P2", p2, "W");
            _poolValuesManager.SetValue(effSubPrefix + "η", efficiency, "%");
            _poolValuesManager.SetValue(effSubPrefix + "u", u, "%");
            _poolValuesManager.SetValue(effSubPrefix + "w", w, "%");
        }

        /// <summary>
        /// Clears every variable held by the pool manager and swallows any exception from that
        /// step, then detaches the data sources of all matching entries directly in the data
        /// manager.
        /// </summary>
        public void ClearAllPoolVariables()
        {
            lock (_lock)
            {
                if (_poolValuesManager != null)
                {
                    try
                    {
                        _poolValuesManager.ClearAll();
                    }
                    catch { }
                }
                // Runs even when the pool manager is already null; exceptions raised here are not
                // caught and reach the caller.
                ClearMUThree();
            }
        }

        /// <summary>
        /// Creates a new data manager, lists every pool entry of any type whose name matches PREFIX
        /// followed by a wildcard, and removes each entry's current data source from that entry.
        /// </summary>
        private void ClearMUThree()
        {
            DataSrcManager.DataManager mDataMgr = new DataSrcManager.DataManagerClass();
            
            Array arrayOfNames;
            mDataMgr.PoolEntries.GetNames(PREFIX + "*", DataSrcManager.PoolEntryType.pePOOL_ENTRY_ALL, out arrayOfNames);

            foreach (string cVariableName in arrayOfNames)
            {
                DataSrcManager.PoolEntry poolEntry = mDataMgr.PoolEntries[cVariableName] as DataSrcManager.PoolEntry;
                poolEntry.RemoveDataSource(poolEntry.DataSource);
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// True once Dispose has completed.
        /// </summary>
        public bool IsDisposed { get { return _disposed; } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at the guard. Clearing comes first because ClearAllPoolVariables
        /// still needs the pool manager; only then is the manager disposed and nulled.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (_disposed)
            {
                return;
            }

            ClearAllPoolVariables();
            
            if (_poolValuesManager != null)
            {
                _poolValuesManager.Dispose();
                _poolValuesManager = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
