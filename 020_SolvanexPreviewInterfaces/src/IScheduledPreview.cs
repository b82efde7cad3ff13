namespace Solvanex.Preview.Interfaces
{
    /// <summary>
    /// Preview whose targets queue their work through a processing scheduler.
    /// </summary>
    public interface IScheduledPreview : IBasePreview<IScheduledTarget>
    {
    }
}
