namespace Perception.Common
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Watches the user's keyboard and mouse input to the program's windows (a message filter of the
    /// starting thread) and keeps the last one, which a crash report tells (ExceptionUtils).
    /// </summary>
    public static class Interceptor
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;

        private static InputFilter s_Filter;

        /// <summary>
        /// The last user input ("key Enter", "left click"), with its time; empty before the first.
        /// </summary>
        public static string LastInput { get; private set; } = string.Empty;

        public static DateTime LastInputTime { get; private set; }

        public static void Start()
        {
            if (s_Filter != null)
            {
                return;
            }
            s_Filter = new InputFilter();
            Application.AddMessageFilter(s_Filter);
        }

        public static void Stop()
        {
            if (s_Filter == null)
            {
                return;
            }
            Application.RemoveMessageFilter(s_Filter);
            s_Filter = null;
        }

        private sealed class InputFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                string input = null;
                switch (m.Msg)
                {
                    case WM_KEYDOWN:
                    case WM_SYSKEYDOWN:
                        input = "key " + (Keys)m.WParam.ToInt32();
                        break;
                    case WM_LBUTTONDOWN:
                        input = "left click";
                        break;
                    case WM_RBUTTONDOWN:
                        input = "right click";
                        break;
                    case WM_MBUTTONDOWN:
                        input = "middle click";
                        break;
                }
                if (input != null)
                {
                    Control control = Control.FromHandle(m.HWnd);
                    LastInput = control == null ? input : input + " on " + control.Name;
                    LastInputTime = DateTime.Now;
                }
                return false;
            }
        }
    }
}
