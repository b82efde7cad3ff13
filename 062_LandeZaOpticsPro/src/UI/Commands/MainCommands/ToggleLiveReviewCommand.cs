namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
    using LandeZa.OpticsPro.UI.Commands;

    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Represents the toggle live review command.
    /// </summary>
    [ExportModuleType("ToggleLiveReviewCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleLiveReviewCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Fields

        /// <summary>
        /// The film strip images selector.
        /// </summary>
        private readonly IFilmStripImagesSelector filmStripImagesSelector;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleLiveReviewCommand"/> class.
        /// </summary>
        /// <param name="filmStripImagesSelector">The film strip images selector.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        ///      - <paramref name="filmStripImagesSelector"/> is <see langword="null"/>.</para>
        /// </exception>
        [ImportingConstructor]
        internal ToggleLiveReviewCommand(IFilmStripImagesSelector filmStripImagesSelector)
        {
            // The selector is used on every CanExecute and Execute call, so a null is rejected
            // when the object is built rather than failing later on a query.
            if (filmStripImagesSelector == null)
            {
                throw new ArgumentNullException("filmStripImagesSelector");
            }

            this.filmStripImagesSelector = filmStripImagesSelector;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the can execute routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // The selector decides availability. While this returns false, WPF keeps the command
            // disabled and Execute is not routed here.
            e.CanExecute = this.filmStripImagesSelector.CanLiveReviewBeEnabled();
        }

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Flips the current state, so toggling twice restores it. Execution relies on
            // CanExecute having allowed it.
            this.filmStripImagesSelector.IsLiveReviewEnabled = !this.filmStripImagesSelector.IsLiveReviewEnabled;
        }

        #endregion
    }
}
