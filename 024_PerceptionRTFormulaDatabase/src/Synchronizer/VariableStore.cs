/*
 * Keeps output variables grouped by block name, with one VariableStoreVariables per block, created
 * on first use. Every read and write takes the single static VariableLockObject, so code that
 * holds that lock sees one consistent set of values. Creating a variable under a name already in
 * use disposes the old one and replaces it. Removing a variable, or disposing the store, disposes
 * the variables it held. A null block name is stored as the empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// The output variables of the synchronization blocks, one set a block. Values are written and
    /// read under VariableLockObject, so a reader sees the values of one synchronization.
    /// </summary>
    public class VariableStore : IVariableStore, IDisposable
    {
        /// <summary>
        /// Static, so one lock serializes all VariableStore instances. C# locks are reentrant,
        /// which lets CreateNumericalVariable and Remove call Get while they already hold the lock.
        /// </summary>
        public static readonly object VariableLockObject = new object();

        readonly Dictionary<string, VariableStoreVariables> m_Blocks = new Dictionary<string, VariableStoreVariables>();

        public NumericalOutputVariable CreateNumericalVariable(string blockName, string variableName)
        {
            var variable = new NumericalOutputVariable(blockName, variableName);
            lock (VariableLockObject)
            {
                // The old variable goes through Remove so it is disposed. Add on its own would
                // only overwrite the dictionary entry and leave the old instance undisposed.
                var old = Get(blockName)?[variableName];
                if (old != null)
                    Remove(old);
                Block(blockName).Add(variable);
            }
            return variable;
        }

        public NumericalOutputVariable GetNumericalVariable(string blockName, string variableName)
        {
            lock (VariableLockObject)
                return Get(blockName)?[variableName] as NumericalOutputVariable;
        }

        public bool Contains(string blockName, string variableName)
        {
            lock (VariableLockObject)
                return Get(blockName)?[variableName] != null;
        }

        public void Remove(OutputVariableBase variable)
        {
            if (variable == null)
                return;
            lock (VariableLockObject)
            {
                // Disposes only when this exact instance was stored. A different variable with the
                // same name is left untouched.
                if (Get(variable.BlockName)?.Remove(variable) == true)
                    variable.Dispose();
            }
        }

        /// <summary>The variables of the block; null when it has none.</summary>
        public VariableStoreVariables Get(string blockName)
        {
            lock (VariableLockObject)
            {
                VariableStoreVariables variables;
                // Null maps to the empty string, as in Block, so a null block name and an empty
                // one share one set.
                return m_Blocks.TryGetValue(blockName ?? string.Empty, out variables) ? variables : null;
            }
        }

        public IEnumerable<OutputVariableBase> GetInstances(string blockName)
        {
            lock (VariableLockObject)
                return Get(blockName)?.ToList() ?? new List<OutputVariableBase>();
        }

        /// <summary>
        /// Takes no lock itself; its only caller, CreateNumericalVariable, already holds
        /// VariableLockObject.
        /// </summary>
        VariableStoreVariables Block(string blockName)
        {
            blockName = blockName ?? string.Empty;
            VariableStoreVariables variables;
            if (!m_Blocks.TryGetValue(blockName, out variables))
                m_Blocks.Add(blockName, variables = new VariableStoreVariables(blockName));
            return variables;
        }

        public void Dispose()
        {
            lock (VariableLockObject)
            {
                // The variables are first collected into a list and each is disposed; only then
                // are the blocks cleared.
                foreach (var variable in m_Blocks.Values.SelectMany(b => b).ToList())
                    variable.Dispose();
                m_Blocks.Clear();
            }
        }
    }
}
