using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.Interfaces.RTFormulas
{
    public delegate void EntriesAddedDelegate(object sender, List<string> entries);

    /// <summary>
    /// The names real-time formulas of a mainframe can use (its channels and named formulas),
    /// independent of the engine's objects.
    /// </summary>
    public interface IRTFSourcesManaged
    {
        event EntriesAddedDelegate EntriesAdded;

        /// <summary>The entry of that name; null when there is none.</summary>
        IRTFSourceEntryManaged this[object NameOrIndex] { get; }
        int Count { get; }

        bool EntryExists(string entryName);
        /// <summary>A node ID no node of the mainframe's formula database uses yet.</summary>
        int GenerateID();
        void GetNames(string specifier, RTFSourceType sourceType, out List<string> names);
        void GetNamesAndTypes(string specifier, RTFSourceType sourceType, out List<string> names, out List<RTFSourceType> types);
        void GetSource(object nameOrIndex, out IRTFSourceManaged source);
        void MakeValidName(ref string name, RTFSourcesValidateName flags);
        void BeginDeferUpdates();
        void EndDeferUpdates();
    }
}
