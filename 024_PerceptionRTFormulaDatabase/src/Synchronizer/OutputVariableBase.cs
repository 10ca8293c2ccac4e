/*
 * Abstract base for outputs named by block and variable and tagged with their value type.
 * Subclasses supply Update and Clear and may override Dispose(bool), which both Dispose and the
 * finalizer call. Cleared starts true.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public abstract class OutputVariableBase : IDisposable
    {
        internal abstract void Update();
        internal abstract void Clear();
        protected bool Cleared { get; set; }

        public OutputVariableBase(string blockName, string name, Type valueType)
        {
            BlockName = blockName;
            Name = name;
            ValueType = valueType;

            Cleared = true;
        }

        ~OutputVariableBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public string BlockName { get; private set; }
        public string Name { get; private set; }
        public Type ValueType { get; private set; }
    }
}
