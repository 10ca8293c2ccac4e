using System.Drawing;

namespace Perception.Interfaces.RTFormulas
{
    /// <summary>
    /// A formula line as the program's scripts and tools edit it.
    /// </summary>
    public interface IFormula
    {
        void SetName(string name);
        string GetName();
        void SetExpression(string expression);
        string GetExpression();
        void SetScalarValue(double value);
        /// <summary>Units, storage, colour and a display span centred on zero (null or NaN: unchanged).</summary>
        void SetFormulaProperties(string units, bool storage, Color color, double? span);
        /// <summary>Units, storage, colour and the display range (a null or NaN bound: unchanged).</summary>
        void SetFormulaProperties(string units, bool storage, Color color, double? lowerValue, double? upperValue);
    }
}
