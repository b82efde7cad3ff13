namespace LandeZa.OpticsPro.Interfaces
{
    using System.Windows.Media;

    /// <summary>
    ///  Defines a DopList description item.
    ///  The DopBuilder uses this to define DopLists.
    /// </summary>
    public interface IDopListDescription
    {
        #region Properties

        /// <summary>
        /// These messages are shown when the list is empty, filtered or still loading.
        /// </summary>
        string EmptyMessage { get; }

        string FilteredMessage { get; }

        string LoadingMessage { get; }

        ImageSource Icon { get; }

        #endregion Properties
    }
}
