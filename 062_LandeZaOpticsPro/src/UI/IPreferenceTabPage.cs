/*
 * Contract for a preference tab that reports whether its input is valid.
 */
namespace LandeZa.OpticsPro.UI
{
    public interface IPreferenceTabPage
    {
        bool Validate();
    }
}
