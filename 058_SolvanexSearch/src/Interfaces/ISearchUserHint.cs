namespace Solvanex.Search.Interfaces
{
    public interface ISearchUserHint
    {
        /// <summary>
        /// Gets a value indicating whether the hint should auto-hide.
        /// </summary>
        bool AutoHide { get; }

        /// <summary>
        /// Gets a value indicating whether the user can hide this hint.
        /// A hint can be temporarily hidden until the end of the session or permanently hidden until the next version.
        /// </summary>
        bool CanBeHidden { get; }

        string CommandMessage { get; }

        string Message { get; }

        /// <summary>
        /// Sort key for showing hints relative to each other.
        /// </summary>
        int Order { get; }

        void Hide();

        /// <summary>
        /// Returns a bool result of running the hint's command.
        /// </summary>
        bool Execute();
    }
}
