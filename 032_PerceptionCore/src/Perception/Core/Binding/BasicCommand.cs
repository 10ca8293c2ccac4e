namespace Perception.Core.Binding
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that runs an action while it is enabled; the view model sets CanExecute when the
    /// command's state changes, and the bound controls follow.
    /// </summary>
    public class BasicCommand : ICommand
    {
        private readonly Action m_execute;
        private bool m_canExecute;

        public BasicCommand(Action execute, bool enabled = true)
        {
            m_execute = execute;
            m_canExecute = enabled;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Whether the command can run now.
        /// </summary>
        public bool CanExecute
        {
            get { return m_canExecute; }
            set
            {
                if (m_canExecute != value)
                {
                    m_canExecute = value;
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return m_canExecute;
        }

        public void Execute(object parameter)
        {
            if (m_canExecute)
            {
                m_execute?.Invoke();
            }
        }
    }
}
