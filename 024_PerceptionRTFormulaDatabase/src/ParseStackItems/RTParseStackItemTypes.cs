using System;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    /// <summary>
    /// What a parse item's parent tells it during the parse check: its place in a multi-part
    /// expression and its index there.
    /// </summary>
    public class RTFStackParentInfo
    {
        public bool FirstOfMultiExpression { get; set; }
        public bool LastOfMultiExpression { get; set; }
        public int Index { get; set; }
    }

    /// <summary>
    /// How an operation may stand in a formula.
    /// </summary>
    [Flags]
    public enum OperationFlag
    {
        /// <summary>The operation may not be joined to another without brackets.</summary>
        CannotBeJoined = 1
    }

    /// <summary>
    /// The kind of item a parse item expects.
    /// </summary>
    internal enum ParseItemType
    {
        NotDefined
    }

    /// <summary>
    /// Where a parse item's data is mapped in the database.
    /// </summary>
    internal class Map
    {
    }

    /// <summary>
    /// The identifier that locates a parse item's data in the database.
    /// </summary>
    public class MapDirect
    {
    }

    /// <summary>
    /// The formula of the frame whose sources a parse tree refers to.
    /// </summary>
    public class RTFormulaSource
    {
    }

    public delegate void NodeChangedDelegate(RTParseStackItem sender);

    internal delegate void CorelationFactorChangedDelegate(RTParseStackItem sender, double corelationFactor);
}
