// Part of the Windows API stand-in: the show commands that the parts pass to User32.ShowWindow.
namespace Perception.Win32
{
    public enum WindowState
    {
        Hide = 0,
        ShowNormal = 1
    }
}
