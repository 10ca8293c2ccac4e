using Perception.Core.Binding;
using Perception.Sheets.eDrive;

namespace Perception.Sheets.ePower.Commands
{
    internal class ePowerCommands
    {
        static ePowerCommands()
        {
            _commands = new ePowerCommands();
        }

        CommandHandler _gettingStarted;

        /// <summary>
        /// Prevent instantiation outside this class.
        /// </summary>
        private ePowerCommands()
        {
            this.RegisterCommands();
        }

        /// <summary>
        /// Register the commands with the CommandProvider
        /// </summary>
        internal void RegisterCommands()
        {
            _gettingStarted = new CommandHandler(this.ExecuteGettingStarted, this.CanExecuteGettingStarted);
            CommandProvider.RegisterCommand("ePower://GettingStarted", _gettingStarted);
        }

        private bool CanExecuteGettingStarted()
        {
            return true;
        }

        private void ExecuteGettingStarted()
        {
            // If the form is already open, ShowModeless returns and this command has no visible
            // effect.
            eDrive.GettingStarted.GettingStartedForm.ShowModeless(System.Windows.Forms.Form.ActiveForm);
        }

        /// <summary>
        /// The only instance, assigned by the static constructor.
        /// </summary>
        private static ePowerCommands _commands;
    }
}
