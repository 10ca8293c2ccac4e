/*
 * Holds one block's output variables in a dictionary keyed by variable name. Lookup gives null for
 * an unknown name, and enumeration runs over the values. Add and Remove are internal, so changes
 * go through VariableStore, which locks around them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// The output variables of one synchronization block, by name.
    /// </summary>
    public class VariableStoreVariables : IEnumerable<OutputVariableBase>
    {
        readonly Dictionary<string, OutputVariableBase> m_Variables = new Dictionary<string, OutputVariableBase>();

        public VariableStoreVariables(string blockName)
        {
            BlockName = blockName;
        }

        public string BlockName { get; private set; }

        public int Count
        {
            get { return m_Variables.Count; }
        }

        /// <summary>The variable of that name; null when there is none.</summary>
        public OutputVariableBase this[string variableName]
        {
            get
            {
                OutputVariableBase variable;
                return m_Variables.TryGetValue(variableName, out variable) ? variable : null;
            }
        }

        internal void Add(OutputVariableBase variable)
        {
            // Indexer assignment, so a variable with a name already present replaces the first one
            // without disposing it; VariableStore removes the old one before calling this.
            m_Variables[variable.Name] = variable;
        }

        internal bool Remove(OutputVariableBase variable)
        {
            OutputVariableBase stored;
            // Removes the entry only when the stored value is this same instance, by reference;
            // otherwise it returns false. A variable that was already replaced therefore cannot
            // delete the variable that replaced it.
            return m_Variables.TryGetValue(variable.Name, out stored) && ReferenceEquals(stored, variable) && m_Variables.Remove(variable.Name);
        }

        public IEnumerator<OutputVariableBase> GetEnumerator()
        {
            return m_Variables.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
