using System;
using System.Windows.Input;

namespace TellaRio.Commands
{
    /// <summary>
    /// Command that is always executable and passes the string "false" when no parameter is given.
    /// </summary>
    internal class RelayCommand : ICommand
    {
        private readonly Action<object> _action;

        public RelayCommand(Action<object> action)
        {
            _action = action;
        }

        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The parameterless overload sends "false" just like a null parameter.
        /// </summary>
        public void Execute()
        {
            _action("false");
        }


        // Execute invokes the action pointed to by the delegate when 
        // an object uses the command in a binding.
        public void Execute(object parameter)
        {
            _action(parameter ?? "false");
        }
    }

}
