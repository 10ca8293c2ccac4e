/*
 * Lets WPF content run inside a Windows Forms program by ensuring a WPF Application exists,
 * creating one that shuts down only when told to if none does, and merging the shared resource
 * dictionary into it once.
 */
using System.Windows;
using System.Windows.Input;

namespace Perception.Controls.Generic.Helpers
{
    public class WpfInFormsHelper
    {
        static Application _application;
        delegate void InvokeDelegate();
        public static void EnableWpfInFormsApp()
        {
            if (_application != null) return;

            _application = Application.Current;
            if (_application == null)
            {
                _application = new Application();
                _application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
            _application.Resources.MergedDictionaries.Add(SELDAVIKSharedResourceDictionary.Instance);
        }

        public static void RequeryCanExecute()
        {
            EnableWpfInFormsApp();

            var d = new InvokeDelegate(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
            // Queued on the application's dispatcher so the requery runs on its thread.
            _application.Dispatcher.BeginInvoke(d);
        }
    }
}
