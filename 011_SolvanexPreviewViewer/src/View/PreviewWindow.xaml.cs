/*
 * Code-behind for the preview window. The constructor registers a fixed list of named commands
 * through CommandBinder and subscribes to the viewer control's ViewportSizeChanged event. Each
 * size change is forwarded to the view model's ViewportSizeChangedCommand, and OnClosed removes
 * the subscription again.
 */
using System.Windows;
using System.Windows.Input;
using Solvanex.Preview.Viewer.ViewModel;
using Solvanex.Viewer.Control;
using Solvanex.UI.Commands;

namespace Solvanex.Preview.Viewer.View
{
  /// <summary>
  /// Interaction logic for PreviewWindow.xaml
  /// </summary>
  public partial class PreviewWindow : Window
  {
    public PreviewWindow()
    {
      InitializeComponent();
      // Commands are named by string, so each name must exactly match what CommandBinder looks up,
      // and a misspelling is not a compile error.
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "ToggleFullscreenViewerVisibilityCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "NextImageCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "PreviousImageCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "FirstImageCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "LastImageCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "RotateLeftCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "RotateRightCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "RemoveImageCommand");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "ShouldProcessCommandYes");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "ShouldProcessCommandMaybe");
      CommandBinder.BindCommands<Solvanex.UI.Commands.BaseCommand>(this, "ShouldProcessCommandNo");
    
      // This subscription is balanced by the unsubscribe in OnClosed.
      this.ViewerControl.ViewportSizeChanged += this.OnViewportSizeChanged;
    }

    protected override void OnClosed(System.EventArgs e)
    {
      // Detaching here stops the viewer control from holding a reference to this closed window's
      // handler.
      this.ViewerControl.ViewportSizeChanged -= this.OnViewportSizeChanged;

      base.OnClosed(e);
    }

    private void OnViewportSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
    {
      // If the DataContext is not yet set or is another type, the size change is silently dropped.
      var values = this.DataContext as PreviewWindowViewModel;
      if (values != null)
      {
        values.ViewportSizeChangedCommand.Execute(sizeChangedEventArgs);
      }
    }

    /// <summary>
    /// Matches the ExecutedRoutedEventHandler signature and simply closes the window.
    /// </summary>
    private void OnCloseCommandExecute(object sender, ExecutedRoutedEventArgs e)
    {
      this.Close();
    }
  }
}
