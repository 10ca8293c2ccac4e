// Part of the Windows API stand-in: the virtual-key codes that the parts pass to User32.GetKeyState.
namespace Perception.Win32
{
    public enum VK
    {
        SHIFT = 0x10,
        CONTROL = 0x11,
        MENU = 0x12
    }
}
