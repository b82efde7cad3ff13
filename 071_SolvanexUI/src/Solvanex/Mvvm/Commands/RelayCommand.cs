using System;

namespace Solvanex.Mvvm.Commands
{
    /// <summary>
    /// Command that runs a delegate with the command parameter: the MVVM Light WPF relay command
    /// over an object parameter. CanExecute is re-queried through the CommandManager, and
    /// RaiseCanExecuteChanged asks for it at once.
    /// </summary>
    public class RelayCommand : GalaSoft.MvvmLight.CommandWpf.RelayCommand<object>
    {
        /// <summary>
        /// The delegates are held strongly, so a lambda that captures locals keeps working.
        /// </summary>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute, true)
        {
        }
    }

    /// <summary>
    /// Same as <see cref="RelayCommand"/> with a typed parameter.
    /// </summary>
    public class RelayCommand<T> : GalaSoft.MvvmLight.CommandWpf.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute, true)
        {
        }
    }
}
