/*
 * Wraps an action and an optional predicate as a WPF ICommand. Execute ignores its parameter and
 * runs the action, while CanExecute returns true when no predicate was given and the predicate's
 * result otherwise.
 */
using System;
using System.Windows.Input;

namespace TalveRa
{
    public class DelegateCommand : ICommand
    {
        private readonly Action commandHandler;
        private readonly Func<bool> canExecuteHandler;

        public DelegateCommand(Action commandHandler, Func<bool> canExecuteHandler = null)
        {
            this.commandHandler = commandHandler;
            this.canExecuteHandler = canExecuteHandler;
        }

        public void Execute(object parameter)
        {
            this.commandHandler();
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecuteHandler == null || this.canExecuteHandler();
        }

        public event EventHandler CanExecuteChanged;
    }
}
