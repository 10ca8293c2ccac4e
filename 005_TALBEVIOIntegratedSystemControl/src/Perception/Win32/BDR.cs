/*
 * Border flags whose combined members are bitwise ORs: OUTER 3 is 1|2, SUNKEN 10 is 2|8.
 */
using System.Diagnostics.CodeAnalysis;

namespace Perception.Win32
{
    public enum BDR : uint
    {
        BDR_RAISEDOUTER = 1,
        BDR_SUNKENOUTER = 2,
        BDR_RAISEDINNER = 4,
        BDR_SUNKENINNER = 8,
        BDR_OUTER = 3,
        BDR_INNER = 0xc,
        BDR_RAISED = 5,
        BDR_SUNKEN = 10,
    }
}
