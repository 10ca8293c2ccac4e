/*
 * Lists the three time control choices, each pinned to an explicit integer.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    public enum HPHV_TimeControlMethod
    {
        Travel = 0,
        OpenCloseSignals = 1,
        Trigger = 2,
    }
}
