/*
 * Declares an empty public type with only a parameterless constructor.
 */
namespace LandeZa.OpticsPro.DataModels
{
    public class DopSchemes
    {
        public DopSchemes() {}
    }
}
