// Part of the Windows API stand-in: the indices that the parts pass to User32.GetSystemMetrics.
namespace Perception.Win32
{
    public enum SystemMetric
    {
        SM_CXDRAG = 68,
        SM_CYDRAG = 69
    }
}
