namespace LandeZa.OpticsPro.Interfaces.Progression
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Decides whether a progression window should close.
    /// </summary>
    /// <param name="sender">The progression.</param>
    public delegate bool CloseCallbackHandler(IProgression sender);

    /// <summary>
    /// Displays progression dialogs.
    /// </summary>
    [ExportModuleType]
    public interface IProgressionWindowService : ISharedModule
    {
        /// <summary>
        /// Shows a progression dialog; cancellable lets the user stop the work.
        /// </summary>
        void ShowProgessionDialog(IProgression progression, ICancellable cancellable, IProgressionWindowOptions progressionOptions, IProgressionFormatter progressionFormatter);

        /// <summary>
        /// The window closes only when shouldCloseCallback returns true for the progression.
        /// </summary>
        void ShowProgessionDialog(IProgression progression, ICancellable cancellable, IProgressionWindowOptions progressionOptions, IProgressionFormatter progressionFormatter, CloseCallbackHandler shouldCloseCallback);
    }
}
