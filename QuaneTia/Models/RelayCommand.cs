/*
 * Implements WPF ICommand by delegating Execute and CanExecute to supplied delegates, with an
 * overload that accepts parameterless ones.
 */
using System.Windows.Input;

namespace QuaneTia.Models
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute whenever
            // CommandManager signals, without this class raising the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        /// <summary>
        /// Wraps the parameterless delegates so they ignore the parameter; a missing canExecute
        /// makes the command always executable.
        /// </summary>
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : this(
                _ => execute(),
                _ => canExecute?.Invoke() ?? true)
        { }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Invalidates requery for every command routed through CommandManager, not just this one.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }

}
