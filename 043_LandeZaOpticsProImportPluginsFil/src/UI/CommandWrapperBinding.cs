using System;
using System.Windows;
using System.Windows.Input;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.UI
{
  /// <summary>
  /// Binds a routed command to a command of the view model it reaches: the view model is the
  /// data context of the element the command was raised on (e.g. the tree item), and
  /// <c>commandSelector</c> picks its command.
  /// </summary>
  public class CommandWrapperBinding<TViewModel> : CommandBinding
    where TViewModel : class
  {
    private readonly Func<TViewModel, ICommand> commandSelector;

    public CommandWrapperBinding([NotNull] ICommand routedCommand, [NotNull] Func<TViewModel, ICommand> commandSelector)
      : base(routedCommand)
    {
      this.commandSelector = commandSelector;
      CanExecute += OnCanExecute;
      Executed += OnExecuted;
    }

    private ICommand GetCommand(object originalSource)
    {
      var element = originalSource as FrameworkElement;
      var viewModel = element == null ? null : element.DataContext as TViewModel;
      return viewModel == null ? null : commandSelector(viewModel);
    }

    private void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var command = GetCommand(e.OriginalSource);
      e.CanExecute = command != null && command.CanExecute(e.Parameter);
      e.Handled = true;
    }

    private void OnExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var command = GetCommand(e.OriginalSource);
      if (command != null)
      {
        command.Execute(e.Parameter);
      }

      e.Handled = true;
    }
  }
}
