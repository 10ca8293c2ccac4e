using System;
using Perception.FormulaDatabase.Support;

namespace Perception.Core.FormulaParser
{
    /// <summary>
    /// A node of a parsed formula, made by the parse stack's item factory. Its error infos are the
    /// errors of the node and of the nodes below it.
    /// </summary>
    public interface IParseStackItem : IDisposable
    {
        ErrorInfos ErrorInfos { get; }
    }
}
