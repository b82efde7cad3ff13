// Test-only facade of WPF's routed commands (see PresentationCore.csproj): type names for Mono (the
// program's commands derive from 071's BaseCommand, a RoutedCommand; the workspace service takes
// them). The command does nothing: no element routes it here.
namespace System.Windows.Input
{
    public class RoutedCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return false;
        }

        public void Execute(object parameter)
        {
        }
    }

    public sealed class ExecutedRoutedEventArgs : RoutedEventArgs
    {
        // The command's parameter (set by the tests, as the command's route sets it).
        public object Parameter { get; set; }
    }

    public sealed class CanExecuteRoutedEventArgs : RoutedEventArgs
    {
    }

    public class KeyBinding
    {
    }
}
