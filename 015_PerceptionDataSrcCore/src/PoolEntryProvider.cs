/*
 * Implements IPoolEntryProvider by forwarding entry lookup, existence checks and name matching to
 * the static PoolEntryEx methods. Apart from a disposed flag it holds no state, and disposing it
 * releases nothing.
 */
using Perception.DataSrc.Core.Interfaces;

namespace Perception.DataSrc.Core
{
    public class PoolEntryProvider : IPoolEntryProvider, System.IDisposable
    {
        IPoolEntryEx IPoolEntryProvider.this[string entryPath] => PoolEntryEx.GetPoolEntry(entryPath);

        bool IPoolEntryProvider.Exists(string entryPath)
        {
            return PoolEntryEx.EntryExists(entryPath);
        }

        System.Collections.Generic.IReadOnlyCollection<string> IPoolEntryProvider.GetMatchingNames(string specifier, DataSrcManager.PoolEntryType entryType)
        {
            System.Array names;
            PoolEntryEx.GetNames(specifier, entryType, out names);
            // Anything other than a string[], null included, becomes an empty array, so callers
            // never receive null.
            return names as string[] ?? new string[] { };
        }



        #region IDisposable Support
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        void System.IDisposable.Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
