namespace Perception.Core.Binding
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Commands that one library offers and another uses, found by a name such as
    /// "ePower://GettingStarted". GetCommand may be asked before the command is registered: the
    /// command it returns runs the registered one as soon as there is one, and cannot run before.
    /// </summary>
    public static class CommandProvider
    {
        private static readonly Dictionary<string, ICommand> s_commands = new Dictionary<string, ICommand>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, NamedCommand> s_named = new Dictionary<string, NamedCommand>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers (or replaces) the command of that name.
        /// </summary>
        public static void RegisterCommand(string name, ICommand command)
        {
            NamedCommand named;
            lock (s_commands)
            {
                s_commands[name] = command;
                s_named.TryGetValue(name, out named);
            }
            named?.OnRegistered(command);
        }

        /// <summary>
        /// The command of that name, which runs whatever is registered under the name.
        /// </summary>
        public static ICommand GetCommand(string name)
        {
            lock (s_commands)
            {
                NamedCommand named;
                if (!s_named.TryGetValue(name, out named))
                {
                    named = new NamedCommand(name);
                    s_named[name] = named;
                }
                return named;
            }
        }

        private static ICommand Find(string name)
        {
            lock (s_commands)
            {
                ICommand command;
                s_commands.TryGetValue(name, out command);
                return command;
            }
        }

        private sealed class NamedCommand : ICommand
        {
            private readonly string m_name;
            private ICommand m_hooked;

            public NamedCommand(string name)
            {
                m_name = name;
                OnRegistered(Find(name));
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                ICommand command = Find(m_name);
                return command != null && command.CanExecute(parameter);
            }

            public void Execute(object parameter)
            {
                ICommand command = Find(m_name);
                if (command != null && command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }

            public void OnRegistered(ICommand command)
            {
                if (m_hooked != null)
                {
                    m_hooked.CanExecuteChanged -= OnInnerCanExecuteChanged;
                }
                m_hooked = command;
                if (m_hooked != null)
                {
                    m_hooked.CanExecuteChanged += OnInnerCanExecuteChanged;
                }
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            private void OnInnerCanExecuteChanged(object sender, EventArgs e)
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
