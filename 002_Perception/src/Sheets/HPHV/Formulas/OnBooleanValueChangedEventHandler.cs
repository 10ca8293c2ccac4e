/*
 * Defines the signature for handlers receiving a single boolean value.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    public delegate void OnBooleanValueChangedEventHandler(bool bValue);
}
