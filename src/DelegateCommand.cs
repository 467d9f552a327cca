/*
 * Wraps an action and an optional predicate as a WPF ICommand with a typed parameter.
 * CanExecuteChanged is raised on the application's dispatcher thread whenever OnCanExecuteChanged
 * is called.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace IxsaRen.ExchangeRateImport
{
    [DebuggerStepThrough]
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException(nameof(executeMethod));

            this.executeMethod = executeMethod;
            canExecuteMethod = null;
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException(nameof(executeMethod));
            if (canExecuteMethod == null)
                throw new ArgumentNullException(nameof(canExecuteMethod));

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            // A command created without a predicate can always execute.
            return canExecuteMethod == null || canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            executeMethod?.Invoke(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            // A parameter that is not a T, including null, is replaced by default(T) before the
            // predicate runs.
            if (parameter is T)
                return CanExecute((T)parameter);
            return CanExecute(default(T));
        }

        void ICommand.Execute(object parameter)
        {
            // Unlike the CanExecute path, this direct cast throws when the parameter is an object
            // of another type.
            Execute((T)parameter);
        }

        public virtual void OnCanExecuteChanged()
        {
            // Handlers run on the UI thread; a call from another thread queues the event with
            // BeginInvoke, which raises it later. Application.Current must be set.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                Action call = () =>
                {
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                };
                Application.Current.Dispatcher.BeginInvoke(call);
            }
        }
    }
}
