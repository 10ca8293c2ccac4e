/*
 * Gives two GenericFormulaHelper setters an extension form, so operation properties can be set on
 * or copied between formula inputs by calling them on the input; each forwards its arguments
 * unchanged.
 */
using System.Drawing;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// The operation-property setters of GenericFormulaHelper, callable on the input itself.
    /// </summary>
    internal static class GenericFormulaHelperExtensions
    {
        /// <summary>
        /// When the scaling factor is omitted, 1.0 is passed on to the helper.
        /// </summary>
        internal static void SetOperationProperties(this IPWFormulaInput input, string unit, bool storeFlag, Color color, double scalingFactor = 1.0)
            => GenericFormulaHelper.SetOperationProperties(input, unit, storeFlag, color, scalingFactor);

        internal static void CopyOperationProperties(this IPWFormulaInput target, IPWFormulaInput source)
            => GenericFormulaHelper.CopyOperationProperties(target, source);
    }
}
