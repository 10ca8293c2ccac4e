/*
 * Lists two resource kinds, each pinned to an explicit integer value.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    public enum ResourceType
    {
        Userkeys = 0,
        UserTable = 1,
    }
}
