namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Represents the "toggle grid" command.
    /// </summary>
    [ExportModuleType("ToggleGridCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleGridCommand : WpfCommands.ImageCommands.ImageCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleGridCommand"/> class.
        /// </summary>
        public ToggleGridCommand()
            : base(Key.G, ModifierKeys.None|ModifierKeys.Control)
        {
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads and writes the same property, so each run flips the grid from its current
            // state. The base registers Ctrl+G; OR-ing ModifierKeys.None adds nothing, since None
            // is zero.
            MainWindow.MainWin.FineTuneCtrl.IsGridVisible = !MainWindow.MainWin.FineTuneCtrl.IsGridVisible;
        }

        #endregion
    }
}
