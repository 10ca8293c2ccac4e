namespace Perception.Common.ExtensionMethods
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Runs code on a control's UI thread (InvokeOnUI waits, QueueOnUI does not), under the name the
    /// parts import; the work is done by Perception.Core's UIInvokers.
    /// </summary>
    public static class UIInvokers
    {
        public static void Initialize()
        {
            Core.ExtensionMethods.UIInvokers.Initialize();
        }

        public static void InvokeOnUI(this Control control, Action action)
        {
            Core.ExtensionMethods.UIInvokers.InvokeOnUI(control, action);
        }

        public static void QueueOnUI(this Control control, Action action)
        {
            Core.ExtensionMethods.UIInvokers.QueueOnUI(control, action);
        }
    }
}
