using System.Collections.Generic;

namespace Perception.Interfaces.RTFormulas
{
    /// <summary>
    /// Feeds a formula editor's auto-completion: names that start with the typed text, whether a
    /// name exists, the prefixes that start completion and a description of a function.
    /// </summary>
    public interface IDataProvider
    {
        List<string> GetValuesStartingWith(string strQuery);
        List<string> GetValuesStartingWith(string strQuery, PrefixInfo Info);
        bool IsValueExact(string strName);
        bool IsValueExact(string strName, PrefixInfo Info);
        List<PrefixInfo> GetPrefixes();
        string GetDescription(string strName, PrefixInfo Info);
    }
}
