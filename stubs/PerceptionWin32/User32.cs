// Part of the Windows API stand-in: the user32 calls that the parts make, done with Windows Forms on this
// machine. Key state comes from Control.ModifierKeys; windows are found with Control.FromHandle. Reboot is
// recorded (SystemActions), never done. Mono's windows have no redraw switch and no per-window theme, so
// SetRedraw only repaints when drawing is switched back on and SetWindowTheme leaves the look as it is;
// icon and cursor handles belong to Mono's Icon and Cursor objects, which free them, so DestroyIcon frees nothing.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Win32
{
    public static class User32
    {
        /// <summary>Window message numbers.</summary>
        public static class WM_MESSAGES
        {
            public const int WM_TIMER = 0x0113;
        }

        private static readonly Dictionary<string, int> s_registeredMessages = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The high-order bit (0x8000) is set while the key is down.</summary>
        public static short GetKeyState(VK nVirtKey)
        {
            Keys modifier;
            switch (nVirtKey)
            {
                case VK.SHIFT: modifier = Keys.Shift; break;
                case VK.CONTROL: modifier = Keys.Control; break;
                case VK.MENU: modifier = Keys.Alt; break;
                default: return 0;
            }
            return (Control.ModifierKeys & modifier) != 0 ? unchecked((short)0x8000) : (short)0;
        }

        /// <summary>Restarts the computer: recorded here, never done.</summary>
        public static void Reboot()
        {
            SystemActions.Record("User32.Reboot: restart of the computer");
        }

        /// <summary>The active form; without a window manager (Xvfb) the open form that holds the focus.</summary>
        public static IntPtr GetActiveWindow()
        {
            Form form = Form.ActiveForm;
            if (form == null)
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.ContainsFocus)
                    {
                        form = open;
                        break;
                    }
                }
            }
            return form != null ? form.Handle : IntPtr.Zero;
        }

        /// <summary>The parent window, or for a top-level form its owner.</summary>
        public static IntPtr GetParent(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return IntPtr.Zero;
            Control parent = control.Parent ?? (control as Form)?.Owner;
            return parent != null ? parent.Handle : IntPtr.Zero;
        }

        /// <summary>Returns whether the window was visible before.</summary>
        public static bool ShowWindow(IntPtr hWnd, WindowState nCmdShow)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            bool wasVisible = control.Visible;
            if (nCmdShow == WindowState.Hide)
            {
                control.Visible = false;
            }
            else
            {
                Form form = control as Form;
                if (form != null && form.WindowState != FormWindowState.Normal)
                    form.WindowState = FormWindowState.Normal;
                control.Visible = true;
            }
            return wasVisible;
        }

        public static bool DestroyIcon(IntPtr hIcon)
        {
            return hIcon != IntPtr.Zero;
        }

        public static int GetSystemMetrics(int nIndex)
        {
            switch ((SystemMetric)nIndex)
            {
                case SystemMetric.SM_CXDRAG: return SystemInformation.DragSize.Width;
                case SystemMetric.SM_CYDRAG: return SystemInformation.DragSize.Height;
                default: return 0;
            }
        }

        /// <summary>The same name (in any case) gives the same number, from 0xC000 on.</summary>
        public static int RegisterWindowMessage(string lpString)
        {
            lock (s_registeredMessages)
            {
                int message;
                if (!s_registeredMessages.TryGetValue(lpString, out message))
                {
                    message = 0xC000 + s_registeredMessages.Count;
                    s_registeredMessages.Add(lpString, message);
                }
                return message;
            }
        }

        public static void SetRedraw(IntPtr hWnd, bool redraw)
        {
            Control control = Control.FromHandle(hWnd);
            if (redraw && control != null)
                control.Invalidate(true);
        }

        public static void SetWindowTheme(Control control, string subAppName)
        {
        }
    }
}
