namespace LandeZa.OpticsPro.Interfaces.UI.FilmStrip
{
    /// <summary>
    /// Interface for items wrapped by the filmstrip.
    /// </summary>
    public interface IDopItemViewModel
    {
        /// <summary>
        /// Item wrapped by this filmstrip entry.
        /// </summary>
        IDopItem DopItem { get; }
    }
}
