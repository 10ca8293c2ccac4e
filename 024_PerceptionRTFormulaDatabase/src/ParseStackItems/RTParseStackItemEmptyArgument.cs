/*
 * Placeholder for an omitted argument; RTParseStackItemArguments turns it into a null slot.
 */
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemEmptyArgument : RTParseStackItem
    {
        public RTParseStackItemEmptyArgument() : base(null, null, null, null) { }
    }
}
