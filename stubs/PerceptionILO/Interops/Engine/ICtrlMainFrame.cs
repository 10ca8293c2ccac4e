// Stand-in for the acquisition engine's interop types (Perception.ILO.Interops.Engine): the COM face of a
// mainframe; it is an IConnectionPointContainer with a connection point for _ICtrlRTFormulaDBEvents.
using System.Runtime.InteropServices;

namespace Perception.ILO.Interops.Engine
{
    [Guid("8D4E2F61-7A3B-4C5D-9E6F-1A2B3C4D5E02")]
    public interface ICtrlMainFrame
    {
        string Name { get; }
    }
}
