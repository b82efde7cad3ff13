namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// The session of the Open With export.
    /// </summary>
    public interface IOpenWithSession : IOpenWithSessionBase<IOpenWithItem>
    {
    }
}
