/*
 * Declares a readable and writable FilmStripSelected flag for any item that implements it.
 */
namespace LandeZa.OpticsPro.DataItems
{
    public interface ISelectableItem
    {
        bool FilmStripSelected { get; set; }
    }
}
