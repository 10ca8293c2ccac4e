namespace Perception.Core.Binding
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command whose action takes the command parameter as a T; the optional predicate tells
    /// whether it can run for a parameter.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> m_execute;
        private readonly Predicate<T> m_canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (!(parameter is T) && parameter != null)
            {
                return false;
            }
            return m_execute != null && (m_canExecute == null || m_canExecute(parameter == null ? default(T) : (T)parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                m_execute(parameter == null ? default(T) : (T)parameter);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
