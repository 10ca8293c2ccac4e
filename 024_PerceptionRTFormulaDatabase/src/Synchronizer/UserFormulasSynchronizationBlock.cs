/*
 * Synchronization block fixed to names "UserFormulas" and "UserFormulasRootName".
 */
#region

using Perception.Win32;

#endregion

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class UserFormulasSynchronizationBlock : SynchronizationBlock
    {
        public UserFormulasSynchronizationBlock() : base("UserFormulas", "UserFormulasRootName")
        {}
    }
}
