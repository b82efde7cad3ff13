namespace Solvanex.Preview.Interfaces
{
    /// <summary>
    /// Preview whose targets run their requests directly; all its targets share one preview agent.
    /// </summary>
    public interface IPreview : IBasePreview<ITarget>
    {
    }
}
