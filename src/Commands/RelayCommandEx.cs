/*
 * Wraps an action and an optional test as an ICommand: Execute passes the binding's parameter to
 * the action, and CanExecute passes it to the test.
 */
using System;
using System.Windows.Input;

namespace TellaRio.Commands
{
    /// <summary>
    /// RelayCommand with a can-execute test; WPF asks it again whenever
    /// CommandManager.InvalidateRequerySuggested is called.
    /// </summary>
    internal class RelayCommandEx : ICommand
    {
        private readonly Action<object> _action;
        private readonly Func<object, bool> _canExecute;

        public RelayCommandEx(Action<object> action, Func<object, bool> canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public event EventHandler? CanExecuteChanged
        {
            // The handler is forwarded to the global RequerySuggested event rather than kept here.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A null test means the command can always run.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
