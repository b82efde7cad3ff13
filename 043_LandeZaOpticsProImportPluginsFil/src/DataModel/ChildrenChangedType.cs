/*
 * Kinds of change a children-changed callback reports, with Undefined as the zero default.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel
{
    public enum ChildrenChangedType
    {
        Undefined = 0,
        Add = 1,
        Remove = 2,
    }
}
