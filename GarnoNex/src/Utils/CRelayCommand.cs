using System;
using System.Windows.Input;

namespace GarnoNex.Utils
{
    /// <summary>
    /// A command that runs the action it was made with; it can always execute.
    /// </summary>
    public class CRelayCommand : ICommand
    {
        private readonly Action<object> execute;

        /// <summary>
        /// Makes a command that runs the given action with the command parameter.
        /// </summary>
        public CRelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Raised when WPF re-queries commands; this command is always executable.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action with the parameter (code-behind calls it with null).
        /// </summary>
        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
