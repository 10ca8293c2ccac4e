/*
 * Looks up pool entries by path, checks whether an entry exists, and lists the names that match a
 * specifier and entry type.
 */
using System.Collections.Generic;
using DataSrcManager;

namespace Perception.DataSrc.Core.Interfaces
{
    public interface IPoolEntryProvider
    {
        bool Exists(string entryPath);
        IPoolEntryEx this[string entryPath]{ get; }
        IReadOnlyCollection<string> GetMatchingNames(string specifier, PoolEntryType entryType);
    }
}
