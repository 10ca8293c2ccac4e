/*
 * Numeric output whose Value can be written at any time, while DisplayedValue only follows it when
 * Update runs. Clear resets both to NaN and the unit to empty, and sets Cleared. Assigning Value
 * resets that flag, and the constructor calls Clear so a new variable starts at NaN.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class NumericalOutputVariable : OutputVariableBase
    {
        internal override void Clear()
        {
            m_Value = Double.NaN;
            DisplayedValue = Double.NaN;
            m_Unit = String.Empty;

            Cleared = true;
        }

        public NumericalOutputVariable(string blockName, string name)
            : base(blockName, name, typeof(double))
        {
            Clear();
        }

        private double m_Value;

        public double Value 
        {
            get 
            {
                return m_Value;
            }
            set 
            {
                Cleared = false;
                m_Value = value;
            }
        }

        protected double DisplayedValue
        {
            get;
            set;
        }

        internal override void Update()
        {
            DisplayedValue = Value;
        }

        private string m_Unit;

        /// <summary>
        /// Setting the unit leaves Cleared untouched.
        /// </summary>
        public string YUnit 
        {
            get 
            {
                return m_Unit;
            }
            set 
            {
                m_Unit = value;
            }
        }
    }
}
