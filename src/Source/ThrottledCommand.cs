using System;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRio.Source
{
    /// <summary>
    /// Command that rejects repeat runs until the interval since the last start has elapsed.
    /// </summary>
    public class ThrottledCommand : ICommand
    {
        private readonly Func<Task> _executeWithoutParameter;
        private readonly Func<object, Task> _executeWithParameter;
        private readonly Func<bool> _canExecute;
        private readonly TimeSpan _throttleInterval;
        private DateTime _lastExecutionTime;

        // Overloaded constructor for parameterless tasks
        //=================================================
        public ThrottledCommand(Func<Task> execute, TimeSpan throttleInterval, Func<bool> canExecute = null)
        {
            _executeWithoutParameter = execute ?? throw new ArgumentNullException(nameof(execute));
            _throttleInterval = throttleInterval;
            _canExecute = canExecute;
            _lastExecutionTime = DateTime.MinValue;
        }

        // Overloaded constructor for tasks with parameters
        //=================================================
        public ThrottledCommand(Func<object, Task> execute, TimeSpan throttleInterval, Func<bool> canExecute = null)
        {
            _executeWithParameter = execute ?? throw new ArgumentNullException(nameof(execute));
            _throttleInterval = throttleInterval;
            _canExecute = canExecute;
            _lastExecutionTime = DateTime.MinValue;
        }


        public event EventHandler CanExecuteChanged;

        // Determines if the command can be executed based on the throttle interval and the provided condition
        //=================================================
        public bool CanExecute(object parameter)
        {
            // DateTime.MinValue as the start value makes the first call always pass; wall-clock
            // time, so a clock change can shorten or lengthen the wait.
            if ((DateTime.Now - _lastExecutionTime) < _throttleInterval)
            {
                return false;
            }

            return _canExecute?.Invoke() ?? true;
        }

        // Executes the command if the throttle interval has passed
        //=================================================
        public void Execute(object parameter)
        {
            // Rechecked because Execute can be invoked without a prior CanExecute check.
            if (!CanExecute(parameter)) return;

            // Stamped before running so a reentrant or double click inside the interval is
            // refused.
            _lastExecutionTime = DateTime.Now;
            RaiseCanExecuteChanged();

            try
            {
                if (_executeWithoutParameter != null)
                {
                    // The task is started but not awaited: the finally runs once the delegate
                    // returns, possibly before its work completes, and an exception raised after
                    // its first await is not seen here.
                    _executeWithoutParameter();
                }
                else if (_executeWithParameter != null)
                {
                    _executeWithParameter(parameter);
                }
            }
            finally
            {
                RaiseCanExecuteChanged();
                // Raised again once the interval has passed (the timer may fire a little early, so
                // a few milliseconds on), on the thread that ran the command, so bound controls come back.
                var scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
                Task.Delay(_throttleInterval + TimeSpan.FromMilliseconds(20)).ContinueWith(_ => RaiseCanExecuteChanged(), scheduler);
            }
        }

        // Raises the CanExecuteChanged event to notify the UI of changes in the command's ability to execute
        //=================================================
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
