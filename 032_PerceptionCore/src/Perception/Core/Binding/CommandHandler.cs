namespace Perception.Core.Binding
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that runs an action; the optional function tells whether it can run now.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action m_execute;
        private readonly Func<bool> m_canExecute;

        public CommandHandler(Action execute, Func<bool> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_execute != null && (m_canExecute == null || m_canExecute());
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                m_execute();
            }
        }

        /// <summary>
        /// Tells the command's users that CanExecute may answer otherwise now.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
